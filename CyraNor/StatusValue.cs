/*
 * Represents one displayed measurement whose value is stored in base (metric) form. Each set of
 * that value is clamped to the base limits, and the alarm state is re-evaluated. Reading it
 * converts to the measurement system chosen in UserConfiguration, where AFR, pressure and
 * temperature types follow the user's unit choice and every other type stays metric. The same
 * converter supplies the unit, label and decimal count, so changing UserConfiguration changes
 * every display property at once. The alarm works on the same base scale, and subscribers are
 * notified only when its on/off state flips.
 */
using System;
using System.Globalization;

namespace CyraNor
{
	public class StatusValue
	{
        /// <summary>
        /// Explicit backing delegate for AlarmActiveChanged, invoked with this value's Type.
        /// </summary>
        private Action<StatusValueType> AlarmActiveChangedEventHandler;

        public event Action<StatusValueType> AlarmActiveChanged
        {
            add { AlarmActiveChangedEventHandler += value; }
            remove { AlarmActiveChangedEventHandler -= value; }
        }

        public UserConfiguration UserConfiguration { get; set; }

        public Boolean CanBeTurnedOff { get; set; }

        public Boolean TurnedOn { get; set; }

        public int PidIndex { get; set; }

        public String TextValue { get; set; }
        
        private float baseValue;
        /// <summary>
        /// Clamps into BaseMinimumValue..BaseMaximumValue, so the limits must be set first. With
        /// min 0 and max 100, setting 120 stores 100; while both limits are still 0, any value
        /// stores 0. Every set re-evaluates the alarm.
        /// </summary>
        public float BaseValue
        {
            get
            { 
                return baseValue; 
            }
            set
            {
                if (value < BaseMinimumValue)
                    baseValue = BaseMinimumValue;
                else if (value > BaseMaximumValue)
                    baseValue = BaseMaximumValue;
                else
                    baseValue = value;

                CalculateAlarmActive();
            }
        }

        public Boolean TextType { get; set; }
        
        public String BaseLabel { get; set; }

        public String BaseUnit { get; set; }

        public float BaseMinimumValue { get; set; }

        public float BaseMaximumValue { get; set; }

        public StatusValueType Type { get; set; }

        public UseSpecialValueType SpecialValueType { get; set; }

        public String SpecialValue { get; set; }

        public int SpecialValueTrigger { get; set; }

        public int BaseDecimals { get; set; }

        public int Decimals
        {
            get
            {
                return GetMeasurementConverter().GetDecimals(BaseDecimals, Type);
            }
        }

        public String DecimalSeparator
        {
            get
            {
                // Reads the separator from UserConfiguration, which the constructor fills with a
                // default instance so it is never unset after construction.
                return DecimalSeparators.Get(UserConfiguration.DecimalSeparatorType).Value;
            }
        }

        public bool Computable { get; set; }
        
        public String ValueFormatted
        {
            get
            {
                // Priority is text value first, then the special-value substitute, then the
                // formatted number.
                if (TextType)
                {
                    return TextValue;
                }
                else if (UseSpecialValue())
                {
                    return SpecialValue;
                }
                else
                {
                    NumberFormatInfo numberFormat = new NumberFormatInfo();
                    numberFormat.NumberDecimalDigits = Decimals;
                    numberFormat.NumberDecimalSeparator = DecimalSeparator;
                    numberFormat.NumberGroupSeparator = "";
                    // Rounds to Decimals and formats with no group separator. For example,
                    // 1234.567 with 1 decimal and a comma separator gives "1234,6".
                    return Math.Round(Value, Decimals).ToString("N", numberFormat);
                }
            }
        }

        public String ValueFormattedWithUnit
        {
            get
            {
                // The unit is appended only to numeric output, never to text or special-value
                // output.
                if(!TextType && !UseSpecialValue())
                {
                    String valueFormatted = ValueFormatted;
                    if (Unit != "")
                        valueFormatted = valueFormatted + @" " + Unit;
                    return valueFormatted;
                }
                else
                    return ValueFormatted;
            }
        }

