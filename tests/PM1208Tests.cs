/*
 * Tests the PM1208 infrared module through IrdaModuleTests.Find, so it shares that class's device
 * file, module list and test collection. Each device list starts with the PM1208 line for serial
 * 20123, followed by the lines each test adds. The tests cover unit conversion and event labels in
 * the history, a round trip of parameters, and clearing the history and dose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Module_PM1208;
using RDTShared;
using RDTShared.Utils;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The infrared module PM1208 (009), loaded as the program loads it, against the simulated device
    /// behind the IrDA driver stand-in.
    /// </summary>
    [Collection("RDT_DEVICES")]
    public class PM1208Tests
    {
        private static IDeviceConnection Find(string devices, out DeviceInfo info)
        {
            // Prepends the device line, so each test supplies only its dose, parameter and record
            // lines.
            return IrdaModuleTests.Find("PM1208", "device PM1208 20123\n" + devices, out info);
        }

        [Fact]
        public void FindsTheDeviceAndReadsItsSerialDoseAndHistory()
        {
            // Four records: two packets; the last with every event of the device.
            DeviceInfo info;
            var connection = Find("dose 12.5\nrecord 2026-12-01T08:00:00 rate 0.12\nrecord 2026-12-01T09:00:00 dose 15\n" +
                "record 2026-12-01T10:00:00 dose 20\nrecord 2026-12-01T10:30:00 event127 0.5\n", out info);

            Assert.Equal(20123, info.SerialNumber);
            Assert.Equal("PM1208M 20123", info.FirmwareVersion);
            Assert.Equal(12.5, connection.GetDose(info), 4);
            var history = connection.GetHistory(info);
            // The device's mR/h and mR come in the program's μSv/h and μSv: 1 mR = 10 μSv.
            var rates = history.Where(r => r.Type == HistoryRecordType_Base.DOSE_RATE).ToList();
            // The test expects one rate for each of the four records written: three of 0.12 and
            // the event's 0.5 last.
            Assert.Equal(new[] { 0.12, 0.12, 0.12, 0.5 }, rates.Select(r => Math.Round(r.Value, 4)));
            Assert.All(rates, r => Assert.Equal(8, r.ValueUnits));
            var doses = history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).ToList();
            // The first dose starts the count at 0; dose 15 gives 15; 20 - 15 = 5; and the event
            // record adds 0.
            Assert.Equal(new[] { 0.0, 15, 5, 0 }, doses.Select(r => Math.Round(r.Value, 4)));
            Assert.All(doses, r => Assert.Equal(2, r.ValueUnits));
            Assert.Equal(20, doses[2].DeviceDose, 4);
            // Unlike the PM1603 and PM1621 cases, the time is expected exactly as written, with no
            // UTC to local conversion.
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), doses[2].DateTime);
            // Each event has its label, in the module or, from 100 on, in the program.
            var labels = ModuleLoader.MODULES.First(m => m.DeviceClassName == "PM1208").HistoryRecordTypes;
            var events = history.Select(r => r.Type).Where(t => t > HistoryRecordType_Base.DOSE_RATE).Distinct().ToList();
            // Six distinct event types; those numbered 100 and up are labelled by the program and
            // are left out of the label check.
            Assert.Equal(6, events.Count);
            Assert.All(events.Where(t => t < 100), t => Assert.True(labels.ContainsKey(t), "no label for " + t));
        }

        [Fact]
        public void WritesParametersAndReadsThemBack()
        {
            DeviceInfo info;
            // The file starts with DoseRateTh1 0.3, so the read-back of 1.5 proves the write
            // replaced it.
            var connection = Find("param DoseRateTh1 0.3\n", out info);
            connection.SetDeviceParameters(info, new Dictionary<byte, object>
                {
                    { (byte)ConfigureParams.DoseRateTh1, 1.5M }, { (byte)ConfigureParams.DoseTh1, 2.5M },
                    { (byte)ConfigureParams.HistoryType, 1 }, { (byte)ConfigureParams.HistoryStep, TimeSpan.FromMinutes(10) },
                    { (byte)ConfigureParams.AlarmTime, new TimeSpan(7, 30, 0) }, { (byte)ConfigureParams.IsAlarmOn, true }
                });

            var read = new Dictionary<byte, object> { { (byte)ConfigureParams.DoseRateTh1, null }, { (byte)ConfigureParams.DoseTh1, null },
                { (byte)ConfigureParams.HistoryType, null }, { (byte)ConfigureParams.HistoryStep, null },
                { (byte)ConfigureParams.AlarmTime, null }, { (byte)ConfigureParams.IsAlarmOn, null } };
            connection.GetDeviceParameters(info, ref read);
            Assert.Equal(1.5M, read[(byte)ConfigureParams.DoseRateTh1]);
            Assert.Equal(2.5M, read[(byte)ConfigureParams.DoseTh1]);
            // HistoryType is written as int 1 but comes back as a byte.
            Assert.Equal((byte)1, read[(byte)ConfigureParams.HistoryType]);
            Assert.Equal(TimeSpan.FromMinutes(10), read[(byte)ConfigureParams.HistoryStep]);
            Assert.Equal(new TimeSpan(7, 30, 0), read[(byte)ConfigureParams.AlarmTime]);
            Assert.Equal(true, read[(byte)ConfigureParams.IsAlarmOn]);
            // The simulation stores the decimal threshold as written, in the program's units.
            Assert.Contains("param DoseRateTh1 1.5\n", File.ReadAllText(IrdaModuleTests.DEVICES));
            // On the timer the history can't be cleared.
            Assert.False(connection.CanResetHistory(info));
        }

        [Fact]
        public void ResetsTheDoseAndClearsTheHistory()
        {
            DeviceInfo info;
            var connection = Find("dose 7\nrecord 2026-12-01T08:00:00 rate 0.1\n", out info);
            // No HistoryType was written here, unlike the test above, so the history may be
            // cleared.
            Assert.True(connection.CanResetHistory(info));
            connection.ClearHistory(info);
            connection.ResetDose(info);

            Assert.Empty(connection.GetHistory(info));
            Assert.Equal(0, connection.GetDose(info));
            Assert.DoesNotContain("record", File.ReadAllText(IrdaModuleTests.DEVICES));
        }
    }
}
