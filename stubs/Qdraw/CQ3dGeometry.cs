// Stand-in for the native Qdraw type CQ3dGeometry: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct CQ3dGeometry
	{
	}
}
