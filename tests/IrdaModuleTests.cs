/*
 * Drives the infrared dosimeter modules that ModuleLoader found against simulated devices
 * described in a text file, whose path is passed through RDT_DEVICES. Every test starts with Find,
 * which writes that file, sets the variable, resets the module's connection and calls FindDevice.
 * The tests then read, write, clear and break the device, and check both the returned values and
 * what the simulation wrote back into the file. The collection attribute puts these tests with the
 * other classes that share the variable, so xUnit does not run them in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Device;
using RDTShared;
using RDTShared.Utils;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The infrared modules PM1603 (002) and PM1621 (012), loaded by ModuleLoader as the program loads
    /// them, against the simulated devices behind the IrDA driver stand-in.
    /// </summary>
    [Collection("RDT_DEVICES")]
    public class IrdaModuleTests
    {
        /// <summary>
        /// The same fixed path is reused by PM1208Tests through Find, so the last test to run
        /// decides what the file holds.
        /// </summary>
        internal static readonly string DEVICES = Path.Combine(Path.GetTempPath(), "irda-devices.txt");

        /// <summary>
        /// A static constructor runs once, before the class is first used, so a call to Find from
        /// PM1208Tests also loads the modules.
        /// </summary>
        static IrdaModuleTests()
        {
            // Loads the modules from the folder of the test assembly, keeping those that implement
            // the interface named here.
            ModuleLoader.LOAD(Path.GetDirectoryName(typeof(IrdaModuleTests).Assembly.Location), "RDTShared.IDeviceClass");
        }

        /// <summary>
        /// Writes the devices file and finds the device through the module of that model.
        /// </summary>
        internal static IDeviceConnection Find(string model, string devices, out DeviceInfo info)
        {
            File.WriteAllText(DEVICES, devices);
            Environment.SetEnvironmentVariable("RDT_DEVICES", DEVICES);
            // MODULES is a shared static list, so the same connection object serves every test;
            // First throws if no loaded module has this class name.
            var connection = ModuleLoader.MODULES.First(m => m.DeviceClassName == model).DeviceConnection;
            // Resetting clears any context left by an earlier test before FindDevice reads the new
            // file.
            connection.ResetConnectionContext();
            info = connection.FindDevice();
            return connection;
        }

        [Theory]
        [InlineData("PM1603", "123456", "PM1603 123456")]
        [InlineData("PM1621", "123456", "PM1621M 123456")]
        [InlineData("PM1621", "4321", "PM1621 4321")]
        public void FindsADeviceAndReadsItsSerialDoseAndHistory(string model, string serial, string name)
        {
            // Eight hourly rates and two doses: more than one page of history.
            var records = Enumerable.Range(0, 8).Select(h => string.Format("record 2026-12-01T0{0}:00:00 rate 0.{1}", h, h + 1));
            // Rates run from 0.1 at hour 0 to 0.8 at hour 7, with doses of 1.5 at 00:00 and 2 at
            // 07:00.
            DeviceInfo info;
            var connection = Find(model, string.Format("device {0} {1}\ndose 12.5\nparam Manufactured 2015-06\n{2}\n" +
                "record 2026-12-01T00:00:00 dose 1.5\nrecord 2026-12-01T07:00:00 dose 2\n", model, serial, string.Join("\n", records)), out info);

            Assert.Equal(int.Parse(serial), info.SerialNumber);
            Assert.Equal(new DateTime(2015, 6, 1), info.ManufacturedDate);
            // The cases expect the PM1621 to report "PM1621M" with the six-digit serial and plain
            // "PM1621" with the four-digit one.
            Assert.Equal(name, info.FirmwareVersion);
            Assert.Equal(12.5, connection.GetDose(info), 4);
            var history = connection.GetHistory(info);
            var rates = history.Where(r => r.Type == HistoryRecordType_Base.DOSE_RATE).ToList();
            Assert.Equal(8, rates.Count);
            // The last rate comes from h = 7, written as "0." + 8; rates carry ValueUnits 8.
            Assert.Equal(0.8, rates[7].Value, 4);
            Assert.Equal(8, rates[7].ValueUnits);
            // The first dose only starts the count, with a delta of 0: the second gives the dose accumulated since.
            var dose = history.Last(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA);
            // 2 - 1.5 = 0.5, while DeviceDose keeps the device's own reading of 2.
            Assert.Equal(0.5, dose.Value, 4);
            Assert.Equal(2, dose.DeviceDose, 4);
            // Record times in the file are treated as UTC and returned in local time.
            Assert.Equal(new DateTime(2026, 12, 1, 7, 0, 0, DateTimeKind.Utc).ToLocalTime(), dose.DateTime);
            // 8 rates plus 2 doses, all after the start date, give 10 records.
            Assert.Equal(10, connection.GetDoseHistory(info, new DateTime(2026, 11, 30), null).Count);
        }

        [Theory]
        [InlineData("PM1603")]
        [InlineData("PM1621")]
        public void KeepsTheOnlyDoseRecordOfAWearWithItsZeroDelta(string model)
        {
            // Assigned at 10 µSv after the previous detach cleared the history; one record of 12 µSv since.
            DeviceInfo info;
            // The file holds a single dose record, so there is no earlier reading to subtract
            // from.
            var connection = Find(model, "device " + model + " 123456\ndose 12\nrecord 2026-12-01T09:00:00 dose 12\n", out info);
            var dose = connection.GetDoseHistory(info, new DateTime(2026, 12, 1, 8, 0, 0), null).Single(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA);
            Assert.Equal(0, dose.Value);
            Assert.Equal(12, dose.DeviceDose, 4);
        }

        [Theory]
        [InlineData("PM1603")]
        [InlineData("PM1621")]
        public void LabelsEveryRecordTypeOfTheHistory(string model)
        {
            // The program shows each record with the label of its type.
            var events = Enumerable.Range(4, 12).Select(n => string.Format("record 2026-12-01T08:{0}:00 event{1} 1", n + 10, n));
            DeviceInfo info;
            var connection = Find(model, "device " + model + " 123456\n" + string.Join("\n", events) + "\n", out info);
            var labels = ModuleLoader.MODULES.First(m => m.DeviceClassName == model).HistoryRecordTypes;

            var types = connection.GetHistory(info).Select(r => r.Type).Distinct().ToList();
            // The twelve event records must yield fourteen distinct types.
            Assert.Equal(14, types.Count);
            // Only types above DOSE_RATE need a label of the module's own.
            Assert.All(types.Where(t => t > HistoryRecordType_Base.DOSE_RATE), t => Assert.True(labels.ContainsKey(t), "no label for " + t));
        }

        /// <summary>
        /// 600 s is ten minutes; 60000 s fits in the PM1621's 16-bit word, whose maximum is 65535.
        /// </summary>
        [Theory]
        [InlineData("PM1603", (byte)Module_PM1603.ConfigureParams.DoseRateTh1, (byte)Module_PM1603.ConfigureParams.HistoryStep,
            (byte)Module_PM1603.ConfigureParams.SoundDoseAlarm, (byte)Module_PM1603.ConfigureParams.IndicationDE, 600)]
        // The PM1621's step word holds up to 65535 s; its screen offers 1092 minutes.
        [InlineData("PM1621", (byte)Module_PM1621.ConfigureParams.DoseRateTh1, (byte)Module_PM1621.ConfigureParams.HistoryStep,
            (byte)Module_PM1621.ConfigureParams.SoundDoseAlarm, (byte)Module_PM1621.ConfigureParams.IndicationDE, 60000)]
        public void WritesParametersAndTheClockAndReadsThemBack(string model, byte threshold, byte step, byte statusBit, byte displayBit, int seconds)
        {
            DeviceInfo info;
            // The status word starts at 1 so the test can show an existing bit survives the write.
            var connection = Find(model, "device " + model + " 123456\nparam Status 1\n", out info);
            connection.SetDeviceParameters(info, new Dictionary<byte, object> { { threshold, 30.0 }, { step, seconds }, { statusBit, true }, { displayBit, true } });
            // The clock is set an hour ahead, so a clock left unchanged would fail the five-second
            // check below.
            var time = DateTime.Now.AddHours(1);
            connection.SetDateTime(info, time);

            // Keys with null values tell GetDeviceParameters which parameters to fill in through
            // ref.
            var read = new Dictionary<byte, object> { { threshold, null }, { step, null }, { statusBit, null }, { displayBit, null } };
            connection.GetDeviceParameters(info, ref read);
            Assert.Equal(30.0, (double)read[threshold], 4);
            Assert.Equal(seconds, read[step]);
            Assert.Equal(true, read[statusBit]);
            Assert.Equal(true, read[displayBit]);
            Assert.InRange((connection.GetDateTime(info).Value - time).TotalSeconds, -5, 5);
            // Written back to the state: the status word keeps the bit it had.
            Assert.Contains("param DoseRateTh1 30\n", File.ReadAllText(DEVICES));
            Assert.Contains("param Status 3\n", File.ReadAllText(DEVICES));
        }

        [Theory]
        [InlineData("PM1603")]
        [InlineData("PM1621")]
        public void ConfigureWritesTheThresholdsUnchangedAfterASwitchOfUnitAndATypedOneInTheUnitShown(string model)
        {
            DeviceInfo info;
            // DoseTh2 is 12 in the file and is shown as 0.12 on screen, which is how the field is
            // found below.
            Find(model, "device " + model + " 123456\nparam DoseRateTh1 30\nparam DoseRateTh2 150\nparam DoseTh1 8\nparam DoseTh2 12\n", out info);
            using (var dialog = new Configure(ModuleLoader.MODULES.First(m => m.DeviceClassName == model), info))
            {
                // Showing the dialog starts a read; RUN waits until that read has filled the
                // screen.
                PM1610Tests.RUN(dialog, dialog.Show);
                // The dialog must hold exactly one IConfigureDevice, which is the model's
                // configuration screen.
                var screen = (Control)PM1610Tests.All(dialog).OfType<IConfigureDevice>().Single();
                // Read in sievert (status bit 7 clear): DoseTh2 0.12 mSv typed as 0.2, then roentgen chosen and written.
                PM1610Tests.All(screen).OfType<NumericUpDown>().Single(n => Math.Round(n.Value, 5) == 0.12m).Value = 0.2m;
                PM1610Tests.All(screen).OfType<RadioButton>().Single(b => b.Text == "R").Checked = true;
                PM1610Tests.RUN(dialog, PM1610Tests.All(dialog).OfType<Button>().First(b => b.Text == "Write").PerformClick);
            }
            var devices = File.ReadAllText(DEVICES);
            // The typed 0.2 is stored as 20, by the same factor of 100 as 12 shown as 0.12; the
            // three thresholds left alone keep their values despite the switch to R.
            Assert.All(new[] { "DoseRateTh1 30\n", "DoseRateTh2 150\n", "DoseTh1 8\n", "DoseTh2 20\n" }, line => Assert.Contains("param " + line, devices));
        }

        [Theory]
        [InlineData("PM1603")]
        [InlineData("PM1621")]
        public void ClearsTheHistoryAndResetsTheDose(string model)
        {
            DeviceInfo info;
            var connection = Find(model, "device " + model + " 123456\ndose 7\nrecord 2026-12-01T08:00:00 rate 0.1\n", out info);
            // The history is cleared first, then the dose reset; the asserts then check both on
            // the connection and in the file.
            connection.ClearHistory(info);
            connection.ResetDose(info);

            Assert.Empty(connection.GetHistory(info));
            Assert.Equal(0, connection.GetDose(info));
            Assert.DoesNotContain("record", File.ReadAllText(DEVICES));
        }

        [Fact]
        public void ADeviceThatDoesNotAnswerGivesTheModulesError()
        {
            DeviceInfo info;
            var connection = Find("PM1603", "device PM1603 123456\n", out info);
            Exception reported = null;
            // Captures the exception the module raises through its ConnectionError event, to
            // compare it with the one thrown.
            connection.ConnectionError += (sender, e) => reported = e;
            // The device leaves the infrared range.
            File.WriteAllText(DEVICES, "");
            var error = Assert.Throws<Exception>(() => connection.GetDose(info));
            Assert.Equal(RDTShared.Properties.Resources.CantGetDeviceNumber, error.Message);
            // The event and the throw must carry the very same exception object.
            Assert.Same(error, reported);

            // None in range.
            connection.ResetConnectionContext();
            // With an empty list and a fresh context, FindDevice gives null rather than an error.
            Assert.Null(connection.FindDevice());

            // No infrared port: the module polls the driver, then gives up.
            var timedOut = false;
            connection.FindTimeout += (sender, e) => timedOut = true;
            // With no device file named, there is no port at all; the module must raise
            // FindTimeout and then throw.
            Environment.SetEnvironmentVariable("RDT_DEVICES", null);
            error = Assert.Throws<Exception>(() => connection.FindDevice());
            Assert.Equal(RDTShared.Properties.Resources.CantFindDeviceOnAvailablePorts, error.Message);
            Assert.True(timedOut);
        }
    }
}
