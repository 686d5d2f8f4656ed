/*
 * Reads a user's history records by time range, counts them, and saves changes to the History
 * table through TableAdapterBase.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    [DesignerCategory("code"), ToolboxItem(true), DataObject(true)]
    public class HistoryTableAdapter : TableAdapterBase
    {
        public HistoryTableAdapter()
            : base(new RDTDataSet.HistoryDataTable())
        {
        }

        /// <summary>
        /// The user's records from FROM to TO, both included, in time order.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Fill, false)]
        public virtual int FillByUser(RDTDataSet.HistoryDataTable dataTable, Guid USER, DateTime FROM, DateTime TO)
        {
            // BETWEEN includes both FROM and TO; rows come in dateTime order.
            MySqlCommand command = this.NewCommand("WHERE (`user` = @USER) AND (`dateTime` BETWEEN @FROM AND @TO) ORDER BY `dateTime`");
            command.Parameters.AddWithValue("@USER", USER);
            command.Parameters.AddWithValue("@FROM", FROM);
            command.Parameters.AddWithValue("@TO", TO);
            return this.Fill(dataTable, command);
        }

        /// <summary>
        /// The number of history records of the user (a long).
        /// </summary>
        public virtual object UserHasHistory(Guid USER)
        {
            // With selectColumns false the text is used as given; ExecuteScalar opens the
            // connection only if needed, and a count greater than 0 means the user has records.
            MySqlCommand command = this.NewCommand("SELECT COUNT(*) FROM `History` WHERE (`user` = @USER)", false);
            command.Parameters.AddWithValue("@USER", USER);
            return this.ExecuteScalar(command);
        }

        public virtual int Update(RDTDataSet.HistoryDataTable dataTable)
        {
            // Sends every pending insert, update and delete of the table and returns the number of
            // rows affected.
            return this.Adapter.Update(dataTable);
        }
    }
}
