/*
 * Where a log is kept, either on the board or on the mobile device.
 */
namespace LanraRio
{
	public enum LogLocation
	{
		OnBoard,

		OnMobile
	}
}
