/*
 * Runs the program's data layer against a real MySQL server. DataFixture creates a database for
 * the test process from the embedded schema script, opens SharedDataSource on it and signs in the
 * main administrator; it drops the database when the class's tests end. Dialogs answers modal
 * windows from a background thread, so code that would block on a message box or wizard runs
 * unattended, and the test can assert which windows appeared. DataTests saves groups, users and
 * history through the table adapters, then reads them back through a newly built SharedDataSource
 * or the adapters' queries to check what reached the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;
using Xunit;
using Settings = RadiationDoseTracker.Properties.Settings;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// A new database made from the schema script (Properties.Resources.RDT, run the way the database
    /// wizard runs it) on the server of db/start-db.sh (port RDT_DB_PORT), and the program's
    /// SharedDataSource on it, with the main administrator signed in.
    /// </summary>
    public class DataFixture : IDisposable
    {
        /// <summary>
        /// The process id in the name keeps concurrent runs on one server from sharing a database;
        /// Dispose drops the database by this same name.
        /// </summary>
        public readonly string Database = "rdt_test_" + Process.GetCurrentProcess().Id;
        public readonly SharedDataSource Data;

        public DataFixture()
        {
            // The settings are written before any SharedDataSource is built, because Server and
            // the data source take host, port and database from them; without RDT_DB_PORT the port
            // is 3306.
            Settings.Default.MySQLServer = "127.0.0.1";
            Settings.Default.MySQLPort = decimal.Parse(Environment.GetEnvironmentVariable("RDT_DB_PORT") ?? "3306");
            Settings.Default.MySQLDatabase = Database;
            string script = new ResourceManager("RadiationDoseTracker.Properties.Resources", typeof(SharedDataSource).Assembly).GetString("RDT");
            using (MySqlConnection con = Server())
            {
                // Each statement runs on its own, with the backquoted rdt name swapped for the
                // test database so the script builds its tables here; blank pieces, such as the
                // one after the last semicolon, are skipped.
                foreach (string command in script.Split(';').Where(s => s.Trim() != ""))
                    new MySqlCommand(command.Replace("`rdt`", "`" + Database + "`"), con).ExecuteNonQuery();
            }
            SharedDataSource data = null;
            // Cancel answers any dialog the data source opens while loading, and the empty list
            // asserts that none opened, so the new database was accepted as it stands.
            Assert.Empty(Dialogs.Answer(DialogResult.Cancel, () => data = new SharedDataSource()));
            // Program.DATA_SOURCE is set to this same instance, so code that reads the shared
            // property works on the test database.
            Data = Program.DATA_SOURCE = data;
            // Signs in as the main administrator row, found by its fixed id in the loaded users.
            Program.USER = Data.rDTDataSet.Users.FindByid(new Guid(SharedDataSource.MAIN_ADMIN_GUIDSTR));
        }

        public static MySqlConnection Server()
        {
            // The connection names no database, so it can run the schema script before the
            // database exists and drop the database at the end; the caller disposes it.
            MySqlConnection con = new MySqlConnection(string.Format("server=127.0.0.1;port={0};User Id={1};password={2}",
                Settings.Default.MySQLPort, Settings.Default.MySQLUserName, Settings.Default.MySQLUserPassword));
            con.Open();
            return con;
        }

        public void Dispose()
        {
            // Runs once after all tests of a class using this fixture, and removes everything they
            // stored.
            using (MySqlConnection con = Server())
                new MySqlCommand("DROP DATABASE `" + Database + "`", con).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Answers the message boxes and dialogs that an action opens, and returns their captions.
    /// </summary>
    public static class Dialogs
    {
        public static List<string> Answer(DialogResult answer, Action action)
        {
            // captions is locked when written because the watcher thread fills it while the
            // caller's thread is blocked; it is read only after Join.
            var captions = new List<string>();
            var answered = new HashSet<Form>();
            bool done = false;
            var watcher = new Thread(() =>
            {
                // The volatile flag lets the caller stop the loop once action returns;
                // IsBackground keeps this thread from holding the process open.
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(50);
                    // Enumerating OpenForms from this thread can throw InvalidOperationException
                    // when the UI thread opens or closes a form meanwhile; that poll is then
                    // dropped and retried 50 ms later.
                    try
                    {
                        // answered.Add inside the filter passes each modal form through only the
                        // first time it is seen, so a form still closing on a later poll is
                        // neither recorded nor answered twice.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && answered.Add(f)).ToList())
                        {
                            lock (captions) captions.Add(form.Text);
                            // A database wizard that keeps coming back means the database never opened.
                            if (captions.Count > 5)
                                Environment.FailFast("Dialogs keep opening: " + string.Join(" | ", captions));
                            // DialogResult is set on the form's own UI thread through BeginInvoke;
                            // setting it on a modal form closes the form and hands the answer to
                            // the code that showed it.
                            form.BeginInvoke((Action)(() => form.DialogResult = answer));
                        }
                    }
                    catch (InvalidOperationException) { }
                }
            }) { IsBackground = true };
            watcher.Start();
            // action runs on the calling thread, where a modal dialog blocks until the watcher
            // answers it; finally stops and joins the watcher even when action throws.
            try { action(); }
            finally { Volatile.Write(ref done, true); watcher.Join(); }
            return captions;
        }
    }

    public class DataTests : IClassFixture<DataFixture>
    {
        /// <summary>
        /// Channel and unit codes written into every history row these tests create; the day and
        /// threshold queries below select by GAMMA.
        /// </summary>
        private const byte GAMMA = 2, MICRO_SV = 5;
        private readonly DataFixture _db;
        private SharedDataSource Data { get { return _db.Data; } }

        public DataTests(DataFixture db) { _db = db; }

        /// <summary>
        /// A group and a user in it, saved the way AddUserGroup and AddUser save what their dialogs made.
        /// </summary>
        private RDTDataSet.UsersRow AddUserInNewGroup(string surname, out RDTDataSet.UserGroupsRow group)
        {
            // The group is saved and accepted first, so the link row written later refers to a
            // group already on the server.
            group = Data.rDTDataSet.UserGroups.NewUserGroupsRow();
            group.name = "Team of " + surname;
            group.allowDevicesLinking = true;
            Data.rDTDataSet.UserGroups.AddUserGroupsRow(group);
            Data.userGroupsTableAdapter.Update(Data.rDTDataSet.UserGroups);
            Data.rDTDataSet.UserGroups.AcceptChanges();

            RDTDataSet.UsersRow user = Data.rDTDataSet.Users.NewUsersRow();
            // The id is computed from the new row by HASH_USER before the name fields are set.
            user.id = SharedDataSource.HASH_USER(user);
            user.name = "Ann";
            user.surname = surname;
            user.birthDate = new DateTime(1980, 5, 17);
            Data.rDTDataSet.Users.AddUsersRow(user);
            Data.rDTDataSet.Users2Groups.AddUsers2GroupsRow(group, user);
            // Users are updated before Users2Groups so the link's user exists when the link is
            // written; AcceptChanges then marks all rows unchanged so later Update calls do not
            // send them again.
            Data.usersTableAdapter.Update(Data.rDTDataSet.Users);
            Data.users2GroupsTableAdapter.Update(Data.rDTDataSet.Users2Groups);
            Data.rDTDataSet.AcceptChanges();
            return user;
        }

        private RDTDataSet.HistoryRow Delta(RDTDataSet.UsersRow user, DateTime time, double value)
        {
            // Each row is a cumulative dose delta on the gamma channel, tied to whatever device
            // the user holds when Delta is called; deviceDose repeats the delta value.
            RDTDataSet.HistoryRow row = Data.rDTDataSet.History.NewHistoryRow();
            row.UsersRow = user;
            row.linkedDeviceClass = user.linkedDeviceClass;
            row.linkedDeviceSN = user.linkedDeviceSN;
            row.type = (byte)HistoryRecordTypesEnum.CumulativeDoseDelta;
            row.channel = GAMMA;
            row.value = value;
            row.valueUnits = MICRO_SV;
            row.deviceDose = value;
            row.dateTime = time;
            return row;
        }

        /// <summary>The generated tables enumerate their rows as objects.</summary>
        private static IEnumerable<T> Rows<T>(System.Data.DataTable table)
        {
            // Cast is needed because DataRowCollection is not generic.
            return table.Rows.Cast<T>();
        }

        /// <summary>
        /// Loads everything from the server again, so checks made on the result see only what was
        /// saved and not rows held in memory; no dialog may open while it loads.
        /// </summary>
        private static SharedDataSource Reloaded()
        {
            SharedDataSource data = null;
            Assert.Empty(Dialogs.Answer(DialogResult.Cancel, () => data = new SharedDataSource()));
            return data;
        }

        [Fact]
        public void GroupAndUserAreStoredWithTheSeededAdministrator()
        {
            RDTDataSet.UserGroupsRow group;
            Guid id = AddUserInNewGroup("Lee", out group).id;

            // Looked up in reloaded data, so the group, the user and their link must all have been
            // written.
            RDTDataSet.UsersRow user = Reloaded().rDTDataSet.Users.FindByid(id);
            Assert.Equal("Lee Ann", SharedDataSource.GET_FULL_USER_STRING(user));
            Assert.Equal(group.name, user.GetUsers2GroupsRows().Single().UserGroupsRow.name);
            // With only allowDevicesLinking set on its group, the user is expected to hold
            // ASSIGNING_DEVICES but not PROGRAM_CONFIGURATION.
            Assert.True(Security.CHECK_RIGHT(Security.Permission.ASSIGNING_DEVICES, user));
            Assert.False(Security.CHECK_RIGHT(Security.Permission.PROGRAM_CONFIGURATION, user));
            // Adding users leaves the fixture's signed-in administrator in place.
            Assert.Equal("admin", Program.USER.login);
        }

        [Fact]
        public void AttachedDeviceDoseIsSummedByDayAndMonthAndDetachClearsTheLink()
        {
            RDTDataSet.UserGroupsRow group;
            RDTDataSet.UsersRow user = AddUserInNewGroup("Kim", out group);
            // The attachment comes at 07:00 with a device dose of 1.0, before the first delta of
            // the day.
            Data.AttachDevice(user, 4321, Guid.NewGuid(), "badge", new DateTime(2023, 3, 10, 7, 0, 0), 1.0);
            Data.AddHistory(new List<RDTDataSet.HistoryRow> {
                Delta(user, new DateTime(2023, 3, 10, 8, 0, 0), 0.2),
                Delta(user, new DateTime(2023, 3, 10, 9, 0, 0), 0.3),
                Delta(user, new DateTime(2023, 3, 11, 8, 0, 0), 0.25) });
            // A second AddHistory call adds a later delta to a day that already has a total; it
            // must be added to that total, not replace it.
            Data.AddHistory(new List<RDTDataSet.HistoryRow> { Delta(user, new DateTime(2023, 3, 10, 10, 0, 0), 0.1) });
            Data.DetachDevice(user, true, 0);

            var days = new RDTDataSet().CumulativeDoseDays;
            // Days 60 to 90 of 2023 cover all of March; the deltas fall on days 69 and 70.
            Data.cumulativeDoseDaysTableAdapter.FillByPK(days, 60, 90, 2023, user.id, GAMMA);
            Assert.Equal(new short[] { 69, 70 }, Rows<RDTDataSet.CumulativeDoseDaysRow>(days).Select(d => d.dayOfYear));
            // Day 69 sums 0.2 + 0.3 + 0.1 = 0.6 across both AddHistory calls, and day 70 holds
            // 0.25; rounding to nine places drops floating-point residue from the sums.
            Assert.Equal(new[] { 0.6, 0.25 }, Rows<RDTDataSet.CumulativeDoseDaysRow>(days).Select(d => Math.Round(d.value, 9)));
            var months = new RDTDataSet().CumulativeDoseMonths;
            Data.cumulativeDoseMonthsTableAdapter.FillByPK(months, user.id, 2023, GAMMA);
            RDTDataSet.CumulativeDoseMonthsRow march = Rows<RDTDataSet.CumulativeDoseMonthsRow>(months).Single();
            Assert.Equal(3, march.month);
            // The month total is 0.6 + 0.25 = 0.85.
            Assert.Equal(0.85, march.value, 9);

            // Day 69 holds four history rows: one of type 1, listed first, and the three deltas of
            // that day.
            Assert.Equal(new byte[] { 1, 3, 3, 3 }, Rows<RDTDataSet.HistoryRow>(Data.GET_DAY_HISTORY(2023, 69, user.id)).Select(h => h.type));
            // Six rows in all, two more than the four deltas added here.
            Assert.Equal(6L, Data.historyTableAdapter.UserHasHistory(user.id));
            // Read from reloaded data, so the detach must have cleared the link and the device
            // dose on the server.
            RDTDataSet.UsersRow stored = Reloaded().rDTDataSet.Users.FindByid(user.id);
            Assert.True(stored.IslinkedDeviceSNNull());
            Assert.Equal(0.0, stored.currentDeviceDose);
        }

        [Fact]
        public void HistoryAddedUnderACultureWithAnotherCalendarIsStoredOnItsDay()
        {
            RDTDataSet.UserGroupsRow group;
            RDTDataSet.UsersRow user = AddUserInNewGroup("Som", out group);
            // The link is set directly rather than through AttachDevice, so Delta has a device
            // class and serial to copy into the row.
            user.linkedDeviceClass = Guid.NewGuid();
            user.linkedDeviceSN = 78;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Thai culture uses the Buddhist calendar, whose years run 543 ahead, so any date
            // turned into text with the current culture would name another year.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Data.AddHistory(new List<RDTDataSet.HistoryRow> { Delta(user, new DateTime(2023, 3, 10, 8, 0, 0), 0.2) });
            }
            finally
            {
                // Restored in finally so the changed culture does not leak into other tests on
                // this thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The row must be found on day 69 of 2023 as the Gregorian calendar counts it.
            Assert.Single(Rows<RDTDataSet.HistoryRow>(Data.GET_DAY_HISTORY(2023, 69, user.id)));
        }

        [Fact]
        public void ThresholdSumsAddTheDaysOfTheUserAndOfTheGroup()
        {
            RDTDataSet.UserGroupsRow group;
            RDTDataSet.UsersRow user = AddUserInNewGroup("Ito", out group);
            user.linkedDeviceClass = Guid.NewGuid();
            user.linkedDeviceSN = 77;
            // Deltas of 0.5, 1.5 and 4.0 fall on days 1, 3 and 9 of 2022.
            Data.AddHistory(new List<RDTDataSet.HistoryRow> {
                Delta(user, new DateTime(2022, 1, 1, 8, 0, 0), 0.5),
                Delta(user, new DateTime(2022, 1, 3, 8, 0, 0), 1.5),
                Delta(user, new DateTime(2022, 1, 9, 8, 0, 0), 4.0) });

            // The user's days 1 to 3 add 0.5 + 1.5 = 2.0; note that the user query takes year,
            // first day, last day, then channel.
            Assert.Equal(2.0, (double)Data.cumulativeDoseDaysViewAdapter.GetUserThresholdValue(user.id, 2022, 1, 3, GAMMA), 9);
            // The group query takes name, channel, first day, last day and then year; days 3 to 9
            // add 1.5 + 4.0 = 5.5 for the group's only user.
            Assert.Equal(5.5, (double)Data.cumulativeDoseDaysViewAdapter.GetGroupThresholdValue(group.name, GAMMA, 3, 9, 2022), 9);
            // No delta falls on days 4 to 8, so the query gives null rather than zero.
            Assert.Null(Data.cumulativeDoseDaysViewAdapter.GetUserThresholdValue(user.id, 2022, 4, 8, GAMMA));
        }

        [Fact]
        public void DeletingAUserTakesItsLinksAndKeepsUsersWithHistory()
        {
            RDTDataSet.UserGroupsRow group;
            RDTDataSet.UsersRow plain = AddUserInNewGroup("Roe", out group);
            RDTDataSet.UsersRow withHistory = AddUserInNewGroup("Poe", out group);
            // Attaching the device gives withHistory a history row, which is what keeps that user
            // from being removed below.
            Data.AttachDevice(withHistory, 55, Guid.NewGuid(), "", DateTime.Now, 0);
            Guid plainId = plain.id, keptId = withHistory.id;

            // Deleting a user without history opens one dialog, answered Yes.
            Assert.Single(Dialogs.Answer(DialogResult.Yes, () => Data.DeleteUser(plain)));
            // A user with history opens a second dialog; afterwards the user is still stored with
            // its group link and its single history row.
            Assert.Equal(2, Dialogs.Answer(DialogResult.Yes, () => Data.DeleteUser(withHistory)).Count);
            // The signed-in administrator also gets two dialogs and must survive the deletion.
            Assert.Equal(2, Dialogs.Answer(DialogResult.Yes, () => Data.DeleteUser(Program.USER)).Count);

            RDTDataSet stored = Reloaded().rDTDataSet;
            Assert.Null(stored.Users.FindByid(plainId));
            Assert.DoesNotContain(Rows<RDTDataSet.Users2GroupsRow>(stored.Users2Groups), link => link.user_id == plainId);
            Assert.Single(stored.Users.FindByid(keptId).GetUsers2GroupsRows());
            Assert.Equal(1L, Data.historyTableAdapter.UserHasHistory(keptId));
            Assert.NotNull(stored.Users.FindByid(Program.USER.id));
        }
    }
}
