using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;
using Converter = Galraro.DimUnits.Converter;

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    /// Lists the user thresholds and the group thresholds and adds, edits and deletes them through
    /// ThresholdUser and ThresholdGroup. Nothing is saved before OK, which commits both lists
    /// through the data source; Cancel drops every change made here.
    /// </summary>
    public class ThresholdsList : Form
    {
        private readonly RDTDataSet _dataSet;
        // Deleted rows no longer carry their id, so the ids are kept for ThresholdUsersCommit.
        private readonly List<Guid> _deletedUserThresholds = new List<Guid>();

        private readonly DataGridView _usersGrid = new DataGridView();
        private readonly DataGridView _groupsGrid = new DataGridView();

        public ThresholdsList()
        {
            _dataSet = Program.DATA_SOURCE.rDTDataSet;
            InitializeComponent();
            FillUsers();
            FillGroups();
        }

        /// <summary>
        /// Label of a channel code; a code without a label shows as its number.
        /// </summary>
        internal static string CHANNEL_LABEL(byte channel)
        {
            var code = (ChannelCode) channel;
            return Channels.DICTIONARY.ContainsKey(code) ? Channels.DICTIONARY[code] : channel.ToString();
        }

        /// <summary>
        /// A dose stored in the given units, shown in the units chosen in the options.
        /// </summary>
        internal static string DOSE_TEXT(double value, UnitCode storedIn)
        {
            return Converter.CONVERT(new UnitValue(value, storedIn), (UnitCode) Properties.Settings.Default.DimensionUnits).ToString();
        }

        private void FillUsers()
        {
            _usersGrid.Rows.Clear();
            foreach (RDTDataSet.ThresholdUsersRow row in _dataSet.ThresholdUsers)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                // ThresholdUser keeps user thresholds in RAD.
                int index = _usersGrid.Rows.Add(row.name, CHANNEL_LABEL(row.channel), DOSE_TEXT(row.threshold, UnitCode.RAD), row.period);
                _usersGrid.Rows[index].Tag = row;
            }
        }

        private void FillGroups()
        {
            _groupsGrid.Rows.Clear();
            foreach (RDTDataSet.ThresholdGroupsRow row in _dataSet.ThresholdGroups)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                var groups = new StringBuilder();
                foreach (RDTDataSet.Thresholds2GroupsRow link in row.GetThresholds2GroupsRows())
                    groups.Append(groups.Length == 0 ? string.Empty : ", ").Append(link.UserGroupsRow.name);
                // ThresholdGroup keeps group thresholds in Sv.
                int index = _groupsGrid.Rows.Add(row.name, CHANNEL_LABEL(row.channel), DOSE_TEXT(row.threshold, UnitCode.Sv), row.period,
                                                 groups.ToString());
                _groupsGrid.Rows[index].Tag = row;
            }
        }

        private static DataRow _SELECTED(DataGridView grid)
        {
            return grid.CurrentRow == null ? null : (DataRow) grid.CurrentRow.Tag;
        }

        private void UserToolItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var selected = (RDTDataSet.ThresholdUsersRow) _SELECTED(_usersGrid);
            switch ((string) e.ClickedItem.Tag)
            {
                case "add":
                    new ThresholdUser(_dataSet.ThresholdUsers.NewThresholdUsersRow()).ShowDialog(this);
                    break;
                case "edit":
                    if (selected != null) new ThresholdUser(selected).ShowDialog(this);
                    break;
                case "delete":
                    if (selected == null || STDMessages.DELETE_SELECTED_ITEM(selected.name) != DialogResult.Yes) return;
                    // A row added in this dialog was never saved, so there is nothing to tell.
                    if (selected.RowState != DataRowState.Added) _deletedUserThresholds.Add(selected.id);
                    selected.Delete();
                    break;
            }
            FillUsers();
        }

        private void GroupToolItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var selected = (RDTDataSet.ThresholdGroupsRow) _SELECTED(_groupsGrid);
            switch ((string) e.ClickedItem.Tag)
            {
                case "add":
                    new ThresholdGroup(_dataSet.ThresholdGroups.NewThresholdGroupsRow()).ShowDialog(this);
                    break;
                case "edit":
                    if (selected != null) new ThresholdGroup(selected).ShowDialog(this);
                    break;
                case "delete":
                    if (selected == null || STDMessages.DELETE_SELECTED_ITEM(selected.name) != DialogResult.Yes) return;
                    // The links to the groups go with the threshold.
                    foreach (RDTDataSet.Thresholds2GroupsRow link in selected.GetThresholds2GroupsRows())
                        link.Delete();
                    selected.Delete();
                    break;
            }
            FillGroups();
        }

        private void ThresholdsList_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                try
                {
                    Program.DATA_SOURCE.ThresholdUsersCommit(_deletedUserThresholds);
                    Program.DATA_SOURCE.ThresholdGroupsCommit();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
            else
            {
                _dataSet.Thresholds2Groups.RejectChanges();
                _dataSet.ThresholdGroups.RejectChanges();
                _dataSet.ThresholdUsers.RejectChanges();
            }
        }

        /// <summary>
        /// A tab with an add/edit/delete tool bar over a read-only grid; a double click edits.
        /// </summary>
        private static TabPage _PAGE(string text, DataGridView grid, ToolStripItemClickedEventHandler clicked, params string[] columns)
        {
            var tools = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            tools.Items.Add(new ToolStripButton("Add", Properties.Resources.shield__plus) { Tag = "add" });
            tools.Items.Add(new ToolStripButton("Edit", Properties.Resources.shield__pencil) { Tag = "edit" });
            tools.Items.Add(new ToolStripButton(Properties.Resources.Delete, Properties.Resources.shield__minus) { Tag = "delete" });
            tools.ItemClicked += clicked;

            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersVisible = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = SystemColors.Window;
            foreach (string column in columns)
                grid.Columns.Add(column, column);
            grid.CellDoubleClick += (sender, e) =>
                                        {
                                            if (e.RowIndex >= 0) clicked(tools, new ToolStripItemClickedEventArgs(tools.Items[1]));
                                        };

            var page = new TabPage(text);
            page.Controls.Add(grid);
            page.Controls.Add(tools);
            return page;
        }

        private void InitializeComponent()
        {
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add(_PAGE("User thresholds", _usersGrid, UserToolItemClicked, "Name", "Channel", "Threshold", "Period, days"));
            tabs.TabPages.Add(_PAGE("Group thresholds", _groupsGrid, GroupToolItemClicked, "Name", "Channel", "Threshold", "Period, days",
                                    "Groups"));

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = Properties.Resources.Cancel, DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            Text = "Thresholds";
            ClientSize = new Size(620, 400);
            MinimumSize = new Size(400, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            CancelButton = cancel;
            Controls.Add(tabs);
            Controls.Add(buttons);
            FormClosing += ThresholdsList_FormClosing;
        }
    }
}
