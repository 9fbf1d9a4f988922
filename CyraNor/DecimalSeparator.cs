/*
 * Wraps a DecimalSeparatorType, giving its separator character and a localized display name read
 * from the application's resources.
 */
using System;
using CyraNor.Properties;

namespace CyraNor
{
    public class DecimalSeparator
    {
        public DecimalSeparatorType Type { get; private set; }

        public DecimalSeparator(DecimalSeparatorType Type)
        {
            this.Type = Type;
        }

        public string Name
        {
            get
            {
                // ResourceManager.GetString returns null when no resource has this key.
                return Resources.ResourceManager.GetString(NameResourceId);
            }
        }

        public string NameResourceId
        {
            get
            {
                // For Type Dot this builds the key DecimalSeparatorTypeDot.
                return "DecimalSeparatorType" + Type.ToString();
            }
        }

        public String Value
        {
            get
            {
                switch (Type)
                {
                    case DecimalSeparatorType.Dot:
                        return ".";
                    case DecimalSeparatorType.Comma:
                        return ",";
                    default:
                        // Only Dot and Comma map to a character; any other enum value throws.
                        throw new Exception("Unhandled DecimalSeparatorType");
                }
            }
        }
    }
}
