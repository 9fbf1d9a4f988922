/*
 * Commands for a CAN log that was already uploaded; deletion is the only one.
 */
namespace LanraRio
{
	enum MobileCANUploadedLogCommandType
	{
		Delete
	}
}
