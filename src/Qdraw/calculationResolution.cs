/*
 * Declares the Qdraw enum calculationResolution; it defines no named members.
 */
namespace Qdraw
{
	public enum calculationResolution
	{
	}
}
