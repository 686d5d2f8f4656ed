/*
 * Card showing one user group: setting Row checks that the row is live and calls Init, which
 * copies name, description and rights, rebuilds the threshold indicators, lists the sorted members
 * into _records bound through _members, and starts ReadDoses. ReadDoses copies the member ids and
 * hands the chosen month to a BackgroundWorker that computes each dose with
 * DevicesList.MONTH_DOSE; completion writes the doses into the records by index and reads again if
 * a request came in meanwhile. Row events subscribed in OnLoad and threshold-group changes from
 * Program.THRESHOLDS_VIEW keep the card current; the menu and the Add user button hand the row to
 * Program.DATA_SOURCE.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using RadiationDoseTracker.Forms.Thresholds;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// Card of a user group: its name, description and rights, its thresholds, and its members with
    /// their devices and their dose of the chosen month (read in the background). A double click on
    /// a member opens the member.
    /// </summary>
    public class GroupCard : UserControl
    {
        public event UserInfoRequested UserInfoRequested;
        public event StartReadingData StartReadingData;
        public event EndReadingData EndReadingData;

        /// <summary>
        /// The group shown; the Row setter only ever stores a row that is neither deleted nor
        /// detached.
        /// </summary>
        private RDTDataSet.UserGroupsRow _row;

        private readonly Label _name = new Label();
        private readonly Label _description = new Label();
        private readonly CheckBox _devicesLinking = new CheckBox();
        private readonly CheckBox _deviceConfiguration = new CheckBox();
        private readonly CheckBox _programConfiguration = new CheckBox();
        /// <summary>
        /// The three menu items are told apart by reference in GroupButtonDropDownItemClicked.
        /// </summary>
        private readonly ToolStripMenuItem _editItem = new ToolStripMenuItem("Edit", Resources.group_edit);
        private readonly ToolStripMenuItem _deleteItem = new ToolStripMenuItem(Resources.Delete, Resources.group_delete);
        private readonly ToolStripMenuItem _devicesUsingItem = new ToolStripMenuItem("Devices using", Resources.device);
        private readonly ToolStripButton _addUserButton = new ToolStripButton("Add user", Resources.user_add);
        /// <summary>
        /// Rebuilt by FillThresholds with one indicator per threshold group of this row.
        /// </summary>
        private readonly TableLayoutPanel _thresholds = new TableLayoutPanel();
        private readonly DateTimePicker _month = new DateTimePicker();
        private readonly DataGridView _grid = new DataGridView();
        /// <summary>
        /// Binding source over _records; a plain List raises no change notifications, so every
        /// change to the records is followed by ResetBindings.
        /// </summary>
        private readonly BindingSource _members = new BindingSource();

        private readonly BackgroundWorker _doseReader = new BackgroundWorker();
        // Own adapter, so its connection is never shared with the readers of the other views.
        private readonly CumulativeDoseMonthsTableAdapter _monthsAdapter = new CumulativeDoseMonthsTableAdapter();
        /// <summary>
        /// One record per member, in the same order as _users, so a grid row index, a _users index
        /// and a _doses index all name the same member.
        /// </summary>
        private readonly List<GroupHistoryRec> _records = new List<GroupHistoryRec>();
        private readonly List<RDTDataSet.UsersRow> _users = new List<RDTDataSet.UsersRow>();
        /// <summary>
        /// Snapshot of member ids taken on the UI thread before each read, so the worker never
        /// touches _users, which Init may clear meanwhile.
        /// </summary>
        private readonly List<Guid> _userIds = new List<Guid>();
        /// <summary>
        /// Written only by the worker, one dose per entry of _userIds and in its order.
        /// </summary>
        private readonly List<string> _doses = new List<string>();
        /// <summary>
        /// Set when ReadDoses is called during a read; the completion then drops that read's doses
        /// and starts another.
        /// </summary>
        private bool _readAgain;

        public GroupCard()
        {
            _name.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
            _name.Image = Resources.group;
            _name.ImageAlign = ContentAlignment.MiddleLeft;
            _name.TextAlign = ContentAlignment.MiddleLeft;
            _name.Padding = new Padding(20, 0, 0, 0);
            _name.Dock = DockStyle.Top;
            _name.Height = 32;
            _description.Dock = DockStyle.Top;
            _description.AutoSize = false;
            _description.Height = 36;
            _description.UseMnemonic = false;

            var toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
            var groupButton = new ToolStripDropDownButton(Resources._Group, Resources.group);
            groupButton.DropDownItems.AddRange(new ToolStripItem[] { _editItem, _deleteItem, _devicesUsingItem });
            groupButton.DropDownItemClicked += GroupButtonDropDownItemClicked;
            // Adds a user to the group currently shown, through the data source.
            _addUserButton.Click += (sender, e) => Program.DATA_SOURCE.AddUser(_row);
            toolStrip.Items.AddRange(new ToolStripItem[] { groupButton, new ToolStripSeparator(), _addUserButton });

            // The rights are shown, not edited here: they change through the group's edit dialog.
            var rights = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 28 };
            _devicesLinking.Text = "Devices linking";
            _deviceConfiguration.Text = "Device configuration";
            _programConfiguration.Text = "Program configuration";
            foreach (CheckBox right in new[] { _devicesLinking, _deviceConfiguration, _programConfiguration })
            {
                // AutoCheck off keeps clicks from toggling the boxes; only Init sets Checked from
                // the row.
                right.AutoCheck = false;
                right.AutoSize = true;
                rights.Controls.Add(right);
            }

            _thresholds.Dock = DockStyle.Top;
            _thresholds.AutoSize = true;
            // A single full-width column, so each indicator takes its own row.
            _thresholds.ColumnCount = 1;
            _thresholds.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            var monthPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
            monthPanel.Controls.Add(new Label { Text = Resources.LC_MonthDose + ":", AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 7, 3, 0) });
            _month.Format = DateTimePickerFormat.Custom;
            _month.CustomFormat = "MMMM yyyy";
            // Only month and year show, and the spinner steps them; the day part of Value does not
            // matter, as MONTH_DOSE uses only year and month.
            _month.ShowUpDown = true;
            _month.Value = DateTime.Today;
            // Every month change starts a new read, or marks one to follow if a read is running.
            _month.ValueChanged += (sender, e) => ReadDoses();
            monthPanel.Controls.Add(_month);

            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            // Only the seven columns below are shown, each bound by DataPropertyName to a
            // GroupHistoryRec property.
            _grid.AutoGenerateColumns = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.BackgroundColor = SystemColors.Window;
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Number", HeaderText = "No.", FillWeight = 30 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "UserName", HeaderText = Resources.LC_User });
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "IsOperator", HeaderText = "Operator", FillWeight = 50 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "InstrumentName", HeaderText = Resources.LC_Device });
            // Members without a device carry DateTime.MinValue here, which GridCellFormatting
            // blanks.
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Date", HeaderText = "Assigned" });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "MonthDose", HeaderText = Resources.LC_MonthDose });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Note", HeaderText = "Note" });
            _grid.CellFormatting += GridCellFormatting;
            _grid.CellDoubleClick += GridCellDoubleClick;
            _members.DataSource = _records;
            _grid.DataSource = _members;

            // Docked controls are laid out from the last added, so the fill comes first.
            Controls.Add(_grid);
            Controls.Add(monthPanel);
            Controls.Add(_thresholds);
            Controls.Add(rights);
            Controls.Add(_description);
            Controls.Add(_name);
            Controls.Add(toolStrip);

            _doseReader.DoWork += DoseReaderDoWork;
            _doseReader.RunWorkerCompleted += DoseReaderRunWorkerCompleted;
        }

        public RDTDataSet.UserGroupsRow Row
        {
            get { return _row; }
            set
            {
                // Like the user card: null, deleted or detached rows leave the card as it is.
                if (value == null) return;
                if (value.RowState == DataRowState.Deleted) return;
                if (value.RowState == DataRowState.Detached) return;
                _row = value;
                Init();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer or before a data source exists nothing is subscribed.
            if (DesignMode || Program.DATA_SOURCE == null) return;
            RDTDataSet dataSet = Program.DATA_SOURCE.rDTDataSet;
            // A change to any row of these tables, not only this group's, reaches DataChanged; row
            // deletions are watched only on Users2Groups.
            dataSet.UserGroups.UserGroupsRowChanged += (sender, args) => DataChanged();
            dataSet.Users.UsersRowChanged += (sender, args) => DataChanged();
            dataSet.Users2Groups.Users2GroupsRowChanged += (sender, args) => DataChanged();
            dataSet.Users2Groups.Users2GroupsRowDeleted += (sender, args) => DataChanged();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Subscribed with the handle and removed in OnHandleDestroyed, so a recreated handle
            // subscribes again and a destroyed one stops receiving.
            if (DesignMode || Program.THRESHOLDS_VIEW == null) return;
            Program.THRESHOLDS_VIEW.ThresholdGroupsChanged += ThresholdGroupsChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (Program.THRESHOLDS_VIEW != null)
                Program.THRESHOLDS_VIEW.ThresholdGroupsChanged -= ThresholdGroupsChanged;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Changes to groups, users and their links refresh the card while it is shown.
        /// </summary>
        private void DataChanged()
        {
            if (Visible) Init();
        }

        /// <summary>
        /// Group thresholds are recalculated on the thread that stored new history.
        /// </summary>
        private void ThresholdGroupsChanged(object sender, EventArgs e)
        {
            // BeginInvoke moves the rebuild onto the UI thread; it needs a window handle, hence
            // the check, and without one the change is dropped.
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(FillThresholds));
        }

        private bool RowIsLive()
        {
            // Reading columns of a deleted row throws, and a detached row no longer belongs to the
            // data set, so both count as not live.
            return _row != null && _row.RowState != DataRowState.Deleted && _row.RowState != DataRowState.Detached;
        }

        private void Init()
        {
            // If the group was deleted after being shown, the card keeps its last content.
            if (!RowIsLive()) return;

            _name.Text = _row.name;
            _description.Text = _row.IsdescriptionNull() ? string.Empty : _row.description;
            _devicesLinking.Checked = _row.allowDevicesLinking;
            _deviceConfiguration.Checked = _row.allowDeviceConfiguration;
            _programConfiguration.Checked = _row.allowProgramConfiguration;
            FillThresholds();

            _records.Clear();
            _users.Clear();
            var members = new List<RDTDataSet.UsersRow>();
            // Members come through the group's Users2Groups child rows, each giving its parent
            // user row.
            foreach (RDTDataSet.Users2GroupsRow link in _row.GetUsers2GroupsRows())
                members.Add(link.UsersRow);
            // Sorted before numbering, so numbers follow name order: members B and A become A as
            // No. 1 and B as No. 2.
            members.Sort(SharedDataSource.COMPARE_USER_ROWS_BY_NAME_SURNAME);

            foreach (RDTDataSet.UsersRow user in members)
            {
                _users.Add(user);
                // Number is taken before the add, so the first record gets 1 and the next 2.
                _records.Add(new GroupHistoryRec
                                 {
                                     Number = _records.Count + 1,
                                     UserName = SharedDataSource.GET_FULL_USER_STRING(user),
                                     IsOperator = user.isOperator,
                                     InstrumentName = SharedDataSource.GET_FULL_DEVICE_STRING(user),
                                     // No date is shown for a member without a device.
                                     Date = user.IslinkedDeviceSNNull() || user.IsLinkedDeviceDTNull() ? DateTime.MinValue : user.LinkedDeviceDT,
                                     MonthDose = string.Empty,
                                     Note = user.IsnoteNull() ? string.Empty : user.note
                                 });
            }
            // Shows the new records at once with empty doses; only property values changed, not
            // the schema, hence false.
            _members.ResetBindings(false);
            ReadDoses();
        }

        private void FillThresholds()
        {
            // Disposing a control removes it from its parent's Controls, so the loop ends once
            // every old indicator is gone.
            _thresholds.SuspendLayout();
            while (_thresholds.Controls.Count > 0)
                _thresholds.Controls[0].Dispose();
            // Views are matched to this group by row reference, not by id.
            if (RowIsLive() && Program.THRESHOLDS_VIEW != null)
                foreach (ThresholdGroupView view in Program.THRESHOLDS_VIEW.ThresholdGroupList)
                    if (view.Group == _row)
                        _thresholds.Controls.Add(new ThresholdIndicator(view) { Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top });
            _thresholds.ResumeLayout();
        }

        private void ReadDoses()
        {
            if (Program.DATA_SOURCE == null) return;
            // A read in progress finishes first; its completion reads again for the new members or month.
            if (_doseReader.IsBusy)
            {
                _readAgain = true;
                return;
            }

            _userIds.Clear();
            foreach (RDTDataSet.UsersRow user in _users)
                _userIds.Add(user.id);
            // The connection string is copied from the shared adapter at each read, so this
            // private adapter follows the current data source.
            _monthsAdapter.Connection.ConnectionString = Program.DATA_SOURCE.cumulativeDoseMonthsTableAdapter.Connection.ConnectionString;
            // The month is passed as the worker's argument, so a later change of the picker does
            // not alter a running read.
            _doseReader.RunWorkerAsync(_month.Value);
        }

        private void DoseReaderDoWork(object sender, DoWorkEventArgs e)
        {
            // Raised from DoWork, which runs on a worker thread, so its handlers run off the UI
            // thread.
            if (StartReadingData != null)
                StartReadingData.Invoke();
            // Cleared each run, so after completion _doses holds exactly one entry per id in
            // _userIds.
            _doses.Clear();
            foreach (Guid user in _userIds)
                _doses.Add(DevicesList.MONTH_DOSE(_monthsAdapter, user, (DateTime) e.Argument));
        }

        private void DoseReaderRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On error the records keep their earlier dose text, which is empty after Init.
            if (e.Error != null)
                MessageBox.Show(Resources.UnableToRetriveDataFromDataSource, Resources._Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            else if (!_readAgain)
            {
                // Reached only without a pending re-read, when _records still lines up with
                // _userIds: three ids give three doses for records 0 to 2. With a re-read pending,
                // Init may have rebuilt _records, say to two rows while three doses were read, so
                // the doses are dropped.
                for (int i = 0; i < _doses.Count; i++)
                    _records[i].MonthDose = _doses[i];
                _members.ResetBindings(false);
            }

            // Completion runs on the thread that started the worker, the UI thread here, so
            // EndReadingData handlers run there.
            if (EndReadingData != null)
                EndReadingData.Invoke();

            if (_readAgain)
            {
                // The flag is cleared first and IsBusy is already false here, so ReadDoses starts
                // the new read instead of deferring it again.
                _readAgain = false;
                ReadDoses();
            }
        }

        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Blanks the MinValue placeholder of members without a device; FormattingApplied stops
            // further formatting of that cell.
            if (e.Value is DateTime && (DateTime) e.Value == DateTime.MinValue)
            {
                e.Value = string.Empty;
                e.FormattingApplied = true;
            }
        }

        private void GridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || UserInfoRequested == null) return;
            // The bound grid shows _records in list order, which is _users order, so the row index
            // picks the member.
            UserInfoRequested(this, _users[e.RowIndex]);
        }

        private void GroupButtonDropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Each item hands this group's row to the matching data source action; the items are
            // distinct objects, so one click runs one action.
            if (e.ClickedItem == _editItem) Program.DATA_SOURCE.EditUserGroup(_row);
            if (e.ClickedItem == _deleteItem) Program.DATA_SOURCE.DeleteUserGroup(_row);
            if (e.ClickedItem == _devicesUsingItem) Program.DATA_SOURCE.SetDeviceUsing(_row);
        }
    }
}
