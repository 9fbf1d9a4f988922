/*
 * View contract for editing a jet nozzle tilt, with Created and Set events, a control setter and a
 * number format.
 */
using System;
using System.Globalization;
using CyraNor;

namespace LanraRio
{
	public interface IJetNozzleTiltView
	{
		event Action Created;

		event Action<JetNozzleTilt> Set;

		NumberFormatInfo NumberFormat { get; }

		void SetControlsValues (JetNozzleTilt jetNozzleTilt);

		void Close ();
	}
}
