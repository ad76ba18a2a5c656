// Stand-in for the native Qdraw type HICON__: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct HICON__
	{
	}
}
