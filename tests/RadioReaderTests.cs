/*
 * Checks that the radio reader writes a PM1610 reading into the database once, for the user the
 * device is attached to. A reading with a negative dose or an empty RFID is skipped. A valid one
 * adds a dose and a rate record and opens one InfoReadDevice window, and only a raised dose is
 * written again. The detector is started by calling its CHECK method through reflection, and the
 * test pumps the message loop itself while polling the History table.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Device;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The radio reader of PM1610s (RF2) through the native stand-in of RFReader.dll, started as MainForm's timer starts it.
    /// </summary>
    public class RadioReaderTests : IClassFixture<DataFixture>
    {
        private readonly DataFixture _db;

        public RadioReaderTests(DataFixture db) { _db = db; }

        [Fact]
        public void AReadingIsWrittenOnceForTheHolderAndANegativeOrEmptyOneIsNot()
        {
            RDTDataSet.UsersRow admin = _db.Data.rDTDataSet.Users.FindByid(new Guid(SharedDataSource.MAIN_ADMIN_GUIDSTR));
            Guid pm1610 = new PM1610.PM1610().Guid;
            // Serial 1610 of the PM1610 class goes to the main admin, so readings of that serial
            // have a holder.
            _db.Data.AttachDevice(admin, 1610, pm1610, "", DateTime.Now, 0);
            // Recomputed on each call: the history rows of serial 1610 other than type 1.
            Func<RDTDataSet.HistoryRow[]> readings = () => _db.Data.rDTDataSet.History.Cast<RDTDataSet.HistoryRow>().Where(h => h.linkedDeviceSN == 1610 && h.type != 1).ToArray();
            SynchronizationContext previous = SynchronizationContext.Current;
            // Work posted to the current context then runs on this thread when Pump calls
            // Application.DoEvents; the previous context is restored in finally.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                // Two devices with the same serial, one with a negative dose and one with an empty
                // RFID; neither may be written within 2.5 s.
                PM1610Tests.WRITE_DEVICES("device PM1610 1610", "dose -1", "param RFID 77", "device PM1610 1610", "dose 5", "param RFID");
                typeof(Program).Assembly.GetType("RadiationDoseTracker.RF2.RfDetector").GetMethod("CHECK").Invoke(null, null);
                Pump(() => false, 2500);
                Assert.Empty(readings());

                PM1610Tests.WRITE_DEVICES("device PM1610 1610", "dose 150", "param RFID 77", "record 2026-12-01T09:00:00 rate 0.2");
                Pump(() => readings().Length > 0, 10000);
                // Single requires exactly one dose row and one rate row; the dose row keeps 150 as
                // device dose with a value of 0.
                RDTDataSet.HistoryRow dose = readings().Single(h => h.type == 3), rate = readings().Single(h => h.type == 4);
                Assert.Equal(new double[] { 0, 150, 2 }, new double[] { dose.value, dose.deviceDose, dose.valueUnits });
                Assert.Equal(new double[] { 0.2, 8 }, new double[] { rate.value, rate.valueUnits });
                // The holder's current device dose is updated too; the test expects 1500 from a
                // device dose of 150.
                Assert.Equal(1500, admin.currentDeviceDose);
                Assert.Single(Application.OpenForms.Cast<Form>(), f => f is InfoReadDevice);

                // The same reading is not read again; a raised dose is read once.
                Pump(() => false, 3500);
                Assert.Equal(2, readings().Length);
                // Raising the dose to 160 must add exactly one more dose and rate pair; the extra
                // wait shows no repeat.
                PM1610Tests.WRITE_DEVICES("device PM1610 1610", "dose 160", "param RFID 77", "record 2026-12-01T09:00:00 rate 0.2");
                Pump(() => readings().Length > 2, 10000);
                Pump(() => false, 3500);
                Assert.Equal(4, readings().Length);
            }
            finally
            {
                // Clearing the variable and closing the forms keep this test's device and windows
                // from reaching later tests; OpenForms is copied first because closing a form
                // removes it from that collection.
                Environment.SetEnvironmentVariable("RDT_DEVICES", null);
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Runs the message loop until done or the time is up, as the program's loop would.
        /// </summary>
        private static void Pump(Func<bool> done, int milliseconds)
        {
            // done is checked before each pass, so a condition that never holds runs the loop for
            // the whole time; DoEvents handles pending messages and timer ticks every 20 ms.
            for (Stopwatch watch = Stopwatch.StartNew(); !done() && watch.ElapsedMilliseconds < milliseconds; Thread.Sleep(20))
                Application.DoEvents();
        }
    }
}
