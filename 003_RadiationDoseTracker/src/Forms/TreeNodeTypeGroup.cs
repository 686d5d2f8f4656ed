using System.Data;
using System.Windows.Forms;
using RadiationDoseTracker.Database;

namespace RadiationDoseTracker.Forms {
    public class TreeNodeTypeGroup : TreeNode {
        private readonly RDTDataSet.UserGroupsRow _row;

        public readonly TreeNodeType NodeType = TreeNodeType.GROUP;

        public TreeNodeTypeGroup(RDTDataSet.UserGroupsRow row, ContextMenuStrip contextMenuUserGroup) {
            //assign the row
            //by assigning the database row we have access to all of their fields.
            this._row = row;

            //assign the event handler
            Program.DATA_SOURCE.rDTDataSet.UserGroups.UserGroupsRowChanged += UserGroups_RowChanged;

            //assign the text and toolTip
            var name = row.IsnameNull() ? "" : row.name;
            // A null name or description shows as empty text and an empty tooltip.
            var description = row.IsdescriptionNull() ? "" : row.description;
            Text = name;

            ContextMenuStrip = contextMenuUserGroup;

            //set the images
            ImageKey = @"group";
            SelectedImageKey = @"group";

            //set the tool tips
            ToolTipText = description;

            //assign the node to the row so we can easily match
            this.Tag = row;
        }

        private void UserGroups_RowChanged(object sender, RDTDataSet.UserGroupsRowChangeEvent e) {
            // Every group node listens to the whole UserGroups table, so changes to other groups'
            // rows must be ignored here.
            if(e.Row != this._row) return;
            switch(e.Row.RowState) {
                //refresh the text and tool tip from the changed row
                case DataRowState.Modified:
                    var name = this._row.IsnameNull() ? "" : this._row.name;
                    var description = this._row.IsdescriptionNull() ? "" : this._row.description;
                    Text = name;

                    ToolTipText = description;

                    break;
                // A detached row is no longer in the table, so the node is taken out of the tree
                // just as for a deleted row.
                case DataRowState.Detached:
                    Parent.Nodes.Remove(this);
                    break;
                //delete the node if the row has been removed
                case DataRowState.Deleted:
                    Parent.Nodes.Remove(this);
                    break;
            }
        }
    }
}
