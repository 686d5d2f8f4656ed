/*
 * Typed adapter for the Thresholds2Groups table: it gives the base class a new table of that type,
 * loads rows into a caller's table through the base Fill, and writes that table back through the
 * base Adapter's Update.
 */
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class Thresholds2GroupsTableAdapter : TableAdapterBase
    {
        public Thresholds2GroupsTableAdapter()
            : base(new RDTDataSet.Thresholds2GroupsDataTable())
        {
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDTDataSet.Thresholds2GroupsDataTable dataTable)
        {
            return this.Fill(dataTable, this.NewCommand(""));
        }

        public virtual int Update(RDTDataSet.Thresholds2GroupsDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }
    }
}
