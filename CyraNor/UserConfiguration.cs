/*
 * Holds one user's preferences: unit choices, decimal separator, language, lambda calibration, and
 * mobile messaging details. Each enum setting has a paired int Key property that reads and writes
 * the same enum, so storage can keep plain numbers. LambdaCalibrationA and B likewise expose the
 * calibration's floats as doubles. Unit settings can also be read or set generically, either by
 * UnitType or by the enum's Type, which Convert maps by type name. ApplyValues copies every
 * setting, GetCopy builds on it, and UpdateValuesFromRemoteDevice copies only the chat and mobile
 * fields.
 */
using System;

namespace CyraNor
{
    public class UserConfiguration
    {
        /// <summary>
        /// ChatNotificationsTurnedOn starts false and LastCloudMessagingId starts null;
        /// UserConfigurationId starts at 0.
        /// </summary>
        public UserConfiguration()
        {
            AfrUnitType = AfrUnitType.Lambda;
            TemperatureUnitType = TemperatureUnitType.C;
            PressureUnitType = PressureUnitType.kPa;
            DecimalSeparatorType = DecimalSeparatorType.Comma;
            LanguageType = LanguageType.English;
            LambdaCalibration = new LambdaCalibration();
            LastMobileType = MobileType.Unknown;
        }

        public int UserConfigurationId { get; set; }
        public virtual string UserName { get; set; }
        public AfrUnitType AfrUnitType { get; set; }
        /// <summary>
        /// The setter casts any int, so 5 yields an AfrUnitType that matches no named member; the
        /// same holds for the other Key setters.
        /// </summary>
        public int AfrUnitTypeKey
        {
            get
            {
                return (int)AfrUnitType;
            }
            set
            {
                AfrUnitType = (AfrUnitType)value;
            }
        }
        public TemperatureUnitType TemperatureUnitType { get; set; }
        public int TemperatureUnitTypeKey
        {
            get
            {
                return (int)TemperatureUnitType;
            }
            set
            {
                TemperatureUnitType = (TemperatureUnitType)value;
            }
        }
        public PressureUnitType PressureUnitType { get; set; }
        public int PressureUnitTypeKey
        {
            get
            {
                return (int)PressureUnitType;
            }
            set
            {
                PressureUnitType = (PressureUnitType)value;
            }
        }
        public DecimalSeparatorType DecimalSeparatorType { get; set; }
        public int DecimalSeparatorTypeKey
        {
            get
            {
                return (int)DecimalSeparatorType;
            }
            set
            {
                DecimalSeparatorType = (DecimalSeparatorType)value;
            }
        }
        public LanguageType LanguageType { get; set; }
        public int LanguageTypeKey
        {
            get
            {
                return (int)LanguageType;
            }
            set
            {
                LanguageType = (LanguageType)value;
            }
        }
        public LambdaCalibration LambdaCalibration { get; set; }
        /// <summary>
        /// Reads widen float to double, and writes narrow back to float, so 0.1 reads back as
        /// 0.10000000149011612. Both A and B throw NullReferenceException if LambdaCalibration has
        /// been set to null.
        /// </summary>
        public double LambdaCalibrationA
        {
            get
            {
                return LambdaCalibration.A;
            }
            set
            {
                LambdaCalibration.A = (float)value;
            }
        }
        public double LambdaCalibrationB
        {
            get
            {
                return LambdaCalibration.B;
            }
            set
            {
                LambdaCalibration.B = (float)value;
            }
        }

        public bool ChatNotificationsTurnedOn { get; set; }

        public virtual MobileType LastMobileType { get; set; }
        public int LastMobileTypeKey
        {
            get
            {
                return (int)LastMobileType;
            }
            set
            {
                LastMobileType = (MobileType)value;
            }
        }
        public virtual string LastCloudMessagingId { get; set; }

