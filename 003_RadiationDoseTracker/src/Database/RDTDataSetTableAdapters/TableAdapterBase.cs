/*
 * Builds the MySQL commands for a typed table from a blank instance of its DataTable. NewCommand
 * puts a SELECT of the schema's columns in front of each query. The Adapter property builds a
 * MySqlDataAdapter on first use, with its table mapping and its INSERT, UPDATE and DELETE commands
 * taken from the columns and key. Fill puts each query in as the adapter's SelectCommand before
 * loading, so one adapter instance serves every query of a subclass. All commands of an instance
 * share one connection, also created on first use.
 */
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;

namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
    /// <summary>
    /// What the hand-written table adapters of RDTDataSet share, in the shape of the generated one
    /// (CumulativeDoseDaysViewAdapter): an own connection, ClearBeforeFill, and an adapter whose
    /// INSERT, UPDATE and DELETE commands are built from the typed table's columns and key.
    /// The database table has the typed table's name and columns. Values always go in as
    /// parameters: @column, and @Original_column for the key in WHERE. An auto-increment column
    /// is left to the server on INSERT.
    /// </summary>
    [DesignerCategory("code"), ToolboxItem(true)]
    public abstract class TableAdapterBase : Component
    {
        /// <summary>
        /// A blank typed table used only for its name, columns and keys; no rows are ever put in
        /// it.
        /// </summary>
        private readonly DataTable _schema;
        private MySqlDataAdapter _adapter;
        private MySqlConnection _connection;

        protected TableAdapterBase(DataTable schema)
        {
            this._schema = schema;
            this.ClearBeforeFill = true;
        }

        public bool ClearBeforeFill { get; set; }

        internal MySqlConnection Connection
        {
            get
            {
                // Created on first use from the application settings and not opened here; the data
                // adapter's Fill and Update open a closed connection and close it again
                // themselves.
                if (this._connection == null)
                {
                    this._connection = new MySqlConnection();
                    this._connection.ConnectionString = RadiationDoseTracker.Properties.Settings.Default.RDTConnectionString;
                }
                return this._connection;
            }
        }

        protected MySqlDataAdapter Adapter
        {
            get
            {
                // Built once, on first use, and reused after that.
                if (this._adapter == null)
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        /// <summary>
        /// A command on this adapter's connection: "SELECT &lt;every column&gt; FROM &lt;table&gt; "
        /// followed by <paramref name="rest"/> (WHERE, ORDER BY), or <paramref name="rest"/> alone
        /// when <paramref name="selectColumns"/> is false.
        /// </summary>
        protected MySqlCommand NewCommand(string rest, bool selectColumns = true)
        {
            string text = rest;
            if (selectColumns)
            {
                StringBuilder columns = new StringBuilder();
                foreach (DataColumn column in this._schema.Columns)
                {
                    // Builds a backquoted, comma-separated list: columns user and dateTime give
                    // `user`, `dateTime`.
                    columns.Append(columns.Length == 0 ? "" : ", ").Append('`').Append(column.ColumnName).Append('`');
                }
                // With rest "WHERE (`user` = @USER)" and table History, this gives "SELECT `user`,
                // `dateTime` FROM `History` WHERE (`user` = @USER)".
                text = "SELECT " + columns + " FROM `" + this._schema.TableName + "` " + rest;
            }
            return new MySqlCommand(text, this.Connection);
        }

        protected int Fill(DataTable dataTable, MySqlCommand command)
        {
            // The select command is replaced on each call, so the adapter always runs the query
            // just built.
            this.Adapter.SelectCommand = command;
            if (this.ClearBeforeFill)
            {
                dataTable.Clear();
            }
            return this.Adapter.Fill(dataTable);
        }

        protected object ExecuteScalar(MySqlCommand command)
        {
            // The state is remembered so a connection the caller opened is left open, while one
            // opened here is closed again even if the query throws.
            ConnectionState state = command.Connection.State;
            if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
            {
                command.Connection.Open();
            }
            object value;
            try
            {
                value = command.ExecuteScalar();
            }
            finally
            {
                if (state == ConnectionState.Closed)
                {
                    command.Connection.Close();
                }
            }
            // Both SQL NULL (DBNull) and no result come back as null.
            if ((value == null) || (value.GetType() == typeof(DBNull)))
            {
                return null;
            }
            return value;
        }

        private void InitAdapter()
        {
            this._adapter = new MySqlDataAdapter();
            // DataAdapter.Fill names its result table "Table"; mapping it, and each column, onto
            // the typed table's names makes the rows land in dataTable's columns.
            DataTableMapping mapping = new DataTableMapping("Table", this._schema.TableName);
            StringBuilder insertColumns = new StringBuilder();
            StringBuilder insertValues = new StringBuilder();
            StringBuilder set = new StringBuilder();
            StringBuilder where = new StringBuilder();
            MySqlCommand insert = new MySqlCommand();
            MySqlCommand update = new MySqlCommand();
            MySqlCommand delete = new MySqlCommand();
            foreach (DataColumn column in this._schema.Columns)
            {
                string name = column.ColumnName;
                mapping.ColumnMappings.Add(name, name);
                // An auto-increment column is left out of INSERT and SET and gets no parameter, so
                // the server assigns it; it still keeps its column mapping.
                if (column.AutoIncrement)
                {
                    continue;
                }
                // Each non-auto column adds to the INSERT list, the VALUES list and the SET list,
                // and gets a parameter on insert and update that reads the current row version.
                insertColumns.Append(insertColumns.Length == 0 ? "" : ", ").Append('`').Append(name).Append('`');
                insertValues.Append(insertValues.Length == 0 ? "" : ", ").Append('@').Append(name);
                set.Append(set.Length == 0 ? "" : ", ").Append('`').Append(name).Append("` = @").Append(name);
                insert.Parameters.Add(NewParameter("@" + name, name, DataRowVersion.Current));
                update.Parameters.Add(NewParameter("@" + name, name, DataRowVersion.Current));
            }
            // Key columns in WHERE use the Original row version, so an update or delete finds the
            // row by its key as it was loaded, even if the key was edited.
            foreach (DataColumn column in KeyColumns(this._schema))
            {
                string name = column.ColumnName;
                where.Append(where.Length == 0 ? "" : " AND ").Append('`').Append(name).Append("` = @Original_").Append(name);
                update.Parameters.Add(NewParameter("@Original_" + name, name, DataRowVersion.Original));
                delete.Parameters.Add(NewParameter("@Original_" + name, name, DataRowVersion.Original));
            }
            string table = "`" + this._schema.TableName + "`";
            // For a table T with key a and columns a and b: INSERT INTO `T` (`a`, `b`) VALUES (@a,
            // @b); UPDATE `T` SET `a` = @a, `b` = @b WHERE `a` = @Original_a; DELETE FROM `T`
            // WHERE `a` = @Original_a.
            insert.CommandText = "INSERT INTO " + table + " (" + insertColumns + ") VALUES (" + insertValues + ")";
            update.CommandText = "UPDATE " + table + " SET " + set + " WHERE " + where;
            delete.CommandText = "DELETE FROM " + table + " WHERE " + where;
            // All three commands use this instance's single connection, the same one the SELECT
            // commands use.
            insert.Connection = update.Connection = delete.Connection = this.Connection;
            this._adapter.TableMappings.Add(mapping);
            this._adapter.InsertCommand = insert;
            this._adapter.UpdateCommand = update;
            this._adapter.DeleteCommand = delete;
        }

        /// <summary>
        /// The primary key, or else the first unique constraint (UserGroups is keyed by its
        /// unique name).
        /// </summary>
        private static DataColumn[] KeyColumns(DataTable table)
        {
            // A primary key takes precedence over any unique constraint.
            if (table.PrimaryKey.Length > 0)
            {
                return table.PrimaryKey;
            }
            foreach (Constraint constraint in table.Constraints)
            {
                // ForeignKeyConstraint entries are skipped, and the first UniqueConstraint in the
                // collection is used.
                if (constraint is UniqueConstraint)
                {
                    return ((UniqueConstraint)constraint).Columns;
                }
            }
            // With neither a primary key nor a unique constraint, no key columns are returned.
            return new DataColumn[0];
        }

        private static MySqlParameter NewParameter(string parameterName, string sourceColumn, DataRowVersion version)
        {
            MySqlParameter parameter = new MySqlParameter();
            parameter.ParameterName = parameterName;
            // During Update each parameter takes its value from the row's SourceColumn in the
            // given version.
            parameter.SourceColumn = sourceColumn;
            parameter.SourceVersion = version;
            return parameter;
        }
    }
}
