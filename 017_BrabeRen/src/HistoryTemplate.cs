/*
 * Holds a length, a byte list kept as the same reference passed in, and a block counter that
 * starts at 0 and rises by one on each ToNextBlock call.
 */
using System.Collections.Generic;

namespace BrabeRen
{
    internal class HistoryTemplate
    {
        internal HistoryTemplate(int length, List<byte> buffer)
        {
            Length = length;
            Buffer = buffer;
            Block = 0;
        }

        public int Length { get; private set; }
        public List<byte> Buffer { get; private set; }

        public int Block { get; private set; }

        public void ToNextBlock()
        {
            Block += 1;
        }
    }
}
