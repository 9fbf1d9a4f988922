namespace CyraNor
{
    using System;
    /// <summary>
    /// Gives the color of a value from its metric base value; only EcuPower has bands (battery
    /// voltage), every other type is white.
    /// </summary>
    public class ValueToColorConverter
    {
        private StatusValueType valueType;

        public ValueToColorConverter(StatusValueType valueType)
        {
            this.valueType = valueType;
        }

        public ValueColor Get(Single baseValue)
        {
            switch (valueType)
            {
                case StatusValueType.EcuPower:
                    return GetEcuPowerColor(baseValue);
                default:
                    return ValueColor.White;
            }
        }

        /// <summary>
        /// Below 11.5 V the battery is flat, below 12.4 V it is low, up to 14.8 V it is charged or
        /// charging, and above that it is overcharged.
        /// </summary>
        private ValueColor GetEcuPowerColor(Single voltage)
        {
            if (voltage < 11.5f)
                return ValueColor.Red;
            else if (voltage < 12.4f)
                return ValueColor.Yellow;
            else if (voltage <= 14.8f)
                return ValueColor.Green;
            else
                return ValueColor.Red;
        }
    }
}
