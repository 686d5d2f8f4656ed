// Stand-in for the maker's data communication library (Galraro.Communications.DataCommunication),
// which is not available: the byte conversions that module 001 and its simulated PM1703 use.
// Floats are in the 32-bit format of Texas Instruments DSPs (exponent byte, sign bit, 23-bit
// fraction), least significant byte first; times are seconds since 1999-01-01 UTC, low byte first.
using System;
using System.Collections.Generic;

namespace Galraro.Communications.DataCommunication
{
    public static class TexasConverter
    {
        private static readonly DateTime TIME_ORIGIN = new DateTime(1999, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Bytes [fraction low, fraction mid, sign and fraction high, exponent].</summary>
        public static double BYTE_TO_DOUBLE(IList<byte> bytes)
        {
            var exponent = (sbyte)bytes[3];
            if (exponent == -128) return 0;
            bool negative = (bytes[2] & 0x80) != 0;
            int fraction = ((bytes[2] & 0x7F) << 16) | (bytes[1] << 8) | bytes[0];
            // Positive: 1.f * 2^e; negative: (-2 + .f) * 2^e.
            double mantissa = (negative ? -2.0 : 1.0) + fraction / 8388608.0;
            return mantissa * Math.Pow(2, exponent);
        }

        public static void DOUBLE_TO_BYTE(double value, byte[] bytes)
        {
            if (value == 0)
            {
                bytes[0] = bytes[1] = bytes[2] = 0;
                bytes[3] = 0x80;
                return;
            }
            int exponent = (int)Math.Floor(Math.Log(Math.Abs(value), 2));
            double mantissa = value / Math.Pow(2, exponent);
            // A negative mantissa lies in [-2, -1); exact powers of two move one exponent down.
            if (mantissa == -1.0)
            {
                exponent--;
                mantissa = -2.0;
            }
            int fraction = (int)Math.Round((mantissa - (value < 0 ? -2.0 : 1.0)) * 8388608.0);
            if (fraction == 8388608)
            {
                // Rounded up to the next power of two: 2 * 2^e, or -1 * 2^e = -2 * 2^(e-1).
                fraction = 0;
                exponent += value < 0 ? -1 : 1;
            }
            bytes[0] = (byte)fraction;
            bytes[1] = (byte)(fraction >> 8);
            bytes[2] = (byte)((fraction >> 16) | (value < 0 ? 0x80 : 0));
            bytes[3] = (byte)(sbyte)exponent;
        }

        public static DateTime BYTE_TO_TIME(byte b0, byte b1, byte b2, byte b3)
        {
            return TIME_ORIGIN.AddSeconds((uint)(b0 | (b1 << 8) | (b2 << 16) | (b3 << 24)));
        }
    }
}
