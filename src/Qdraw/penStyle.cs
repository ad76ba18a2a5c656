/*
 * Qdraw pen styles, numbered from zero: solid is 0 and dash is 1.
 */
namespace Qdraw
{
	public enum penStyle
	{
		solid,
		dash,
	}
}
