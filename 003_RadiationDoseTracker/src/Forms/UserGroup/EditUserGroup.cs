/*
 * Edits a UserGroupsRow through a small form. The constructor copies the row's values into the
 * controls unless the row is detached. On OK only, the FormClosing handler checks the name, writes
 * every control back inside one BeginEdit/EndEdit and adds a detached row to the UserGroups table
 * of Program.DATA_SOURCE. A failed check shows its message and cancels the close.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Database;

namespace RadiationDoseTracker.Forms.UserGroup
{
    /// <summary>
    /// Dialog that adds or edits a user group: its name, description and the rights its members get.
    /// The row changes only when the dialog closes with OK; a new (detached) row is then added to the
    /// table. The caller saves the table.
    /// </summary>
    public class EditUserGroup : Form
    {
        private readonly RDTDataSet.UserGroupsRow _row;
        private readonly RDTDataSet.UserGroupsDataTable _table;

        private readonly TextBox _name = new TextBox();
        private readonly TextBox _description = new TextBox();
        private readonly CheckBox _devicesLinking = new CheckBox();
        private readonly CheckBox _deviceConfiguration = new CheckBox();
        private readonly CheckBox _programConfiguration = new CheckBox();

        public EditUserGroup(RDTDataSet.UserGroupsRow row)
        {
            _row = row;
            // The table is the shared data set's UserGroups rather than the row's own table; both
            // the name check and the add use it.
            _table = Program.DATA_SOURCE.rDTDataSet.UserGroups;
            InitializeComponent();

            // DataColumn.MaxLength is -1 when the column sets no limit, so the text boxes then
            // keep their own default limit.
            if (_table.nameColumn.MaxLength > 0) _name.MaxLength = _table.nameColumn.MaxLength;
            if (_table.descriptionColumn.MaxLength > 0) _description.MaxLength = _table.descriptionColumn.MaxLength;

            // A new row holds no values yet, so the dialog starts empty with no rights.
            if (row.RowState != DataRowState.Detached)
            {
                _name.Text = row.name;
                _description.Text = row.IsdescriptionNull() ? string.Empty : row.description;
                _devicesLinking.Checked = row.allowDevicesLinking;
                _deviceConfiguration.Checked = row.allowDeviceConfiguration;
                _programConfiguration.Checked = row.allowProgramConfiguration;
            }
        }

        private void EditUserGroup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel, Esc and any other close without OK leave the row untouched.
            if (DialogResult != DialogResult.OK) return;
            try
            {
                // Surrounding spaces are removed before the empty check, so a name of only blanks
                // counts as empty, and the trimmed name is what gets stored.
                string name = _name.Text.Trim();
                if (name == string.Empty)
                    throw new Exception(Properties.Resources.NameCantBeEmpty);
                // The name is the group's key (members and thresholds refer to it); the database
                // compares it without regard to case.
                foreach (RDTDataSet.UserGroupsRow other in _table)
                    if (other != _row && other.RowState != DataRowState.Deleted &&
                        string.Equals(other.name, name, StringComparison.CurrentCultureIgnoreCase))
                        throw new Exception("\"" + name + "\" " + Properties.Resources.IsNotUnique);

                _row.BeginEdit();
                _row.name = name;
                // An empty description box stores an empty string, not null.
                _row.description = _description.Text;
                _row.allowDevicesLinking = _devicesLinking.Checked;
                _row.allowDeviceConfiguration = _deviceConfiguration.Checked;
                _row.allowProgramConfiguration = _programConfiguration.Checked;
                _row.EndEdit();

                // EndEdit leaves a new row detached; existing rows are already in the table and
                // end up Modified.
                if (_row.RowState == DataRowState.Detached)
                    _table.AddUserGroupsRow(_row);
            }
            catch (Exception ex)
            {
                _row.CancelEdit();
                MessageBox.Show(ex.Message, Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The dialog stays open so the values can be corrected.
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            _name.Dock = DockStyle.Fill;
            table.Controls.Add(_name, 1, 0);
            table.Controls.Add(new Label { Text = "Description:", AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top }, 0, 1);
            _description.Multiline = true;
            _description.Height = 60;
            _description.ScrollBars = ScrollBars.Vertical;
            _description.Dock = DockStyle.Fill;
            table.Controls.Add(_description, 1, 1);
            _devicesLinking.Text = "Allow devices linking";
            _deviceConfiguration.Text = "Allow device configuration";
            _programConfiguration.Text = "Allow program configuration";
            int rowIndex = 2;
            foreach (CheckBox right in new[] { _devicesLinking, _deviceConfiguration, _programConfiguration })
            {
                right.AutoSize = true;
                table.Controls.Add(right, 1, rowIndex++);
            }

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            Text = Properties.Resources._Group;
            ShowIcon = false;
            ClientSize = new Size(400, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(table);
            Controls.Add(buttons);
            FormClosing += EditUserGroup_FormClosing;
        }
    }
}
