/*
 * Enumerates decimal separators: Comma (0) and Dot (1).
 */
namespace CyraNor
{
	public   enum DecimalSeparatorType
	{
		Comma	= 0,
		Dot	= 1,
	}

}
