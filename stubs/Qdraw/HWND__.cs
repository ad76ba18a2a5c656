// Stand-in for the native Qdraw type HWND__: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct HWND__
	{
	}
}
