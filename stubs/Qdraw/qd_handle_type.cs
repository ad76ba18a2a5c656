// Stand-in for the native Qdraw type qd_handle_type: the wrappers only hold pointers to it.
namespace Qdraw
{
	public struct qd_handle_type
	{
	}
}
