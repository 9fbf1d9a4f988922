/*
 * Binds a notes view to one log. When the view is created it shows the log's notes, and on Save it
 * stores the text in the log, persists the header through the collection and closes the view.
 */
namespace LanraRio {
    public class LogNotesController {
        private ILogNotesView view;
        private LogsCollection logsCollection;
        private Log selectedLog;

        public LogNotesController(ILogNotesView activity, LogsCollection logsCollection, Log selectedLog) {
            view = activity;
            this.logsCollection = logsCollection;
            this.selectedLog = selectedLog;
            view.Created += HandleViewCreated;
            view.Save += HandleViewSave;
        }

        private void HandleViewSave(string logNotes) {
            selectedLog.Notes = logNotes;
            logsCollection.SaveLogHeader(selectedLog);
            view.Close();
        }

        private void HandleViewCreated() {
            view.SetLogNotes(selectedLog.Notes);
        }
    }
}
