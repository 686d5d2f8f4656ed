/*
 * Reads and saves per-month dose sums in the CumulativeDoseMonths table through TableAdapterBase,
 * filtering on user, year, channel and, for a single row, month.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class CumulativeDoseMonthsTableAdapter : TableAdapterBase
    {
        public CumulativeDoseMonthsTableAdapter()
            : base(new RDTDataSet.CumulativeDoseMonthsDataTable())
        {
        }

        /// <summary>
        /// The user's month sums of one channel in YEAR, by month.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByPK(RDTDataSet.CumulativeDoseMonthsDataTable dataTable, Guid USER, short YEAR, byte CHANNEL)
        {
            // Returns every month row of the year for this user and channel in month order.
            // dataTable is emptied first while ClearBeforeFill is true.
            MySqlCommand command = this.NewCommand("WHERE (`user` = @USER) AND (`year` = @YEAR) AND (`channel` = @CHANNEL) ORDER BY `month`");
            command.Parameters.AddWithValue("@USER", USER);
            command.Parameters.AddWithValue("@YEAR", YEAR);
            command.Parameters.AddWithValue("@CHANNEL", CHANNEL);
            return this.Fill(dataTable, command);
        }

        /// <summary>
        /// The one row (or none) of the user's sum for a month and channel.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual RDTDataSet.CumulativeDoseMonthsDataTable GetDataMonth(Guid USER, short YEAR, byte MONTH, byte CHANNEL)
        {
            // The filter matches the whole key, so the new table holds one row or none; an empty
            // table means no sum is stored for that month.
            MySqlCommand command = this.NewCommand("WHERE (`user` = @USER) AND (`year` = @YEAR) AND (`month` = @MONTH) AND (`channel` = @CHANNEL)");
            command.Parameters.AddWithValue("@USER", USER);
            command.Parameters.AddWithValue("@YEAR", YEAR);
            command.Parameters.AddWithValue("@MONTH", MONTH);
            command.Parameters.AddWithValue("@CHANNEL", CHANNEL);
            RDTDataSet.CumulativeDoseMonthsDataTable dataTable = new RDTDataSet.CumulativeDoseMonthsDataTable();
            this.Fill(dataTable, command);
            return dataTable;
        }

        public virtual int Update(DataRow dataRow)
        {
            // Sends only this row's pending change, chosen by its RowState; an unchanged row sends
            // nothing and the call returns 0.
            return this.Adapter.Update(new DataRow[] { dataRow });
        }
    }
}
