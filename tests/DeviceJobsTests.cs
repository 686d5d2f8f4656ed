/*
 * Drives the program's device dialogs against a simulated PM1904 whose state lives in a text file
 * named by RDT_DEVICES. Each test writes that file, the loaded device module reads it, and the
 * test checks what the dialogs show, what reached the fixture's database and what the file holds
 * afterwards. The constructor attaches a fresh user to the device before each test. DETACH runs
 * the detach dialog unattended, and QUERY reads single values straight from the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Device;
using RDTShared;
using RDTShared.Utils;
using Xunit;
using Settings = RadiationDoseTracker.Properties.Settings;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// Detaching a PM1904 through the program's DetachDevice dialog and reading its history in
    /// HistoryViewer, on the database of DataFixture and the simulated device of stubs/ExchangeLibrary.
    /// </summary>
    [Collection("RDT_DEVICES")]
    public class DeviceJobsTests : IClassFixture<DataFixture>
    {
        private readonly DataFixture _db;
        /// <summary>
        /// All tests rewrite this one file and set the process-wide RDT_DEVICES variable, which is
        /// why the class sits in the RDT_DEVICES collection: xUnit runs the classes of one
        /// collection one after another.
        /// </summary>
        private readonly string _devices = Path.Combine(Path.GetTempPath(), "rdt-device-jobs.txt");
        private readonly RDTDataSet.UsersRow _user;

        /// <summary>
        /// A user holding the device since ten minutes ago, assigned as AttachDevice assigns it.
        /// </summary>
        public DeviceJobsTests(DataFixture db)
        {
            _db = db;
            // xUnit builds a new instance for each test, so every test starts from this device:
            // serial 190401, dose 20 and one stored record.
            File.WriteAllLines(_devices, new[] { "device PM1904 190401", "dose 20", "clock 600", "record 2026-01-01T08:00:00 dose 20" });
            Environment.SetEnvironmentVariable("RDT_DEVICES", _devices);
            // MODULES is static, so the modules are loaded from the test assembly's folder only
            // once per process.
            if (!ModuleLoader.MODULES.Any())
                ModuleLoader.LOAD(Path.GetDirectoryName(typeof(DeviceJobsTests).Assembly.Location), "RDTShared.IDeviceClass");
            IDeviceClass module = ModuleLoader.MODULES.First(m => m.DeviceClassName == "PM1904");
            DeviceInfo info = module.DeviceConnection.FindDevice();

            _user = db.Data.rDTDataSet.Users.NewUsersRow();
            _user.id = Guid.NewGuid();
            _user.name = "Dee";
            _user.surname = "Tach";
            _user.birthDate = new DateTime(1985, 3, 4);
            db.Data.rDTDataSet.Users.AddUsersRow(_user);
            // The attach dose is read from the device, 20 here. The assignment starts ten minutes
            // back, so records stamped five minutes ago fall inside it.
            db.Data.AttachDevice(_user, info.SerialNumber, module.Guid, "", DateTime.Now.AddMinutes(-10), module.DeviceConnection.GetAttachDeviceDose(info));
            // With these set, a detach also clears the device's history and sets its clock, which
            // the detach test checks in the file.
            Settings.Default.DetachInstrument = Settings.Default.DeleteHistoryFromDevice = Settings.Default.SynchronizeDeviceDateTime = true;
        }

        /// <summary>
        /// Runs the dialog's Read history, and presses Cancel at once when cancel is set; answers the boxes
        /// it opens with Cancel and returns their texts.
        /// </summary>
        private List<string> DETACH(bool cancel = false)
        {
            var dialog = new DetachDevice(_user);
            var texts = new List<string>();
            var watch = Stopwatch.StartNew();
            // A WinForms Timer ticks on the UI thread inside ShowDialog's modal loop, so it can
            // close the boxes without another thread.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
                              {
                                  foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f != dialog).ToList())
                                  {
                                      // The message text is read from a non-public msgbox_text
                                      // field when the box's type has one; other forms give their
                                      // caption instead.
                                      FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                                      texts.Add(text != null ? (string)text.GetValue(box) : box.Text);
                                      box.DialogResult = DialogResult.Cancel;
                                  }
                                  // After 60 seconds the dialog is closed, so a stuck read cannot
                                  // hang the run.
                                  if (watch.Elapsed.TotalSeconds > 60) dialog.Close();
                              };
            dialog.Shown += (sender, e) =>
                                {
                                    // The timer starts before the click, because the click may
                                    // open a box at once.
                                    timer.Start();
                                    var button = (Button)dialog.Controls.Find("button1", true).Single();
                                    button.PerformClick();
                                    if (cancel) button.PerformClick();
                                };
            dialog.ShowDialog();
            timer.Dispose();
            return texts;
        }

        private object QUERY(string sql)
        {
            using (MySqlConnection con = DataFixture.Server())
            {
                // Table names written as rdt. are pointed at the fixture's database, and @user is
                // bound to the user's id as text.
                var command = new MySqlCommand(sql.Replace("rdt.", "`" + _db.Database + "`."), con);
                command.Parameters.AddWithValue("@user", _user.id.ToString());
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void DosimeterHistoryListsARecordOfMidnightOfItsFirstDay()
        {
            // The record sits at local midnight on the first day of the default history period,
            // written in UTC as the device file holds it.
            DateTime first = DateTime.Today.AddDays((double)-Settings.Default.AssigmentHistoryPeriodDefaultInterval);
            File.WriteAllLines(_devices, new[] { "device PM1904 190401", "dose 20", "clock 0", "record " + first.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss") + " dose 20" });
            IDeviceClass module = ModuleLoader.MODULES.First(m => m.DeviceClassName == "PM1904");
            var viewer = new HistoryViewer(module, module.DeviceConnection.FindDevice());
            var grid = (DataGridView)viewer.Controls.Find("dataGridView", true).Single();
            viewer.Shown += (sender, e) =>
                                {
                                    // Events are pumped while the grid shows its wait cursor, for
                                    // up to 30 seconds, so the load finishes before the window is
                                    // closed.
                                    for (var watch = Stopwatch.StartNew(); grid.UseWaitCursor && watch.Elapsed.TotalSeconds < 30; System.Threading.Thread.Sleep(20))
                                        Application.DoEvents();
                                    viewer.Close();
                                };
            viewer.ShowDialog();
            // The device's one record gives a dose and a rate row, both at 00:00 of the first day.
            Assert.Equal(new[] { first, first }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((RDTDataSet.HistoryRow)((System.Data.DataRowView)r.DataBoundItem).Row).dateTime));
        }

        [Fact]
        public void DetachStoresTheDoseTheDeviceAccumulatedSinceTheAssignment()
        {
            // Records five minutes old fall inside the ten-minute assignment.
            string time = DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ss");
            File.AppendAllLines(_devices, new[] { "record " + time + " rate 0.4", "record " + time + " dose 20.4", "record " + time + " dose 21" });

            Assert.Empty(DETACH());
            // The stored deltas add up to 1.0: the last device dose of 21 minus the 20 read at
            // attachment; the intermediate 20.4 must not add extra dose.
            Assert.Equal(1.0, (double)QUERY("SELECT SUM(value) FROM rdt.history WHERE user = @user AND type = 3 AND valueUnits = 2"), 6);
            // The 0.4 rate record is stored as history as well.
            Assert.Equal(0.4, (double)QUERY("SELECT MAX(value) FROM rdt.history WHERE user = @user AND type = 4 AND valueUnits = 8"), 6);
            Assert.Equal(DBNull.Value, QUERY("SELECT linkedDeviceSN FROM rdt.users WHERE id = @user"));
            // Under the constructor's settings, the detach must clear the device's records and
            // rewrite its clock line.
            string device = File.ReadAllText(_devices);
            Assert.DoesNotContain("record", device);
            Assert.DoesNotContain("clock 600", device);
        }

        [Fact]
        public void ACancelledDetachStoresNothingAndLeavesTheDeviceAssigned()
        {
            // The read is cancelled before it can store any history or unlink the device.
            Assert.Empty(DETACH(true));
            Assert.Equal(0L, QUERY("SELECT COUNT(*) FROM rdt.history WHERE user = @user AND type > 2"));
            Assert.Equal(190401, QUERY("SELECT linkedDeviceSN FROM rdt.users WHERE id = @user"));
        }

        [Fact]
        public void ADeviceThatDoesNotAnswerGivesTheModulesErrorAndStaysAssigned()
        {
            // An empty file leaves no device to answer.
            File.WriteAllText(_devices, "");

            List<string> texts = DETACH();
            // Two boxes open, with the module's device-not-found message first.
            Assert.Equal(2, texts.Count);
            Assert.Contains(RDTShared.Properties.Resources.CantFindDeviceOnAvailablePorts, texts[0]);
            Assert.Equal(0L, QUERY("SELECT COUNT(*) FROM rdt.history WHERE user = @user AND type > 2"));
            Assert.Equal(190401, QUERY("SELECT linkedDeviceSN FROM rdt.users WHERE id = @user"));
        }
    }
}