        /// <summary>
        /// Compares the clamped base value, not the converted one, against the integer trigger.
        /// </summary>
        private bool UseSpecialValue()
        {
            switch (SpecialValueType)
            {
                case UseSpecialValueType.EqualsTrigger:
                    return BaseValue == SpecialValueTrigger;
                case UseSpecialValueType.GreaterThanTrigger:
                    return BaseValue > SpecialValueTrigger;
                case UseSpecialValueType.LessThanTrigger:
                    return BaseValue < SpecialValueTrigger;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The alarm starts inactive while AlarmBaseValue starts at 0. The first BaseValue set that
        /// is 0 or more therefore turns the alarm on and raises AlarmActiveChanged.
        /// </summary>
        public StatusValue()
        {
			BaseLabel = "";
			BaseUnit = "";
			BaseDecimals = 1;
			SpecialValueType = UseSpecialValueType.No;
			Computable = false;
			UserConfiguration = new UserConfiguration();
            alarmActive = false;
        }

        /// <summary>
        /// Goes through the BaseValue setter, so the alarm is recalculated as well.
        /// </summary>
        public void SetDefaultValue()
        {
            BaseValue = BaseMinimumValue;
        }

        private float ConvertValueFromBase(float value)
        {
            return GetMeasurementConverter().ConvertValueFromMetric(value, Type);
        }

        private float ConvertValueToBase(float value)
        {
            return GetMeasurementConverter().ConvertValueToMetric(value, Type);
        }

        /// <summary>
        /// Base values pass through ConvertValueFromMetric, so the stored base is metric and this
        /// returns the value in the user's system.
        /// </summary>
        public float Value
        {
            get
            {
                return ConvertValueFromBase(BaseValue);
            }
        } 

        public float MinimumValue
        {
            get
            {
                return ConvertValueFromBase(BaseMinimumValue);
            }
        }

        public float MaximumValue
        {
            get
            {
                return ConvertValueFromBase(BaseMaximumValue);
            }
        }

        public String Unit
        {
            get
            {
                return GetMeasurementConverter().GetUnit(BaseUnit, Type);
            }
        }

        public String Label
        {
            get
            {
                return GetMeasurementConverter().GetLabel(BaseLabel, Type);
            }
        }

        public String LabelWithPIDAvailability
        {
            get
            {
                // Values that can be switched off get an "(on)" or "(off)" suffix; all others show
                // the plain label.
                if (CanBeTurnedOff)
                {
                    if (TurnedOn)
                        return Label + " (on)";
                    else
                        return Label + " (off)"; 
                }
                else
                {
                    return Label;
                }
            }
        }

        /// <summary>
        /// Resolves the converter anew on each call from the current UserConfiguration, so unit
        /// changes take effect immediately. The temperature unit governs four types.
        /// </summary>
        private MetricConverter GetMeasurementConverter()
        {
            MeasurementSystemType measurementSystemType;

            switch (Type)
            {
                case StatusValueType.Afr:
                    measurementSystemType = Units<AfrUnitType>.Get(UserConfiguration.AfrUnitType).MeasurementSystemType;
                    break;
                case StatusValueType.Pressure:
                    measurementSystemType = Units<PressureUnitType>.Get(UserConfiguration.PressureUnitType).MeasurementSystemType;
                    break;
                case StatusValueType.TempEngine:
                case StatusValueType.TempExhaust:
                case StatusValueType.TempIntake:
                case StatusValueType.Egt:
                    measurementSystemType = Units<TemperatureUnitType>.Get(UserConfiguration.TemperatureUnitType).MeasurementSystemType;
                    break;
                default:
                    measurementSystemType = MeasurementSystemType.Metric;
                    break;
            }

            return MeasurementSystems.Get(measurementSystemType).Converter;
        }

        #region Alarm

        private float defaultBaseAlarmValue;
        public float DefaultBaseAlarmValue
        {
            get
            {
                // A stored value of 0 means unset and falls back to the base maximum.
                if (defaultBaseAlarmValue == 0)
                    return BaseMaximumValue;
                else
                    return defaultBaseAlarmValue;
            }
            set
            {
                defaultBaseAlarmValue = value;
            }
        }

        private float alarmBaseValue;
        public float AlarmBaseValue
        {
            get
            {
                return alarmBaseValue;
            }
            set
            {
                alarmBaseValue = value;
                CalculateAlarmActive();
            }
        }

        private Boolean alarmActive;
        public Boolean AlarmActive
        {
            get
            {
                return alarmActive;
            }
        }

        private void CalculateAlarmActive()
        {
            Boolean previousValue = alarmActive;

            // The comparison is inclusive, so a value equal to the threshold raises the alarm. The
            // event fires only when the state flips, not on every update.
            alarmActive = BaseValue >= AlarmBaseValue;

            if (previousValue != alarmActive)
            {
                if (AlarmActiveChangedEventHandler != null)
                    AlarmActiveChangedEventHandler(Type);
            }
        }

        public float AlarmValue
        {
            get
            {
                return ConvertValueFromBase(AlarmBaseValue);
            }
            set
            {
                // The displayed value is converted back to base form, and the AlarmBaseValue
                // setter then recalculates the alarm.
                AlarmBaseValue = ConvertValueToBase(value);
            }
        }

        public String AlarmValueFormatted
        {
            get
            {
                // Uses the same rounding and separator rules as ValueFormatted, but has no text or
                // special-value substitution.
                NumberFormatInfo numberFormat = new NumberFormatInfo();
                numberFormat.NumberDecimalDigits = Decimals;
                numberFormat.NumberDecimalSeparator = DecimalSeparator;
                numberFormat.NumberGroupSeparator = "";
                return Math.Round(AlarmValue, Decimals).ToString("N", numberFormat);
            }
        }

        #endregion

        public String LabelWithUnit
        {
            get
            {
                String label = Label;
                if (Unit != "")
                {
                    // Produces "Label [unit]" and leaves out the brackets when the unit is empty.
                    label = label + String.Format(" [{0}]", Unit);
                }
                return label;
            }
        }

        public String AlarmId
        {
            get
            {
                return "Alarm" + Type.ToString();
            }
        }

        public ValueColor Color 
        { 
            get
            {
                // Colors are chosen from the clamped base value, independent of the user's units.
                return new ValueToColorConverter(Type).Get(baseValue);
            }
            
        }
    }
}
