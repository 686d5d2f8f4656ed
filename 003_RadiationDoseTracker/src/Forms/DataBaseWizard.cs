/*
 * A two-step wizard that checks a MySQL connection and then checks for or creates the
 * application's database. Both steps are built once and swapped in and out of panel6. Step one
 * tests a server connection from the saved settings. Step two tests whether the named database can
 * be opened, or runs the bundled SQL script split on semicolons to create it. Closing with OK
 * saves the settings only when a database connection succeeds. Any other close reloads them.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Components;
using System.Threading;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using System.Globalization;

namespace RadiationDoseTracker.Forms
{
    public class DataBaseWizard : Form
    {
        private IContainer components;
        private Panel panel3;
        private Panel panel6;
        private Label label1;

        /// <summary>
        /// Both steps are created once and reused, so values entered in step one survive going to
        /// step two and back.
        /// </summary>
        DBWStep1 s1 = new DBWStep1();
        DBWStep2 s2 = new DBWStep2();

        public DataBaseWizard(CultureInfo culture)
        {
            // Set before InitializeComponent so the resource manager applies the resources for
            // this culture.
            Thread.CurrentThread.CurrentUICulture = culture;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataBaseWizard));
            this.panel3 = new Panel();
            this.label1 = new Label();
            this.panel6 = new Panel();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.AccessibleDescription = null;
            this.panel3.AccessibleName = null;
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackgroundImage = Properties.Resources.Logo;
            this.panel3.Controls.Add(this.label1);
            this.panel3.Font = null;
            this.panel3.Name = "panel3";
            this.panel3.UseWaitCursor = true;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.White;
            this.label1.Name = "label1";
            this.label1.UseWaitCursor = true;
            // 
            // panel6
            // 
            this.panel6.AccessibleDescription = null;
            this.panel6.AccessibleName = null;
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.BackgroundImage = null;
            this.panel6.Font = null;
            this.panel6.Name = "panel6";
            this.panel6.UseWaitCursor = true;
            // 
            // DataBaseWizard
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel3);
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "DataBaseWizard";
            this.UseWaitCursor = true;
            this.Load += new EventHandler(this.DataBaseWizard_Load);
            this.FormClosing += new FormClosingEventHandler(this.DataBaseWizard_FormClosing);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void DataBaseWizard_Load(object sender, EventArgs e)
        {
            // The designer turned on the wait cursor; it is cleared once the form has loaded.
            this.UseWaitCursor = false;
            panel6.Controls.Add(s1);

            // The server is lowercased and trimmed, so " LocalHost\r\n" counts as local, and an
            // empty value is treated as "localhost".
            string Prop_Server = Properties.Settings.Default.MySQLServer.ToLower().Trim(new char[] { ' ', '\n', '\r' });
            if (Prop_Server == "")
                Prop_Server = "localhost";
            bool isLocal = (Prop_Server == "localhost" || Prop_Server == "127.0.0.1");
            s1.rbLocal.Checked = isLocal;
            s1.rbRemoute.Checked = !isLocal;
            s1.nudPort.Value = Properties.Settings.Default.MySQLPort;

            SetFields(isLocal);

            // Step two's handlers are attached here even though it is not shown until Next
            // succeeds.
            s1.btTest.Click += new EventHandler(btTest_Click);
            s1.rbLocal.CheckedChanged += new EventHandler(rbLocal_CheckedChanged);
            s1.bNextStep.Click +=new EventHandler(bNextStep_Click);
            s1.OnParamChange += new DBWStep1.ParamChangeHandle(s1_OnPrarmChange);

            s2.btCreate.Click += new EventHandler(btCreate_Click);
            s2.btTestDataBase.Click += new EventHandler(btTestDataBase_Click);
            s2.tb_DataBaseName.TextChanged += new System.EventHandler(tb_DataBaseName_TextChanged);
            s2.bBack.Click += new EventHandler(bBack_Click);
            
            // The initial test sets step one's Next button from the saved settings.
            TestConnection(false);
        }

        void bBack_Click(object sender, EventArgs e)
        {
            panel6.Controls.Clear();
            panel6.Controls.Add(s1);
        }

        void tb_DataBaseName_TextChanged(object sender, EventArgs e)
        {
            // Each edit of the name re-tests, which keeps Finish and Create in sync with whether
            // the database opens.
            TestDatabase();
        }

        void btTestDataBase_Click(object sender, EventArgs e)
        {
            TestDatabaseMess();
        }

        void btCreate_Click(object sender, EventArgs e)
        {
            // If the database already opens, the user must confirm before the script runs against
            // it.
            if (TestDatabase())
                if (MessageBox.Show(Properties.Resources.CreateDataBaseExist, this.Text,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    return;

            string sql = Properties.Resources.RDT;
            // Each piece between semicolons is sent as its own command, and the ';' is added back
            // when it is sent.
            string[] SQLCommands = sql.Split(';');

            // No database is named here, so the script can create it before it exists.
            string cs = string.Format(
                "server={0};port={3};User Id={1};password={2};Persist Security Info=True;"
                , Properties.Settings.Default.MySQLServer
                , Properties.Settings.Default.MySQLUserName
                , Properties.Settings.Default.MySQLUserPassword
                , Properties.Settings.Default.MySQLPort
                );

            MySqlConnection conn = new MySqlConnection(cs);

            // An exception from opening the connection ends the handler with no message; failures
            // of single commands are handled inside the loop.
            try
            {
                conn.Open();
                while (conn.State == ConnectionState.Connecting) Thread.Sleep(10);
                if (conn.State == ConnectionState.Open)
                {
                    int i = 1;
                    int err = 0;
                    s2.lbTestResult.Text = "Creating DataBase\r\n";
                    foreach (string s in SQLCommands)
                    {
                        // Empty pieces, such as the text after the final ';', are skipped and not
                        // numbered.
                        string SQLCommand = s.Trim(new char[]{'\r', '\n', ' '});
                        if (SQLCommand != "")
                        {
                            // Every `rdt` name becomes the entered name with backticks doubled, so
                            // my`db becomes `my``db`.
                            SQLCommand = SQLCommand.Replace("`rdt`", "`" + s2.tb_DataBaseName.Text.Replace("`", "``") + "`");
                            SQLCommand = SQLCommand.Replace(",\r\nCOMMIT", ";\r\nCOMMIT");

                            MySqlCommand cmd = new MySqlCommand(SQLCommand + ";", conn);
                            cmd.CommandTimeout = 30;
                            string mess = "Step " + i++;
                            try
                            {
                                // The label is the text before the first backtick-quoted name. For
                                // example, "CREATE DATABASE `mydb`" yields "Step 1: create
                                // database  'mydb'", with the trailing space kept.
                                Match match =
                                    Regex.Match(SQLCommand, @"(?<cmd>.+?)`(?<name>.+?)`");
                                if (match.Success)
                                {
                                    mess += string.Format(": {0} '{1}'",
                                        match.Groups["cmd"].ToString().ToLower(), match.Groups["name"]);
                                }
                            }
                            catch { }

                            // A failed command is counted but does not stop the loop, so later
                            // steps still run.
                            try
                            {
                                cmd.ExecuteNonQuery();
                                s2.lbTestResult.Text += mess + ". Result: sucess.\r\n";
                            }
                            catch
                            {
                                s2.lbTestResult.Text += mess + ". Result: fail.\r\n";
                                err++;
                            }
                        }
                    }

                    // Only a run with no failures saves the settings and locks step two, leaving
                    // Finish as the way out.
                    if (err == 0)
                    {   
                        Properties.Settings.Default.Save();
                        
                        s2.bFinish.Enabled = true;
                        s2.btCreate.Enabled = false;
                        s2.btTestDataBase.Enabled = false;
                        s2.tb_DataBaseName.Enabled = false;
                        s2.btCancel2.Enabled = false;
                        s2.bBack.Enabled = false;
                        
                        MessageBox.Show(Properties.Resources.CreateDataBaseSuccess
                            , this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                        MessageBox.Show(Properties.Resources.CreateDataBaseError
                            , this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
            }
        }

        void s1_OnPrarmChange(object sender, EventArgs e)
        {
            // Any parameter change disables Next until a new test passes, since TestConnection
            // re-enables it.
            s1.bNextStep.Enabled = false;
        }

        void SetFields(bool isLoc)
        {
            s1.tbAddress.Enabled = !isLoc;
            // Local mode locks the address box and forces "localhost".
            if (isLoc) s1.tbAddress.Text = "localhost";
        }

        void rbLocal_CheckedChanged(object sender, EventArgs e)
        {
            SetFields(s1.rbLocal.Checked);
        }

        void bNextStep_Click(object sender, EventArgs e)
        {
            // Next re-tests the connection itself rather than relying on an earlier Test click.
            if (TestConnection(false))
            {
                panel6.Controls.Clear();
                panel6.Controls.Add(s2);
                TestDatabaseMess();
            }
            else
                MessageBox.Show(Properties.Resources.TestDatabaseConnectionError
                    , this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private bool TestDatabase()
        {
            // Finish and Create are opposites: an openable database enables Finish, a missing one
            // enables Create.
            bool r = TestConnection(true);
            s2.bFinish.Enabled = r;
            s2.btCreate.Enabled = !r;
            return r;
        }

        void TestDatabaseMess()
        {
            if (TestDatabase())
                MessageBox.Show(Properties.Resources.TestDataBaseSuccess
                    , this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(string.Format(Properties.Resources.TestDataBaseNonExist
                    , s2.tb_DataBaseName.Text), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void btTest_Click(object sender, EventArgs e)
        {
            if (TestConnection(false))
                s1.lbResult.Text = Properties.Resources.Success;
            else
                s1.lbResult.Text = Properties.Resources._Error;
        }

        private bool TestConnection(bool testBD)
        {
            // Placeholders {5}{3} add ";database=name" only when testBD is set. With database
            // "rdt" the string ends "Persist Security Info=True;database=rdt;", and without it
            // "Persist Security Info=True;".
            string cs = string.Format(
                "server={0};port={4};User Id={1};password={2};Persist Security Info=True{5}{3};"
                , Properties.Settings.Default.MySQLServer
                , Properties.Settings.Default.MySQLUserName
                , Properties.Settings.Default.MySQLUserPassword
                , testBD ? Properties.Settings.Default.MySQLDatabase : ""
                , Properties.Settings.Default.MySQLPort
                , testBD ? ";database=" : ""
                );

            MySqlConnection conn = new MySqlConnection(cs);
            bool ret;
            try
            {
                conn.Open();
                DateTime start = DateTime.Now;
                // Polls every 10 ms while the state is Connecting and gives up after 30 seconds.
                while (conn.State == ConnectionState.Connecting)
                {
                    if((DateTime.Now - start).TotalMilliseconds > 30000) break;
                    Thread.Sleep(10);
                }

                // Counts as success only if the state reached Open; the connection is closed right
                // after.
                ret = conn.State == ConnectionState.Open;
                conn.Close();
            }
            catch (Exception)
            {
                ret = false;
            }

            // Every test, including database tests from step two, also sets step one's Next
            // button.
            s1.bNextStep.Enabled = ret;
            return ret;
        }

        private void DataBaseWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An OK close needs a working database connection; if it fails, the close is cancelled
            // and the wizard stays open. Any other result reloads the settings and drops unsaved
            // changes.
            if (this.DialogResult == DialogResult.OK)
            {
                if (TestConnection(true))
                    Properties.Settings.Default.Save();
                else
                    e.Cancel = true;
            }
            else
                Properties.Settings.Default.Reload();
            s2.tb_DataBaseName.TextChanged -= new System.EventHandler(tb_DataBaseName_TextChanged);
        }
    }
}
