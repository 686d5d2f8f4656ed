/*
 * Drives the PM1703MO1 module through IDeviceConnection against a simulated device described as
 * text lines: each test passes Find the device's param and record lines, then checks what the
 * connection reports and, for writes, what the devices file holds afterwards. It covers serial,
 * firmware, current dose and paged history, and parameters converted between the file's raw
 * numbers and sieverts and written back. A dose reset and a history clear are checked in the file
 * as well. Tests in the RDT_DEVICES collection run one at a time, which matters because they all
 * share that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Module_PM1703MO1;
using RadiationDoseTracker.Forms.Device;
using RDTShared;
using RDTShared.Utils;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The infrared module PM1703MO1 (001), loaded as the program loads it, against the simulated device
    /// behind the IrDA driver stand-in.
    /// </summary>
    [Collection("RDT_DEVICES")]
    public class PM1703Tests
    {
        /// <summary>
        /// Prepends the device line, so every test sees serial 12345, then hands the module name
        /// and the whole text to IrdaModuleTests.Find, which returns the connection and fills the
        /// DeviceInfo.
        /// </summary>
        private static IDeviceConnection Find(string devices, out DeviceInfo info)
        {
            return IrdaModuleTests.Find("PM1703MO1", "device PM1703MO1 12345\n" + devices, out info);
        }

        [Fact]
        public void FindsTheDeviceAndReadsItsSerialDoseAndHistory()
        {
            // Four records: two pages of history.
            DeviceInfo info;
            // Dose lines are running totals: 1.5 then 2 give deltas 1.5 and 0.5, and GetDose
            // reports the last total, 2.
            var connection = Find("param Version 1.05 20150601\nrecord 2026-12-01T08:00:00 rate 0.12\nrecord 2026-12-01T09:00:00 dose 1.5\n" +
                "record 2026-12-01T10:00:00 dose 2\nrecord 2026-12-01T10:30:00 eventA 0.5\n", out info);

            Assert.Equal(12345, info.SerialNumber);
            Assert.Equal("1.05 20150601", info.FirmwareVersion);
            Assert.Equal(2, connection.GetDose(info), 4);
            var history = connection.GetHistory(info);
            var rates = history.Where(r => r.Type == HistoryRecordType_Base.DOSE_RATE).ToList();
            // The test expects one rate per record: the 0.12 of the first record repeats for the
            // two dose records, and the eventA value 0.5 is read as a rate, all in units 8.
            Assert.Equal(new[] { 0.12, 0.12, 0.12, 0.5 }, rates.Select(r => Math.Round(r.Value, 4)));
            Assert.All(rates, r => Assert.Equal(8, r.ValueUnits));
            // The first record starts the count with a delta of 0.
            var doses = history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).ToList();
            Assert.Equal(new[] { 0, 1.5, 0.5 }, doses.Select(r => Math.Round(r.Value, 4)));
            // DeviceDose keeps the record's running total while Value holds only the delta.
            Assert.Equal(2, doses[2].DeviceDose, 4);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), doses[2].DateTime);
            // Five records from 09:00 on: three rates (09:00, 10:00, 10:30) and two dose deltas
            // (09:00, 10:00), so the start time is inclusive.
            Assert.Equal(5, connection.GetDoseHistory(info, new DateTime(2026, 12, 1, 9, 0, 0), null).Count);
        }

        [Fact]
        public void WritesParametersAndReadsThemBack()
        {
            DeviceInfo info;
            var connection = Find("param DoseRateTh1 30\nparam DoseRateTh2 100\nparam DoseTh1 1000\nparam StatAlarm 1\n", out info);
            var parameters = new Dictionary<byte, object>();
            // GetDeviceParameters fills the dictionary passed by ref.
            connection.GetDeviceParameters(info, ref parameters);
            // StatAlarm 1 in the file reads back as audio on.
            Assert.Equal(true, parameters[(byte)ConfigureParams.AudioEnabled]);
            // Thresholds in Sv: 30 μR/h.
            Assert.Equal(3e-7, (double)parameters[(byte)ConfigureParams.DoseRateTh1], 12);

            // The write converts back with the same factor: 5e-7 Sv becomes 50 in the file, just
            // as 30 read as 3e-7.
            parameters[(byte)ConfigureParams.DoseRateTh1] = 5e-7;
            parameters[(byte)ConfigureParams.AudioEnabled] = false;
            parameters[(byte)ConfigureParams.VibroEnabled] = true;
            parameters[(byte)ConfigureParams.DoseRateUnits] = true;
            parameters[(byte)ConfigureParams.HistoryStep] = 30;
            connection.SetDeviceParameters(info, parameters);

            var read = new Dictionary<byte, object>();
            connection.GetDeviceParameters(info, ref read);
            Assert.Equal(5e-7, (double)read[(byte)ConfigureParams.DoseRateTh1], 12);
            // DoseTh1 was not edited: 1000 in the file reads as 1e-5 Sv.
            Assert.Equal(1e-5, (double)read[(byte)ConfigureParams.DoseTh1], 12);
            Assert.Equal(false, read[(byte)ConfigureParams.AudioEnabled]);
            Assert.Equal(true, read[(byte)ConfigureParams.VibroEnabled]);
            Assert.Equal(true, read[(byte)ConfigureParams.DoseRateUnits]);
            Assert.Equal((ushort)30, read[(byte)ConfigureParams.HistoryStep]);
            // The edited values must reach the file as DoseRateTh1 50, StatAlarm 2 and StatDsp 32.
            var state = File.ReadAllText(IrdaModuleTests.DEVICES);
            Assert.Contains("param DoseRateTh1 50\n", state);
            Assert.Contains("param StatAlarm 2\n", state);
            Assert.Contains("param StatDsp 32\n", state);
        }

        [Fact]
        public void KeepsTheDoseRecordOfAResetForTheDetach()
        {
            // Assigned at 10 µSv at 08:30: the dose rose to 12, was reset, then rose to 3.
            DeviceInfo info;
            // Device doses 10 and 12 at 08:00 and 09:00; after ResetDose a later record with 3 is
            // appended straight to the file.
            var connection = Find("record 2026-12-01T08:00:00 dose 10\nrecord 2026-12-01T09:00:00 dose 12\n", out info);
            connection.ResetDose(info);
            File.AppendAllText(IrdaModuleTests.DEVICES, "record 2030-01-01T00:00:00 dose 3\n");

            var doses = connection.GetDoseHistory(info, new DateTime(2026, 12, 1, 8, 30, 0), null).Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA);
            // The reset shows as a dose record with device dose 0 between 12 and 3, so the dose up
            // to the reset stays in the history for the detach.
            Assert.Equal(new[] { 12.0, 0, 3 }, doses.Select(r => Math.Round(r.DeviceDose, 4)));
        }

        [Fact]
        public void ConfigureInSievertWritesBackTheThresholdsItRead()
        {
            DeviceInfo info;
            // The connection is not needed here; only the DeviceInfo is, to open the dialog on
            // this device.
            Find("param DoseRateTh1 25\nparam DoseRateTh2 100\nparam DoseTh1 1000\n", out info);
            using (var dialog = new Configure(ModuleLoader.MODULES.First(m => m.DeviceClassName == "PM1703MO1"), info))
            {
                PM1610Tests.RUN(dialog, dialog.Show);
                // Clicking Write with nothing edited must leave DoseRateTh1 at 25 after the trip
                // through the dialog's units and back.
                PM1610Tests.RUN(dialog, PM1610Tests.All(dialog).OfType<Button>().First(b => b.Text == "Write").PerformClick);
            }
            Assert.Contains("param DoseRateTh1 25\n", File.ReadAllText(IrdaModuleTests.DEVICES));
        }

        [Fact]
        public void ResetsTheDoseAndClearsTheHistory()
        {
            DeviceInfo info;
            var connection = Find("record 2026-12-01T08:00:00 dose 7\n", out info);
            Assert.Equal(7, connection.GetDose(info), 4);
            connection.ResetDose(info);
            Assert.Equal(0, connection.GetDose(info));

            // ClearHistory must remove every record line from the file, not only from what
            // GetHistory reports.
            connection.ClearHistory(info);
            Assert.Empty(connection.GetHistory(info));
            Assert.DoesNotContain("record", File.ReadAllText(IrdaModuleTests.DEVICES));
        }
    }
}
