/*
 * Declares the Qdraw enum viewMode, which has no named members.
 */
namespace Qdraw
{
	public enum viewMode
	{
	}
}
