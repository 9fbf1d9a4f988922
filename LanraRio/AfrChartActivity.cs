/*
 * Shows a log's AFR and RPM readings as two series plotted against time in a full-window chart
 * dialog. OnCreate builds the chart, gets a controller for the log whose index arrives in the
 * intent extras, and then raises Created. The IAfrChartView methods post each chart change to the
 * UI thread.
 */
using System;
using Android.App;
using Android.Views;
using Android.Content;
using Android.OS;
using Steema.TeeChart.Themes;
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using Android.Graphics;

namespace LanraRio
{
	[Activity (Label="AFR Chart",
		Theme="@android:style/Theme.Dialog",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]			
	public class AfrChartActivity : Activity, IAfrChartView
	{
		private Action created;
		private AfrChartController controller;
		private TChart chart;

		public event Action Created {
			add {
				created += value;
			}
			remove {
				created -= value;
			}
		}

		protected override void OnCreate (Bundle bundle) {
			base.OnCreate (bundle);
			chart = new TChart (ApplicationContext);
            chart.Zoom.Style = ZoomStyles.Classic;
			new BlackIsBackTheme(chart.Chart).Apply();
			Type seriesType = Utils.SeriesTypesOf[0];
			chart.Header.Visible = false;
			chart.Legend.Alignment = LegendAlignments.Bottom;
			// Both series use the first type in Utils.SeriesTypesOf. Index 0 is AFR and index 1 is
			// RPM, and the point methods below rely on that order.
			chart.Series.Add(seriesType);
			chart.Series.Add(seriesType);
			chart.Series[0].Title = "AFR";
			chart.Series[1].Title = "RPM";
			SetContentView(chart);
			Window.SetLayout(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.FillParent);
			var logsCollectionIndex = Intent.Extras.GetInt(LogsCollection.IndexKey);
			// The controller exists before Created is raised, so any handler it subscribes while
			// being created is in place when the thread fires.
			controller = LanraRioActivity.GetController ().CreateAfrChartController (this, logsCollectionIndex);
			// Created is raised on a worker thread so loading the log's points does not block
			// OnCreate; handlers therefore run off the UI thread, and the chart calls below post
			// their work to it.
			new System.Threading.Thread (FireCreatedThread).Start();
		}

		private void FireCreatedThread() {
			FireCreated ();
		}
		
		private void FireCreated() {
			if(created != null) {
				created();
			}
		}

		public void AddPoint(float afr, float rpm, float time) {
			RunOnUiThread(() => {
				// Time is the X value and the reading is the Y value in both series.
				chart.Series[0].Add(time, afr);
				chart.Series[1].Add(time, rpm);
			});
		}

		public void BeginAddingPoints() {
			RunOnUiThread(() => {
				// Pairs with the EndUpdate calls in FinishAddingPoints.
				chart.Series[0].BeginUpdate();
				chart.Series[1].BeginUpdate();
			});
		}

		public void FinishAddingPoints() {
			RunOnUiThread(() => {
				chart.Series[0].EndUpdate();
				chart.Series[1].EndUpdate();
			});
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GC.Collect();
		}
	}
}
