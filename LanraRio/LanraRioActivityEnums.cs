/*
 * Enumerations for the main activity's tabs, view types, gauges and thermometers.
 */
namespace LanraRio {
    
    
    public enum LanraRioActivityTabType
    {
        Gauges,
        Values,
        Logs,
        Map,
        Chat,
        Actions
    }

    public enum LanraRioActivityViewType
    {
        /// <summary>
        /// Values start at 1, so 0, the value of an unset field, names no view type.
        /// </summary>
        ValueAlarmView = 1,
        SignInView = 2
    }


    public enum LanraRioActivityGaugeType
    {
        Pressure,
        Rpm,
        Throttle,
        Afr
    }
	
    public enum LanraRioActivityTermometerType
    {
        Engine,
        Exhaust,
        Intake
    }
}