        /// <summary>
        /// LambdaCalibration is rebuilt from A and B, so the two configurations never share one
        /// calibration object. UserConfigurationId is not copied, and a null argument throws.
        /// </summary>
        public void ApplyValues(UserConfiguration userConfiguration)
        {
            UserName = userConfiguration.UserName;
            AfrUnitType = userConfiguration.AfrUnitType;
            TemperatureUnitType = userConfiguration.TemperatureUnitType;
            PressureUnitType = userConfiguration.PressureUnitType;
            DecimalSeparatorType = userConfiguration.DecimalSeparatorType;
            LanguageType = userConfiguration.LanguageType;
            LambdaCalibration = new LambdaCalibration { A = userConfiguration.LambdaCalibration.A, B = userConfiguration.LambdaCalibration.B };
            ChatNotificationsTurnedOn = userConfiguration.ChatNotificationsTurnedOn;
            LastMobileType = userConfiguration.LastMobileType;
            LastCloudMessagingId = userConfiguration.LastCloudMessagingId;
        }

        /// <summary>
        /// Leaves user name, units, separator, language and calibration unchanged.
        /// </summary>
        public void UpdateValuesFromRemoteDevice(UserConfiguration userConfiguration)
        {
            ChatNotificationsTurnedOn = userConfiguration.ChatNotificationsTurnedOn;
            LastMobileType = userConfiguration.LastMobileType;
            LastCloudMessagingId = userConfiguration.LastCloudMessagingId;
        }

        /// <summary>
        /// Example: typeof(PressureUnitType) with 1 goes through Convert to UnitType.Pressure,
        /// which sets psi.
        /// </summary>
        public void SetUnitTypeValue(Type type, int enumPosition)
        {
            SetUnitTypeValue(Convert(type), enumPosition);
        }

        private UnitType Convert(Type type)
        {
            // Matches only the type's short name, so unknown names throw, and any type with one of
            // these names maps the same way whatever its namespace.
            switch (type.Name)
            {
                case (@"AfrUnitType"):
                    return UnitType.Afr;
                case (@"PressureUnitType"):
                    return UnitType.Pressure;
                case (@"TemperatureUnitType"):
                    return UnitType.Temperature;
                default:
                    throw new Exception("Unhandled Type in UserConfiguration");
            }
        }

        /// <summary>
        /// enumPosition is cast without a range check, as in the Key setters.
        /// </summary>
        public void SetUnitTypeValue(UnitType unitType, int enumPosition)
        {
            switch (unitType)
            {
                case UnitType.Afr:
                    AfrUnitType = (AfrUnitType)enumPosition;
                    break;
                case UnitType.Pressure:
                    PressureUnitType = (PressureUnitType)enumPosition;
                    break;
                case UnitType.Temperature:
                    TemperatureUnitType = (TemperatureUnitType)enumPosition;
                    break;
                default:
                    throw new Exception("Unhandled UnitType in UserConfiguration");
            }
        }

        public int GetUnitTypeEnumPosition(Type type)
        {
            return GetUnitTypeEnumPosition(Convert(type));
        }

        /// <summary>
        /// Returns the stored enum's number, so it round-trips with SetUnitTypeValue.
        /// </summary>
        public int GetUnitTypeEnumPosition(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Afr:
                    return (int)AfrUnitType;
                case UnitType.Pressure:
                    return (int)PressureUnitType;
                case UnitType.Temperature:
                    return (int)TemperatureUnitType;
                default:
                    throw new Exception("Unhandled UnitType in UserConfiguration");
            }
        }

        /// <summary>
        /// This property and the three unit properties below look their value up on every read, so
        /// they follow later changes to the matching setting.
        /// </summary>
        public DecimalSeparator DecimalSeparator
        {
            get
            {
                return DecimalSeparators.Get(DecimalSeparatorType);
            }
        }

        public Unit<AfrUnitType> AfrUnit
        {
            get
            {
                return Units<AfrUnitType>.Get(AfrUnitType);
            }
        }

        public Unit<PressureUnitType> PressureUnit
        {
            get
            {
                return Units<PressureUnitType>.Get(PressureUnitType);
            }
        }

        public Unit<TemperatureUnitType> TemperatureUnit
        {
            get
            {
                return Units<TemperatureUnitType>.Get(TemperatureUnitType);
            }
        }

        /// <summary>
        /// The copy has its own LambdaCalibration, but its UserConfigurationId stays 0 because
        /// ApplyValues skips that field.
        /// </summary>
        public UserConfiguration GetCopy()
        {
            UserConfiguration userConfiguration = new UserConfiguration();
            userConfiguration.ApplyValues(this);

            return userConfiguration;
        }

    }
}
