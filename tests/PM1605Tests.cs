/*
 * Tests the PM1605 module over its serial library, with the simulated exchange named by
 * RDT_PM1605_EXCHANGE. The constructor rewrites one fixed temp file for each test instance, and
 * each test calls FindDevice itself. The class shares the RDT_DEVICES collection because it sets
 * that same process-wide variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PM1605Library;
using RDTShared;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>The PM1605 module over its serial library, with the stand-in exchange of stubs/SimulatedPM1605.</summary>
    [Collection("RDT_DEVICES")]
    public class PM1605Tests
    {
        private readonly IDeviceConnection _connection;
        private readonly string _devices = Path.Combine(Path.GetTempPath(), "rdt-pm1605.txt");

        public PM1605Tests()
        {
            // The device file holds a dose of 2.5, firmware 3.10, on and off records, doses of 1.0
            // and 1.5, and one rate of 0.25.
            File.WriteAllLines(_devices, new[]
            {
                "device PM1605 1605001",
                "dose 2.5",
                "param version 3.10",
                "record 2026-12-01T08:00:00 on",
                "record 2026-12-01T09:00:00 dose 1.0",
                "record 2026-12-01T10:00:00 rate 0.25",
                "record 2026-12-01T11:00:00 dose 1.5",
                "record 2026-12-01T12:00:00 off"
            });
            Environment.SetEnvironmentVariable("RDT_DEVICES", _devices);
            Environment.SetEnvironmentVariable("RDT_PM1605_EXCHANGE", "SimulatedPM1605.DeviceExchange, SimulatedPM1605");
            _connection = new PM1605.PM1605().DeviceConnection;
        }

        [Fact]
        public void ReadsTheDevice()
        {
            var device = _connection.FindDevice();
            Assert.Equal(1605001, device.SerialNumber);
            // The firmware version is taken from the file's "param version" line.
            Assert.Equal("3.10", device.FirmwareVersion);
            Assert.Equal(2.5, _connection.GetDose(device), 6);

            // DateTime.MinValue as the start date takes every record.
            var history = _connection.GetDoseHistory(device, DateTime.MinValue, null);
            // Deltas of 1.0 from 0 and 1.5 - 1.0 = 0.5 add up to 1.5.
            Assert.Equal(1.5, history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 6);
            Assert.Equal(0.25, history.Where(r => r.Type == HistoryRecordType_Base.DOSE_RATE).Max(r => r.Value), 6);
            // Power records come on channel 0, in the order written.
            Assert.Equal(new[] { HistoryRecordType_Base.DEVICE_ON, HistoryRecordType_Base.DEVICE_OFF }, history.Where(r => r.Channel == 0).Select(r => r.Type));
        }

        [Fact]
        public void WritesTheThresholdsAndUnitsAndReadsThemBack()
        {
            var device = _connection.FindDevice();
            _connection.SetDeviceParameters(device, new Dictionary<byte, object>
            {
                { (byte)DeviceParamName.DoseRateThr1, 50.0 },
                { (byte)DeviceParamName.DoseThr2, 2000.0 },
                { (byte)DeviceParamName.Units, 1 }
            });
            var read = new Dictionary<byte, object>
            {
                { (byte)DeviceParamName.DoseRateThr1, null }, { (byte)DeviceParamName.DoseThr2, null }, { (byte)DeviceParamName.Units, null }
            };
            _connection.GetDeviceParameters(device, ref read);
            Assert.Equal(50.0, (double)read[(byte)DeviceParamName.DoseRateThr1], 9);
            Assert.Equal(2000.0, (double)read[(byte)DeviceParamName.DoseThr2], 9);
            // Units comes back as the int that was written.
            Assert.Equal(1, read[(byte)DeviceParamName.Units]);
        }

        [Fact]
        public void ClearsTheHistory()
        {
            var device = _connection.FindDevice();
            _connection.ClearHistory(device);
            Assert.Empty(_connection.GetHistory(device));
        }
    }
}
