/*
 * Builds one DecimalSeparator per DecimalSeparatorType value, once, in the static constructor and
 * in the order Enum.GetValues returns them, then shares that list through List and Get.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace CyraNor
{
    public class DecimalSeparators
    {
        private static List<DecimalSeparator> list;

        static DecimalSeparators()
        {
            list = new List<DecimalSeparator>();

            foreach (DecimalSeparatorType type in Enum.GetValues(typeof(DecimalSeparatorType)))
            {
                list.Add(new DecimalSeparator(type));
            }
        }

        public static IEnumerable<DecimalSeparator> List 
        { 
            get 
            {
                return list;
            }
        }

        public static DecimalSeparator Get(DecimalSeparatorType decimalSeparatorType)
        {
            // Returns null when no entry has the requested type.
            return list.FirstOrDefault(d => d.Type == decimalSeparatorType);
        }
    }
}
