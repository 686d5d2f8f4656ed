/*
 * Works the main window's user and group editing, its Devices page and the user's dose charts and
 * exports against the DataFixture database, with real dialogs answered as a user would. Helpers
 * create groups and users saved through the table adapters, and reload the database into a fresh
 * SharedDataSource to check what was stored. Drive answers modal forms from a watcher thread, and
 * Read waits for DoseGraph2 reads. History rows are written in μSv and μSv/h while the display
 * unit is mSv, so 20 μSv shows as 0.02. Static state a test changes, such as Program.USER, the
 * main form and the tray icon, is restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Utils;
using RDTShared;
using RDTShared.Utils;
using Xunit;
using ZedGraph;
using Resources = RadiationDoseTracker.Properties.Resources;
using Settings = RadiationDoseTracker.Properties.Settings;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// Users and groups as the main window edits them (SharedDataSource with its dialogs), and the
    /// user's dose charts and day export (DoseGraph2), on the database of DataFixture.
    /// </summary>
    public class UsersTests : IClassFixture<DataFixture>
    {
        /// <summary>
        /// Channel and unit codes for history rows; Row uses MICRO_SV_H for rates and MICRO_SV for
        /// the rest.
        /// </summary>
        private const byte GAMMA = 2, MICRO_SV = 2, MICRO_SV_H = 8;
        private readonly DataFixture _db;
        private SharedDataSource Data { get { return _db.Data; } }

        public UsersTests(DataFixture db)
        {
            _db = db;
            // Charts, grids and exports then show mSv, so every expected value is the stored μSv
            // divided by 1000.
            Settings.Default.DimensionUnits = (byte)Galraro.DimUnits.UnitCode.mSv;
        }

        private RDTDataSet.UserGroupsRow Group(string name, bool rights)
        {
            RDTDataSet.UserGroupsRow group = Data.rDTDataSet.UserGroups.NewUserGroupsRow();
            group.name = name;
            // One flag sets all three rights at once.
            group.allowDevicesLinking = group.allowDeviceConfiguration = group.allowProgramConfiguration = rights;
            Data.rDTDataSet.UserGroups.AddUserGroupsRow(group);
            Data.userGroupsTableAdapter.Update(Data.rDTDataSet.UserGroups);
            Data.rDTDataSet.UserGroups.AcceptChanges();
            return group;
        }

        private RDTDataSet.UsersRow User(string surname, params RDTDataSet.UserGroupsRow[] groups)
        {
            RDTDataSet.UsersRow user = Data.rDTDataSet.Users.NewUsersRow();
            user.id = Guid.NewGuid();
            user.name = "Ann";
            // The surname doubles as the login.
            user.surname = user.login = surname;
            user.birthDate = new DateTime(1980, 5, 17);
            Data.rDTDataSet.Users.AddUsersRow(user);
            foreach (RDTDataSet.UserGroupsRow group in groups)
                Data.rDTDataSet.Users2Groups.AddUsers2GroupsRow(group, user);
            Data.usersTableAdapter.Update(Data.rDTDataSet.Users);
            Data.users2GroupsTableAdapter.Update(Data.rDTDataSet.Users2Groups);
            Data.rDTDataSet.AcceptChanges();
            return user;
        }

        private static RDTDataSet Reloaded()
        {
            SharedDataSource data = null;
            // A new SharedDataSource loads from the database, so only saved rows appear; any
            // dialog is cancelled, and none is expected.
            Assert.Empty(Dialogs.Answer(DialogResult.Cancel, () => data = new SharedDataSource()));
            return data.rDTDataSet;
        }

        /// <summary>
        /// Runs the action and hands each modal form to answer whenever it comes on top (again);
        /// returns the captions of the forms in that order.
        /// </summary>
        internal static List<string> Drive(Action action, Action<Form> answer)
        {
            var captions = new List<string>();
            bool done = false;
            // The watcher runs beside the UI thread, which stays inside action and inside each
            // modal loop it opens.
            var watcher = new Thread(() =>
            {
                Form top = null;
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(100);
                    try
                    {
                        // The last visible modal form is taken as the one on top; enumerating
                        // OpenForms while the UI thread opens or closes forms can throw, which the
                        // catch below skips until the next poll.
                        Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                        // A form already answered is skipped until another form has come on top,
                        // so each appearance of a dialog is answered once.
                        if (form == null || form == top) continue;
                        top = form;
                        lock (captions) captions.Add(form.Text);
                        // More than eight captions means a dialog keeps reopening; FailFast ends
                        // the process instead of hanging.
                        if (captions.Count > 8) Environment.FailFast("Dialogs keep opening: " + string.Join(" | ", captions));
                        // BeginInvoke runs answer on the form's own thread inside its modal loop,
                        // without blocking the watcher.
                        form.BeginInvoke((Action)(() => answer(form)));
                    }
                    catch (InvalidOperationException) { }
                }
            }) { IsBackground = true };
            watcher.Start();
            try { action(); }
            finally { Volatile.Write(ref done, true); watcher.Join(); }
            return captions;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Single throws when the name is missing or found more than once.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void AddUserRefusesAnEmptyNameThenStoresTheUserWithTheGroup()
        {
            RDTDataSet.UserGroupsRow group = Group("Crew", false);
            int tries = 0;
            // Every form is answered with OK; the EditUser form gets a name only from its second
            // showing on.
            List<string> captions = Drive(() => Data.AddUser(group), form =>
            {
                if (form is Forms.User.EditUser)
                {
                    Find<TextBox>(form, "surname").Text = "Ortiz";
                    if (tries++ > 0) Find<TextBox>(form, "name").Text = "Lia";
                }
                form.DialogResult = DialogResult.OK;
            });

            // Edit dialog, error, edit dialog: the empty name is refused once before the user is
            // stored.
            Assert.Equal(Resources._Error, captions[1]);
            Assert.Equal(3, captions.Count);
            // Read back from a reloaded dataset, so the user and its link were saved; group_id
            // holds the group name.
            RDTDataSet.UsersRow stored = Reloaded().Users.Cast<RDTDataSet.UsersRow>().Single(u => u.surname == "Ortiz");
            Assert.Equal("Lia", stored.name);
            Assert.Equal("Crew", stored.GetUsers2GroupsRows().Single().group_id);
        }

        [Fact]
        public void DeletingAGroupRemovesItsLinksAndKeepsTheMembersOtherGroups()
        {
            RDTDataSet.UserGroupsRow gone = Group("Night shift", false), kept = Group("Day shift", false);
            Guid id = User("Moss", gone, kept).id;
            // The main window's tree, with the group selected, as the Delete key finds it.
            var main = new MainForm();
            var root = new TreeNode();
            main.treeView.Nodes.Add(root);
            root.Nodes.Add(new TreeNode { Tag = gone });
            main.treeView.SelectedNode = root.Nodes[0];
            try
            {
                // One dialog, answered OK, confirms the deletion.
                Assert.Single(Dialogs.Answer(DialogResult.OK, () => Data.DeleteUserGroup(gone)));
            }
            finally
            {
                main.Dispose();
                // The static main form reference is cleared so later tests build their own.
                MainForm._mainForm = null;
            }

            RDTDataSet stored = Reloaded();
            Assert.DoesNotContain(stored.UserGroups.Cast<RDTDataSet.UserGroupsRow>(), g => g.name == "Night shift");
            // Only the deleted group's link goes; the Day shift link remains.
            Assert.Equal(new[] { "Day shift" }, stored.Users.FindByid(id).GetUsers2GroupsRows().Select(l => l.group_id));
        }

        [Fact]
        public void DeletingAGroupFromItsMenuWhileTheGroupsRootIsSelectedDeletesIt()
        {
            RDTDataSet.UserGroupsRow gone = Group("Spare shift", false);
            // The right-click menu deletes the clicked group, not the selected node's.
            var main = new MainForm();
            var root = new TreeNode();
            main.treeView.Nodes.Add(root);
            root.Nodes.Add(new TreeNode { Tag = gone });
            // The root is selected, not the group's node, so the deletion must act on the group
            // passed in.
            main.treeView.SelectedNode = root;
            try
            {
                Assert.Single(Dialogs.Answer(DialogResult.Yes, () => Data.DeleteUserGroup(gone)));
                // The selection must stay on the root after the deletion.
                Assert.Same(root, main.treeView.SelectedNode);
            }
            finally
            {
                main.Dispose();
                MainForm._mainForm = null;
            }
            Assert.DoesNotContain(Reloaded().UserGroups.Cast<RDTDataSet.UserGroupsRow>(), g => g.name == "Spare shift");
        }

        [Fact]
        public void AMemberOfAGroupWithEveryRightMayConfigureDevicesButGetsTheNoRightsMessageForGroups()
        {
            RDTDataSet.UsersRow signedIn = Program.USER;
            // The signed-in user is swapped for a member of a group with all rights, and restored
            // in finally.
            Program.USER = User("Hale", Group("Leads", true));
            int groups = Data.rDTDataSet.UserGroups.Count;
            try
            {
                Assert.True(Security.CHECK_RIGHT(Security.Permission.DEVICES_CONFIGURATION));
                // Adding a group is refused with the security message as the only dialog, and the
                // group count is unchanged.
                Assert.Equal(new[] { Resources.SecurityMessage }, Dialogs.Answer(DialogResult.OK, () => Data.AddUserGroup()));
                Assert.Equal(groups, Data.rDTDataSet.UserGroups.Count);
            }
            finally
            {
                Program.USER = signedIn;
            }
        }

        [Fact]
        public void TheDevicesPageShowsAnAssignmentAndADetachmentAtOnce()
        {
            // Modules are loaded from the test output folder when no earlier test has loaded them.
            if (!ModuleLoader.MODULES.Any())
                ModuleLoader.LOAD(Path.GetDirectoryName(typeof(UsersTests).Assembly.Location), "RDTShared.IDeviceClass");
            IDeviceClass pm1610 = ModuleLoader.MODULES.First(m => m.DeviceClassName == "PM1610");
            RDTDataSet.UsersRow user = User("Page", Group(Guid.NewGuid().ToString(), false));
            // The private tray icon is replaced with a fresh one for the window; in finally the
            // replacement is disposed and the original put back.
            FieldInfo trayIcon = typeof(Program).GetField("TRAY_ICON", BindingFlags.NonPublic | BindingFlags.Static);
            object tray = trayIcon.GetValue(null);
            trayIcon.SetValue(null, new NotifyIcon());
            Settings.Default.AutoUpdate = false;
            var main = new MainForm();
            try
            {
                // The main window opens on the Devices page: the modules above, the assigned devices below.
                main.Show();
                // Flattens the DevClassList and orders its grids so the module grid, the one with
                // an assigned column, comes first.
                DataGridView[] grids = All(All(main).OfType<DevClassList>().Single()).OfType<DataGridView>()
                                           .OrderBy(g => g.Columns.Contains("assigned") ? 0 : 1).ToArray();
                Func<object[]> shown = () =>
                {
                    // Half a second of message pumping lets the page refresh before both grids are
                    // read.
                    for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 500; Thread.Sleep(20))
                        Application.DoEvents();
                    return new object[] {
                        grids[0].Rows.Cast<DataGridViewRow>().Single(r => r.Tag == pm1610).Cells["assigned"].Value,
                        grids[1].Rows.Cast<DataGridViewRow>().Count(r => r.Tag == user) };
                };
                // Counts are taken before the change, since earlier tests may already have
                // assigned PM1610 devices.
                object[] before = shown();
                Data.AttachDevice(user, 161001, pm1610.Guid, "", DateTime.Now, 0);
                // Attaching adds one to the PM1610 assigned count and one row for the user in the
                // lower grid.
                Assert.Equal(new object[] { (int)before[0] + 1, 1 }, shown());
                Data.DetachDevice(user, true, 0);
                // Detaching brings both back to where they started.
                Assert.Equal(before, shown());
            }
            finally
            {
                main.Hide();
                main.Dispose();
                MainForm._mainForm = null;
                ((NotifyIcon)trayIcon.GetValue(null)).Dispose();
                trayIcon.SetValue(null, tray);
            }
        }

        private RDTDataSet.HistoryRow Row(RDTDataSet.UsersRow user, DateTime time, byte type, double value, double deviceDose)
        {
            RDTDataSet.HistoryRow row = Data.rDTDataSet.History.NewHistoryRow();
            row.UsersRow = user;
            row.linkedDeviceClass = Guid.Empty;
            row.linkedDeviceSN = 4321;
            row.type = type;
            row.channel = GAMMA;
            row.value = value;
            // Rate rows are in μSv/h, all others in μSv.
            row.valueUnits = type == (byte)HistoryRecordTypesEnum.DoseRate ? MICRO_SV_H : MICRO_SV;
            row.deviceDose = deviceDose;
            row.dateTime = time;
            return row;
        }

        /// <summary>
        /// A user with doses (μSv) and rates (μSv/h) on 10 May 2023, a dose the day before and one in
        /// February, and the chart of the user card showing 10 May after all three reads.
        /// </summary>
        private DoseGraph2 ChartOfADay(Form host)
        {
            // A unique 12-character surname keeps the user apart from others in the shared
            // database.
            RDTDataSet.UsersRow user = User(Guid.NewGuid().ToString("N").Substring(0, 12), Group(Guid.NewGuid().ToString(), false));
            const byte DOSE = (byte)HistoryRecordTypesEnum.CumulativeDoseDelta, RATE = (byte)HistoryRecordTypesEnum.DoseRate;
            DateTime day = new DateTime(2023, 5, 10);
            // In μSv: 100 in February, 40 at noon the day before, then 20 and 30 at 08:00 and
            // 09:00 with device doses 120 and 150 and rates of 50 and 100 μSv/h.
            Data.AddHistory(new List<RDTDataSet.HistoryRow> {
                Row(user, new DateTime(2023, 2, 1, 12, 0, 0), DOSE, 100, 0),
                Row(user, day.AddHours(-12), DOSE, 40, 0),
                Row(user, day.AddHours(8), DOSE, 20, 120), Row(user, day.AddHours(8), RATE, 50, 120),
                Row(user, day.AddHours(9), DOSE, 30, 150), Row(user, day.AddHours(9), RATE, 100, 150) });

            var graph = new DoseGraph2 { Dock = DockStyle.Fill };
            host.Controls.Add(graph);
            host.Show();
            // All three pickers are set to the day before the user is chosen, so the reads it
            // starts cover that day.
            Find<DateTimePicker>(graph, "dayPicker").Value = day;
            Find<DateTimePicker>(graph, "monthPicker").Value = day;
            Find<DateTimePicker>(graph, "yearPicker").Value = day;
            // Choosing the user must start three reads.
            Read(graph, 3, () => graph.Row = user);
            return graph;
        }

        /// <summary>Starts reads and waits for that many of them to end.</summary>
        private static void Read(DoseGraph2 graph, int reads, Action start)
        {
            int ended = 0;
            Forms.Components.EndReadingData counter = () => ended++;
            graph.EndReadingData += counter;
            // The reads must end within 30 s and open no dialog.
            Assert.Empty(Dialogs.Answer(DialogResult.OK, () =>
            {
                start();
                for (var clock = Stopwatch.StartNew(); ended < reads && clock.Elapsed.TotalSeconds < 30; Thread.Sleep(20))
                    Application.DoEvents();
            }));
            graph.EndReadingData -= counter;
            // Exactly that many reads must have ended.
            Assert.Equal(reads, ended);
        }

        private static IEnumerable<double> Points(ZedGraphControl graph, bool rates)
        {
            // Rate curves sit on the Y2 axis; values are rounded to nine places so mSv conversions
            // compare exactly.
            return graph.GraphPane.CurveList.Where(c => c.IsY2Axis == rates)
                        .SelectMany(c => Enumerable.Range(0, c.Points.Count).Select(i => Math.Round(c.Points[i].Y, 9)));
        }

        [Fact]
        public void ChartsShowTheDoseOfTheDayTheMonthAndTheYearAndThePreviousDay()
        {
            using (var host = new Form())
            {
                DoseGraph2 graph = ChartOfADay(host);
                // mSv, the display unit: the running dose and the rates of the day, the running
                // dose of the days of May and of the months of 2023.
                Assert.Equal(new[] { 0.02, 0.05 }, Points(Find<ZedGraphControl>(graph, "graphDoseDay"), false));
                // The running dose of the day is 0.02, then 0.02 + 0.03 = 0.05; rates of 50 and
                // 100 μSv/h show as 0.05 and 0.1 mSv/h.
                Assert.Equal(new[] { 0.05, 0.1 }, Points(Find<ZedGraphControl>(graph, "graphDoseDay"), true));
                // Month: the day before has 0.04, the chosen day 0.04 + 0.05 = 0.09.
                Assert.Equal(new[] { 0.04, 0.09 }, Points(Find<ZedGraphControl>(graph, "graphDoseMonth"), false));
                // Year: February has 0.1, May 0.1 + 0.09 = 0.19.
                Assert.Equal(new[] { 0.1, 0.19 }, Points(Find<ZedGraphControl>(graph, "graphDoseYear"), false));
                // The day's records list their values from the units they were stored in.
                Assert.Equal(new[] { "0.02 mSv", "0.03 mSv", "0.05 mSv/h", "0.1 mSv/h" },
                             Find<DataGridView>(graph, "dataGridView").Rows.Cast<DataGridViewRow>()
                                 .Select(r => r.Cells["valueDataGridViewTextBoxColumn"].FormattedValue.ToString()).OrderBy(v => v));

                // button1 starts one read of the previous day, which holds only its 40 μSv.
                Read(graph, 1, () => Find<Button>(graph, "button1").PerformClick());
                Assert.Equal(new[] { 0.04 }, Points(Find<ZedGraphControl>(graph, "graphDoseDay"), false));
                graph.Row = null;
            }
        }

        [Fact]
        public void TheDayChartOfOneReadingTimeSpansThatDay()
        {
            RDTDataSet.UsersRow user = User(Guid.NewGuid().ToString("N").Substring(0, 12), Group(Guid.NewGuid().ToString(), false));
            DateTime day = new DateTime(2023, 6, 12);
            Data.AddHistory(new List<RDTDataSet.HistoryRow> {
                Row(user, day.AddHours(8), (byte)HistoryRecordTypesEnum.CumulativeDoseDelta, 20, 20),
                Row(user, day.AddHours(8), (byte)HistoryRecordTypesEnum.DoseRate, 50, 20) });
            using (var host = new Form())
            {
                var graph = new DoseGraph2 { Dock = DockStyle.Fill };
                host.Controls.Add(graph);
                host.Show();
                Find<DateTimePicker>(graph, "dayPicker").Value = day;
                Read(graph, 3, () => graph.Row = user);
                // A single reading at 08:00 still gives a day axis from that midnight to the next.
                Scale x = Find<ZedGraphControl>(graph, "graphDoseDay").GraphPane.XAxis.Scale;
                Assert.Equal(new[] { new XDate(day).XLDate, new XDate(day.AddDays(1)).XLDate }, new[] { x.Min, x.Max });
                graph.Row = null;
            }
        }

        /// <summary>
        /// A click on Export of the toolbar as the toolbar reports it (Mono's PerformClick raises no
        /// ItemClicked); the save dialog gets the file name and Save, the message is closed.
        /// </summary>
        private static void Export(DoseGraph2 graph, string toolbar, string item, string file)
        {
            var tools = Find<ToolStrip>(graph, toolbar);
            // OnItemClicked is protected, so reflection calls it with the export item, as the
            // toolbar would.
            Action click = () => typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tools, new object[] { new ToolStripItemClickedEventArgs(tools.Items[item]) });
            List<string> captions = Drive(click, form =>
            {
                List<Control> controls = All(form).ToList();
                // The save dialog is told apart by its editable file name box; a form without one
                // is the closing message, answered OK.
                ComboBox name = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name == null) { form.DialogResult = DialogResult.OK; return; }
                // The file name goes into the box, and Save is found with any & mnemonic stripped
                // from the button texts.
                name.Text = file;
                controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "Save").PerformClick();
            });
            // The file dialog's caption comes first, then the message, whose caption is empty.
            Assert.Equal(new[] { Resources.SelectFileToExport, "" }, captions);
        }

        [Fact]
        public void DayExportWritesOneLinePerMomentInTheDisplayUnits()
        {
            string file = Path.Combine(Path.GetTempPath(), "rdt-day-" + Guid.NewGuid() + ".csv");
            using (var host = new Form())
            {
                DoseGraph2 graph = ChartOfADay(host);
                Export(graph, "dayTools", "exportHistoryDay", file);
                graph.Row = null;
            }

            // The type column holds the dose rate's name from HistoryRecordTypes.
            string rate = Data.HistoryRecordTypes[(byte)HistoryRecordTypesEnum.DoseRate];
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // A header line plus one line for each moment, 08:00 and 09:00.
            Assert.Equal(3, lines.Length);
            // Fields two to six are device, type, rate, dose and device dose: 50, 20 and 120 μSv
            // become 0.05 mSv/h, 0.02 mSv and 0.12 mSv.
            Assert.Equal(" #4321;" + rate + ";0.05 mSv/h;0.02 mSv;0.12 mSv", string.Join(";", lines[1].Split(';').Skip(1).Take(5)));
            Assert.Equal(" #4321;" + rate + ";0.1 mSv/h;0.03 mSv;0.15 mSv", string.Join(";", lines[2].Split(';').Skip(1).Take(5)));
        }

        [Fact]
        public void DayAndMonthExportsListTheDetachmentOfTheDosimeter()
        {
            RDTDataSet.UsersRow user = User(Guid.NewGuid().ToString("N").Substring(0, 12), Group(Guid.NewGuid().ToString(), false));
            // The link fields are set directly so DetachDevice has a device to detach, which
            // stores one detach record.
            user.linkedDeviceClass = Guid.Empty;
            user.linkedDeviceSN = 160301;
            user.LinkedDeviceDT = DateTime.Now;
            Data.DetachDevice(user, true, 0);
            string detach = Data.HistoryRecordTypes[(byte)HistoryRecordTypesEnum.DetachDevice];
            string file = Path.Combine(Path.GetTempPath(), "rdt-detach-" + Guid.NewGuid() + ".csv");
            using (var host = new Form())
            {
                var graph = new DoseGraph2 { Dock = DockStyle.Fill };
                host.Controls.Add(graph);
                host.Show();
                // The picked day is today's, taken a second after the detach.
                Find<DateTimePicker>(graph, "dayPicker").Value = DateTime.Now.AddSeconds(1);
                Read(graph, 3, () => graph.Row = user);
                foreach (string[] export in new[] { new[] { "dayTools", "exportHistoryDay" }, new[] { "monthTools", "exportHistoryMonth" } })
                {
                    Export(graph, export[0], export[1], file);
                    string[] lines = File.ReadAllLines(file);
                    File.Delete(file);
                    // Each export holds the header and the single detach line.
                    Assert.Equal(2, lines.Length);
                    Assert.Equal(" #160301;" + detach, string.Join(";", lines[1].Split(';').Skip(1).Take(2)));
                }
                graph.Row = null;
            }
        }

        internal static IEnumerable<Control> All(Control parent)
        {
            // Depth-first: each control comes before its own children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }
    }
}
