/*
 * Declares the Qdraw enum parameterValueType, which has no named values.
 */
namespace Qdraw
{
	public enum parameterValueType
	{
	}
}
