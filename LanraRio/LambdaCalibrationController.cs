/*
 * Loads the configured lambda calibration into the view when the view is created, and saves the
 * edited values back to the configuration before closing the view.
 */
using CyraNor;

namespace LanraRio
{
	public class LambdaCalibrationController
	{
		private ILambdaCalibrationView view;
		private Configuration configuration;
		
		public LambdaCalibrationController (LambdaCalibrationActivity lambdaCalibrationActivity, Configuration configuration)
		{
			view = lambdaCalibrationActivity;
			view.Created += HandleViewCreated;
			view.Save += HandleViewSave;
			this.configuration = configuration;
		}		

		private void HandleViewSave (LambdaCalibration lambdaCalibration)
		{
			configuration.ChangeLambdaCalibration (lambdaCalibration);
			view.Close ();
		}
		
		private void HandleViewCreated ()
		{
			// The separator is set first so that the values below are formatted with it.
			view.NumberFormat.NumberDecimalSeparator = configuration.DecimalSeparator.Value;
			view.SetLambdaCalibrationControlsValues (configuration.LambdaCalibration);
		}	
	}
}
