/*
 * Adapter for the Users2Groups link table: the constructor hands the base class a new table of
 * that type, Fill loads the caller's table through the base Fill, and Update passes it to the base
 * Adapter.
 */
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class Users2GroupsTableAdapter : TableAdapterBase
    {
        public Users2GroupsTableAdapter()
            : base(new RDTDataSet.Users2GroupsDataTable())
        {
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDTDataSet.Users2GroupsDataTable dataTable)
        {
            return this.Fill(dataTable, this.NewCommand(""));
        }

        public virtual int Update(RDTDataSet.Users2GroupsDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }
    }
}
