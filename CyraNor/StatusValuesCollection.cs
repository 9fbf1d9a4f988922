/*
 * Keeps one StatusValue per StatusValueType in a dictionary. Each entry is built at construction
 * with fixed base ranges, labels and units, and is then reset through SetDisconnectedValues.
 * Callers read and replace entries through the indexer, get them sorted by label, and push one
 * shared UserConfiguration into every entry. Copy carries base values into a fresh collection.
 * SetPIDAvailability switches the entries that can be turned off on or off from a PIDAvailability,
 * and raises PIDAvailabilityChanged once when any entry's flag flipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyraNor;

namespace CyraNor
{
    public class StatusValuesCollection
    {
        /// <summary>
        /// Raised at most once per SetPIDAvailability call, and only if at least one TurnedOn flag
        /// changed; handlers get no arguments, so they must read the collection again to see which
        /// entries moved.
        /// </summary>
        public event Action PIDAvailabilityChanged;

        /// <summary>
        /// Every key is added in InitializeStatusValues; looking up a type that was never added,
        /// through the indexer or Copy, throws KeyNotFoundException.
        /// </summary>
        public Dictionary<StatusValueType, StatusValue> StatusValues;

        /// <summary>
        /// Stored only so Copy can hand the same configuration to the new collection; it stays null
        /// until SetUserConfiguration is called.
        /// </summary>
        private UserConfiguration userConfiguration;

        /// <summary>
        /// Order matters here: the entries must exist before SetDisconnectedValues can reset each
        /// of them.
        /// </summary>
        public StatusValuesCollection()
        {
            this.InitializeStatusValues();
            this.SetDisconnectedValues();
        }

        private void InitializeStatusValues()
        {

            //this is needed because were are using the alarms as settings in our web application
            //all the values transferred and saved will be always corresponding to metric system
            StatusValues = new Dictionary<StatusValueType, StatusValue>();
            // Each entry gets only base settings here; Type is filled in by the loop at the end of
            // this method.
            StatusValues.Add(StatusValueType.Afr, new StatusValue() { BaseLabel = "Lambda", BaseMinimumValue = 0.64f, BaseMaximumValue = 1.43f, BaseDecimals = 2 });
            StatusValues.Add(StatusValueType.EcuPower, new StatusValue() { BaseLabel = "Ecu power", BaseUnit = "V", BaseMinimumValue = 0f, BaseMaximumValue = 20f });
            StatusValues.Add(StatusValueType.Pressure, new StatusValue() { BaseLabel = "Pressure", BaseUnit = "kPa", BaseMinimumValue = -3.5f, BaseMaximumValue = 252f });
            StatusValues.Add(StatusValueType.Rpm, new StatusValue() { BaseLabel = "RPM", BaseUnit = "rpm", BaseMinimumValue = 0, BaseMaximumValue = 10500f, BaseDecimals = 0 });
            StatusValues.Add(StatusValueType.TempEngine, new StatusValue() { BaseLabel = "Engine temp", BaseUnit = "℃", BaseMinimumValue = -10f, BaseMaximumValue = 120f });
            StatusValues.Add(StatusValueType.TempExhaust, new StatusValue() { BaseLabel = "Exhaust temp", BaseUnit = "℃", BaseMinimumValue = -10f, BaseMaximumValue = 140f });
            StatusValues.Add(StatusValueType.TempIntake, new StatusValue() { BaseLabel = "Intake temp", BaseUnit = "℃", BaseMinimumValue = -10f, BaseMaximumValue = 100f });
            StatusValues.Add(StatusValueType.Throttle, new StatusValue() { BaseLabel = "Throttle", BaseUnit = "%", BaseMinimumValue = 0f, BaseMaximumValue = 101f });
            StatusValues.Add(StatusValueType.HeaterCurrent, new StatusValue() { BaseLabel = "Heater current", BaseUnit = "", BaseMinimumValue = 0f, BaseMaximumValue = 10000f, BaseDecimals = 0 });
            StatusValues.Add(StatusValueType.HeaterVoltage, new StatusValue() { BaseLabel = "Heater voltage", BaseUnit = "", BaseMinimumValue = 0f, BaseMaximumValue = 10000f, BaseDecimals = 0 });
            // IgnitionAngle uses UseSpecialValueType.EqualsTrigger with trigger 0 and text "n/a",
            // while Egt below sets a trigger and text but UseSpecialValueType.No.
            StatusValues.Add(StatusValueType.IgnitionAngle, new StatusValue() { BaseLabel = "Ignition angle", BaseUnit = "°", BaseMinimumValue = 0f, BaseMaximumValue = 50f, DefaultBaseAlarmValue = 40f, Computable = true, SpecialValueType = UseSpecialValueType.EqualsTrigger, SpecialValueTrigger = 0, SpecialValue = "n/a" });
            StatusValues.Add(StatusValueType.DtcCode, new StatusValue() { BaseLabel = "Check engine", BaseUnit = "", TextType = true, BaseMinimumValue = 0f, BaseMaximumValue = 1f });
            StatusValues.Add(StatusValueType.Egt, new StatusValue() { BaseLabel = "EGT", BaseUnit = "℃", BaseMinimumValue = 0f, BaseMaximumValue = 1100f, DefaultBaseAlarmValue = 900f, BaseDecimals = 0, SpecialValueType = UseSpecialValueType.No, SpecialValueTrigger = 500, SpecialValue = "COLD" });
            StatusValues.Add(StatusValueType.Timestamp, new StatusValue() { BaseLabel = "Timestamp", Computable = true, BaseUnit = "", BaseMinimumValue = 0f, BaseMaximumValue = Int32.MaxValue, BaseDecimals = 2, SpecialValueType = UseSpecialValueType.No });
            StatusValues.Add(StatusValueType.NoiseLevel, new StatusValue() { BaseLabel = "Noise level", Computable = false, BaseUnit = "", BaseMinimumValue = 0f, BaseMaximumValue = Int32.MaxValue, BaseDecimals = 0, SpecialValueType = UseSpecialValueType.No });
            StatusValues.Add(StatusValueType.Memory, new StatusValue() { BaseLabel = "Memory", BaseUnit = "", TextType = true }) ;
            StatusValues.Add(StatusValueType.FuelPressure, new StatusValue() { BaseLabel = "Fuel pressure", BaseUnit = "kPa", BaseMinimumValue = 0, BaseMaximumValue = 1001f });
            StatusValues.Add(StatusValueType.PedalPosition, new StatusValue() { BaseLabel = "Pedal position", BaseUnit = "%", BaseMinimumValue = 0f, BaseMaximumValue = 101f });
            StatusValues.Add(StatusValueType.VehicleSpeed, new StatusValue() { BaseLabel = "Vehicle speed", BaseUnit = "km/h", BaseMinimumValue = 0f, BaseMaximumValue = 6554f , BaseDecimals = 1 });
            StatusValues.Add(StatusValueType.Sensor2, new StatusValue() { BaseLabel = "Sensor 2", BaseUnit = "V", BaseMinimumValue = 0, BaseMaximumValue = 5.01f, BaseDecimals = 2 });
            // From here on every entry has CanBeTurnedOff set and a PidIndex from 0 to 14, 15
            // entries in all; only these are touched by SetPIDAvailability. This maximum works out
            // to 65535 / 10 = 6553.5.
            StatusValues.Add(StatusValueType.ThrottleBodyAirMassFlow, new StatusValue() { BaseLabel = "Throttle air flow", BaseUnit = "kg/h", BaseMinimumValue = 0, BaseMaximumValue = (255 * 256 + 255) / 10f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 0 });
            // The minimum is -6144 / 64 = -96; the same range is repeated for the ignition angle
            // entries that follow.
            StatusValues.Add(StatusValueType.IgnitionAngleOutputCylinder1, new StatusValue() { BaseLabel = "Ignition angle cylinder1", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 1 });
            StatusValues.Add(StatusValueType.IgnitionAngleOutputCylinder2, new StatusValue() { BaseLabel = "Ignition angle cylinder2", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 2 });
            StatusValues.Add(StatusValueType.IgnitionAngleOutputCylinder3, new StatusValue() { BaseLabel = "Ignition angle cylinder3", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 3 });
            StatusValues.Add(StatusValueType.OptimumIgnitionAngle, new StatusValue() { BaseLabel = "Optimum ignition angle", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 4 });
            StatusValues.Add(StatusValueType.BasicIgnitionAngle, new StatusValue() { BaseLabel = "Basic ignition angle", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 5 });
            StatusValues.Add(StatusValueType.DesiredIgnitionAngleAfterTorqueIntervention, new StatusValue() { BaseLabel = "Desired ignition angle", BaseUnit = "°", BaseMinimumValue = -6144f / 64f, BaseMaximumValue = 95.25f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 6 });
            StatusValues.Add(StatusValueType.RelativeAirCharge, new StatusValue() { BaseLabel = "Relative air charge", BaseUnit = "%", BaseMinimumValue = 0f, BaseMaximumValue = 1536f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 7 });
            // The maximum is 0.5 + 255 / 256, about 1.496.
            StatusValues.Add(StatusValueType.DesiredLambda, new StatusValue() { BaseLabel = "Desired lambda", BaseUnit = "", BaseMinimumValue = 0.5f, BaseMaximumValue = 0.5f + (255 / 256f), BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 8 });
            StatusValues.Add(StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder1, new StatusValue() { BaseLabel = "Retard cyl1", BaseUnit = "", BaseMinimumValue = 0, BaseMaximumValue = 255, BaseDecimals = 0, CanBeTurnedOff = true, PidIndex = 9 });
            StatusValues.Add(StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder2, new StatusValue() { BaseLabel = "Retard cyl2", BaseUnit = "", BaseMinimumValue = 0, BaseMaximumValue = 255, BaseDecimals = 0, CanBeTurnedOff = true, PidIndex = 10 });
            StatusValues.Add(StatusValueType.AntiKnockControlIgnitionAngleOffsetCylinder3, new StatusValue() { BaseLabel = "Retard cyl3", BaseUnit = "", BaseMinimumValue = 0, BaseMaximumValue = 255, BaseDecimals = 0, CanBeTurnedOff = true, PidIndex = 11 });
            // The integer product 65535 * 6144 = 402,647,040 still fits in an int before the float
            // division, giving a maximum of about 6143.9.
            StatusValues.Add(StatusValueType.MassFuelFlowInjected, new StatusValue() { BaseLabel = "Mass fuel flow injected", BaseUnit = "%", BaseMinimumValue = 0, BaseMaximumValue = (255 * 256 + 255) * 6144 / 65536f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 12 });
            StatusValues.Add(StatusValueType.FuelInjectionTime1, new StatusValue() { BaseLabel = "Fuel injection time 1", BaseUnit = "ms", BaseMinimumValue = 0, BaseMaximumValue = 419.424f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 13 });
            StatusValues.Add(StatusValueType.FuelInjectionTime2, new StatusValue() { BaseLabel = "Fuel injection time 2", BaseUnit = "ms", BaseMinimumValue = 0, BaseMaximumValue = 419.424f, BaseDecimals = 2, CanBeTurnedOff = true, PidIndex = 14 });
            
           
            // Each entry learns its own key only here, after all Adds. Copy relies on Type to find
            // the matching entry in the new collection. Setting a property on the value does not
            // modify the dictionary, so iterating Keys is fine.
            foreach (StatusValueType t in StatusValues.Keys)
            {
                StatusValues[t].Type = t;
            }
        }

        /// <summary>
        /// The setter swaps in the given object as it is. Its Type and UserConfiguration are not
        /// updated, so an entry stored under another key keeps its old Type.
        /// </summary>
        public StatusValue this[StatusValueType statusValueType]
        {
            get
            {
                return StatusValues[statusValueType];
            }
            set
            {
                StatusValues[statusValueType] = value;
            }
        }

        /// <summary>
        /// Also run by the constructor. Each entry resets itself through its own SetDefaultValue.
        /// </summary>
        public void SetDisconnectedValues()
        {
            foreach (var statusValue in StatusValues.Values)
            {
                statusValue.SetDefaultValue();
            }
        }

        /// <summary>
        /// Builds a new list sorted by BaseLabel on every call, independent of dictionary order;
        /// the default string comparer makes the order culture-sensitive.
        /// </summary>
        public List<StatusValue> GetOrderedValues()
        {
            return StatusValues.Values.OrderBy(v => v.BaseLabel).ToList();
        }

        /// <summary>
        /// Re-sorts the whole collection each time; an orderIndex outside 0 to count - 1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public StatusValue GetOrderedValue(int orderIndex)
        {
            return GetOrderedValues()[orderIndex];
        }

        /// <summary>
        /// The same instance is shared by every entry and also kept for Copy.
        /// </summary>
        public void SetUserConfiguration(UserConfiguration userConfiguration)
        {
            this.userConfiguration = userConfiguration;
            foreach (StatusValue sv in StatusValues.Values)
            {
                sv.UserConfiguration = userConfiguration;
            }
        }

        /// <summary>
        /// The new collection goes through its own constructor, so its entries start from their
        /// reset state and get this configuration. Only BaseValue is then copied across, matched by
        /// Type; other per-entry state, such as TurnedOn, is not copied.
        /// </summary>
        public StatusValuesCollection Copy()
        {
            StatusValuesCollection result = new StatusValuesCollection();
            result.SetUserConfiguration(this.userConfiguration);
            foreach (StatusValue statusValue in this.StatusValues.Values)
            {
                result.StatusValues[statusValue.Type].BaseValue = statusValue.BaseValue;
            }

            return result;
        }

        /// <summary>
        /// For example, if PidIndex 3 is reported unavailable while its entry is on, that entry is
        /// switched off, changed becomes true and the event fires once after the loop. Entries
        /// whose flag already matches leave changed false.
        /// </summary>
        public void SetPIDAvailability(PIDAvailability pidAvailability)
        {
            bool changed = false;
            bool isAvailable;
            // ToList takes a snapshot of the values, so handlers or other code replacing entries
            // cannot break this loop.
            foreach (StatusValue v in StatusValues.Values.ToList().Where(v => v.CanBeTurnedOff))
            {
                isAvailable = pidAvailability.IsPIDAvailable(v.PidIndex);
                if (v.TurnedOn != isAvailable)
                {
                    v.TurnedOn = isAvailable;
                    changed = true;
                }
            }

            if (changed)
            {
                // The null check covers the case where no handler is attached.
                if (PIDAvailabilityChanged != null) PIDAvailabilityChanged();
            }
        }
    }
}
