/*
 * Tests the PM1300 module with a simulated exchange type chosen through RDT_PM1300_EXCHANGE. Each
 * test gets its own temporary device file, written in the constructor and deleted in Dispose. The
 * tests read the serial, dose and history, round-trip threshold parameters, and run the detach
 * sequence of reading the history, clearing it and switching to measurement mode.
 */
using System;
using System.IO;
using System.Linq;
using RDTShared;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>The PM1300 module (006 with 017 BrabeRen) against the simulated PM1300 in stubs/SimulatedPM1300.</summary>
    public class PM1300Tests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();
        private readonly IDeviceConnection _connection;
        private readonly DeviceInfo _device;

        public PM1300Tests()
        {
            // The records run: on, dose 10 at 08:10, rate 0.5 and dose 12.5 at 09:00, then off.
            File.WriteAllLines(_file, new[]
                {
                    "device PM1300 4321", "dose 12.5", "param der1 0.00002",
                    "record 2026-12-01T08:00:00 on",
                    "record 2026-12-01T08:10:00 dose 10",
                    "record 2026-12-01T09:00:00 rate 0.5",
                    "record 2026-12-01T09:00:00 dose 12.5",
                    "record 2026-12-01T09:30:00 off"
                });
            Environment.SetEnvironmentVariable("RDT_DEVICES", _file);
            // The assembly-qualified name of the simulated exchange type.
            Environment.SetEnvironmentVariable("RDT_PM1300_EXCHANGE", "SimulatedPM1300.SimulatedExchange, SimulatedPM1300");
            _connection = new PM1300.PM1300().DeviceConnection;
            _device = _connection.FindDevice();
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void ReadsSerialDoseAndHistory()
        {
            Assert.Equal(4321, _device.SerialNumber);
            Assert.Equal(12.5, _connection.GetDose(_device), 6);
            var history = _connection.GetHistory(_device);
            Assert.Equal(new[] { HistoryRecordType_Base.DEVICE_ON, HistoryRecordType_Base.DEVICE_OFF },
                         history.Where(r => r.Channel == 0).Select(r => r.Type));
            // Dose gained between the device's readings (μSv), and the dose rate (μSv/h).
            Assert.Equal(new[] { 10, 0, 2.5 }, history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Select(r => Math.Round(r.Value, 6)));
            Assert.Equal(0.5, history.Last(r => r.Type == HistoryRecordType_Base.DOSE_RATE).Value, 4);
        }

        [Fact]
        public void WritesThresholdsAndReadsThemBack()
        {
            // Keyed by ConfigureParams (DoseRateThr1 .. HistoryDEDelta), as the configuration screen fills them.
            var parameters = Enumerable.Range(0, 11).ToDictionary(i => (byte)i, i => (object)null);
            _connection.GetDeviceParameters(_device, ref parameters);
            // Key 0 holds the value of the file's der1 line.
            Assert.Equal(0.00002, (double)parameters[0], 9);
            parameters[0] = 0.00003;
            parameters[3] = 0.02;
            // The whole dictionary of eleven values is written back, with only keys 0 and 3
            // changed.
            _connection.SetDeviceParameters(_device, parameters);

            var again = Enumerable.Range(0, 11).ToDictionary(i => (byte)i, i => (object)null);
            _connection.GetDeviceParameters(_device, ref again);
            Assert.Equal(0.00003, (double)again[0], 9);
            Assert.Equal(0.02, (double)again[3], 9);
        }

        [Fact]
        public void DetachReadsTheDoseHistoryClearsItAndSwitchesToMeasurementMode()
        {
            var history = _connection.GetDoseHistory(_device, new DateTime(2026, 11, 30), null);
            Assert.Equal(new[] { HistoryRecordType_Base.DEVICE_ON, HistoryRecordType_Base.DEVICE_OFF },
                         history.Where(r => r.Channel == 0).Select(r => r.Type));

            _connection.ClearHistory(_device);
            // Switching to measurement mode takes an empty value; the simulation records it as the
            // line "param set_measur".
            _connection.SetDeviceParameter((byte)IDeviceConnection.DevicePArameterTypes.PM1300_measurementMode, "");
            Assert.Empty(_connection.GetHistory(_device));
            Assert.Contains(File.ReadAllLines(_file), line => line.Trim() == "param set_measur");
        }
    }
}
