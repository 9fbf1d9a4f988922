/*
 * Dialog-styled activity for editing the jet nozzle tilt. OnCreate builds the layout, wires both
 * buttons, creates the controller through the main activity, then raises Created so the controller
 * fills the controls; Close ends with an OK result and the cancel button with a canceled one.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CyraNor;

namespace LanraRio
{
    [Activity(Label = "Jet Nozzle Tilt", Theme = "@android:style/Theme.Dialog", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public partial class JetNozzleTiltActivity : Activity, IJetNozzleTiltView
    {
        public event Action Created;
        public event Action<JetNozzleTilt> Set;

        private JetNozzleTiltController controller;
        private NumberFormatInfo numberFormatInfo;

        public NumberFormatInfo NumberFormat
        {
            get
            {
                return numberFormatInfo;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Android requires window features to be requested before SetContentView, so this
            // order must stay.
            RequestWindowFeature(WindowFeatures.IndeterminateProgress);
            SetContentView(Resource.Layout.JetNozzleTilt);
            SetLayoutOrientation();

            numberFormatInfo = new NumberFormatInfo();

            ((Button)FindViewById(Resource.Id.jetNozzleTiltSetButton)).Click += HandleSetClick;
            ((Button)FindViewById(Resource.Id.jetNozzleTiltCancelButton)).Click += HandleCancelClick;

            // The controller subscribes to Created in its constructor, so it must exist before
            // Created is raised or the controls stay unfilled.
            controller = LanraRioActivity.GetController().CreateJetNozzleTiltController(this);

            if (Created != null)
            {
                Created();
            }
        }

        private void HandleCancelClick(object sender, EventArgs e)
        {
            SetResult(Result.Canceled);
            Finish();
        }

        public void Close()
        {
            SetResult(Result.Ok);
            Finish();
        }

        /// <summary>
        /// Orientation and keyboard changes are declared as handled, so the activity is not
        /// recreated and only the layout orientation is reapplied.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            SetLayoutOrientation();
        }
    }
}
