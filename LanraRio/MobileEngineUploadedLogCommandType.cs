/*
 * Commands for an engine log that was already uploaded, covering CSV export, AFR chart and
 * deletion.
 */
namespace LanraRio
{
	enum MobileEngineUploadedLogCommandType
	{
		SaveAsCsvFile,

		ShowAfrChart,

		Delete
	}
}
