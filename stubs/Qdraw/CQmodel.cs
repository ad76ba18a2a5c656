// Stand-in for the native Qdraw type CQmodel: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct CQmodel
	{
	}
}
