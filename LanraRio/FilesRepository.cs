/*
 * Keeps log headers, log value bytes, messages and recipients as files in fixed subfolders of the
 * root path given to the constructor, and writes exports to a folder on external storage. Each
 * public method turns a name or object into a path through GetFolderPath and GetFilePath, then
 * reads, writes, appends or deletes that file in a single call. A log's header and its value bytes
 * use the same file name in two folders. Messages get one subfolder per user name and one file per
 * message Id, and recipients one file per user name, so saving again under the same key overwrites
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CyraNor;

namespace LanraRio
{
	/// <summary>
	/// Stores logs, messages and recipients as plain files under the app data root, one folder per
	/// kind; CSV exports go to a LanraRio folder on external storage.
	/// </summary>
	public class FilesRepository: IFilesRepository, IClientMessagesDatabase
	{
		/// <summary>
		/// LanraRioExternal has no entry here; GetFolderPath returns its path separately.
		/// </summary>
		private Dictionary<FolderType, string> folders;
		private string apkDataRootFolder;
		private string lanraRioExternalFolder;

		public FilesRepository (string rootFolderPath)
		{
			apkDataRootFolder = rootFolderPath;
			// The external path is fixed at construction; the folder itself is created only when
			// an export is saved.
			lanraRioExternalFolder = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "LanraRio");

			folders = new Dictionary<FolderType, string>();
			folders.Add(FolderType.LogData, "logData");
			folders.Add(FolderType.LogHeader, "logHeaders");
			folders.Add(FolderType.Messages, "messages");
			folders.Add(FolderType.Recipients, "recipients");

			// Creating the four internal folders up front lets the listing methods call
			// Directory.GetFiles without a missing-folder error.
			CreateFolders();
		}
	
		private void CreateFolders ()
		{
			CreateFolder(GetFolderPath(FolderType.LogData));
			CreateFolder(GetFolderPath(FolderType.LogHeader));
			CreateFolder(GetFolderPath(FolderType.Messages));
			CreateFolder(GetFolderPath(FolderType.Recipients));
		}
	
		private void CreateFolder(string folderPath)
		{
			if (!Directory.Exists(folderPath))
			{
				Directory.CreateDirectory(folderPath);
			}
		}

		private string GetFolderPath(FolderType folderType)
		{
			// Checked first because this kind has no entry in the dictionary; any other kind
			// missing from it throws KeyNotFoundException.
			if (folderType == FolderType.LanraRioExternal)
			{
				return lanraRioExternalFolder;
			}
			return Path.Combine(apkDataRootFolder, folders[folderType]);
		}

		private string GetFilePath(FolderType folderType, string fileName)
		{
			return Path.Combine(GetFolderPath(folderType), fileName);
		}
	
		private byte[] GetFileBytes(string filePath)
		{
			return File.ReadAllBytes(filePath);
		}
		
		private string GetFileText(string filePath)
		{
			return File.ReadAllText(filePath);
		}
		
		private void SaveFileText(string filePath, string text)
		{
			File.WriteAllText(filePath, text);
		}
		
		private void SaveFileBytes(string filePath, byte[] bytes)
		{
			File.WriteAllBytes(filePath, bytes);
		}
		
		/// <summary>
		/// File.Create truncates an existing file of that name; the caller owns the returned writer
		/// and must dispose it to close the file.
		/// </summary>
		public BinaryWriter GetLogDataWriter(string fileName)
		{
			return (new BinaryWriter(File.Create(GetFilePath(FolderType.LogData, fileName))));
		}
	
		private void DeleteFile(string filePath)
		{
			File.Delete(filePath);
		}
		
		/// <summary>
		/// Reads the whole data file into memory and stores it on the log.
		/// </summary>
		public void GetLogData(Log log)
		{
			log.ValuesData = GetFileBytes(GetFilePath(FolderType.LogData, log.FileName));
		}
		
		public void SaveLogHeader(Log log)
		{
			SaveFileText(GetFilePath(FolderType.LogHeader, log.FileName), log.SerializedLogHeader);
		}
		
		/// <summary>
		/// FileMode.Append creates the file when it is missing, so the first chunk of a transfer
		/// starts it and later chunks are added in call order.
		/// </summary>
		public void AppendLogData(Log log, byte[] data)
		{
			using(FileStream stream = new FileStream(GetFilePath(FolderType.LogData, log.FileName), FileMode.Append, FileAccess.Write))
			{
				stream.Write(data, 0, data.Length);
			}
		}
		
		public void SaveLogData(Log log)
		{
			SaveFileBytes(GetFilePath(FolderType.LogData, log.FileName), log.ValuesData);
		}
		
		public string GetLogHeader(string fileName)
		{
			return GetFileText(GetFilePath(FolderType.LogHeader, fileName));
		}
		
		public List<string> GetAllLogHeaders()
		{
			List<string> logHeaders = new List<string>();
			// The order follows Directory.GetFiles, which does not sort; LogsCollection orders
			// logs by date itself.
			string[] files = Directory.GetFiles(GetFolderPath(FolderType.LogHeader));
			foreach(string filePath in files)
			{
				logHeaders.Add(GetFileText(filePath));
			}
			return logHeaders;
		}
	
		public void DeleteLogData(string fileName)
		{
			DeleteFile(GetFilePath(FolderType.LogData, fileName));
		}

		public void DeleteLogHeader(string fileName)
		{
			DeleteFile(GetFilePath(FolderType.LogHeader, fileName));
		}

		public void SaveExternalLanraRioFile (string fileName, byte[] fileData)
		{
			// Creates the external folder on demand, since the constructor does not.
			CreateFolder(GetFolderPath(FolderType.LanraRioExternal));
			string filePath = GetFilePath(FolderType.LanraRioExternal, fileName);
			SaveFileBytes(filePath, fileData);
		}
		
		/// <summary>
		/// Creates the user's folder on every call, so reading messages for a new user gives an
		/// empty list.
		/// </summary>
		private string GetMessagesFolderPath(string username)
		{
			string folderPath = Path.Combine(GetFolderPath(FolderType.Messages), username);
			CreateFolder(folderPath);
			return folderPath;
		}

		private string GetMessagesFilePath(Message message, string username)
		{
			return Path.Combine(GetMessagesFolderPath(username), message.Id);
		}

		public List<Message> GetMessages(string username)
		{
			List<Message> messages = new List<Message>();
			string messagesFolderPath = GetMessagesFolderPath(username);
			string[] files = Directory.GetFiles(messagesFolderPath);
			foreach(string filePath in files)
			{
				messages.Add(Message.Deserialize(GetFileText(filePath)));
			}
			return messages;
		}

		public void SaveMessage(Message message, string username)
		{
			string messagesFilePath = GetMessagesFilePath(message, username);
			SaveFileText(messagesFilePath, message.Serialize());
		}

		public void DeleteMessage(Message message, string username)
		{
			string messagesFilePath = GetMessagesFilePath(message, username);
			DeleteFile(messagesFilePath);
		}

		/// <summary>
		/// Rewrites each message file with its current serialized state, so the sent state is
		/// whatever each message's Serialize output holds.
		/// </summary>
		public void MarkAsSent(List<Message> messagesList, string username)
		{
			SaveMessages(messagesList, username);
		}

		public void SaveMessages(List<Message> messages, string username)
		{
			messages.ForEach( m => SaveMessage(m, username));
		}

		private string GetRecipientsFilePath(Recipient recipient)
		{
			// The file is named by UserName, so two recipients with the same name share one file
			// and the later save wins.
			return Path.Combine(GetFolderPath(FolderType.Recipients), recipient.UserName);
		}

		public List<Recipient> GetRecipients()
		{
			List<Recipient> recipients = new List<Recipient>();
			string recipientsFolderPath = GetFolderPath(FolderType.Recipients);
			string[] files = Directory.GetFiles(recipientsFolderPath);
			foreach(string filePath in files)
			{
				recipients.Add(Recipient.Deserialize(GetFileText(filePath)));
			}
			return recipients;
		}

		public void SaveRecipient(Recipient recipient)
		{
			string recipientsFilePath = GetRecipientsFilePath(recipient);
			SaveFileText(recipientsFilePath, recipient.Serialize());
		}
	}
}
