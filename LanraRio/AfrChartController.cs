using Android.OS;

using CyraNor;

namespace LanraRio
{
		public class AfrChartController
		{
			private IAfrChartView view;
			private Log log;

			public AfrChartController (AfrChartActivity activity, Log log)
			{
				view = activity;
				view.Created += HandleViewCreated;
				
				this.log = log;
			}
			
			private void HandleViewCreated ()
			{				
				var converter = log.GetStatusValuesConverter();
				
				// A new configuration fixes the AFR unit for this chart no matter what the user
				// has set.
				Configuration configuration = new Configuration();
				configuration.AfrUnitType = AfrUnitType.Lambda;
				converter.UserConfiguration = configuration;
				converter.StatusValues.SetUserConfiguration(configuration);
				
				int i = 0;
				view.BeginAddingPoints();
				while (converter.ConvertSingleLine ()) {
					// Only every 10th converted line is plotted.
					if (i % 10 == 0) {
						float afr = converter.StatusValues[StatusValueType.Afr].Value;												
						// RPM is divided by 1000 so it is plotted in thousands, on a scale near
						// the AFR values.
						float rpm = converter.StatusValues[StatusValueType.Rpm].Value / 1000;
						float time = converter.StatusValues[StatusValueType.Timestamp].Value;
						view.AddPoint(afr, rpm, time);
					}
					i++;
				}				
				view.FinishAddingPoints();
			}
		}
}
