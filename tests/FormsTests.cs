/*
 * Checks sign-in, the database-settings path from the main window, and export and import against
 * the fixture's database. Tests here change Program.USER or add rows only in memory, and restore
 * them in finally, because every test in the class shares the fixture and its signed-in user.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms;
using RadiationDoseTracker.Utils;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// The sign-in dialogs and the database export/import, on the database of DataFixture.
    /// </summary>
    public class FormsTests : IClassFixture<DataFixture>
    {
        private readonly DataFixture _db;

        public FormsTests(DataFixture db) { _db = db; }

        [Fact]
        public void LoginAcceptsTheAdministratorAndRefusesAWrongPassword()
        {
            // Cleared first, so the test can show that the failed login sets no user.
            Program.USER = null;
            Assert.False(new Login().TryLogin("admin", "wrong"));
            Assert.Null(Program.USER);
            Assert.True(new Login().TryLogin("admin", "admin"));
            // The schema's main administrator signs in with admin/admin.
            Assert.Equal(SharedDataSource.MAIN_ADMIN_GUIDSTR, Program.USER.id.ToString());
        }

        [Fact]
        public void AdminLoginRefusesAnOperatorWithoutTheRight()
        {
            RDTDataSet.UsersRow user = _db.Data.rDTDataSet.Users.NewUsersRow();
            user.id = Guid.NewGuid();
            user.name = "Op";
            user.surname = "Erator";
            user.birthDate = new DateTime(1990, 1, 2);
            user.isOperator = true;
            user.login = "op";
            user.password = "pw";
            // The operator row is added only to the in-memory table, never saved, and is removed
            // again in finally.
            _db.Data.rDTDataSet.Users.AddUsersRow(user);
            RDTDataSet.UsersRow signedIn = Program.USER;
            try
            {
                Assert.True(new Login().TryLogin("op", "pw"));
                Assert.False(new AdminLogin { DesieredPermission = Security.Permission.SYSTEM_ADMIN }.TryLogin("op", "pw"));
                // AdminLogin accepts the administrator's credentials but leaves the operator as
                // Program.USER.
                Assert.True(new AdminLogin().TryLogin("admin", "admin"));
                Assert.Same(user, Program.USER);
                // Once isOperator is cleared, Login refuses the same login and password.
                user.isOperator = false;
                Assert.False(new Login().TryLogin("op", "pw"));
            }
            finally
            {
                _db.Data.rDTDataSet.Users.RemoveUsersRow(user);
                // Restores the fixture's signed-in user for the other tests.
                Program.USER = signedIn;
            }
        }

        [Fact]
        public void CancellingTheRestartAfterNewDatabaseSettingsKeepsTheDataSourceThatTheWindowShows()
        {
            SharedDataSource shown = Program.DATA_SOURCE;
            var main = new MainForm();
            try
            {
                // The item is found by its control name among the drop-downs of the main menu.
                var item = UsersTests.All(main).OfType<MenuStrip>().First().Items.OfType<ToolStripMenuItem>()
                    .SelectMany(menu => menu.DropDownItems.Cast<ToolStripItem>()).Single(i => i.Name == "dataBaseSettingsToolStripMenuItem");
                var captions = UsersTests.Drive(item.PerformClick, form =>
                {
                    // The administrator's login, the wizard's Finish on the same server, then Cancel to the restart.
                    if (form is AdminLogin)
                    {
                        foreach (var box in UsersTests.All(form).OfType<TextBox>())
                            box.Text = "admin";
                        ((Button)form.AcceptButton).PerformClick();
                    }
                    else
                        form.DialogResult = form is DataBaseSettings ? DialogResult.OK : DialogResult.Cancel;
                });
                // The last dialog answered is the restart prompt, which the handler cancels.
                Assert.Equal(Properties.Resources.ProgramRestartRequired, captions.Last());
            }
            finally
            {
                main.Dispose();
                // Cleared after disposal so the static does not keep the disposed window.
                MainForm._mainForm = null;
            }
            // Because the restart was refused, Program.DATA_SOURCE must still be the instance the
            // window was showing.
            Assert.Same(shown, Program.DATA_SOURCE);
        }

        [Fact]
        public void ExportThenImportGivesBackTheSameUsersAndHistory()
        {
            string connection;
            // The password is added back, since MySqlConnection leaves it out of ConnectionString
            // once the connection is open, and the test database is named.
            using (MySqlConnection server = DataFixture.Server())
                connection = server.ConnectionString + ";password=" + Properties.Settings.Default.MySQLUserPassword + ";database=" + _db.Database;
            RDTDataSet.UsersRow admin = _db.Data.rDTDataSet.Users.FindByid(new Guid(SharedDataSource.MAIN_ADMIN_GUIDSTR));
            // The note with an apostrophe and the fractional dose test quoting and number
            // formatting in the exported files.
            _db.Data.AttachDevice(admin, 808, Guid.NewGuid(), "it's mine", new DateTime(2024, 2, 29, 13, 14, 15), 0.125);
            Func<string> dump = () => Dump(connection, "users") + Dump(connection, "history");
            string before = dump();
            string folder = Path.Combine(Path.GetTempPath(), "rdt_export_" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            try
            {
                // Importing from the empty folder restores nothing and returns 0.
                Assert.Equal(0, ExpImp.IMPORT(connection, folder));
                Assert.True(ExpImp.EXPORT(connection, folder) >= 9);
                using (var con = new MySqlConnection(connection))
                {
                    con.Open();
                    // Both tables are altered, so the dumps differ until the import.
                    new MySqlCommand("DELETE FROM history; UPDATE users SET note = 'changed'", con).ExecuteNonQuery();
                }
                Assert.NotEqual(before, dump());

                Assert.True(ExpImp.IMPORT(connection, folder) >= 9);
                // After the import both tables match their state before the export.
                Assert.Equal(before, dump());
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Dump(string connection, string table)
        {
            var rows = new System.Data.DataTable();
            using (var adapter = new MySqlDataAdapter("SELECT * FROM `" + table + "`", connection))
                adapter.Fill(rows);
            // Rows become text, with byte arrays as Base64, and are sorted, so the comparison does
            // not depend on row order.
            return string.Join("\n", rows.Rows.Cast<System.Data.DataRow>().Select(r =>
                string.Join("|", r.ItemArray.Select(v => v is byte[] ? Convert.ToBase64String((byte[])v) : Convert.ToString(v)))).OrderBy(s => s));
        }
    }
}
