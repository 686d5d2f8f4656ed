/*
 * Tests the PM1211 module against its simulated device. xUnit builds a new instance for each test,
 * so the constructor rewrites the device list, registers the device's USB ids with port COM8 in
 * the registry, and finds the device afresh every time. The tests read the serial, dose and
 * history, round-trip one threshold, clear the history and turn the device off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RDTShared;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// Module 018 through its wrapper 020 and the native stand-in of PM1211drv.dll.
    /// </summary>
    public class PM1211Tests
    {
        /// <summary>
        /// Parameter key 6 is the first dose-rate threshold.
        /// </summary>
        private const byte DOSE_RATE_TH1 = 6; // PM1211.ConfigureParams.DOSE_RATE_TH1
        private readonly IDeviceConnection _connection;
        private readonly DeviceInfo _device;

        public PM1211Tests()
        {
            PM1610Tests.WRITE_DEVICES("device PM1211 5678", "dose 2000",
                                      "record 2026-12-01T08:00:00 dose 1000", "record 2026-12-01T08:00:00 rate 0.2",
                                      "record 2026-12-01T09:00:00 RateAlarm1_Excess", "record 2026-12-01T10:00:00 dose 2000");
            // Registers the device's vendor and product ids as a USB serial device on COM8, where
            // the module looks for it.
            PM1610Tests.PLUG_USB("04d8", "f1ef", "COM8");
            _connection = new PM1211.PM1211().DeviceConnection;
            _device = _connection.FindDevice();
        }

        [Fact]
        public void ReadsSerialDoseAndHistory()
        {
            Assert.Equal(5678, _device.SerialNumber);
            Assert.Equal(2000, _connection.GetDose(_device));

            var history = _connection.GetHistory(_device);
            // Dose records of 1000 then 2000 give deltas that add up to 2000 - 1000 = 1000.
            Assert.Equal(1000, history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 9);
            // The alarm record must come back on channel 2.
            Assert.Contains(history, r => r.Type == PM1211.HistoryRecordType.RATEALARM1_EXCESS && r.Channel == 2);
            Assert.Contains(history, r => r.Type == HistoryRecordType_Base.DOSE_RATE && Math.Abs(r.Value - 0.2) < 1e-9);
            Assert.DoesNotContain(history, r => r.Type == PM1211.HistoryRecordType.BACKGROUND);
        }

        [Fact]
        public void WritesAThresholdAndReadsItBack()
        {
            _connection.SetDeviceParameters(_device, new Dictionary<byte, object> { { DOSE_RATE_TH1, 0.5m } });
            var parameters = new Dictionary<byte, object> { { DOSE_RATE_TH1, null } };
            _connection.GetDeviceParameters(_device, ref parameters);
            // Written as decimal 0.5m, the threshold is read back as the double 0.5.
            Assert.Equal(0.5, parameters[DOSE_RATE_TH1]);
        }

        [Fact]
        public void ClearsTheHistory()
        {
            _connection.ClearHistory(_device);
            Assert.Empty(_connection.GetHistory(_device));
        }

        [Fact]
        public void TurnsTheDeviceOff()
        {
            _connection.TurnOff(_device);
            // Once the device is turned off it can no longer be found, so FindDevice throws.
            Assert.ThrowsAny<Exception>(() => _connection.FindDevice());
        }
    }
}
