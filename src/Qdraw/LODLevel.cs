/*
 * Declares the Qdraw enum LODLevel, which names no values.
 */
namespace Qdraw
{
	public enum LODLevel
	{
	}
}
