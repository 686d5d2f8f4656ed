/*
 * Adapter for the Users table: a new Users table goes to the base class, Fill loads through the
 * base Fill with a new command, and Update hands the table to the base Adapter.
 */
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class UsersTableAdapter : TableAdapterBase
    {
        public UsersTableAdapter()
            : base(new RDTDataSet.UsersDataTable())
        {
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDTDataSet.UsersDataTable dataTable)
        {
            return this.Fill(dataTable, this.NewCommand(""));
        }

        public virtual int Update(RDTDataSet.UsersDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }
    }
}
