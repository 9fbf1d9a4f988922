/*
 * Dialog for reading and editing the notes of one log, picked by the index in the intent extras.
 * OnCreate loads the layout, wires the Save and Cancel buttons and creates the controller. It then
 * raises Created, which lets the controller fill the text box through SetLogNotes. Save hands the
 * current text to subscribers, and finishing with Ok is left to Close. Cancel finishes with
 * Canceled without raising Save.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace LanraRio {
    [Activity(Label="@string/LogNotesChartLabel",
              Theme="@android:style/Theme.Dialog",
              ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class LogNotesActivity : Activity, ILogNotesView {
        private Action created;
        private Action<string> saveAction;
        private EditText logNotesEditText;
        private LogNotesController controller;

        public event Action Created {
            add {
                created += value;
            }
            remove {
                created -= value;
            }
        }

        public event Action<string> Save {
            add {
                saveAction += value;
            }
            remove {
                saveAction -= value;
            }
        }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            // Enables the title-bar progress indicator, which must be requested before
            // SetContentView.
            RequestWindowFeature(WindowFeatures.IndeterminateProgress);
            SetContentView(Resource.Layout.logNotes);
            logNotesEditText = FindViewById<EditText>(Resource.Id.log_note_edittext);
            Button saveButton = (Button)FindViewById(Resource.Id.log_note_save_button);
            Button cancelButton = (Button)FindViewById(Resource.Id.log_note_cancel_button);
            saveButton.Click += HandleSaveClick;
            cancelButton.Click += HandleCancelClick;
            var logsCollectionIndex = Intent.Extras.GetInt(LogsCollection.IndexKey);
            controller = LanraRioActivity.GetController().CreateLogNotesController(this, logsCollectionIndex);
            // Raised synchronously on the UI thread after the controller has subscribed, so
            // SetLogNotes can set the EditText directly.
            FireCreated();
        }

        public void SetLogNotes(string logNotes) {
            logNotesEditText.Text = logNotes;
        }

        private void FireCreated() {
            if(created != null) {
                created();
            }
        }

        void HandleCancelClick (object sender, EventArgs e)
        {
            SetResult (Result.Canceled);
            Finish ();
        }

        public void Close() {
            SetResult (Result.Ok);
            Finish();
        }

        /// <summary>
        /// Does not finish the activity; the dialog stays open until a handler calls Close.
        /// </summary>
        void HandleSaveClick (object sender, EventArgs e)
        {
            string logNotes = logNotesEditText.Text;
            if(saveAction != null) {
                saveAction(logNotes);
            }
        }
    }
}
