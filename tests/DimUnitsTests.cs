/*
 * Checks the unit converter and the Texas-format codecs of the communication library: conversions
 * within and between dose and rate families, pairing a dose unit with its rate, printing a value
 * with its unit, the four-byte float round trip and time decoding.
 */
using System;
using System.Threading;
using System.Globalization;
using Galraro.Communications.DataCommunication;
using Galraro.DimUnits;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    public class DimUnitsTests
    {
        public DimUnitsTests()
        {
            // The invariant culture makes values print with a dot as the decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ConvertsBetweenUnitFamiliesAndScales()
        {
            // 1 mSv gives 100 mR, a factor of 100 between sievert and roentgen; 500 µR/h gives 5
            // µSv/h.
            Assert.Equal(100, Converter.CONVERT(new UnitValue(1, UnitCode.MILLISIEVERT), UnitCode.MILLIROENTGEN).Value, 9);
            Assert.Equal(5, Converter.CONVERT(new UnitValue(500, UnitCode.uR_h), UnitCode.MICROSIEVERT_PER_HOUR).Value, 9);
            // Rate thresholds go through dose units by scale alone (modules 001 and 006).
            Assert.Equal(2000, Converter.CONVERT(new UnitValue(2, UnitCode.mSv), UnitCode.SIEVERT).Value, 9);
        }

        [Fact]
        public void CountsConvertOnlyToCounts()
        {
            Assert.Equal(7, Converter.CONVERT(new UnitValue(7, UnitCode.cps), UnitCode.Cps).Value);
            Assert.Throws<ArgumentException>(() => Converter.CONVERT(new UnitValue(7, UnitCode.cps), UnitCode.mkR_h));
        }

        [Fact]
        public void PairsADoseUnitWithItsRate()
        {
            Assert.Equal(UnitCode.SIEVERT_HOUR, Converter.GET_UNIT_PAIR(UnitCode.SIEVERT));
            Assert.Equal(UnitCode.MILLIROENTGEN, Converter.GET_UNIT_PAIR(UnitCode.MROENTGEN_PER_HOUR));
        }

        [Fact]
        public void WritesTheValueWithItsUnit()
        {
            // As these expectations show, SIEVERT converts at a thousandth of mSv, so 1.2 gives
            // 0.0012 mSv.
            Assert.Equal("0.0012 mSv", new UnitValue(1.2, UnitCode.SIEVERT, 4).Convert(UnitCode.mSv).ToString());
            Assert.Equal("1.2 μSv", Converter.CONVERT(new UnitValue(1.2, UnitCode.SIEVERT), UnitCode.mSv, true).ToString());
            Assert.Equal("mR/h", Converter.UNITS[UnitCode.MROENTGEN_PER_HOUR].Ext);
            Assert.Equal("mR/h", Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(UnitCode.MROENTGEN_PER_HOUR.ToString()));
        }

        [Fact]
        public void TexasFloatsRoundTrip()
        {
            var bytes = new byte[4];
            // Each value is a short binary fraction that the format holds exactly, so exact
            // equality is expected after the round trip.
            foreach (var value in new[] { 0, 1, -2, -3.75, 0.015625, 123456.5 })
            {
                TexasConverter.DOUBLE_TO_BYTE(value, bytes);
                Assert.Equal(value, TexasConverter.BYTE_TO_DOUBLE(bytes));
            }
            TexasConverter.DOUBLE_TO_BYTE(1.5, bytes);
            Assert.Equal(new byte[] { 0, 0, 0x40, 0 }, bytes);
        }

        [Fact]
        public void ReadsTimeAsSecondsSince1999()
        {
            // Read low byte first, the bytes give 0x15181 = 86401 seconds: one day and one second
            // after the epoch.
            Assert.Equal(new DateTime(1999, 1, 2, 0, 0, 1, DateTimeKind.Utc), TexasConverter.BYTE_TO_TIME(0x81, 0x51, 0x01, 0));
        }
    }
}
