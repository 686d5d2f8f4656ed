using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    /// <summary>
    /// Counterpart of CumulativeDoseDaysViewAdapter for month sums. SharedDataSource only creates
    /// it and sets its connection; no query of it is called.
    /// </summary>
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class CumulativeDoseMonthsViewAdapter : TableAdapterBase
    {
        public CumulativeDoseMonthsViewAdapter()
            : base(new RDTDataSet.CumulativeDoseMonthsViewDataTable())
        {
        }
    }
}
