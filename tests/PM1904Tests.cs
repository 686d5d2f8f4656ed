/*
 * Exercises the PM1904 module's IDeviceConnection against a simulated device read from a text file
 * whose path is put in the RDT_DEVICES environment variable. The constructor rewrites that file
 * before each test, so each test starts from the same device: serial, dose, clock offset,
 * firmware, manufacture date and five history records. Tests read the device and its history,
 * write and read back two thresholds, and clear the history and dose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PM1904Library;
using RDTShared;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>The PM1904 module over its USB library and the simulated device of stubs/ExchangeLibrary.</summary>
    [Collection("RDT_DEVICES")]
    public class PM1904Tests
    {
        /// <summary>
        /// A new module instance per test, since xUnit builds a new instance of the class for each
        /// test.
        /// </summary>
        private readonly IDeviceConnection _connection = new PM1904.PM1904().DeviceConnection;
        private readonly string _devices = Path.Combine(Path.GetTempPath(), "rdt-pm1904.txt");

        public PM1904Tests()
        {
            // clock 3600 puts the device clock one hour ahead of now; the dose lines at 09:00 and
            // 11:00 are 1.0 and 1.5.
            File.WriteAllLines(_devices, new[]
            {
                "device PM1904 1904001",
                "dose 2.5",
                "clock 3600",
                "param version 2.01",
                "param made 2019-05-07",
                "record 2026-12-01T08:00:00 on",
                "record 2026-12-01T09:00:00 dose 1.0",
                "record 2026-12-01T10:00:00 rate 0.25",
                "record 2026-12-01T11:00:00 dose 1.5",
                "record 2026-12-01T12:00:00 off"
            });
            // Points the simulated device at this test's file; the RDT_DEVICES collection keeps
            // tests sharing the variable from running in parallel.
            Environment.SetEnvironmentVariable("RDT_DEVICES", _devices);
        }

        [Fact]
        public void ReadsTheDevice()
        {
            var device = _connection.FindDevice();
            Assert.Equal(1904001, device.SerialNumber);
            Assert.Equal("2.01", device.FirmwareVersion);
            Assert.Equal(new DateTime(2019, 5, 7), device.ManufacturedDate);
            // The device clock is one hour ahead, so the difference to now must be 3600 s, give or
            // take 5.
            Assert.InRange((_connection.GetDateTime(device).Value - DateTime.Now).TotalSeconds, 3595, 3605);
            Assert.Equal(2.5, _connection.GetDose(device), 6);

            var history = _connection.GetHistory(device);
            // The deltas must add up to 1.5, the last dose line, not the 2.5 of both lines summed;
            // the largest rate is the 0.25 record.
            Assert.Equal(1.5, history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 6);
            Assert.Equal(0.25, history.Where(r => r.Type == HistoryRecordType_Base.DOSE_RATE).Max(r => r.Value), 6);
            // Channel 0 records with a type above 100 must be exactly the on and off events, in
            // file order.
            Assert.Equal(new[] { HistoryRecordType_Base.DEVICE_ON, HistoryRecordType_Base.DEVICE_OFF }, history.Where(r => r.Channel == 0 && r.Type > 100).Select(r => r.Type));
            var doseHistory = _connection.GetDoseHistory(device, DateTime.MinValue, null);
            Assert.Equal(1.5, doseHistory.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 6);
        }

        [Fact]
        public void WritesTheThresholdsAndReadsThemBack()
        {
            var device = _connection.FindDevice();
            _connection.SetDeviceParameters(device, new Dictionary<byte, object>
            {
                { (byte)DeviceParamName.DoseRateThr1, 0.0005 },
                { (byte)DeviceParamName.DoseThr2, 0.02 }
            });
            // The keys name the parameters to read; their null values are expected to be replaced
            // by the call.
            var read = new Dictionary<byte, object> { { (byte)DeviceParamName.DoseRateThr1, null }, { (byte)DeviceParamName.DoseThr2, null } };
            _connection.GetDeviceParameters(device, ref read);
            Assert.Equal(0.0005, (double)read[(byte)DeviceParamName.DoseRateThr1], 9);
            Assert.Equal(0.02, (double)read[(byte)DeviceParamName.DoseThr2], 9);
        }

        [Fact]
        public void ClearsTheHistoryAndResetsTheDose()
        {
            var device = _connection.FindDevice();
            // History is cleared before the dose reset; afterwards no record and a zero dose must
            // remain.
            _connection.ClearHistory(device);
            _connection.ResetDose(device);
            Assert.Empty(_connection.GetHistory(device));
            Assert.Equal(0, _connection.GetDose(device));
        }
    }
}
