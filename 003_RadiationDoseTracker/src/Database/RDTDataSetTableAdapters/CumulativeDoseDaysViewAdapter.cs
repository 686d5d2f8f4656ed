using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
namespace RadiationDoseTracker.Database.RDTDataSetTableAdapters
{
	[DesignerCategory("code"), ToolboxItem(true), System.ComponentModel.DataObject(true), DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner, Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
	public class CumulativeDoseDaysViewAdapter : Component
	{

		// Methods
		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public CumulativeDoseDaysViewAdapter()
		{
			this.ClearBeforeFill = true;
		}

		[DataObjectMethod(DataObjectMethodType.Fill, true), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter"), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
		public virtual int Fill(RDTDataSet.CumulativeDoseDaysViewDataTable dataTable)
		{
			this.Adapter.SelectCommand = this.CommandCollection[0];
			if (this.ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int num = this.Adapter.Fill(dataTable);
			return num;
		}

		[System.ComponentModel.DataObjectMethod(DataObjectMethodType.Fill, false), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public virtual int FillGroupDoseAvg(RDTDataSet.CumulativeDoseDaysViewDataTable dataTable, string GROUP, byte CHANNEL, short START_DAY, short END_DAY, short YEAR)
		{
			this.Adapter.SelectCommand = this.CommandCollection[1];
			if (GROUP == null)
			{
				throw new ArgumentNullException("GROUP");
			}
			this.Adapter.SelectCommand.Parameters[0].Value = RuntimeHelpers.GetObjectValue(GROUP);
			this.Adapter.SelectCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			this.Adapter.SelectCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			this.Adapter.SelectCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			this.Adapter.SelectCommand.Parameters[4].Value = RuntimeHelpers.GetObjectValue(YEAR);
			if (this.ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int num = this.Adapter.Fill(dataTable);
			return num;
		}

		[System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter"), DebuggerNonUserCode, DataObjectMethod(DataObjectMethodType.Fill, false), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public virtual int FillGroupDoseMax(RDTDataSet.CumulativeDoseDaysViewDataTable dataTable, string GROUP, byte CHANNEL, short START_DAY, short END_DAY, short YEAR)
		{
			this.Adapter.SelectCommand = this.CommandCollection[2];
			if (GROUP == null)
			{
				throw new ArgumentNullException("GROUP");
			}
			this.Adapter.SelectCommand.Parameters[0].Value = RuntimeHelpers.GetObjectValue(GROUP);
			this.Adapter.SelectCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			this.Adapter.SelectCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			this.Adapter.SelectCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			this.Adapter.SelectCommand.Parameters[4].Value = RuntimeHelpers.GetObjectValue(YEAR);
			if (this.ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int num = this.Adapter.Fill(dataTable);
			return num;
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode, DataObjectMethod(DataObjectMethodType.Fill, false), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
		public virtual int FillGroupDoseMin(RDTDataSet.CumulativeDoseDaysViewDataTable dataTable, string GROUP, byte CHANNEL, short START_DAY, short END_DAY, short YEAR)
		{
			this.Adapter.SelectCommand = this.CommandCollection[3];
			if (GROUP == null)
			{
				throw new ArgumentNullException("GROUP");
			}
			this.Adapter.SelectCommand.Parameters[0].Value = RuntimeHelpers.GetObjectValue(GROUP);
			this.Adapter.SelectCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			this.Adapter.SelectCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			this.Adapter.SelectCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			this.Adapter.SelectCommand.Parameters[4].Value = RuntimeHelpers.GetObjectValue(YEAR);
			if (this.ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int num = this.Adapter.Fill(dataTable);
			return num;
		}

		[DataObjectMethod(DataObjectMethodType.Fill, false), DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
		public virtual int FillGroupDoseSum(RDTDataSet.CumulativeDoseDaysViewDataTable dataTable, string GROUP, byte CHANNEL, short START_DAY, short END_DAY, short YEAR)
		{
			this.Adapter.SelectCommand = this.CommandCollection[4];
			if (GROUP == null)
			{
				throw new ArgumentNullException("GROUP");
			}
			this.Adapter.SelectCommand.Parameters[0].Value = RuntimeHelpers.GetObjectValue(GROUP);
			this.Adapter.SelectCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			this.Adapter.SelectCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			this.Adapter.SelectCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			this.Adapter.SelectCommand.Parameters[4].Value = RuntimeHelpers.GetObjectValue(YEAR);
			if (this.ClearBeforeFill)
			{
				dataTable.Clear();
			}
			int num = this.Adapter.Fill(dataTable);
			return num;
		}

		[System.ComponentModel.DataObjectMethod(DataObjectMethodType.Select, true), DebuggerNonUserCode, System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter"), GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public virtual RDTDataSet.CumulativeDoseDaysViewDataTable GetData()
		{
			this.Adapter.SelectCommand = this.CommandCollection[0];
			RDTDataSet.CumulativeDoseDaysViewDataTable dataTable = new RDTDataSet.CumulativeDoseDaysViewDataTable();
			this.Adapter.Fill(dataTable);
			return dataTable;
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
		public virtual object GetGroupThresholdValue(string GROUP, byte CHANNEL, short START_DAY, short END_DAY, short YEAR)
		{
			MySqlCommand command = this.CommandCollection[5];
			if (GROUP == null)
			{
				throw new ArgumentNullException("GROUP");
			}
			command.Parameters[0].Value = RuntimeHelpers.GetObjectValue(GROUP);
			command.Parameters[1].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			command.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			command.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			command.Parameters[4].Value = RuntimeHelpers.GetObjectValue(YEAR);
			ConnectionState state = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
			{
				command.Connection.Open();
			}
			object obj2;
			try
			{
				obj2 = command.ExecuteScalar();
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					command.Connection.Close();
				}
			}
			if ((obj2 == null) || (obj2.GetType() == typeof(DBNull)))
			{
				return null;
			}
			return obj2;
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), System.ComponentModel.Design.HelpKeyword("vs.data.TableAdapter")]
		public virtual object GetUserThresholdValue(Guid USER, short YEAR, short START_DAY, short END_DAY, byte CHANNEL)
		{
			MySqlCommand command = this.CommandCollection[6];
			command.Parameters[0].Value = RuntimeHelpers.GetObjectValue(USER);
			command.Parameters[1].Value = RuntimeHelpers.GetObjectValue(YEAR);
			command.Parameters[2].Value = RuntimeHelpers.GetObjectValue(START_DAY);
			command.Parameters[3].Value = RuntimeHelpers.GetObjectValue(END_DAY);
			command.Parameters[4].Value = RuntimeHelpers.GetObjectValue(CHANNEL);
			ConnectionState state = command.Connection.State;
			if ((command.Connection.State & ConnectionState.Open) != ConnectionState.Open)
			{
				command.Connection.Open();
			}
			object obj2;
			try
			{
				obj2 = command.ExecuteScalar();
			}
			finally
			{
				if (state == ConnectionState.Closed)
				{
					command.Connection.Close();
				}
			}
			if ((obj2 == null) || (obj2.GetType() == typeof(DBNull)))
			{
				return null;
			}
			return obj2;
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		private void InitAdapter()
		{
			this._adapter = new MySqlDataAdapter();
			DataTableMapping mapping = new DataTableMapping();
			mapping.SourceTable = "Table";
			mapping.DataSetTable = "CumulativeDoseDaysView";
			mapping.ColumnMappings.Add("dayOfYear", "dayOfYear");
			mapping.ColumnMappings.Add("year", "year");
			mapping.ColumnMappings.Add("value", "value");
			mapping.ColumnMappings.Add("channel", "channel");
			this._adapter.TableMappings.Add(mapping);
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		private void InitConnection()
		{
			this._connection = new MySqlConnection();
			this._connection.ConnectionString = RadiationDoseTracker.Properties.Settings.Default.RDTConnectionString;
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		private void InitCommandCollection()
		{
			this._commandCollection = new MySqlCommand[7];
			this._commandCollection[0] = new MySqlCommand();
			this._commandCollection[0].Connection = this.Connection;
			this._commandCollection[0].CommandText = "SELECT        dayOfYear, year, value, channel\r\nFROM            CumulativeDoseDays";
			this._commandCollection[0].CommandType = System.Data.CommandType.Text;
			this._commandCollection[1] = new MySqlCommand();
			this._commandCollection[1].Connection = this.Connection;
			this._commandCollection[1].CommandText = "SELECT        AVG(CumulativeDoseDays.value) AS value, CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel\r\nFROM            CumulativeDoseDays INNER JOIN\r\n                         Users2Groups ON CumulativeDoseDays.`user` = Users2Groups.user_id\r\nWHERE        (Users2Groups.group_id = @GROUP) AND (CumulativeDoseDays.channel = @CHANNEL) AND (CumulativeDoseDays.dayOfYear BETWEEN \r\n                         @START_DAY AND @END_DAY) AND (CumulativeDoseDays.year = @YEAR)\r\nGROUP BY CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel";
			this._commandCollection[1].CommandType = System.Data.CommandType.Text;
			MySqlParameter item = new MySqlParameter("@GROUP", MySqlDbType.VarChar, 100, ParameterDirection.Input, true, 0, 0, "group_id", DataRowVersion.Current, null);
			this._commandCollection[1].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[1].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[1].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[1].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[1].Parameters.Add(item);
			this._commandCollection[2] = new MySqlCommand();
			this._commandCollection[2].Connection = this.Connection;
			this._commandCollection[2].CommandText = "SELECT        MAX(CumulativeDoseDays.value) AS value, CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel\r\nFROM            CumulativeDoseDays INNER JOIN\r\n                         Users2Groups ON CumulativeDoseDays.`user` = Users2Groups.user_id\r\nWHERE        (Users2Groups.group_id = @GROUP) AND (CumulativeDoseDays.channel = @CHANNEL) AND (CumulativeDoseDays.dayOfYear BETWEEN \r\n                         @START_DAY AND @END_DAY) AND (CumulativeDoseDays.year = @YEAR)\r\nGROUP BY CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel";
			this._commandCollection[2].CommandType = System.Data.CommandType.Text;
			item = new MySqlParameter("@GROUP", MySqlDbType.VarChar, 100, ParameterDirection.Input, true, 0, 0, "group_id", DataRowVersion.Current, null);
			this._commandCollection[2].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[2].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[2].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[2].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[2].Parameters.Add(item);
			this._commandCollection[3] = new MySqlCommand();
			this._commandCollection[3].Connection = this.Connection;
			this._commandCollection[3].CommandText = "SELECT        MIN(CumulativeDoseDays.value) AS value, CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel\r\nFROM            CumulativeDoseDays INNER JOIN\r\n                         Users2Groups ON CumulativeDoseDays.`user` = Users2Groups.user_id\r\nWHERE        (Users2Groups.group_id = @GROUP) AND (CumulativeDoseDays.channel = @CHANNEL) AND (CumulativeDoseDays.dayOfYear BETWEEN \r\n                         @START_DAY AND @END_DAY) AND (CumulativeDoseDays.year = @YEAR)\r\nGROUP BY CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel";
			this._commandCollection[3].CommandType = System.Data.CommandType.Text;
			item = new MySqlParameter("@GROUP", MySqlDbType.VarChar, 100, ParameterDirection.Input, true, 0, 0, "group_id", DataRowVersion.Current, null);
			this._commandCollection[3].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[3].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[3].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[3].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[3].Parameters.Add(item);
			this._commandCollection[4] = new MySqlCommand();
			this._commandCollection[4].Connection = this.Connection;
			this._commandCollection[4].CommandText = "SELECT        SUM(CumulativeDoseDays.value) AS value, CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel\r\nFROM            CumulativeDoseDays INNER JOIN\r\n                         Users2Groups ON CumulativeDoseDays.`user` = Users2Groups.user_id\r\nWHERE        (Users2Groups.group_id = @GROUP) AND (CumulativeDoseDays.channel = @CHANNEL) AND (CumulativeDoseDays.dayOfYear BETWEEN \r\n                         @START_DAY AND @END_DAY) AND (CumulativeDoseDays.year = @YEAR)\r\nGROUP BY CumulativeDoseDays.dayOfYear, CumulativeDoseDays.year, CumulativeDoseDays.channel";
			this._commandCollection[4].CommandType = System.Data.CommandType.Text;
			item = new MySqlParameter("@GROUP", MySqlDbType.VarChar, 100, ParameterDirection.Input, true, 0, 0, "group_id", DataRowVersion.Current, null);
			this._commandCollection[4].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[4].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[4].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[4].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[4].Parameters.Add(item);
			this._commandCollection[5] = new MySqlCommand();
			this._commandCollection[5].Connection = this.Connection;
			this._commandCollection[5].CommandText = "SELECT        SUM(CumulativeDoseDays.value) AS value\r\nFROM            CumulativeDoseDays INNER JOIN\r\n                         Users2Groups ON CumulativeDoseDays.`user` = Users2Groups.user_id\r\nWHERE        (Users2Groups.group_id = @GROUP) AND (CumulativeDoseDays.channel = @CHANNEL) AND (CumulativeDoseDays.dayOfYear BETWEEN \r\n                         @START_DAY AND @END_DAY) AND (CumulativeDoseDays.year = @YEAR)";
			this._commandCollection[5].CommandType = System.Data.CommandType.Text;
			item = new MySqlParameter("@GROUP", MySqlDbType.VarChar, 100, ParameterDirection.Input, true, 0, 0, "group_id", DataRowVersion.Current, null);
			this._commandCollection[5].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[5].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[5].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[5].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[5].Parameters.Add(item);
			this._commandCollection[6] = new MySqlCommand();
			this._commandCollection[6].Connection = this.Connection;
			this._commandCollection[6].CommandText = "SELECT        SUM(value) AS value\r\nFROM            CumulativeDoseDays\r\nWHERE        (`user` = @USER) AND (year = @YEAR) AND (dayOfYear BETWEEN @START_DAY AND @END_DAY) AND (channel = @CHANNEL)";
			this._commandCollection[6].CommandType = System.Data.CommandType.Text;
			item = new MySqlParameter("@USER", MySqlDbType.Guid, 0x10, ParameterDirection.Input, true, 0, 0, "user", DataRowVersion.Current, null);
			this._commandCollection[6].Parameters.Add(item);
			item = new MySqlParameter("@YEAR", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "year", DataRowVersion.Current, null);
			this._commandCollection[6].Parameters.Add(item);
			item = new MySqlParameter("@START_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[6].Parameters.Add(item);
			item = new MySqlParameter("@END_DAY", MySqlDbType.Int16, 2, ParameterDirection.Input, true, 0, 0, "dayOfYear", DataRowVersion.Current, null);
			this._commandCollection[6].Parameters.Add(item);
			item = new MySqlParameter("@CHANNEL", MySqlDbType.UByte, 1, ParameterDirection.Input, true, 0, 0, "channel", DataRowVersion.Current, null);
			this._commandCollection[6].Parameters.Add(item);
		}

		// Properties
		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		public bool ClearBeforeFill
		{
			get
			{
				return this._clearBeforeFill;
			}
			set
			{
				this._clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		protected internal MySqlDataAdapter Adapter
		{
			get
			{
				if (this._adapter == null)
				{
					this.InitAdapter();
				}
				return this._adapter;
			}
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
		internal MySqlConnection Connection
		{
			get
			{
				if (this._connection == null)
				{
					this.InitConnection();
				}
				return this._connection;
			}
			set
			{
				this._connection = value;
				if (this.Adapter.InsertCommand != null)
				{
					this.Adapter.InsertCommand.Connection = value;
				}
				if (this.Adapter.DeleteCommand != null)
				{
					this.Adapter.DeleteCommand.Connection = value;
				}
				if (this.Adapter.UpdateCommand != null)
				{
					this.Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; i < this.CommandCollection.Length; i++)
				{
					if (this.CommandCollection[i] != null)
					{
						this.CommandCollection[i].Connection = value;
					}
				}
			}
		}

		[DebuggerNonUserCode, GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
		protected MySqlCommand[] CommandCollection
		{
			get
			{
				if (this._commandCollection == null)
				{
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}

		[GeneratedCode("System.Data.Design.TypedDataSetGenerator", "4.0.0.0"), DebuggerNonUserCode]
		internal MySqlTransaction Transaction
		{
			get
			{
				return this._transaction;
			}
			set
			{
				this._transaction = value;
				for (int i = 0; i < this.CommandCollection.Length; i++)
				{
					this.CommandCollection[i].Transaction = this._transaction;
				}
				if ((this.Adapter != null) && (this.Adapter.DeleteCommand != null))
				{
					this.Adapter.DeleteCommand.Transaction = this._transaction;
				}
				if ((this.Adapter != null) && (this.Adapter.InsertCommand != null))
				{
					this.Adapter.InsertCommand.Transaction = this._transaction;
				}
				if ((this.Adapter != null) && (this.Adapter.UpdateCommand != null))
				{
					this.Adapter.UpdateCommand.Transaction = this._transaction;
				}
			}
		}

		// Fields
		private bool _clearBeforeFill;
		private MySqlDataAdapter _adapter;
		private MySqlConnection _connection;
		private MySqlCommand[] _commandCollection;
		private MySqlTransaction _transaction;
	}
}
