/*
 * Adapter for the UserGroups table built on TableAdapterBase: Fill reads into the given table
 * through the base Fill with a fresh command, and Update returns what the base Adapter's Update
 * reports.
 */
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class UserGroupsTableAdapter : TableAdapterBase
    {
        public UserGroupsTableAdapter()
            : base(new RDTDataSet.UserGroupsDataTable())
        {
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDTDataSet.UserGroupsDataTable dataTable)
        {
            return this.Fill(dataTable, this.NewCommand(""));
        }

        public virtual int Update(RDTDataSet.UserGroupsDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }
    }
}
