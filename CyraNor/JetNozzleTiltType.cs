/*
 * Enumerates four jet nozzle tilt modes, explicitly numbered 0 to 3.
 */
namespace CyraNor
{
	public   enum JetNozzleTiltType
	{
		Off	= 0,
		Down	= 1,
		Up	= 2,
		UpAboveSpeed	= 3,
	}

}
