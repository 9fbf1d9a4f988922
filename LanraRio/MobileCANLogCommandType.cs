/*
 * Commands for a CAN log on the mobile, covering notes, upload and deletion.
 */
namespace LanraRio
{
	enum MobileCANLogCommandType
	{
		AddNotesBeforeUpload,

		UploadToServer,

		Delete
	}
}
