// Stand-in for the native Qdraw type CGmModel: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct CGmModel
	{
	}
}
