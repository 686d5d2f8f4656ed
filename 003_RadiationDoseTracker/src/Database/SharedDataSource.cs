/*
 * Keeps one shared typed DataSet of users, groups, thresholds, history and cumulative dose totals
 * in step with a MySQL database, using one table adapter per table. The constructor runs _Init,
 * which retries until the settings connect. Each pass points every adapter at a connection string
 * built from settings, upgrades the schema, loads users, groups and thresholds, and fills the
 * history type names; a failed pass opens a setup wizard. The user and group add, edit and delete
 * methods check a permission and ask through a dialog before saving. AddHistory sums dose deltas
 * into day and month totals, writes pending history rows in batches through a temporary SQL script
 * and raises NewHistoryAdded.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Data.SqlClient;
using System.Globalization;
using RadiationDoseTracker.Properties;
using MySql.Data.MySqlClient;
using System.Threading;
using RDTShared.Utils;
using ImgLib;
using System.Drawing;
using System.Drawing.Imaging;
using RadiationDoseTracker.Utils;
using RadiationDoseTracker.Forms;
using System.Drawing.Drawing2D;
using Timer = System.Threading.Timer;

namespace RadiationDoseTracker.Database
{
    /// <summary>
    /// The dataset, binding sources and adapters are created in InitializeComponent. Each
    /// BindingSource is bound by DataMember to one table of rDTDataSet, so bound controls see the
    /// same rows that the methods here change and save.
    /// </summary>
    [Serializable]
    public class SharedDataSource : System.ComponentModel.Component
    {
        /// <summary>
        /// This container is passed to every BindingSource constructor in InitializeComponent, and
        /// Dispose releases it together with those binding sources.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // база проецируется на таблицы
        public RadiationDoseTracker.Database.RDTDataSetTableAdapters.UsersTableAdapter usersTableAdapter;

        /// <summary>
        /// Holds the shared in-memory tables. Every Fill in _Init and every Update in the edit
        /// methods works on this instance, so rows edited by forms stay pending changes here until
        /// an adapter saves them.
        /// </summary>
        public RDTDataSet rDTDataSet;
        /// <summary>
        /// Each BindingSource field shows the rDTDataSet table named by its DataMember, as set in
        /// InitializeComponent.
        /// </summary>
        public System.Windows.Forms.BindingSource BSUsers;
        public System.Windows.Forms.BindingSource BSUsers2Groups;
        public RadiationDoseTracker.Database.RDTDataSetTableAdapters.UserGroupsTableAdapter userGroupsTableAdapter;
        public System.Windows.Forms.BindingSource BSUserGroups;
        public RadiationDoseTracker.Database.RDTDataSetTableAdapters.Users2GroupsTableAdapter users2GroupsTableAdapter;
        public System.Windows.Forms.BindingSource BSHistory;
        public RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter historyTableAdapter;
        BindingSource BSCumulativeDoseDays;
        BindingSource BSCumulativeDoseMonths;
        public RDTDataSetTableAdapters.CumulativeDoseDaysTableAdapter cumulativeDoseDaysTableAdapter;
        public RDTDataSetTableAdapters.CumulativeDoseMonthsTableAdapter cumulativeDoseMonthsTableAdapter;
        BindingSource BSCumulativeDoseDaysView;
        public RDTDataSetTableAdapters.CumulativeDoseDaysViewAdapter cumulativeDoseDaysViewAdapter;
        BindingSource BSCumulativeDoseMonthsView;
        public RDTDataSetTableAdapters.CumulativeDoseMonthsViewAdapter cumulativeDoseMonthsViewAdapter;
        public System.Windows.Forms.BindingSource BSThresholdGroup;
        public RDTDataSetTableAdapters.ThresholdGroupsTableAdapter thresholdGroupsTableAdapter;
        public System.Windows.Forms.BindingSource BSThreshold2Group;
        public RDTDataSetTableAdapters.Thresholds2GroupsTableAdapter thresholds2GroupsTableAdapter;
        public System.Windows.Forms.BindingSource BSThresholdUser;
        public RDTDataSetTableAdapters.ThresholdUsersTableAdapter thresholdUsersTableAdapter;

        /// <summary>
        /// Id of the user that DeleteUser refuses to remove. It is compared with row.id.ToString(),
        /// which gives the lowercase hyphenated Guid form, so the text must stay in that form to
        /// match.
        /// </summary>
        public const string MAIN_ADMIN_GUIDSTR = "22366efb-bd66-93f9-9a14-f5a90848dfe8";

        /// <summary>
        /// Maps each history record type code to its localized display text. It is filled at the
        /// end of a successful _Init pass and is empty until then.
        /// </summary>
        public readonly Dictionary<byte, string> HistoryRecordTypes = new Dictionary<byte, string>();
        /// <summary>
        /// Backing delegate of the NewHistoryAdded event. Only the lock-free add and remove
        /// accessors change it, and AddHistory invokes it after history has been written.
        /// </summary>
        private NewHistoryAdded newHistoryAdded;

        /// <summary>
        /// InitializeComponent must come first, because _Init sets connection strings on the
        /// adapters and fills through the adapters and dataset that it creates. _Init can end the
        /// program through Program.EXIT when the wizard is cancelled.
        /// </summary>
        public SharedDataSource()
        {
            this.InitializeComponent();
            this._Init();
        }

        /// <summary>
        /// Модификация таблиц
        /// </summary>
        /// <param name="connectionString"></param>
        private void _UpdateTables(string connectionString)
        {
            // Every schema statement runs on the users adapter's connection. It is opened here
            // only when it is closed, and the finally block closes it whenever it is open, so it
            // ends closed even if it was open on entry.
            MySqlConnection con = this.usersTableAdapter.Connection;
            try
            {
                if (con.State == ConnectionState.Closed)
                    con.Open();

                // Script.Run gets the same open connection before the column checks below.
                Script.Run(con);

                #region Users type changes

                // Each column is added only when SHOW COLUMNS cannot find it, so the upgrade can
                // run on every start. The AFTER clauses place photo after id, currentDeviceDose
                // after photo and assignedDeviceDose after currentDeviceDose, so these checks must
                // keep this order on a table that lacks all three. A failed add throws to the
                // catch below, which skips the rest of the upgrade.
                if (!this._checkTableForField(con, "users", "photo"))
                    if (!this._addField(con, "users", "photo",
                        "BLOB NULL DEFAULT NULL  AFTER `id`"))
                        throw new Exception("Error updating users table!");
                if (!this._checkTableForField(con, "users", "currentDeviceDose"))
                    if (!this._addField(con, "users", "currentDeviceDose",
                        "DOUBLE NULL DEFAULT NULL  AFTER `photo`"))
                        throw new Exception("Error updating users table!");
                if (!this._checkTableForField(con, "users", "assignedDeviceDose"))
                    if (!this._addField(con, "users", "assignedDeviceDose",
                         "DOUBLE NULL DEFAULT -1 AFTER `currentDeviceDose`"))
                        throw new Exception("Error updating users table!");

                // Заполнение столбца photo из отдельной директории
                RDTDataSet.UsersDataTable tmpUsersDT = new RDTDataSet.UsersDataTable();
                // The photo import works on a temporary table so that it leaves rDTDataSet.Users
                // alone; _Init fills that table after this method returns.
                this.usersTableAdapter.Fill(tmpUsersDT);
                // Moves photo files from the photo directory into the photo column. A file named
                // after the user's id plus the encoder extension fills photo only when the row has
                // none. The file is deleted in both cases, and Update then saves the changed rows.
                if (Directory.Exists(Program.USER_PHOTOS_PATH))
                {
                    string photoPath;
                    byte[] bytes;
                    foreach (RDTDataSet.UsersRow r in tmpUsersDT.Rows)
                    {
                        photoPath = Program.USER_PHOTOS_PATH + r.id + ImgLib.Image.ENCODER_EXTENSION;
                        if (File.Exists(photoPath))
                        {
                            if (r.photo == null)
                            {
                                bytes = File.ReadAllBytes
                                    (Program.USER_PHOTOS_PATH + r.id + ImgLib.Image.ENCODER_EXTENSION);
                                r.BeginEdit();
                                r.photo = bytes;
                                r.EndEdit();
                            }
                            File.Delete(photoPath);
                        }
                    }
                    this.usersTableAdapter.Update(tmpUsersDT);
                    tmpUsersDT.AcceptChanges();
                    // Once the photos are saved, the leftover files and the directory are removed.
                    // Failures here are ignored, so the directory can remain and be scanned again
                    // on the next start.
                    try
                    {
                        foreach (string s in Directory.GetFiles(Program.USER_PHOTOS_PATH))
                        {
                            File.Delete(s);
                        }
                        Directory.Delete(Program.USER_PHOTOS_PATH);
                    }
                    catch { }
                }

                #endregion

                #region Data type changes
                {
                    // id изменяется на nId.
                    if (!this._checkTableForField(con,"History", "nId"))
                    {
                        // Converts History to a numeric key. nId is added as the first column and
                        // numbered by the @count user variable in the order linkedDeviceClass,
                        // dateTime, deviceDose, type. It then becomes the auto-increment primary
                        // key, while the old id and key are dropped and date and type indexes are
                        // added. For three rows the result is nId 1, 2 and 3 in that sort order.
                        // The user variable depends on Allow User Variables=True in the connection
                        // string built in _Init.
                        string[] commands = { 
                                        "ALTER TABLE `History` ADD COLUMN `nId` BIGINT FIRST; ",
                                        "SET @count = 0; ",
                                        "UPDATE `History` SET `nId` = @count := @count + 1 ORDER BY `linkedDeviceClass`, `dateTime`, `deviceDose`, `type`; ",
                                        "ALTER TABLE `History` MODIFY `nId` BIGINT NOT NULL AUTO_INCREMENT , DROP COLUMN `id` , DROP PRIMARY KEY , ADD PRIMARY KEY (`nId`) , ADD INDEX `date` (`dateTime` ASC), ADD INDEX `type` (`type` ASC);"
                        };
                        foreach (string s in commands)
                        {
                            MySqlCommand res = new MySqlCommand(s, con);
                            // A result of -1 counts as failure. The exception stops the remaining
                            // statements and reaches the outer catch.
                            if (res.ExecuteNonQuery() == -1)
                                throw new Exception("Error updating history table!");
                        }
                    }
                    // Once the block above succeeds, id is gone, so this block runs only when
                    // History has both nId and id, for example when a conversion stopped after
                    // adding nId. It renumbers the rows and completes the same key change.
                    if (this._checkTableForField(con,"History", "id"))
                    {
                        string[] commands = {
                                        "SET @count = 0; ",
                                        "UPDATE `History` SET `nId` = @count := @count + 1 ORDER BY `linkedDeviceClass`, `dateTime`, `deviceDose`, `type`; ",
                                        "ALTER TABLE `History` MODIFY `nId` BIGINT NOT NULL AUTO_INCREMENT , DROP COLUMN `id` , DROP PRIMARY KEY , ADD PRIMARY KEY (`nId`) , ADD INDEX `date` (`dateTime` ASC), ADD INDEX `type` (`type` ASC);"
                        };
                        foreach (string s in commands)
                        {
                            MySqlCommand res = new MySqlCommand(s, con);
                            if (res.ExecuteNonQuery() == -1)
                                throw new Exception("Error updating history table!");
                        }
                    }

                }  
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are only shown and nothing is rethrown, so _Init goes on to fill the
                // tables even after a failed upgrade.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (con.State == ConnectionState.Open)
                    con.Close();
            }
        }

        /// <summary>
        /// Проверка наличия поля в таблице
        /// </summary>
        /// <returns></returns>
        bool _checkTableForField(MySqlConnection con, string table, string field)
        {
            // ExecuteScalar yields null when SHOW COLUMNS returns no row, so a non-null result
            // means the column exists. LIKE treats _ and % as wildcards, and the names checked in
            // _UpdateTables contain neither.
            MySqlCommand c = new MySqlCommand(string.Format("SHOW COLUMNS FROM `{0}` LIKE '{1}'",
                table,
                field),con);

            return c.ExecuteScalar() != null;
        }

        /// <summary>
        /// Добавление нового поля в таблицу
        /// </summary>
        /// <param name="con"></param>
        /// <param name="table"></param>
        /// <param name="field"></param>
        /// <param name="typedef">Тип и прочие параметры</param>
        /// <returns></returns>
        bool _addField(MySqlConnection con, string table, string field, string typedef)
        {
            // typedef is appended verbatim after the column name, so it carries the type,
            // nullability, default and position, for example "DOUBLE NULL DEFAULT NULL AFTER
            // `photo`". Success means ExecuteNonQuery did not return -1.
            MySqlCommand c = new MySqlCommand(
                string.Format("ALTER TABLE `{0}` ADD COLUMN `{1}` {2} ;",
                table,
                field,
               typedef),
                con);
            return c.ExecuteNonQuery() != -1;
        }

        /// <summary>
        /// Runs one text statement on a connection that is already open and reports false only when
        /// ExecuteNonQuery returns -1.
        /// </summary>
        bool _executeSqlCommand(MySqlConnection con, string _command)
        {
            MySqlCommand c = new MySqlCommand(_command, con);
            c.CommandType = CommandType.Text;

            return c.ExecuteNonQuery() != -1;
        }

        /// <summary>
        /// Замена строки подключения адаптеров по умолчанию (DataSet.Designer.cs)
        /// </summary>
        void _SetConnectionStrings(string connectionString)
        {
            // Sets the same string on all eleven adapters. It must run before _UpdateTables, which
            // borrows the users adapter's connection, and before any Fill or Update.
            this.usersTableAdapter.Connection.ConnectionString = connectionString;

            this.cumulativeDoseMonthsViewAdapter.Connection.ConnectionString = connectionString;
            this.cumulativeDoseDaysViewAdapter.Connection.ConnectionString = connectionString;
            this.thresholdGroupsTableAdapter.Connection.ConnectionString = connectionString;
            this.thresholdUsersTableAdapter.Connection.ConnectionString = connectionString;
            this.thresholds2GroupsTableAdapter.Connection.ConnectionString = connectionString;
            this.cumulativeDoseMonthsTableAdapter.Connection.ConnectionString = connectionString;
            this.cumulativeDoseDaysTableAdapter.Connection.ConnectionString = connectionString;
            this.users2GroupsTableAdapter.Connection.ConnectionString = connectionString;
            this.historyTableAdapter.Connection.ConnectionString = connectionString;
            this.userGroupsTableAdapter.Connection.ConnectionString = connectionString;
        }

        void _Init()
        {
            // Each pass reads Settings.Default again, so values saved by the wizard take effect on
            // the next pass. The loop leaves through break only after a pass with no exception.
            while (true)
            {
                try
                {
                    // Проверяем правильность настроек БД
                    string e = Settings.Default.MySQLServer.Trim(new char[] { ' ', '\n', '\r' });
                    if (e == "")
                    {
                        throw new Exception("NewBase");
                    }

                    // Placeholder {4} holds the port. Allow User Variables=True is needed for the
                    // @count variable in the History conversion in _UpdateTables.
                    string connectionString = string.Format("server={0};port={4};User Id={1};" +
                            "password={2};Persist Security Info=True;" +
                            "database={3};charset=utf8;Allow User Variables=True"
                            ,
                            Settings.Default.MySQLServer,
                            Settings.Default.MySQLUserName,
                            Settings.Default.MySQLUserPassword,
                            Settings.Default.MySQLDatabase,
                            Settings.Default.MySQLPort
                            );

                    // Connection strings are set before the upgrade because _UpdateTables uses the
                    // users adapter's connection.
                    this._SetConnectionStrings(connectionString);

                    // Обновление
                    this._UpdateTables(connectionString);

                    #region Заполнение Таблиц

                    // Groups and users are loaded before the Users2Groups rows that link them.
                    // History and the cumulative dose tables are not loaded here; GET_DAY_HISTORY
                    // and GET_MONTH_HISTORY read history on demand into separate tables.
                    userGroupsTableAdapter.Fill(rDTDataSet.UserGroups);
                    usersTableAdapter.Fill(rDTDataSet.Users);
                    users2GroupsTableAdapter.Fill(rDTDataSet.Users2Groups);

                    // Пороги
                    thresholdGroupsTableAdapter.Fill(rDTDataSet.ThresholdGroups);
                    thresholdUsersTableAdapter.Fill(rDTDataSet.ThresholdUsers);
                    thresholds2GroupsTableAdapter.Fill(rDTDataSet.Thresholds2Groups);
                    #endregion

                    // Сортировка таблиц по умолчанию
                    rDTDataSet.UserGroups.DefaultView.Sort =
                    this.rDTDataSet.UserGroups.nameColumn.ColumnName;
                    // Users sort by surname, then by name when surnames are equal.
                    rDTDataSet.Users.DefaultView.Sort = this.rDTDataSet.Users.surnameColumn.ColumnName
                    + ", " + this.rDTDataSet.Users.nameColumn.ColumnName;
                    rDTDataSet.History.DefaultView.Sort = this.rDTDataSet.History.dateTimeColumn.ColumnName;

                    #region Заполнение словаря записей истории
                    // These adds are reached only after every fill above has succeeded in this
                    // pass.
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.EventPassed,  Resources.EventPassed);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.AssignDevice,  Resources.AssignDevice);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DetachDevice,  Resources.DetachDevice);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.CumulativeDoseDelta, Resources.CumulativeDoseDelta);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DoseRate, Resources.DoseRate);

                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DetectionStart, Resources.DetectionStart);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DetectionStop, Resources.DetectionStop);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DeviceOn, Resources.DeviceOn);
                    HistoryRecordTypes.Add((byte)HistoryRecordTypesEnum.DeviceOff, Resources.DeviceOff);
                    #endregion
                }
                catch (Exception ex)
                {
                    // The wizard runs modally with the current thread culture. Any result other
                    // than OK ends the program through Program.EXIT and leaves the constructor
                    // with the tables unfilled. OK starts another pass with the new settings.
                    if (ex.Message != "NewBase")
                        MessageBox.Show(ex.Message, Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DataBaseWizard frm = new DataBaseWizard(Thread.CurrentThread.CurrentCulture);
                    var dialogResult = frm.ShowDialog();
                    if (dialogResult != DialogResult.OK)
                    {
                        Program.EXIT(true);
                        return;
                    }
                    continue;
                }
                break;
            }
        }
        
        /// <summary>
        /// Удаление группы пользователей
        /// </summary>
        /// <param name="row"></param>
        public void DeleteUserGroup(RDTDataSet.UserGroupsRow row)
        {
            // Needs ADD_EDIT_GROUPS. A group that has member links asks through the DeleteGroup
            // dialog, and an empty group through the standard delete confirmation. Any answer
            // other than OK or Yes leaves everything unchanged.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_GROUPS))
                return;

            
            RDTDataSet.Users2GroupsRow[] rows = row.GetUsers2GroupsRows();
            if (rows.Length > 0)
            {
                Forms.UserGroup.DeleteGroup frm = new RadiationDoseTracker.Forms.UserGroup.DeleteGroup(row);
                if (frm.ShowDialog() != DialogResult.OK)
                    return;
            }
            else
            {
                if (STDMessages.DELETE_SELECTED_ITEM(row.name) != DialogResult.Yes)
                    return;
            }

            // Попросили удалить текущую группу - переходим к предыдущей или на уровень выше
            TreeNode tn = MainForm._mainForm.treeView.SelectedNode;

            // When the deleted group's node is selected, the selection moves to the previous
            // sibling, or to the parent for the first child, before the row is deleted, so the
            // tree never keeps a deleted group selected. The right-click menu deletes a group
            // without selecting it; then the selected node stays.
            if (tn.Tag == row)
                MainForm._mainForm.treeView.SelectedNode = tn.Index == 0 ?
                                tn.Parent :
                                tn.Parent.Nodes[tn.Index - 1];

            // Delete only marks the group row. Changes to the link tables are sent before the
            // UserGroups table, so they reach the database ahead of the group's deletion. Any
            // exception is swallowed: the remaining updates, AcceptChanges and the threshold view
            // reset are skipped, and the unsaved changes stay pending in the dataset.
            row.Delete();

            try
            {
                this.users2GroupsTableAdapter.Update(this.rDTDataSet.Users2Groups);
                this.rDTDataSet.Users2Groups.AcceptChanges();
                this.thresholds2GroupsTableAdapter.Update(this.rDTDataSet.Thresholds2Groups);
                this.rDTDataSet.Thresholds2Groups.AcceptChanges();
                this.userGroupsTableAdapter.Update(this.rDTDataSet.UserGroups);
                this.rDTDataSet.UserGroups.AcceptChanges();

                // The threshold view is rebuilt only after all three tables are saved.
                Program.THRESHOLDS_VIEW.Reset();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Добавление группы пользователей
        /// </summary>
        public void AddUserGroup()
        {
            // Needs ADD_EDIT_GROUPS. The new row starts detached, and only an OK result from the
            // dialog saves. The Update then sends every pending change in UserGroups.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_GROUPS))
                return;

            RDTDataSet.UserGroupsRow newRow = rDTDataSet.UserGroups.NewUserGroupsRow();
            Forms.UserGroup.EditUserGroup dlg = new RadiationDoseTracker.Forms.UserGroup.EditUserGroup(newRow);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.userGroupsTableAdapter.Update(rDTDataSet.UserGroups);
                this.rDTDataSet.UserGroups.AcceptChanges();
            }
        }

        /// <summary>
        /// Изменение группы пользователей
        /// </summary>
        /// <param name="row"></param>
        public void EditUserGroup(RDTDataSet.UserGroupsRow row)
        {
            // Needs ADD_EDIT_GROUPS. Nothing is saved unless the dialog returns OK.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_GROUPS))
                return;

            RadiationDoseTracker.Forms.UserGroup.EditUserGroup dlg = new RadiationDoseTracker.Forms.UserGroup.EditUserGroup(row);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.userGroupsTableAdapter.Update(this.rDTDataSet.UserGroups);
                this.rDTDataSet.UserGroups.AcceptChanges();
                // A new name reaches the member and threshold links through the cascading relations.
                this.users2GroupsTableAdapter.Update(this.rDTDataSet.Users2Groups);
                this.thresholds2GroupsTableAdapter.Update(this.rDTDataSet.Thresholds2Groups);
            }
        }

        /// <summary>
        /// Массовое назначение устройств
        /// </summary>
        /// <param name="row"></param>
        public void SetDeviceUsing(RDTDataSet.UserGroupsRow row)
        {
            // This method has no permission check. GetChanges returns null when no Users row
            // changed, so the database is touched only when the dialog changed something.
            new RadiationDoseTracker.Forms.UserGroup.DevicesUsing(row).ShowDialog();

            DataTable changes = rDTDataSet.Users.GetChanges();
            if (changes != null)
            {
                this.usersTableAdapter.Update(rDTDataSet.Users);
                rDTDataSet.Users.AcceptChanges();
            }
        }

        /// <summary>
        /// метод для формирования стр. привязки. дозиметра к польз
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static string GET_FULL_DEVICE_STRING(RDTDataSet.UsersRow row)
        {
            // A row with both serial number and device class set yields the module name, " #" and
            // the serial, so serial 1234 gives a string ending in " #1234". Any other row yields
            // an empty string. Each column is tested twice, through IsNull and through the typed
            // null helper.
            if (!row.IsNull(((RDTDataSet.UsersDataTable)row.Table).linkedDeviceSNColumn)  &&
                !row.IslinkedDeviceSNNull() 
                &&
                !row.IslinkedDeviceClassNull() &&
                !row.IsNull(((RDTDataSet.UsersDataTable)row.Table).linkedDeviceClassColumn))
            {
                return RDTShared.Utils.ModuleLoader.
                    FIND_MODULE(row.linkedDeviceClass) + " #" +
                    row.linkedDeviceSN.ToString();
            }
            else
                return string.Empty;
        }

        public static string GET_FULL_DEVICE_STRING(RDTDataSet.HistoryRow row)
        {
            // Only the serial number is tested; the device class is read whenever a serial is
            // present.
            if (!row.IsNull(((RDTDataSet.HistoryDataTable)row.Table).linkedDeviceSNColumn))
            {
                return RDTShared.Utils.ModuleLoader.
                    FIND_MODULE(row.linkedDeviceClass) + " #" +
                    row.linkedDeviceSN.ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Добавление нового пользователя
        /// </summary>
        public void AddUser(RDTDataSet.UserGroupsRow initialUserGroup)
        {
            // Needs ADD_EDIT_USERS.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_USERS))
                return;

            // The row comes from the Users table of Program.DATA_SOURCE.
            RDTDataSet.UsersRow newRow = Program.DATA_SOURCE.rDTDataSet.Users.NewUsersRow();

            RadiationDoseTracker.Forms.User.EditUser dlg = new RadiationDoseTracker.Forms.User.EditUser(newRow, initialUserGroup);
            // A freshly created row is always detached here, so it always gets a new random id
            // from HASH_USER before the dialog opens.
            if (newRow.RowState == System.Data.DataRowState.Detached)
                newRow.id = HASH_USER(newRow);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The user is saved before its Users2Groups links, so the links are sent after the
                // row they refer to.
                this.usersTableAdapter.Update(this.rDTDataSet.Users);
                this.users2GroupsTableAdapter.Update(this.rDTDataSet.Users2Groups);
                this.rDTDataSet.Users.AcceptChanges();
                this.rDTDataSet.Users2Groups.AcceptChanges();
            }
        }

        /// <summary>
        /// Изменение данных пользователя
        /// </summary>
        public void EditUser(RDTDataSet.UsersRow row)
        {
            // Needs ADD_EDIT_USERS. After OK, the links are saved before the user row.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_USERS))
                return;

            RadiationDoseTracker.Forms.User.EditUser dlg = new RadiationDoseTracker.Forms.User.EditUser(row, null);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                this.users2GroupsTableAdapter.Update(rDTDataSet.Users2Groups);
                this.usersTableAdapter.Update(this.rDTDataSet.Users);
                this.rDTDataSet.Users.AcceptChanges();
            }
        }

        /// <summary>
        /// Закрепление устройства
        /// </summary>
        /// <param name="row"></param>
        /// <param name="serialNumber"></param>
        /// <param name="deviceClass"></param>
        /// <param name="note"></param>
        public void AttachDevice(RDTDataSet.UsersRow row, int serialNumber,
            Guid deviceClass,
            string note,
            DateTime linkDateTime,
            Double dose)
        {
            // BeginEdit and EndEdit apply the five link fields as one edit. The row is saved
            // before the history record is written. The dose goes into assignedDeviceDose and into
            // the record's deviceDose.
            row.BeginEdit();
            row.linkedDeviceSN = Convert.ToInt32(serialNumber);
            row.linkedDeviceClass = deviceClass;
            row.linkedDeviceNote = note;
            row.LinkedDeviceDT = linkDateTime;
            row.assignedDeviceDose = dose;
            row.EndEdit();

            this.usersTableAdapter.Update(rDTDataSet.Users);
            // Запись в историю
            RDTDataSet.HistoryRow hRow = this.rDTDataSet.History.NewHistoryRow();
            hRow.UsersRow = row;
            hRow.linkedDeviceClass = deviceClass;
            hRow.linkedDeviceSN = Convert.ToInt32(serialNumber);
            hRow.type = (Byte)HistoryRecordTypesEnum.AssignDevice;
            hRow.note = note;
            hRow.deviceDose = dose;
            hRow.dateTime = linkDateTime;
            // The AssignDevice record goes through AddHistory, which also writes any other pending
            // History rows and raises NewHistoryAdded.
            this.AddHistory(new List<RDTDataSet.HistoryRow>(new RDTDataSet.HistoryRow[] { hRow }));
        }

        public void AttachRFDevice(RDTDataSet.UsersRow row, int serialNumber,
    Guid deviceClass,
    string note,
    DateTime linkDateTime,
            Double deviceDose)
        {
            // Works like AttachDevice, except that the dose is stored as currentDeviceDose and the
            // history record gets no deviceDose.
            row.BeginEdit();
            row.linkedDeviceSN = Convert.ToInt32(serialNumber);
            row.linkedDeviceClass = deviceClass;
            row.linkedDeviceNote = note;
            row.LinkedDeviceDT = linkDateTime;
            row.currentDeviceDose = deviceDose;
            row.EndEdit();

            this.usersTableAdapter.Update(rDTDataSet.Users);
            // Запись в историю
            RDTDataSet.HistoryRow hRow = this.rDTDataSet.History.NewHistoryRow();
            hRow.UsersRow = row;
            hRow.linkedDeviceClass = deviceClass;
            hRow.linkedDeviceSN = Convert.ToInt32(serialNumber);
            hRow.type = (Byte)HistoryRecordTypesEnum.AssignDevice;
            hRow.note = note;
            hRow.dateTime = linkDateTime;
            this.AddHistory(new List<RDTDataSet.HistoryRow>(new RDTDataSet.HistoryRow[] { hRow }));
        }

        /// <summary>
        /// Открепление устройства
        /// </summary>
        public void DetachDevice(RDTDataSet.UsersRow row, Boolean isDetach, double dose)
        {
            // With isDetach true, a DetachDevice record copies the row's current device class and
            // serial before the SetNull calls clear them, and currentDeviceDose becomes 0. With
            // isDetach false, the device stays linked and only the link time and
            // assignedDeviceDose are reset, to now and to the given dose. Either way the Users row
            // is saved at the end.
            row.BeginEdit();

            if (isDetach)
            {
                RDTDataSet.HistoryRow hRow = this.rDTDataSet.History.NewHistoryRow();
                hRow.UsersRow = row;
                hRow.linkedDeviceClass = row.linkedDeviceClass;
                hRow.linkedDeviceSN = row.linkedDeviceSN;
                hRow.type = (Byte)HistoryRecordTypesEnum.DetachDevice;

                // The record is stamped one second after the current time, so it sorts after a
                // record stamped in the same second. A device attached at 10:00:00 and detached
                // within that second gets a detach time of 10:00:01.
                hRow.dateTime = DateTime.Now.AddSeconds(1);

                this.AddHistory(new List<RDTDataSet.HistoryRow>(new RDTDataSet.HistoryRow[] { hRow }));

                row.SetlinkedDeviceSNNull();
                row.SetlinkedDeviceClassNull();
                row.SetlinkedDeviceNoteNull();
                row.SetLinkedDeviceDTNull();
                row.SetassignedDeviceDoseNull();
                row.currentDeviceDose = 0;
            }
            else
            {
                row.LinkedDeviceDT = DateTime.Now;
                row.assignedDeviceDose = dose;
            }

            row.EndEdit();

            this.usersTableAdapter.Update(rDTDataSet.Users);
        }

        /// <summary>
        /// Удаление пользователя
        /// </summary>
        public void DeleteUser(RDTDataSet.UsersRow row)
        {
            // The public overload always asks to confirm deleting the single user.
            this.DeleteUser(row, true);
        }

        /// <summary>
        /// Удаление пользователя
        /// </summary>
        private void DeleteUser(RDTDataSet.UsersRow row, Boolean showWarning)
        {
            // Needs ADD_EDIT_USERS. It is checked on every call, so DeleteUsers repeats the check
            // for each row.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_USERS))
                return;

            if (showWarning)
                if (STDMessages.DELETE_SELECTED_ITEM(GET_FULL_USER_STRING(row)) != DialogResult.Yes)
                    return;

            // The main administrator is refused after the confirmation, with its own message.
            if (row.id.ToString() == MAIN_ADMIN_GUIDSTR)
            {
                MessageBox.Show(Properties.Resources.ResourceManager.GetString("CantDeleteMainAdministrator", Thread.CurrentThread.CurrentCulture),
                    Properties.Resources.ResourceManager.GetString("_Warning", Thread.CurrentThread.CurrentCulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A nonzero history count refuses the deletion, so the user's history rows keep
            // pointing at an existing user.
            long count = (long)this.historyTableAdapter.UserHasHistory(row.id);
            if (count != 0)
            {
                MessageBox.Show(string.Format(
                    Properties.Resources.ResourceManager.GetString("UnableToDeleteUser", Thread.CurrentThread.CurrentCulture) +
                    ". " + Properties.Resources.ResourceManager.GetString("UserHasHistory", Thread.CurrentThread.CurrentCulture) + ".",
                    GET_FULL_USER_STRING(row)), Resources._Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                // Removes a leftover photo file from the photo directory. A failure shows an error
                // dialog, but the deletion goes on.
                if (File.Exists(Program.USER_PHOTOS_PATH + row.id + ImgLib.Image.ENCODER_EXTENSION))
                    File.Delete(Program.USER_PHOTOS_PATH + row.id + ImgLib.Image.ENCODER_EXTENSION);
            }
            catch (Exception ex)
            {
                RDTShared.SysErrorMessage msg = new RDTShared.SysErrorMessage(ex);
                msg.ShowDialog();
            }

            // The link tables are saved before Users, so the deletions of the link rows reach the
            // database before the user's deletion.
            row.Delete();

            this.users2GroupsTableAdapter.Update(this.rDTDataSet.Users2Groups);
            this.usersTableAdapter.Update(rDTDataSet.Users);

            this.rDTDataSet.Users2Groups.AcceptChanges();
            this.rDTDataSet.Users.AcceptChanges();
            // Histories not cleared - archive needfull
        }

        /// <summary>
        /// Удаление пользователей
        /// </summary>
        public void DeleteUsers(List<RDTDataSet.UsersRow> rows)
        {
            // One confirmation covers the whole list. Each row then goes through the private
            // overload without its own prompt, but the permission, main administrator and history
            // checks still apply to each row, each with its own message.
            if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ADD_EDIT_USERS))
                return;

            if (STDMessages.DELETE_SELECTED_ITEMS() != DialogResult.Yes)
                return;

            foreach (RDTDataSet.UsersRow r in rows)
            {
                this.DeleteUser(r, false);
            }
        }

        /// <summary>
        /// Получение фото из базы
        /// </summary>
        public static System.Drawing.Image GET_USER_IMAGE(RDTDataSet.UsersRow usersRow)
        {
            // A null photo returns null, and any failure while decoding is swallowed and also
            // returns null. Otherwise the result is a thumbnail at the image's own width and
            // height.
            System.Drawing.Image retValue = null;
            try
            {
                if (usersRow.photo != null)
                {
                    MemoryStream ms = new MemoryStream(usersRow.photo, true);
                    ms.Write(usersRow.photo, 0, usersRow.photo.Length);
                    System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
                    retValue = img.GetThumbnailImage(img.Width, img.Height,null,System.IntPtr.Zero);
                }
            }
            catch { }

            return retValue;
        }

        /// <summary>
        /// Установка фото пользователю
        /// </summary>
        /// <param name="usersRow"></param>
        /// <param name="img"></param>
        public static void SET_USER_IMAGE(RDTDataSet.UsersRow usersRow, ImgLib.Image img)
        {
            // Убиваем старый фоточкнимок, т.к. по идее он больше не нужен.
            if (usersRow.RowState != System.Data.DataRowState.Detached)
            {
                // Only a row that already belongs to a table can have an old photo file. Errors
                // while removing it are ignored.
                try
                {
                    if (File.Exists(Program.USER_PHOTOS_PATH + usersRow.id + ImgLib.Image.ENCODER_EXTENSION))
                        File.Delete(Program.USER_PHOTOS_PATH + usersRow.id + ImgLib.Image.ENCODER_EXTENSION);
                }
                catch { }
            }

            try
            {
                // The transformed image is stored as JPEG bytes in the photo column. Nothing is
                // saved to the database here; the caller's adapter Update does that. Failures are
                // rethrown with an "Error saving user photo:" prefix.
                MemoryStream ms = new MemoryStream();
                img.TransformedImage.Save(ms, ImageFormat.Jpeg);
                usersRow.photo = ms.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception("Error saving user photo:" + ex.Message);
            }
        }

        /// <summary>
        /// Сравнение пользлователей по имени и фамилии
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Int32 COMPARE_USER_ROWS_BY_NAME_SURNAME(RDTDataSet.UsersRow r1, RDTDataSet.UsersRow r2)
        {
            // A null row sorts before any row, and two nulls are equal. Otherwise the "surname
            // name" strings are compared with the current culture.
            if (r1 == null)
                if (r2 == null)
                    return 0;
                else
                    return -1;
            if (r2 == null) return 1;

            return GET_FULL_USER_STRING(r1).CompareTo(GET_FULL_USER_STRING(r2));
        }

        /// <summary>
        /// сравнение пользователей по id устройства
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Int32 COMPARE_USER_ROWS_BY_DEVICE_ID(RDTDataSet.UsersRow r1, RDTDataSet.UsersRow r2)
        {
            // Nulls sort first, as in the name comparer. Otherwise rows are ordered by linked
            // serial number, ascending.
            if (r1 == null)
                if (r2 == null)
                    return 0;
                else
                    return -1;
            if (r2 == null) return 1;

            return r1.linkedDeviceSN.CompareTo(r2.linkedDeviceSN);
        }

        /// <summary>
        /// Формирование строки <Фамилия> <Имя>
        /// </summary>
        public static string GET_FULL_USER_STRING(RDTDataSet.UsersRow row)
        {
            // Joins surname and name with one space. The result is used in delete prompts, in
            // messages and by the name comparer.
            return row.surname + " " + row.name;
        }

        /// <summary>
        /// Хэширование пользователя
        /// </summary>
        public static Guid HASH_USER(RDTDataSet.UsersRow row)
        {
            // Returns a new random Guid on every call. The row is not read, so the same row gets a
            // different value each time.
            return Guid.NewGuid();
        }

        public RDTDataSet.HistoryDataTable GET_DAY_HISTORY(Int32 year, Int32 dayOfYear, Guid userID)
        {
            RDTDataSet.HistoryDataTable retValue = new RadiationDoseTracker.Database.RDTDataSet.HistoryDataTable();

            // The window starts at midnight of day dayOfYear, counted from January 1 of year, and
            // ends at 23:59:59 of that day. dayOfYear 1 starts on January 1, and dayOfYear 32
            // starts 31 days later. Rows go into a new table, not into rDTDataSet.History.
            DateTime from = new DateTime(year, 1, 1) + new TimeSpan(dayOfYear - 1, 0, 0, 0);
            DateTime to = from + new TimeSpan(0, 23, 59, 59);
            // The fill locks historyTableAdapter, the same lock AddHistory holds while writing, so
            // the two never use the adapter at once.
            lock (this.historyTableAdapter)
            {
                this.historyTableAdapter.FillByUser(retValue, userID, from, to);
            }
            return retValue;
        }

        /// <summary>
        /// Получить записи из истории за выбранный месяц
        /// </summary>
        public RDTDataSet.HistoryDataTable GET_MONTH_HISTORY(Int32 year, Int32 Month, Guid userID)
        {
            RDTDataSet.HistoryDataTable retValue = new RadiationDoseTracker.Database.RDTDataSet.HistoryDataTable();
            DateTime from = new DateTime(year, Month, 1);
            // The window runs from the first second of the month to one second before the next
            // month begins. For month 12, AddMonths(1) moves into January of the next year, so the
            // end is 23:59:59 on December 31. Results go into a new table.
            DateTime to = new DateTime(year, Month, 1).AddMonths(1).AddSeconds(-1);
            this.historyTableAdapter.FillByUser(retValue, userID, from, to);
            return retValue;
        }

        /// <summary>
        /// Запись множества записей в историю
        /// </summary>
        public void AddHistory(List<RDTDataSet.HistoryRow> rows)
        {
            // daysRow and monthsRow cache the current total row. Consecutive delta rows with the
            // same user, channel and day or month add to the cached row. When any of these
            // changes, the cached row is saved and the next one is fetched from the database or
            // created with value 0. For deltas of 0.1, 0.2 and 0.3 from one user on one channel
            // and day, one day row is fetched, raised by 0.6 and saved once after the loop.
            RDTDataSet.CumulativeDoseDaysRow daysRow = null;
            RDTDataSet.CumulativeDoseMonthsRow monthsRow = null;

            // args collects the first row's user and the earliest and latest dateTime over all
            // rows, for NewHistoryAdded.
            NewHistoryAddedArgs args = new NewHistoryAddedArgs();

            // Типа транзакция
            foreach (RDTDataSet.HistoryRow row in rows)
            {
                // обновилась ли информация о пользователе
                if (args.User == null)
                    args.User = row.UsersRow;

                // The date range widens with each row's dateTime; NewHistoryAddedArgs sets its
                // starting values.
                if (args.EndDate < row.dateTime) args.EndDate = row.dateTime;
                if (args.StartDate > row.dateTime) args.StartDate = row.dateTime;
                // Записываем в наборы
                this.rDTDataSet.History.AddHistoryRow(row);
                #region Кумулятивная доза
                // Only CumulativeDoseDelta records change the totals. Assign, detach and every
                // other type are only added to History.
                switch (row.type)
                {
                    case (Byte)HistoryRecordTypesEnum.AssignDevice:
                    case (Byte)HistoryRecordTypesEnum.DetachDevice:
                        break;
                    case (Byte)HistoryRecordTypesEnum.CumulativeDoseDelta:
                        #region Месяцы
                        if (monthsRow == null ||
                            monthsRow.user != row.user ||
                            monthsRow.month != row.dateTime.Month ||
                            monthsRow.year != row.dateTime.Year ||
                            monthsRow.channel != row.channel
                            )
                        {
                            if (monthsRow != null)
                                this.cumulativeDoseMonthsTableAdapter.Update(monthsRow);

                            // A fetched row belongs to tmpTable, not to rDTDataSet. A new total
                            // row is added to rDTDataSet.CumulativeDoseMonths with the delta row's
                            // units. Either way, Update(monthsRow) saves only that row.
                            RDTDataSet.CumulativeDoseMonthsDataTable tmpTable =
                                this.cumulativeDoseMonthsTableAdapter.GetDataMonth(row.user, (Int16)row.dateTime.Year, (byte)row.dateTime.Month, row.channel);

                            if (tmpTable.Rows.Count == 1)
                                monthsRow = (RDTDataSet.CumulativeDoseMonthsRow)tmpTable.Rows[0];
                            else
                            {
                                monthsRow = this.rDTDataSet.CumulativeDoseMonths.NewCumulativeDoseMonthsRow();
                                monthsRow.user = row.user;
                                monthsRow.year = (Int16)row.dateTime.Year;
                                monthsRow.month = (byte)row.dateTime.Month;
                                monthsRow.channel = row.channel;
                                monthsRow.value = 0;
                                monthsRow.valueUnits = (byte)row.valueUnits;
                                this.rDTDataSet.CumulativeDoseMonths.AddCumulativeDoseMonthsRow(monthsRow);
                            }
                        }
                        monthsRow.value += row.value;
                        #endregion
                        #region Дни
                        if (daysRow == null ||
                            daysRow.user != row.user ||
                            daysRow.dayOfYear != row.dateTime.DayOfYear ||
                            daysRow.year != row.dateTime.Year ||
                            daysRow.channel != row.channel
                            )
                        {
                            if (daysRow != null)
                                this.cumulativeDoseDaysTableAdapter.Update(daysRow);

                            // The day lookup works the same way: day of year, year, user and
                            // channel select the row.
                            RDTDataSet.CumulativeDoseDaysDataTable tmpTable =
                                this.cumulativeDoseDaysTableAdapter.GetDataDay((Int16)row.dateTime.DayOfYear,
                                (Int16)row.dateTime.Year,
                                row.user,
                                row.channel);

                            if (tmpTable.Rows.Count == 1)
                                daysRow = (RDTDataSet.CumulativeDoseDaysRow)tmpTable.Rows[0];
                            else
                            {
                                daysRow = this.rDTDataSet.CumulativeDoseDays.NewCumulativeDoseDaysRow();
                                daysRow.user = row.user;
                                daysRow.year = (Int16)row.dateTime.Year;
                                daysRow.dayOfYear = (Int16)row.dateTime.DayOfYear;
                                daysRow.channel = row.channel;
                                daysRow.value = 0;
                                daysRow.valueUnits = (byte)row.valueUnits;
                                this.rDTDataSet.CumulativeDoseDays.AddCumulativeDoseDaysRow(daysRow);
                            }
                        }
                        daysRow.value += row.value;
                        #endregion
                        break;
                    default:
                        break;
                }
                #endregion
            }

            // The last cached rows are saved here, because the loop saves a row only when the next
            // delta moves to a different one.
            if (daysRow != null)
                this.cumulativeDoseDaysTableAdapter.Update(daysRow);
            if (monthsRow != null)
                this.cumulativeDoseMonthsTableAdapter.Update(monthsRow);

            args.Rows = rows;

            // Запись в базу пакетами через временный SQL-скрипт
            lock (this.historyTableAdapter)
            {
                int startIndex = 0;
                string scriptPath = Path.GetTempPath() + "insert.sql";
                try
                {
                    // GetChanges covers every pending row of History, not only the rows passed in.
                    // Records added earlier through AddRow, or left behind by a failed call, are
                    // written too. With no pending rows the method returns without raising the
                    // event.
                    RDTDataSet.HistoryDataTable changes = (RDTDataSet.HistoryDataTable)this.rDTDataSet.History.GetChanges();
                    if (changes.Count == 0)
                        return;

                    // Each pass writes one INSERT statement: a header line, then value tuples
                    // separated by commas. The file size is checked before each row, and once it
                    // passes 1048000 bytes that row closes the statement with ";" and startIndex
                    // moves past it. A batch therefore exceeds the limit by at most one row. If
                    // the limit is hit before row 5 of 10, rows 0 to 5 form the first batch and
                    // rows 6 to 9 the second. The last row also ends with ";" and clears hasMore.
                    bool hasMore = true;
                    while (hasMore)
                    {
                        if (File.Exists(scriptPath))
                            File.Delete(scriptPath);

                        // The database name is quoted as an identifier with its backticks doubled,
                        // so a name a`b becomes `a``b`.
                        string line = "INSERT INTO `" + Settings.Default.MySQLDatabase.Replace("`", "``") +
                            "`.`history`(`nId`,`dateTime`,`linkedDeviceSN`,`linkedDeviceClass`,`type`,`value`,`valueUnits`,`channel`,`note`,`manualData`,`user`,`deviceDose`) VALUES ";
                        File.AppendAllLines(scriptPath, new string[] { line });

                        // Using "." as the decimal separator keeps value and deviceDose in SQL
                        // number form whatever the current culture: 0.25 is written as 0.25, not
                        // 0,25.
                        NumberFormatInfo nfi = new NumberFormatInfo();
                        nfi.NumberDecimalSeparator = ".";

                        for (int i = startIndex; i < changes.Count; i++)
                        {
                            RDTDataSet.HistoryRow changedRow = changes[i];
                            long fileSize = new FileInfo(scriptPath).Length;
                            if (fileSize > 1048000)
                            {
                                // Пакет заполнен - завершаем его текущей записью
                                startIndex = i + 1;
                                line = this.AddValueRow(changedRow, nfi);
                                line += ";";
                                File.AppendAllLines(scriptPath, new string[] { line });
                                if (i != changes.Count - 1)
                                    break;
                                hasMore = false;
                                break;
                            }

                            line = this.AddValueRow(changedRow, nfi);
                            if (i == changes.Count - 1)
                            {
                                line += ";";
                                hasMore = false;
                            }
                            else
                                line += ",";
                            File.AppendAllLines(scriptPath, new string[] { line });
                        }

                        // Each batch opens a separate connection with the server, port,
                        // credentials and database from the settings.
                        string connectionString = string.Format("server={0};port={4};User Id={1};" +
                            "password={2};Persist Security Info=True;database={3}",
                            Settings.Default.MySQLServer,
                            Settings.Default.MySQLUserName,
                            Settings.Default.MySQLUserPassword,
                            Settings.Default.MySQLDatabase,
                            Settings.Default.MySQLPort);

                        MySqlConnection con = new MySqlConnection(connectionString);
                        con.Open();
                        DateTime openStart = DateTime.Now;
                        // Waits in 10 ms steps while the connection still reports Connecting, and
                        // gives up waiting after 30000 ms.
                        while (con.State == ConnectionState.Connecting)
                        {
                            if ((DateTime.Now - openStart).TotalMilliseconds > 30000)
                                break;
                            Thread.Sleep(10);
                        }

                        string scriptText = File.ReadAllText(scriptPath);
                        MySqlScript script = new MySqlScript(con, scriptText);
                        // The whole batch text runs as a script on that connection, which is then
                        // closed.
                        script.Execute();
                        con.Close();

                        // Only the rows written so far are accepted, after the script has executed,
                        // so the rows of this and any later batch still count as pending changes
                        // if a batch throws.
                        for (int k = 0; k < (hasMore ? startIndex : changes.Count); k++)
                            this.rDTDataSet.History.FindBynId(changes[k].nId).AcceptChanges();
                        // The script file is deleted after each batch. NewHistoryAdded is raised
                        // once per executed batch, each time with the same args.
                        if (File.Exists(scriptPath))
                            File.Delete(scriptPath);

                        if (this.newHistoryAdded != null && rows.Count > 0)
                            this.newHistoryAdded(this, args);
                    }
                }
                catch
                {
                    // Any failure in the batch path falls back to saving the whole History table
                    // through its adapter and accepting all changes. Exceptions thrown by this
                    // fallback leave the method. The script file is removed and the event raised
                    // here as well.
                    this.historyTableAdapter.Update(this.rDTDataSet.History);
                    this.rDTDataSet.History.AcceptChanges();
                    if (File.Exists(scriptPath))
                        File.Delete(scriptPath);

                    if (this.newHistoryAdded != null && rows.Count > 0)
                        this.newHistoryAdded(this, args);
                }
            }
        }

        /// <summary>
        /// Формирование строки значений для вставки записи истории
        /// </summary>
        private string AddValueRow(RDTDataSet.HistoryRow row, NumberFormatInfo nfi)
        {
            // The tuple order must match the column list in the INSERT header built in AddHistory.
            // nId goes in as null so the auto-increment key assigns it. dateTime is written in
            // invariant culture as yyyy-MM-dd HH:mm:ss, dropping fractions of a second. The class
            // and user Guids are quoted, and note goes in as null.
            return string.Format(" ({0},'{1}',{2},'{3}',{4},{5},{6},{7},{8},{9},'{10}',{11})",
                "null",
                string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss}", row.dateTime),
                row.linkedDeviceSN,
                row.linkedDeviceClass,
                row.type,
                row.value.ToString(nfi),
                row.valueUnits,
                row.channel,
                "null",
                row.manualData,
                row.user,
                row.deviceDose.ToString(nfi));
        }

        /// <summary>
        /// Уведомление о добавлении архива в базу
        /// </summary>
        public void FireNewHistoryAdded()
        {
        }

        /// <summary>
        /// Формирует guid для записей истории (нужны для синхронизации)
        /// </summary>
        /// <param name="time">Время измерения</param>
        /// <param name="serialNumber">Серийный номер</param>
        /// <returns></returns>
        public static Guid GET_HISTORY_RECORD_GUID(DateTime time, int serialNumber, System.Guid deviceClassName)
        {
            // Returns a new random Guid. The time, serial number and device class do not affect
            // it, so equal inputs give different results.
            return Guid.NewGuid();
        }

        /// <summary>
        /// Добавление копии записи истории
        /// </summary>
        public void AddRow(RadiationDoseTracker.Database.RDTDataSet.HistoryRow row)
        {
            // Copies a record into a new History row. Value, units, channel and note are copied
            // only when set in the source and left unset otherwise. The row is added in memory
            // only, so it stays a pending change until the next AddHistory writes it with its own
            // batch.
            RDTDataSet.HistoryRow newRow = this.rDTDataSet.History.NewHistoryRow();
            newRow.user = row.user;
            newRow.type = row.type;
            if (!row.IsvalueNull())
                newRow.value = row.value;
            if (!row.IsvalueUnitsNull())
                newRow.valueUnits = row.valueUnits;
            if (!row.IschannelNull())
                newRow.channel = row.channel;
            newRow.dateTime = row.dateTime;
            newRow.linkedDeviceClass = row.linkedDeviceClass;
            newRow.linkedDeviceSN = row.linkedDeviceSN;
            newRow.manualData = row.manualData;
            if (!row.IsnoteNull())
                newRow.note = row.note;
            newRow.deviceDose = row.deviceDose;
            this.rDTDataSet.History.AddHistoryRow(newRow);
        }

        /// <summary>
        /// Событие добавления архива в БД
        /// </summary>
        public event NewHistoryAdded NewHistoryAdded
        {
            // Subscribes without a lock: read the delegate, combine it with the new handler, and
            // swap the result in with CompareExchange only if the field still holds the value
            // read. If another thread changed it in the meantime, the loop retries with the newer
            // value, so no concurrent add or remove is lost.
            add
            {
                NewHistoryAdded prev;
                NewHistoryAdded curr = this.newHistoryAdded;
                do
                {
                    prev = curr;
                    NewHistoryAdded next = (NewHistoryAdded)Delegate.Combine(prev, value);
                    curr = Interlocked.CompareExchange(ref this.newHistoryAdded, next, prev);
                } while (curr != prev);
            }
            // Uses the same compare-and-swap loop, removing the handler instead of adding it.
            remove
            {
                NewHistoryAdded prev;
                NewHistoryAdded curr = this.newHistoryAdded;
                do
                {
                    prev = curr;
                    NewHistoryAdded next = (NewHistoryAdded)Delegate.Remove(curr, value);
                    curr = Interlocked.CompareExchange(ref this.newHistoryAdded, next, prev);
                } while (curr != prev);
            }
        }

        /// <summary>
        /// Payload for thresholdUsersChanged: the ids of deleted user thresholds, plus the added
        /// and the modified ThresholdUsers rows.
        /// </summary>
        public struct UserGuideList
        {
            public List<System.Guid> Deleted;
            public List<RDTDataSet.ThresholdUsersRow> Added;
            public List<RDTDataSet.ThresholdUsersRow> Changed;
        }
        public delegate void ThresholdUsersChanged(UserGuideList userList);
        /// <summary>
        /// Raised by ThresholdUsersCommit after the save.
        /// </summary>
        public event ThresholdUsersChanged thresholdUsersChanged;
        /// <summary>
        /// Raised by ThresholdGroupsCommit after both tables are saved, with null event args.
        /// </summary>
        public event EventHandler ThresholdGroupsChanged;

        /// <summary>
        /// The lists are built before Update, because a data adapter update accepts the saved rows
        /// and their Added or Modified state is then gone. Deleted rows are not collected from the
        /// table; the caller supplies their ids. The lists are built only when a handler exists.
        /// For example, one new row, two edited rows and one deleted id give lists of 1, 2 and 1
        /// entries.
        /// </summary>
        public void ThresholdUsersCommit(List<System.Guid> deletedUserTh)
        {
            UserGuideList userList = new UserGuideList();
            userList.Added = new List<RDTDataSet.ThresholdUsersRow>();
            userList.Changed = new List<RDTDataSet.ThresholdUsersRow>();
            userList.Deleted = new List<System.Guid>();

            if (thresholdUsersChanged != null)
            {
                foreach (RDTDataSet.ThresholdUsersRow row in this.rDTDataSet.ThresholdUsers)
                    switch (row.RowState)
                    {
                        case System.Data.DataRowState.Added:
                            userList.Added.Add(row);
                            break;
                        case System.Data.DataRowState.Modified:
                            userList.Changed.Add(row);
                            break;
                    }
                foreach (System.Guid guid in deletedUserTh)
                    userList.Deleted.Add(guid);
            }
            this.thresholdUsersTableAdapter.Update(this.rDTDataSet.ThresholdUsers);
            // Пороги изменились и их необходимо обновить у хуков
            if (thresholdUsersChanged != null)
                thresholdUsersChanged(userList);
        }

        public void ThresholdGroupsCommit()
        {
            // Threshold groups are saved before their link rows.
            this.thresholdGroupsTableAdapter.Update(this.rDTDataSet.ThresholdGroups);
            this.thresholds2GroupsTableAdapter.Update(this.rDTDataSet.Thresholds2Groups);
            if (ThresholdGroupsChanged != null)
                ThresholdGroupsChanged(this, null);

        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            // Disposing the container releases the binding sources that InitializeComponent
            // created with it.
            if (disposing && components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.usersTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.UsersTableAdapter();
            this.rDTDataSet = new RDTDataSet();
            this.BSUsers = new System.Windows.Forms.BindingSource(this.components);
            this.BSUsers2Groups = new System.Windows.Forms.BindingSource(this.components);
            this.userGroupsTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.UserGroupsTableAdapter();
            this.BSUserGroups = new System.Windows.Forms.BindingSource(this.components);
            this.users2GroupsTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.Users2GroupsTableAdapter();
            this.BSHistory = new System.Windows.Forms.BindingSource(this.components);
            this.historyTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.HistoryTableAdapter();
            this.BSCumulativeDoseDays = new System.Windows.Forms.BindingSource(this.components);
            this.cumulativeDoseDaysTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.CumulativeDoseDaysTableAdapter();
            this.BSCumulativeDoseMonths = new System.Windows.Forms.BindingSource(this.components);
            this.cumulativeDoseMonthsTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.CumulativeDoseMonthsTableAdapter();
            this.BSCumulativeDoseDaysView = new System.Windows.Forms.BindingSource(this.components);
            this.cumulativeDoseDaysViewAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.CumulativeDoseDaysViewAdapter();
            this.BSCumulativeDoseMonthsView = new System.Windows.Forms.BindingSource(this.components);
            this.cumulativeDoseMonthsViewAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.CumulativeDoseMonthsViewAdapter();
            this.BSThresholdGroup = new System.Windows.Forms.BindingSource(this.components);
            this.thresholdGroupsTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.ThresholdGroupsTableAdapter();
            this.BSThreshold2Group = new System.Windows.Forms.BindingSource(this.components);
            this.thresholds2GroupsTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.Thresholds2GroupsTableAdapter();
            this.BSThresholdUser = new System.Windows.Forms.BindingSource(this.components);
            this.thresholdUsersTableAdapter = new RadiationDoseTracker.Database.RDTDataSetTableAdapters.ThresholdUsersTableAdapter();
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUsers2Groups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUserGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseMonths)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseDaysView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseMonthsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThresholdGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThreshold2Group)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThresholdUser)).BeginInit();
            // 
            // usersTableAdapter
            // 
            this.usersTableAdapter.ClearBeforeFill = true;
            // 
            // rDTDataSet
            // 
            this.rDTDataSet.DataSetName = "RDTDataSet";
            this.rDTDataSet.Locale = new System.Globalization.CultureInfo("");
            this.rDTDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // BSUsers
            // 
            this.BSUsers.DataMember = "Users";
            this.BSUsers.DataSource = this.rDTDataSet;
            // 
            // BSUsers2Groups
            // 
            this.BSUsers2Groups.DataMember = "Users2Groups";
            this.BSUsers2Groups.DataSource = this.rDTDataSet;
            // 
            // userGroupsTableAdapter
            // 
            this.userGroupsTableAdapter.ClearBeforeFill = true;
            // 
            // BSUserGroups
            // 
            this.BSUserGroups.DataMember = "UserGroups";
            this.BSUserGroups.DataSource = this.rDTDataSet;
            // 
            // users2GroupsTableAdapter
            // 
            this.users2GroupsTableAdapter.ClearBeforeFill = true;
            // 
            // BSHistory
            // 
            this.BSHistory.DataMember = "History";
            this.BSHistory.DataSource = this.rDTDataSet;
            // 
            // historyTableAdapter
            // 
            this.historyTableAdapter.ClearBeforeFill = true;
            // 
            // BSCumulativeDoseDays
            // 
            this.BSCumulativeDoseDays.DataMember = "CumulativeDoseDays";
            this.BSCumulativeDoseDays.DataSource = this.rDTDataSet;
            // 
            // cumulativeDoseDaysTableAdapter
            // 
            this.cumulativeDoseDaysTableAdapter.ClearBeforeFill = true;
            // 
            // BSCumulativeDoseMonths
            // 
            this.BSCumulativeDoseMonths.DataMember = "CumulativeDoseMonths";
            this.BSCumulativeDoseMonths.DataSource = this.rDTDataSet;
            // 
            // cumulativeDoseMonthsTableAdapter
            // 
            this.cumulativeDoseMonthsTableAdapter.ClearBeforeFill = true;
            // 
            // BSCumulativeDoseDaysView
            // 
            this.BSCumulativeDoseDaysView.DataMember = "CumulativeDoseDaysView";
            this.BSCumulativeDoseDaysView.DataSource = this.rDTDataSet;
            // 
            // cumulativeDoseDaysViewAdapter
            // 
            this.cumulativeDoseDaysViewAdapter.ClearBeforeFill = true;
            // 
            // BSCumulativeDoseMonthsView
            // 
            this.BSCumulativeDoseMonthsView.DataMember = "CumulativeDoseMonthsView";
            this.BSCumulativeDoseMonthsView.DataSource = this.rDTDataSet;
            // 
            // cumulativeDoseMonthsViewAdapter
            // 
            this.cumulativeDoseMonthsViewAdapter.ClearBeforeFill = true;
            // 
            // BSThresholdGroup
            // 
            this.BSThresholdGroup.DataMember = "ThresholdGroups";
            this.BSThresholdGroup.DataSource = this.rDTDataSet;
            // 
            // thresholdGroupsTableAdapter
            // 
            this.thresholdGroupsTableAdapter.ClearBeforeFill = true;
            // 
            // BSThreshold2Group
            // 
            this.BSThreshold2Group.DataMember = "Thresholds2Groups";
            this.BSThreshold2Group.DataSource = this.rDTDataSet;
            // 
            // thresholds2GroupsTableAdapter
            // 
            this.thresholds2GroupsTableAdapter.ClearBeforeFill = true;
            // 
            // BSThresholdUser
            // 
            this.BSThresholdUser.DataMember = "ThresholdUsers";
            this.BSThresholdUser.DataSource = this.rDTDataSet;
            // 
            // thresholdUsersTableAdapter
            // 
            this.thresholdUsersTableAdapter.ClearBeforeFill = true;
            ((System.ComponentModel.ISupportInitialize)(this.rDTDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUsers2Groups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSUserGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseMonths)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseDaysView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSCumulativeDoseMonthsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThresholdGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThreshold2Group)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BSThresholdUser)).EndInit();

        }

        #endregion
    }
}
