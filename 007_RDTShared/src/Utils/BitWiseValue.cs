/*
 * Records a 32-bit state and a mask of the bits that have been assigned. GetValue overlays only
 * those masked bits onto a supplied value and keeps its other bits.
 */
using System;

namespace RDTShared.Utils
{
    /// <summary>
    /// Bitwise value
    /// </summary>
    /// <typeparam name="T">Value type (1, 2, 4 or 8 bytes primitive value type)</typeparam>
    public class BitWiseValue<T> where T : struct
    {
        private uint mask;
        private uint state;

        public BitWiseValue(T value)
        {
            // The value is widened to 64 bits, and then only the low 32 bits are kept.
            state = unchecked((uint)(value is ulong ? (ulong)(object)value : (ulong)Convert.ToInt64(value)));
        }

        public void SetBit(int bit, bool value)
        {
            var bitValue = 1u << bit;
            mask |= bitValue;
            if (value)
                state |= bitValue;
            else
                state &= ~bitValue;
        }

        public T GetValue(uint value)
        {
            var curValue = value;
            // Example: value 1010, mask 0011, state bit0=1 and bit1=0. The OR gives 1011, and the
            // AND with state|~mask gives 1001.
            curValue |= state & mask;
            curValue &= state | ~mask;
            return (T)Convert.ChangeType(curValue, typeof(T));
        }

        public bool IsChanged => mask != 0;

        public void SetValue(uint value)
        {
            state = value;
            // With a full mask, GetValue returns state and ignores its argument.
            mask = 0xffffffff;
        }

        public T State => (T)Convert.ChangeType(state, typeof(T));
    }
}
