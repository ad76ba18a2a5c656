/*
 * The Qdraw enum targetPlatform, which lists no named values at all.
 */
namespace Qdraw
{
	public enum targetPlatform
	{
	}
}
