/*
 * Loads and saves the whole ThresholdUsers table through TableAdapterBase.
 */
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class ThresholdUsersTableAdapter : TableAdapterBase
    {
        public ThresholdUsersTableAdapter()
            : base(new RDTDataSet.ThresholdUsersDataTable())
        {
        }

        [DataObjectMethod(DataObjectMethodType.Fill, true)]
        public virtual int Fill(RDTDataSet.ThresholdUsersDataTable dataTable)
        {
            // An empty rest gives a plain SELECT of every column with no filter or order, so every
            // row is loaded.
            return this.Fill(dataTable, this.NewCommand(""));
        }

        public virtual int Update(RDTDataSet.ThresholdUsersDataTable dataTable)
        {
            // Sends every pending insert, update and delete of the table and returns the number of
            // rows affected.
            return this.Adapter.Update(dataTable);
        }
    }
}
