/*
 * View contract for editing log notes, which come back as text through Save.
 */
using System;

namespace LanraRio
{
	public interface ILogNotesView
	{
		event Action Created;

		event Action<string> Save;

		void SetLogNotes (string logNotes);

		void Close ();
	}
}
