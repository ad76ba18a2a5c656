// Stand-in for the native Qdraw type HINSTANCE__: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct HINSTANCE__
	{
	}
}
