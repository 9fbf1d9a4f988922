/*
 * Fills a value alarm view from one status value once the view reports it is created: title,
 * number format from the value's decimals and separator, label with unit, and the minimum, maximum
 * and alarm values.
 */
namespace LanraRio
{
	public class ValueAlarmController
	{
		private IValueAlarmView view;
		private CyraNor.StatusValue statusValue;

		public ValueAlarmController(ValueAlarmActivity valueAlarmActivity, CyraNor.StatusValue statusValue)
		{
			view = valueAlarmActivity;
			view.Created += HandleViewCreated;
			this.statusValue = statusValue;
		}
	
		void HandleViewCreated () 
		{
			view.ViewTitle = CyraNor.Properties.Resources.ViewValueAlarmTitle;

			view.NumberFormat.NumberDecimalDigits = statusValue.Decimals;
			view.NumberFormat.NumberDecimalSeparator = statusValue.DecimalSeparator;
			view.AlarmName = statusValue.LabelWithUnit;

			view.SetAlarmValues(statusValue.MinimumValue, statusValue.MaximumValue, statusValue.AlarmValue);
		}
	}
}
