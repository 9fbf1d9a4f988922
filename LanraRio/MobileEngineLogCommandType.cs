/*
 * Commands for an engine log on the mobile, covering notes, upload, CSV export, AFR chart and
 * deletion.
 */
namespace LanraRio
{
	enum MobileEngineLogCommandType
	{
		AddNotesBeforeUpload,

		UploadToServer,

		SaveAsCsvFile,

		ShowAfrChart,

		Delete
	}
}
