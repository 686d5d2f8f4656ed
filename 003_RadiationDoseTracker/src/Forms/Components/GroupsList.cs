/*
 * Shows the user groups of the shared data set in a read-only grid that is bound to the groups
 * table's default view. OnLoad builds the columns: five are bound to table columns by name, and
 * the users column has no binding. GridCellFormatting fills the users column from each row's link
 * rows every time a cell of it is formatted. A double click on a data row passes that row's typed
 * group row to the GroupInfoRequested handlers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RadiationDoseTracker.Database;

namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// All user groups with their description, number of members and rights; a double click opens
    /// the group.
    /// </summary>
    public class GroupsList : UserControl
    {
        /// <summary>
        /// Raised only for data rows and only when a handler is attached; the argument is the group
        /// row behind the clicked grid row.
        /// </summary>
        public event GroupInfoRequested GroupInfoRequested;

        private readonly DataGridView _grid = new DataGridView();
        /// <summary>
        /// Kept as a field because it has no DataPropertyName; GridCellFormatting recognizes its
        /// cells by this column's Index.
        /// </summary>
        private readonly DataGridViewTextBoxColumn _usersColumn = new DataGridViewTextBoxColumn();

        public GroupsList()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            // Without this, binding the DataView would add a column for every table column next to
            // the ones OnLoad adds.
            _grid.AutoGenerateColumns = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.BackgroundColor = System.Drawing.SystemColors.Window;
            _grid.CellFormatting += GridCellFormatting;
            _grid.CellDoubleClick += GridCellDoubleClick;
            Controls.Add(_grid);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer, or before the data source exists, the grid stays without columns or
            // data.
            if (DesignMode || Program.DATA_SOURCE == null) return;

            RDTDataSet.UserGroupsDataTable groups = Program.DATA_SOURCE.rDTDataSet.UserGroups;
            // Columns are bound through the table's own column names, so they follow the data
            // set's schema.
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = groups.nameColumn.ColumnName, HeaderText = Properties.Resources._Group });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = groups.descriptionColumn.ColumnName, HeaderText = "Description" });
            _usersColumn.HeaderText = "Users";
            _grid.Columns.Add(_usersColumn);
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = groups.allowDevicesLinkingColumn.ColumnName, HeaderText = "Devices linking" });
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = groups.allowDeviceConfigurationColumn.ColumnName, HeaderText = "Device configuration" });
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = groups.allowProgramConfigurationColumn.ColumnName, HeaderText = "Program configuration" });
            // The data set keeps the groups sorted by name (SharedDataSource).
            _grid.DataSource = groups.DefaultView;
        }

        /// <summary>
        /// Depends on the grid being bound to a DataView of UserGroups, as OnLoad sets it; any
        /// other bound item makes the casts throw.
        /// </summary>
        private static RDTDataSet.UserGroupsRow _ROW(DataGridViewRow row)
        {
            return (RDTDataSet.UserGroupsRow) ((DataRowView) row.DataBoundItem).Row;
        }

        /// <summary>
        /// The member count is taken when the row is painted, so it follows the links as they change.
        /// </summary>
        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // RowIndex is -1 for the header cell, which has no bound row.
            if (e.ColumnIndex != _usersColumn.Index || e.RowIndex < 0) return;
            // A group with three Users2Groups rows shows 3; setting FormattingApplied below keeps
            // the grid from formatting the integer any further.
            e.Value = _ROW(_grid.Rows[e.RowIndex]).GetUsers2GroupsRows().Length;
            e.FormattingApplied = true;
        }

        private void GridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double click on the column header gives RowIndex -1 and is ignored.
            if (e.RowIndex < 0 || GroupInfoRequested == null) return;
            GroupInfoRequested(this, _ROW(_grid.Rows[e.RowIndex]));
        }
    }
}
