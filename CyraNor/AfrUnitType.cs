/*
 * Enumerates the AFR display units: Lambda (0) and AFR (1).
 */
namespace CyraNor
{
	public   enum AfrUnitType
	{
		Lambda	= 0,
		AFR	= 1,
	}

}
