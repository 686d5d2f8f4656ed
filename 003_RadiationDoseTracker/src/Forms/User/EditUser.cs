/*
 * Edits one user row in a dialog. Edit_Load opens an edit on the row, binds the controls to its
 * columns, and checks the groups the user belongs to along with the initial group. On closing with
 * OK, Edit_FormClosing first validates the row against the other users and the required fields. It
 * then stores a chosen photo, ends the edit, adds a new row to the Users table, and brings the
 * Users2Groups link rows in line with the checked groups. Any failure keeps the dialog open, and
 * any other way of closing cancels the edit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using UsersRow = RadiationDoseTracker.Database.RDTDataSet.UsersRow;
using UserGroupsRow = RadiationDoseTracker.Database.RDTDataSet.UserGroupsRow;
using UsersDataTable = RadiationDoseTracker.Database.RDTDataSet.UsersDataTable;
using Users2GroupsDataTable = RadiationDoseTracker.Database.RDTDataSet.Users2GroupsDataTable;
using Users2GroupsRow = RadiationDoseTracker.Database.RDTDataSet.Users2GroupsRow;

using ImgLib;

namespace RadiationDoseTracker.Forms.User {
    public partial class EditUser : Form {
        private readonly UsersRow _row;
        private readonly UserGroupsRow _initialUserGroup;
        private readonly UsersDataTable _table;
        private readonly Users2GroupsDataTable _u2Gtable;
        private readonly BindingSource _users;
        /// <summary>
        /// Link rows read at load time; the closing handler reads the link rows again rather than
        /// using this array.
        /// </summary>
        private Users2GroupsRow[] _inGroups;

        /// <summary>
        /// The row may be detached (a new user) or already in the Users table. initialUserGroup is
        /// checked in the list even if the user is not yet a member.
        /// </summary>
        public EditUser(UsersRow userRow,
            UserGroupsRow initialUserGroup) {
            InitializeComponent();

            _table = Program.DATA_SOURCE.rDTDataSet.Users;
            _u2Gtable = Program.DATA_SOURCE.rDTDataSet.Users2Groups;
            _users = Program.DATA_SOURCE.BSUsers;

            _row = userRow;
            _initialUserGroup = initialUserGroup;

            // Each text box is capped at its column's MaxLength, so typed text cannot exceed what
            // the column accepts.
            name.MaxLength = _table.nameColumn.MaxLength;
            surname.MaxLength = _table.surnameColumn.MaxLength;
            login.MaxLength = _table.loginColumn.MaxLength;
            password.MaxLength = _table.passwordColumn.MaxLength;
            allowDevicesUsingNote.MaxLength = _table.allowDeviceUsingNoteColumn.MaxLength;
            note.MaxLength = _table.noteColumn.MaxLength;

            // When the UI culture name contains "ja", the surname label and box swap rows with the
            // name label and box, so surname comes first.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name.Contains("ja")) {
                tableLayoutPanel1.SetCellPosition(surname, new TableLayoutPanelCellPosition(0, 1));
                tableLayoutPanel1.SetCellPosition(surnameLabel, new TableLayoutPanelCellPosition(0, 0));
                tableLayoutPanel1.SetCellPosition(name, new TableLayoutPanelCellPosition(0, 3));
                tableLayoutPanel1.SetCellPosition(nameLabel, new TableLayoutPanelCellPosition(0, 2));
            }
        }

        private void Edit_Load(object sender, EventArgs e) {
            // Shows the picture box size as "Width x Height".
            imgSize.Text = pictureBox.Width + " x " + pictureBox.Height;

            string supportedFormats = ImgLib.Image.GET_DECODERS_EXTENSIONS();
            // The filter follows the "description|patterns" form, with the same extension list in
            // both halves.
            openFileDialog.Filter = Properties.Resources.Images + " (" + supportedFormats + ")|" + supportedFormats;

            // The edit opened here stays open until closing, where it is either ended on OK or
            // cancelled otherwise, so all bound changes commit or roll back together.
            _row.BeginEdit();
            System.Drawing.Image image = SharedDataSource.GET_USER_IMAGE(_row);
            // A detached (new) row keeps the default photo from the designer even if an image is
            // returned.
            if (_row.RowState != System.Data.DataRowState.Detached && image != null)
                pictureBox.Image = image;

            // A new user has no birth date yet; Mono's binding throws on reading DBNull, so the row
            // starts from the picker's date.
            if (_row.IsNull(_table.birthDateColumn)) _row.birthDate = birthDate.Value;
            name.DataBindings.Add(new Binding("Text", _row, _table.nameColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            surname.DataBindings.Add(new Binding("Text", _row, _table.surnameColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            birthDate.DataBindings.Add(new Binding("Value", _row, _table.birthDateColumn.ColumnName, true, DataSourceUpdateMode.OnPropertyChanged));
            // Only sexm is bound; sexf is its radio partner and is checked whenever sexm is not.
            sexm.DataBindings.Add(new Binding("Checked", _row, _table.sexColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            isOperatorCheckBox.DataBindings.Add(new Binding("Checked", _row, _table.isOperatorColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            login.DataBindings.Add(new Binding("Text", _row, _table.loginColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            password.DataBindings.Add(new Binding("Text", _row, _table.passwordColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            allowDeviceUsingCheckBox.DataBindings.Add(new Binding("Checked", _row, _table.allowDeviceUsingColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            allowDevicesUsingNote.DataBindings.Add(new Binding("Text", _row, _table.allowDeviceUsingNoteColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));
            note.DataBindings.Add(new Binding("Text", _row, _table.noteColumn.ColumnName, false, DataSourceUpdateMode.OnPropertyChanged));

            groupsList.DataSource = Program.DATA_SOURCE.rDTDataSet.UserGroups;
            groupsList.DisplayMember = Program.DATA_SOURCE.rDTDataSet.UserGroups.nameColumn.ColumnName;

            _inGroups = _row.GetUsers2GroupsRows();
            List<UserGroupsRow> userGroups = new List<UserGroupsRow>();
            foreach (Users2GroupsRow row in _inGroups) {
                userGroups.Add(row.UserGroupsRow);
            }

            int index;
            foreach (UserGroupsRow row in Program.DATA_SOURCE.rDTDataSet.UserGroups) {
                index = groupsList.FindStringExact(row.name);
                // A group is checked if a link row already ties the user to it, or if it is the
                // group passed to the constructor.
                groupsList.SetItemChecked(index, (userGroups.IndexOf(row) != -1) || (row == _initialUserGroup));
            }

            // Only rows with an id are looked up in the shared users binding source, and the
            // binding context for _row is moved to the found position.
            if (!_row.IsNull(_table.idColumn))
                BindingContext[_row].Position = _users.Find(_table.idColumn.ColumnName, _row.id);

            // The handlers ignore their arguments, so they are called with nulls to set the
            // enabled state of the dependent controls from the bound values.
            isOperatorCheckBox_CheckStateChanged(null, null);
            allowDeviceUsingCheckBox_CheckStateChanged(null, null);

            if (_row.id.ToString() == "22366efb-bd66-93f9-9a14-f5a90848dfe8") { //System operator user
                isOperatorCheckBox.Checked = true;
                isOperatorCheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// Validation runs in a fixed order and the first failing rule raises the message that is
        /// shown. Duplicates are checked first, then empty surname and name, then login and
        /// password for operators, then group selection.
        /// </summary>
        private void Edit_FormClosing(object sender, FormClosingEventArgs e) {
            ///DO NOT USE BindingContext[_row].EndCurrentEdit()!!!
            if (DialogResult == System.Windows.Forms.DialogResult.OK) {
                try {
                    foreach (UsersRow row in Program.DATA_SOURCE.rDTDataSet.Users) {
                        // _row is skipped by id. Two users count as the same if they share a
                        // login, or if they share name, surname and birth date compared as short
                        // date strings, ignoring the time of day.
                        if ((row.id != _row.id) && (row.login == _row.login)) {
                            throw new Exception(Properties.Resources.TheSameUserExists);
                        } else if (row.id != _row.id &&
                            row.name == _row.name &&
                            row.surname == _row.surname &&
                            row.birthDate.ToString("d") == _row.birthDate.ToString("d")) {
                            throw new Exception(Properties.Resources.TheSameUserExists);
                        }
                    }
                    if (_row.surname == string.Empty) {
                        throw new Exception(Properties.Resources.SurnameCantBeEmpty);
                    }
                    if (_row.name == string.Empty) {
                        throw new Exception(Properties.Resources.NameCantBeEmpty);
                    }
                    if (_row.isOperator) {
                        if (_row.password == string.Empty) {
                            throw new Exception(Properties.Resources.PasswordCantBeEmpty);
                        }
                        if (_row.login == string.Empty) {
                            throw new Exception(Properties.Resources.LoginCantBeEmpty);
                        }
                    }
                    if (groupsList.CheckedItems.Count == 0) {
                        throw new Exception(Properties.Resources.SelectAtLeastOneUserGroup);
                    }
                    // A missing login is filled in after validation as surname followed by name,
                    // for example "Smith" and "Ann" give "SmithAnn".
                    if (_row.login == string.Empty) {
                        _row.login = _row.surname + _row.name;
                    }
                    // A non-empty dialog file name means a photo was picked. The file is loaded,
                    // resized to 187 by 250, and stored for the row only now.
                    if (openFileDialog.FileName != string.Empty) {
                        ImgLib.Image img = new ImgLib.Image(openFileDialog.FileName);
                        img.ResizeImage(187, 250);
                        RadiationDoseTracker.Database.SharedDataSource.SET_USER_IMAGE(_row, img);
                    }
                    _row.EndEdit();
                    // A new row is added to the table after its edit ends and before link rows are
                    // created, because those link rows point to _row.
                    if (_row.RowState == DataRowState.Detached) {
                        _table.AddUsersRow(_row);
                    }

                    List<Users2GroupsRow> Users2GroupsRows = new List<Users2GroupsRow>(_row.GetUsers2GroupsRows());
                    List<UserGroupsRow> userGroups = new List<UserGroupsRow>();
                    foreach (Users2GroupsRow row in Users2GroupsRows) {
                        userGroups.Add(row.UserGroupsRow);
                    }
                    int index;
                    Users2GroupsRow user2GroupRow;
                    // Groups that are checked and not yet linked get a new link row. Groups that
                    // are unchecked but linked have their link row deleted, and the other groups
                    // are left alone.
                    foreach (UserGroupsRow row in Program.DATA_SOURCE.rDTDataSet.UserGroups) {
                        index = groupsList.FindStringExact(row.name);
                        if (groupsList.GetItemChecked(index)) {
                            if (userGroups.IndexOf(row) == -1) {
                                _u2Gtable.AddUsers2GroupsRow(row, _row);
                            }
                        }
                        else {
                            if (userGroups.IndexOf(row) != -1) {
                                user2GroupRow = _u2Gtable.FindBygroup_iduser_id(row.name, _row.id);
                                user2GroupRow.Delete();
                            }
                        }
                    }
                } catch (Exception ex) {
                    e.Cancel = true;
                    MessageBox.Show(ex.Message, Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // The row goes back into edit mode, and every bound control value is written
                    // to it again, so the row matches the dialog while the user corrects the
                    // input.
                    _row.BeginEdit();
                    foreach (Binding binding in BindingContext[_row].Bindings) {
                        binding.WriteValue();
                    }
                }
            } else {
                // Cancel or any other non-OK result rolls the row back to its state before
                // Edit_Load, discarding every bound change.
                _row.CancelEdit();
            }
        }

        /// <summary>
        /// Choosing a file only previews it through ImageLocation; the image is read and stored
        /// when the dialog is closed with OK.
        /// </summary>
        private void changePhotoBtn_Click(object sender, EventArgs e) {
            DialogResult result = openFileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK) {
                pictureBox.ImageLocation = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Login and password are editable only while the user is an operator.
        /// </summary>
        void isOperatorCheckBox_CheckStateChanged(object sender, EventArgs e) {
            if (isOperatorCheckBox.CheckState == CheckState.Checked) {
                login.Enabled = true;
                password.Enabled = true;
            } else {
                login.Enabled = false;
                password.Enabled = false;
            }
        }

        void allowDeviceUsingCheckBox_CheckStateChanged(object sender, EventArgs e) {
            // The note box is enabled only while the allow-device checkbox is unchecked.
            allowDevicesUsingNote.Enabled = (allowDeviceUsingCheckBox.CheckState == CheckState.Checked) ? false : true;
        }
    }
}
