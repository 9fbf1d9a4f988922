using System;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace LanraRio
{
	/// <summary>
	/// Sets the alarm value of one bank's status value. The value goes back to the main screen as
	/// the activity's result, under AlarmValueKey, with the bank index under BankIndexKey.
	/// </summary>
	[Activity (Label = "Value alarm", Theme="@android:style/Theme.Dialog", ConfigurationChanges =ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]	
	public class ValueAlarmActivity : Activity, IValueAlarmView
	{
		public const string BankIndexKey = "bankIndex";
		public const string AlarmValueKey = "alarmValue";

		private ValueAlarmController controller;
		private NumberFormatInfo numberFormatInfo;
		private int bankIndex;
		private float minimumValue;
		private float maximumValue;
		private EditText alarmValue;
		private SeekBar alarmValueSeekBar;

		public event Action Created = delegate {};
		public NumberFormatInfo NumberFormat { get { return numberFormatInfo; } }
		public string AlarmName { set { FindViewById<TextView> (Resource.Id.alarmName).Text = value; } }
		public string ViewTitle { set { Title = value; } }

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			RequestWindowFeature (WindowFeatures.IndeterminateProgress);
			SetContentView (Resource.Layout.ValueAlarm);

			// The controller sets the decimals and separator in Created, so it must exist before
			// Created fires.
			numberFormatInfo = new NumberFormatInfo();
			alarmValue = FindViewById<EditText> (Resource.Id.alarmValue);
			alarmValueSeekBar = FindViewById<SeekBar> (Resource.Id.alarmValueSeekBar);

			alarmValueSeekBar.ProgressChanged += HandleSeekBarProgressChanged;
			FindViewById<Button>(Resource.Id.alarmSaveButton).Click += HandleSaveClick;
			FindViewById<Button>(Resource.Id.alarmCancelButton).Click += HandleCancelClick;

			bankIndex = Intent.Extras.GetInt (BankIndexKey);
			controller = LanraRioActivity.GetController().CreateValueAlarmController (this, bankIndex);
			Created();
		}

		public void SetAlarmValues (float minimumValue, float maximumValue, float alarmValue)
		{
			this.minimumValue = minimumValue;
			this.maximumValue = maximumValue;
			FindViewById<TextView> (Resource.Id.alarmMinValue).Text = minimumValue.ToString ("F", numberFormatInfo);
			FindViewById<TextView> (Resource.Id.alarmMaxValue).Text = maximumValue.ToString ("F", numberFormatInfo);
			this.alarmValue.Text = alarmValue.ToString ("F", numberFormatInfo);
			alarmValueSeekBar.Progress = (int)((alarmValue - minimumValue) / (maximumValue - minimumValue) * alarmValueSeekBar.Max);
		}

		/// <summary>
		/// Only the user's moves write the field, so a typed value is not rounded to the bar's steps.
		/// </summary>
		private void HandleSeekBarProgressChanged (object sender, SeekBar.ProgressChangedEventArgs e)
		{
			if (e.FromUser) {
				alarmValue.Text = (minimumValue + (maximumValue - minimumValue) * e.Progress / alarmValueSeekBar.Max).ToString ("F", numberFormatInfo);
			}
		}

		private void HandleCancelClick (object sender, EventArgs e)
		{
			SetResult(Result.Canceled);
			Finish ();
		}

		/// <summary>
		/// A value that does not parse keeps the dialog open and returns nothing.
		/// </summary>
		private void HandleSaveClick (object sender, EventArgs e)
		{
			float value;
			if (!float.TryParse (alarmValue.Text, NumberStyles.Float, numberFormatInfo, out value)) {
				return;
			}
			var data = new Intent ();
			data.PutExtra (BankIndexKey, bankIndex);
			data.PutExtra (AlarmValueKey, value);
			SetResult (Result.Ok, data);
			Finish ();
		}
	}
}
