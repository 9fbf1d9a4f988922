/*
 * Carries one progress report: processed amount out of a total, a guid for the request, and the
 * state; all four stay settable after construction.
 */
using System;

namespace LanraRio
{
	public class ProgressEventArgs: EventArgs 
	{
		int m_processedSize;
		long m_totalSize;
		string m_guid;
		ProgressState m_state;
		/// <summary>
		/// Values are stored as given, and nothing checks that processedSize stays within
		/// totalSize.
		/// </summary>
		public ProgressEventArgs( int processedSize, long totalSize, string guid, ProgressState status)
		{
			m_processedSize = processedSize;
			m_totalSize = totalSize;
			m_guid = guid;
			m_state = status;
		}

		public int ProcessedSize
		{
			get{ return m_processedSize; }
			set{ m_processedSize = value; }
		}

		public long TotalSize
		{
			get{ return m_totalSize; }
			set{ m_totalSize = value; }
		}

		public string Guid
		{
			get{ return m_guid; }
			set{ m_guid = value; }
		}

		public ProgressState State
		{
			get{ return m_state; }
			set{ m_state = value; }
		}
	}
}
