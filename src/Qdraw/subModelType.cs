/*
 * Declares the Qdraw enum subModelType without any named values.
 */
namespace Qdraw
{
	public enum subModelType
	{
	}
}
