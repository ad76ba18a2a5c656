/*
 * The Qdraw enum penNmb; it declares no named values either.
 */
namespace Qdraw
{
	public enum penNmb
	{
	}
}
