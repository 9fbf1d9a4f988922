/*
 * Keeps on/off flags for 15 PIDs and packs them into a two-byte bitmask where bit i is PID i.
 * BytesData converts between the flags and that byte form, and the two single-PID methods read or
 * toggle one flag.
 */
using System;
using System.Text;

namespace CyraNor
{
    public class PIDAvailability
    {
        /// <summary>
        /// 15 flags need more than one byte, and all of them fit in the 16 bits of BytesCount.
        /// </summary>
        public const int PidsCount = 15; //>8
        public const int BytesCount = 2;
        bool[] pidAvailability;

        public PIDAvailability()
        {
            pidAvailability = new bool[PidsCount];
        }

        public byte[] BytesData
        {
            get 
            {
                int integerValue = 0;
                for (int i = 0; i < PidsCount; i++)
                {
                    if (pidAvailability[i]) integerValue |= (1 << i);
                }

                byte[] bytes = new byte[BytesCount];
                // Keeps only the first BytesCount bytes that BitConverter produces for the int.
                Array.Copy(BitConverter.GetBytes(integerValue), bytes, BytesCount);
                return bytes;
            }
            set
            {
                int integerValue = 0;
                for (int i = 0; i < BytesCount; i++)
                {
                    // Byte 0 supplies bits 0-7 and byte 1 supplies bits 8-15. For example, {0x01,
                    // 0x02} gives 1 | 512 = 513, so PIDs 0 and 9 are set. The array must hold at
                    // least two bytes.
                    integerValue |= (value[i] << i * 8);
                }

                for (int i = 0; i < PidsCount; i++)
                {
                    pidAvailability[i] = (((integerValue & (1 << i)) >> i) == 1);
                }
            }
        }

        /// <summary>
        /// Toggles rather than sets the flag; an index outside 0 to 14 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void ChangePIDAvailability(int pidIndex)
        {
            pidAvailability[pidIndex] = !pidAvailability[pidIndex];
        }

        public bool IsPIDAvailable(int pidIndex)
        {
            return pidAvailability[pidIndex];
        }
    }
}
