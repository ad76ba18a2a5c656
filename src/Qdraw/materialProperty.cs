/*
 * Qdraw material properties: transparency is 0 and shininess is 1.
 */
namespace Qdraw
{
	public enum materialProperty
	{
		qdrwMat_transparency,
		qdrwMat_shininess,
	}
}
