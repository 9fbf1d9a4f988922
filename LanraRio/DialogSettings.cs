/*
 * Holds the texts and progress options for a dialog; the buttons default to the shared OK and
 * Cancel resource texts, and progress starts indeterminate with a maximum of zero.
 */
using CyraNor;
using CyraNor.Properties;

namespace LanraRio
{
	public class DialogSettings
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string OkButtonText { get; set; }
		public string CancelButtonText { get; set; }
		
		public bool ProgressIndeterminate { get; set; }
		public int ProgressMax { get; set; }
		
		
		public DialogSettings ()
		{
			OkButtonText = Resources.ViewOKButtonText;
			CancelButtonText = Resources.ViewCancelButtonText;
			
			ProgressIndeterminate = true;
			ProgressMax = 0;
		}
	}
}
