/*
 * View contract for one value alarm that takes minimum, maximum and alarm values, plus a settable
 * title and name.
 */
using System;
using System.Globalization;

namespace LanraRio
{
	public interface IValueAlarmView
	{
		event Action Created;

		NumberFormatInfo NumberFormat { get; }

		string AlarmName { set; }

		string ViewTitle { set; }

		void SetAlarmValues (float minimumValue, float maximumValue, float alarmValue);
	}
}
