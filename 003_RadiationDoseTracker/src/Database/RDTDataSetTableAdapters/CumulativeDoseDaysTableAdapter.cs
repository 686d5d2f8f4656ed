/*
 * Reads and saves per-day dose sums in the CumulativeDoseDays table through TableAdapterBase. Each
 * query is the base's SELECT of every column followed by a WHERE on user, year, channel and day,
 * with each value passed as a MySQL parameter.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class CumulativeDoseDaysTableAdapter : TableAdapterBase
    {
        public CumulativeDoseDaysTableAdapter()
            : base(new RDTDataSet.CumulativeDoseDaysDataTable())
        {
        }

        /// <summary>
        /// The user's day sums of one channel from day START to day END of YEAR, by day.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByPK(RDTDataSet.CumulativeDoseDaysDataTable dataTable, short START, short END, short YEAR, Guid USER, byte CHANNEL)
        {
            // BETWEEN includes both ends, so START 1 and END 31 return days 1 through 31, ordered
            // by day. While ClearBeforeFill is true, Fill empties dataTable first, and it returns
            // the number of rows loaded.
            MySqlCommand command = this.NewCommand("WHERE (`user` = @USER) AND (`year` = @YEAR) AND (`dayOfYear` BETWEEN @START AND @END) AND (`channel` = @CHANNEL) ORDER BY `dayOfYear`");
            command.Parameters.AddWithValue("@USER", USER);
            command.Parameters.AddWithValue("@YEAR", YEAR);
            command.Parameters.AddWithValue("@START", START);
            command.Parameters.AddWithValue("@END", END);
            command.Parameters.AddWithValue("@CHANNEL", CHANNEL);
            return this.Fill(dataTable, command);
        }

        /// <summary>
        /// The one row (or none) of the user's sum for a day and channel.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public virtual RDTDataSet.CumulativeDoseDaysDataTable GetDataDay(short DAY, short YEAR, Guid USER, byte CHANNEL)
        {
            // The filter matches the whole key, so the new table holds one row or none; an empty
            // table means no sum is stored for that day.
            MySqlCommand command = this.NewCommand("WHERE (`dayOfYear` = @DAY) AND (`year` = @YEAR) AND (`user` = @USER) AND (`channel` = @CHANNEL)");
            command.Parameters.AddWithValue("@DAY", DAY);
            command.Parameters.AddWithValue("@YEAR", YEAR);
            command.Parameters.AddWithValue("@USER", USER);
            command.Parameters.AddWithValue("@CHANNEL", CHANNEL);
            RDTDataSet.CumulativeDoseDaysDataTable dataTable = new RDTDataSet.CumulativeDoseDaysDataTable();
            this.Fill(dataTable, command);
            return dataTable;
        }

        public virtual int Update(DataRow dataRow)
        {
            // Sends only this row's pending change, an insert, update or delete chosen by its
            // RowState, through the adapter built from the schema; an unchanged row sends nothing.
            return this.Adapter.Update(new DataRow[] { dataRow });
        }
    }
}
