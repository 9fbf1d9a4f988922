/*
 * View contract for lambda calibration, with events for creation and saving, a setter for control
 * values, and a number format.
 */
using System;
using System.Globalization;
using CyraNor;

namespace LanraRio
{
	public interface ILambdaCalibrationView
	{
		event Action Created;

		event Action<LambdaCalibration> Save;

		NumberFormatInfo NumberFormat { get; }

		void SetLambdaCalibrationControlsValues (LambdaCalibration lambdaCalibration);

		void Close ();
	}
}
