/*
 * Log file storage contract that extends the client message database. Log headers and log data are
 * handled separately, addressed by file name, and can be appended, listed and deleted. External
 * files can also be saved.
 */
using System.IO;
using System.Collections.Generic;
using CyraNor;

namespace LanraRio
{
	public interface IFilesRepository : IClientMessagesDatabase
	{
		BinaryWriter GetLogDataWriter (string fileName);

		void GetLogData (Log log);

		void SaveLogHeader (Log log);

		void AppendLogData (Log log, byte[] data);

		void SaveLogData (Log log);

		string GetLogHeader (string fileName);

		List<string> GetAllLogHeaders ();

		void DeleteLogData (string fileName);

		void DeleteLogHeader (string fileName);

		void SaveExternalLanraRioFile (string fileName, byte[] fileData);
	}
}
