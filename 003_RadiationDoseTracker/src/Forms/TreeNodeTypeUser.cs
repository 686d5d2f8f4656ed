/*
 * Shows one Users row as a tree node and refreshes the node when that row is edited. The
 * constructor reads name, surname and note, using empty strings for null columns, then sets the
 * text, tooltip, icon and font, and subscribes to the shared data set's UsersRowChanged event. The
 * handler repeats the same display logic for its own modified row and also sets whether a context
 * menu item is enabled.
 */
using RadiationDoseTracker.Database;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RadiationDoseTracker.Forms
{
    public class TreeNodeTypeUser : TreeNode
    {
        public readonly TreeNodeType NodeType = TreeNodeType.USER;
        private readonly RDTDataSet.UsersRow _row;
        /// <summary>
        /// One regular font shared by all nodes; struck-out versions are created from it as new
        /// Font objects.
        /// </summary>
        private static readonly Font _BASIC_FONT = new Font(FontFamily.GenericSansSerif, 8F);

        public TreeNodeTypeUser(RDTDataSet.UsersRow row, ContextMenuStrip contextMenuUser)
        {
            _row = row;
            // The event fires for changes to any row in the table, so the handler compares each
            // changed row with _row.
            Program.DATA_SOURCE.rDTDataSet.Users.UsersRowChanged += Users_UsersRowChanged;
            string name = row.IsNull(((RDTDataSet.UsersDataTable)row.Table).nameColumn) ? string.Empty : row.name;
            string surname = row.IsNull(((RDTDataSet.UsersDataTable)row.Table).surnameColumn) ? string.Empty : row.surname;
            string note = row.IsNull(((RDTDataSet.UsersDataTable)row.Table).noteColumn) ? string.Empty : row.note;
            // Example: surname Doe with a null name gives "Doe " with a trailing space.
            Text = surname + " " + name;
            this.ContextMenuStrip = contextMenuUser;
            if (row.id.ToString().Equals("22366efb-bd66-93f9-9a14-f5a90848dfe8"))
            {
                this.ImageKey = "user_admin";
                this.SelectedImageKey = "user_admin";
            }
            else
            {
                this.ImageKey = "user";
                this.SelectedImageKey = "user";
            }
            this.ToolTipText = note;
            this.Tag = row;
            this.NodeFont = (row.allowDeviceUsing) ? _BASIC_FONT : new Font(_BASIC_FONT, FontStyle.Strikeout);
        }

        private void Users_UsersRowChanged(object sender, RDTDataSet.UsersRowChangeEvent e)
        {
            if (e.Row == _row && e.Row.RowState == System.Data.DataRowState.Modified)
            {
                string name = _row.IsNull(((RDTDataSet.UsersDataTable)_row.Table).nameColumn) ? string.Empty : _row.name;
                string surname = _row.IsNull(((RDTDataSet.UsersDataTable)_row.Table).surnameColumn) ? string.Empty : _row.surname;
                string note = _row.IsNull(((RDTDataSet.UsersDataTable)_row.Table).noteColumn) ? string.Empty : _row.note;
                Text = surname + " " + name;
                this.ToolTipText = note;
                NodeFont = (e.Row.allowDeviceUsing) ? _BASIC_FONT : new Font(_BASIC_FONT, FontStyle.Strikeout);
                // The second menu item is enabled only while linkedDeviceSN is null; this is set
                // only on edits, not in the constructor.
                ContextMenuStrip.Items[1].Enabled = _row.IslinkedDeviceSNNull();
            }
        }
    }
}
