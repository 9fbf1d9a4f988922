using System;
using System.Collections.Generic;
using System.Linq;

namespace CyraNor
{
    //All 'Unit' to be in the right order. The Enum positions should be the same. Add a new unit only at the end!

    public class Units<T>
    {
        //static constructor
        static Units()
        {
            // Checked once per closed type; the throw happens in the static constructor, so
            // callers see it as a TypeInitializationException.
            if (!typeof(T).IsEnum)
            {
                throw new Exception("Units generic type must be an Enum");
            }
            list = new List<Unit<T>>();
            int index = 0;
            foreach (T enumValue in Enum.GetValues(typeof(T)))
            {
                // The enum's position becomes the measurement system, so enum order and
                // MeasurementSystemType order must match.
                list.Add(new Unit<T>(enumValue, (MeasurementSystemType)index));
                index++;
            }
        }

        private static List<Unit<T>> list = null;
       
        public static IEnumerable<Unit<T>> List
        {
            get { return list; }
        }
        
        public static Unit<T> Get(T t)
        {
            // Returns null when no unit has that value.
            return list.FirstOrDefault(u => u.Type.Equals(t));
        }
 
        public static Unit<T> Get(int enumPosition)
        {
            // Throws ArgumentOutOfRangeException for a position outside the list.
            return list[enumPosition];
        }
    }

}
