/*
 * Generic pairing of a unit enum value with the measurement system it belongs to. StatusValue uses
 * this mapping to decide which converter applies. The display name is looked up in resources by a
 * key built from the enum type and member names.
 */
using System;
using System.Text;
using CyraNor.Properties;

namespace CyraNor
{
    public class Unit<T>
    {
        public T Type { get; private set; }

        public MeasurementSystemType MeasurementSystemType  { get; private set; }

        public Unit(T Type, MeasurementSystemType MeasurementSystemType)
        {
            this.Type = Type;
            this.MeasurementSystemType = MeasurementSystemType;
        }

        public string Name
        {
            get
            {
                return Resources.ResourceManager.GetString(NameResourceId);
            }
        }

        public string NameResourceId
        {
            get
            {
                // Joins the enum type name and the member name with an underscore, so each unit
                // enum keeps its own key prefix.
                return String.Format("{0}_{1}", typeof(T).Name, Type.ToString());
            }
        }

        public string Value
        {
            get
            {
                // Returns the same localized name as Name.
                return Name;
            }
        }
    }
}
