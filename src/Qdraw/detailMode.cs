/*
 * The Qdraw enum detailMode, declared with no named values at all.
 */
namespace Qdraw
{
	public enum detailMode
	{
	}
}
