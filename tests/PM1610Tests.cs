/*
 * Tests the PM1610 module against its simulated device and holds the helpers the other classes
 * use. WRITE_DEVICES writes a device list to a fresh temp file, and PLUG_USB registers a USB
 * serial port in the registry. RUN starts a dialog operation and pumps messages until it finishes,
 * and All walks a control tree. Each test instance writes its device list, plugs the device on
 * COM7 and finds it, then reads history, round-trips thresholds, drives the configuration dialog,
 * clears the history or turns the device off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using RadiationDoseTracker.Forms.Device;
using RDTShared;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// Module 010 through its wrapper 013 and the native stand-in of PM1610drv.dll.
    /// </summary>
    public class PM1610Tests
    {
        /// <summary>
        /// The four thresholds have consecutive keys 11 to 14: two dose-rate thresholds, then two
        /// dose thresholds.
        /// </summary>
        private const byte DOSE_RATE_TH1 = 11; // PM1610.ConfigureParams.DOSE_RATE_TH1 .. DOSE_TH2
        private static readonly byte[] THRESHOLDS = { DOSE_RATE_TH1, 12, 13, 14 };
        private readonly IDeviceConnection _connection;
        private readonly DeviceInfo _device;

        public PM1610Tests()
        {
            WRITE_DEVICES("device PM1610 1234", "dose 150",
                          "record 2026-12-01T08:00:00 dose 100", "record 2026-12-01T08:00:00 rate 0.2",
                          "record 2026-12-01T09:00:00 RateAlarm1_Excess", "record 2026-12-01T10:00:00 dose 150");
            PLUG_USB("04d8", "ff46", "COM7");
            _connection = new PM1610.PM1610().DeviceConnection;
            _device = _connection.FindDevice();
        }

        /// <summary>
        /// A simulated device list in a file of its own, named by RDT_DEVICES.
        /// </summary>
        internal static void WRITE_DEVICES(params string[] lines)
        {
            // A new temp file for each call, so test instances never share a device list.
            var file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            Environment.SetEnvironmentVariable("RDT_DEVICES", file);
        }

        /// <summary>
        /// Lists a USB serial device in the registry as Windows does when it is plugged in.
        /// </summary>
        internal static void PLUG_USB(string vid, string pid, string port)
        {
            // One key maps the device's vendor and product ids to its port; the SERIALCOMM value
            // lists the port among the serial ports.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_" + vid + "&PID_" + pid + @"\1\Device Parameters"))
                key.SetValue("PortName", port);
            using (var key = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM"))
                key.SetValue(@"\Device\USBSER" + port, port);
        }

        [Fact]
        public void ReadsSerialDoseAndHistory()
        {
            Assert.Equal(1234, _device.SerialNumber);
            Assert.Equal(150, _connection.GetDose(_device));

            var history = _connection.GetHistory(_device);
            // Dose records of 100 then 150 give deltas adding up to 50.
            Assert.Equal(50, history.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 9);
            Assert.Contains(history, r => r.Type == PM1610.HistoryRecordType.RATEALARM1_EXCESS);
            Assert.Contains(history, r => r.Type == HistoryRecordType_Base.DOSE_RATE && Math.Abs(r.Value - 0.2) < 1e-9);

            // A start of 07:00 comes before every record, so the dose history holds the same
            // deltas.
            var doseHistory = _connection.GetDoseHistory(_device, new DateTime(2026, 12, 1, 7, 0, 0), null);
            Assert.Equal(50, doseHistory.Where(r => r.Type == HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA).Sum(r => r.Value), 9);
            Assert.Contains(doseHistory, r => r.Type == PM1610.HistoryRecordType.RATEALARM1_EXCESS);
        }

        [Fact]
        public void WritesAThresholdAndReadsItBack()
        {
            _connection.SetDeviceParameters(_device, new Dictionary<byte, object> { { DOSE_RATE_TH1, 30m } });
            var parameters = new Dictionary<byte, object> { { DOSE_RATE_TH1, null } };
            _connection.GetDeviceParameters(_device, ref parameters);
            // Written as decimal 30m, the threshold comes back as the double 30.0.
            Assert.Equal(30.0, parameters[DOSE_RATE_TH1]);
        }

        /// <summary>Each threshold of the configuration screen with the unit beside it.</summary>
        private static string[] SHOWN(Control screen)
        {
            // Pairs each value field with its unit label by control name, printing up to five
            // decimals in invariant culture, for example "0.0012 mSv/h".
            return new[] { "doseRTh1", "doseRTh2", "doseTh1", "doseTh2" }.Zip(new[] { "drth1l", "drth2l", "dth1", "dth2" },
                (value, unit) => ((double)((NumericUpDown)screen.Controls.Find(value, true)[0]).Value).ToString("0.#####", CultureInfo.InvariantCulture)
                                 + " " + screen.Controls.Find(unit, true)[0].Text).ToArray();
        }

        /// <summary>Starts a read or write of the dialog and waits until it has ended.</summary>
        internal static void RUN(Form dialog, Action start)
        {
            // The Read button is located before the operation starts; the loop ends when Read is
            // enabled again or after 30 seconds, pumping messages so the dialog's work can
            // progress meanwhile.
            Button read = All(dialog).OfType<Button>().First(b => b.Text == "Read");
            start();
            for (var clock = Stopwatch.StartNew(); !read.Enabled && clock.Elapsed.TotalSeconds < 30; )
                Application.DoEvents();
        }

        internal static IEnumerable<Control> All(Control parent)
        {
            // Depth first, each control before its children, so nested controls are found as well.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void ConfigureShowsTheThresholdsInTheUnitsItNamesAndASwitchOfUnitWritesThemUnchanged()
        {
            var module = new PM1610.PM1610();
            using (var dialog = new Configure(module, _connection.FindDevice()))
            {
                RUN(dialog, dialog.Show);
                Control screen = (Control)All(dialog).OfType<IConfigureDevice>().Single();
                Assert.Equal(new[] { "0.0012 mSv/h", "0.0024 mSv/h", "1 mSv", "2 mSv" }, SHOWN(screen));
                // 1.5 µSv/h entered beside mSv/h, then the roentgen unit chosen and written.
                ((NumericUpDown)screen.Controls.Find("doseRTh1", true)[0]).Value = 0.0015m;
                ((RadioButton)screen.Controls.Find("mu_Rh", true)[0]).Checked = true;
                // 0.0015 mSv/h is 1.5 µSv/h, shown as 0.15 mR/h; 1 mSv is shown as 100 mR.
                Assert.Equal(new[] { "0.15 mR/h", "0.24 mR/h", "100 mR", "200 mR" }, SHOWN(screen));
                RUN(dialog, All(dialog).OfType<Button>().First(b => b.Text == "Write").PerformClick);
            }
            var parameters = THRESHOLDS.ToDictionary(p => p, p => (object)null);
            _connection.GetDeviceParameters(_device, ref parameters);
            // Each number read back is 100000 times its mSv figure (0.0015 gives 150, 1 gives
            // 100000), so switching units did not change the values written.
            Assert.Equal(new[] { 150.0, 240, 100000, 200000 }, THRESHOLDS.Select(p => Math.Round((double)parameters[p], 6)));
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
            // A device that is turned off can no longer be found, so FindDevice throws.
            Assert.ThrowsAny<Exception>(() => _connection.FindDevice());
        }
    }
}
