/*
 * Dialog-themed screen for editing the two lambda calibration factors A and B. OnCreate wires the
 * buttons, gets its controller from the main activity and then raises Created, on which the
 * controller sets the decimal separator and fills the fields. Save hands the parsed values back,
 * and the controller stores them and calls Close.
 */
using System;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using CyraNor;
using CyraNor.Properties;

namespace LanraRio
{
	[Activity (Label = "Lambda calibration", Theme="@android:style/Theme.Dialog", ConfigurationChanges =ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]	
	public class LambdaCalibrationActivity : Activity, ILambdaCalibrationView
	{
		private LambdaCalibrationController controller;
		private NumberFormatInfo numberFormatInfo;

		public event Action Created = delegate {};
		public event Action<LambdaCalibration> Save = delegate {};
		public NumberFormatInfo NumberFormat { get { return numberFormatInfo; } }		

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature (WindowFeatures.IndeterminateProgress);			
			SetContentView (Resource.Layout.LambdaCalibration);
			
			// Must exist before Created is raised, because the controller writes the configured
			// decimal separator into it; the same object is used both to display and to parse the
			// values.
			numberFormatInfo = new NumberFormatInfo();			

			FindViewById<Button>(Resource.Id.lambdaCalibrationSaveButton).Click += HandleSaveClick;
			FindViewById<Button>(Resource.Id.lambdaCalibrationCancelButton).Click += HandleCancelClick;
							
			controller = LanraRioActivity.GetController().CreateLambdaCalibrationController (this);
			Created();
		}

		private void HandleCancelClick (object sender, EventArgs e)
		{
			SetResult(Result.Canceled);
			Finish ();
		}
		
		public void Close ()
		{			
			SetResult(Result.Ok);
			Finish ();
		}
		
		private void HandleSaveClick (object sender, EventArgs e)
		{
			// Any exception inside this block, including one thrown by a Save handler, shows the
			// parse-error text and leaves the dialog open.
			try {
				var lambdaCalibration = new LambdaCalibration {
					A = float.Parse (FindViewById<EditText> (Resource.Id.lambdaCalibrationValueA).Text, numberFormatInfo),
					B = float.Parse (FindViewById<EditText> (Resource.Id.lambdaCalibrationValueB).Text, numberFormatInfo)
				};						
				Save (lambdaCalibration);
			} catch {
				FindViewById<TextView>(Resource.Id.lambdaCalibrationStatus).Text
					= CyraNor.Properties.Resources.ViewLambdaCalibrationParseError;
			}
		}
		
		public void SetLambdaCalibrationControlsValues (LambdaCalibration lambdaCalibration)
		{ 
			FindViewById<EditText> (Resource.Id.lambdaCalibrationValueA).Text 
				= lambdaCalibration.A.ToString(numberFormatInfo);
			FindViewById<EditText> (Resource.Id.lambdaCalibrationValueB).Text
				= lambdaCalibration.B.ToString(numberFormatInfo);
		}	
	}
}
