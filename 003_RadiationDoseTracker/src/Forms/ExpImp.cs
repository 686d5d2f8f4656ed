using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Tools > Export/import database. Export writes every table of the program's database into
	/// a folder, one XML file a table (schema and rows); import replaces the rows of each table
	/// that has a file in the chosen folder. After an import the program must restart, so the
	/// dialog then closes with OK; otherwise it closes with Cancel.
	/// </summary>
	public class ExpImp : Form
	{
		public const String FILE_EXTENSION = ".xml";

		private Label description;
		private Button export;
		private Button import;
		private Button close;

		public ExpImp()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The connection the program's data source uses.
		/// </summary>
		private static String _CONNECTION_STRING
		{
			get { return Program.DATA_SOURCE.usersTableAdapter.Connection.ConnectionString; }
		}

		/// <summary>
		/// Names of the base tables (no views) of the connection's database.
		/// </summary>
		private static List<String> _TABLES( MySqlConnection conn )
		{
			List<String> tables = new List<String>();
			using( MySqlCommand cmd = new MySqlCommand( "SHOW FULL TABLES WHERE Table_type = 'BASE TABLE'", conn ) )
			using( MySqlDataReader reader = cmd.ExecuteReader() )
			{
				while( reader.Read() )
					tables.Add( reader.GetString( 0 ) );
			}
			return tables;
		}

		/// <summary>
		/// Writes every table into folder as &lt;table&gt;.xml; returns the number of tables.
		/// </summary>
		public static int EXPORT( String connectionString, String folder )
		{
			using( MySqlConnection conn = new MySqlConnection( connectionString ) )
			{
				conn.Open();
				List<String> tables = _TABLES( conn );
				foreach( String name in tables )
				{
					DataTable table = new DataTable( name );
					using( MySqlDataAdapter adapter = new MySqlDataAdapter( "SELECT * FROM `" + name + "`", conn ) )
					{
						adapter.Fill( table );
					}
					// The server keeps times without a zone, so they are written without one.
					foreach( DataColumn column in table.Columns )
						if( column.DataType == typeof( DateTime ) )
							column.DateTimeMode = DataSetDateTime.Unspecified;
					table.WriteXml( Path.Combine( folder, name + FILE_EXTENSION ), XmlWriteMode.WriteSchema );
				}
				return tables.Count;
			}
		}

		/// <summary>
		/// Replaces the rows of every table that has a file in folder by the file's rows, in one
		/// transaction; returns the number of tables imported (0: no file found, nothing changed).
		/// </summary>
		public static int IMPORT( String connectionString, String folder )
		{
			using( MySqlConnection conn = new MySqlConnection( connectionString ) )
			{
				conn.Open();
				List<String> tables = _TABLES( conn ).FindAll( name => File.Exists( Path.Combine( folder, name + FILE_EXTENSION ) ) );
				if( tables.Count == 0 )
					return 0;

				using( MySqlTransaction transaction = conn.BeginTransaction() )
				{
					// Rows referring to each other are loaded table by table.
					new MySqlCommand( "SET FOREIGN_KEY_CHECKS = 0", conn, transaction ).ExecuteNonQuery();
					foreach( String name in tables )
					{
						DataTable table = new DataTable();
						table.ReadXml( Path.Combine( folder, name + FILE_EXTENSION ) );

						new MySqlCommand( "DELETE FROM `" + name + "`", conn, transaction ).ExecuteNonQuery();

						List<String> columns = new List<String>();
						List<String> values = new List<String>();
						MySqlCommand insert = new MySqlCommand { Connection = conn, Transaction = transaction };
						for( int i = 0; i < table.Columns.Count; i++ )
						{
							columns.Add( "`" + table.Columns[i].ColumnName + "`" );
							values.Add( "@p" + i );
							insert.Parameters.Add( new MySqlParameter( "@p" + i, null ) );
						}
						insert.CommandText = "INSERT INTO `" + name + "` (" + String.Join( ", ", columns ) + ") VALUES (" + String.Join( ", ", values ) + ")";

						foreach( DataRow row in table.Rows )
						{
							for( int i = 0; i < table.Columns.Count; i++ )
								insert.Parameters[i].Value = row[i];
							insert.ExecuteNonQuery();
						}
					}
					new MySqlCommand( "SET FOREIGN_KEY_CHECKS = 1", conn, transaction ).ExecuteNonQuery();
					transaction.Commit();
				}
				return tables.Count;
			}
		}

		private String _SelectFolder( String text )
		{
			using( FolderBrowserDialog dialog = new FolderBrowserDialog { Description = text, SelectedPath = Settings.Default.DefaultFolder } )
			{
				if( dialog.ShowDialog( this ) != DialogResult.OK )
					return null;
				Settings.Default.DefaultFolder = dialog.SelectedPath;
				return dialog.SelectedPath;
			}
		}

		private void export_Click( object sender, EventArgs e )
		{
			String folder = _SelectFolder( Resources.Export_DB );
			if( folder == null )
				return;

			if( Directory.GetFileSystemEntries( folder ).Length > 0 &&
				MessageBox.Show( Resources.Directory_is_not_empty + Environment.NewLine + Resources.Do_you_want_replace, Resources.Export_DB,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question ) != DialogResult.Yes )
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				EXPORT( _CONNECTION_STRING, folder );
				Cursor = Cursors.Default;
				MessageBox.Show( Resources.ExportSuccess, Resources.Export_DB, MessageBoxButtons.OK, MessageBoxIcon.Information );
			}
			catch( Exception ex )
			{
				Cursor = Cursors.Default;
				MessageBox.Show( ex.Message, Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void import_Click( object sender, EventArgs e )
		{
			String folder = _SelectFolder( Resources.Select_folder_to_import );
			if( folder == null )
				return;

			if( MessageBox.Show( Resources.Do_you_want_import_the_database, Resources.import_the_database,
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning ) != DialogResult.Yes )
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				int imported = IMPORT( _CONNECTION_STRING, folder );
				Cursor = Cursors.Default;
				if( imported == 0 )
				{
					MessageBox.Show( Resources.Files_not_found + Environment.NewLine + Resources.Check_directory, Resources.import_the_database,
						MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}
			}
			catch( Exception ex )
			{
				Cursor = Cursors.Default;
				MessageBox.Show( ex.Message, Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}

			// The program's data still hold the old rows: it goes on only after a restart.
			DialogResult = DialogResult.OK;
			if( MessageBox.Show( Resources.Import_was_successful + Environment.NewLine + Resources.Do_you_want_restart_program, Resources.import_the_database,
					MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
				Application.Restart();
		}

		private void InitializeComponent()
		{
			description = new Label();
			export = new Button();
			import = new Button();
			close = new Button();
			SuspendLayout();

			description.Location = new Point( 12, 12 );
			description.Size = new Size( 356, 40 );
			description.Text = "Export writes every table of the database into a folder; import replaces the data by the files of such a folder.";

			export.Image = Resources.Export;
			export.ImageAlign = ContentAlignment.MiddleLeft;
			export.Text = Resources.Exportstr;
			export.Location = new Point( 12, 60 );
			export.Size = new Size( 170, 30 );
			export.Click += export_Click;

			import.Text = Resources.Import;
			import.Location = new Point( 198, 60 );
			import.Size = new Size( 170, 30 );
			import.Click += import_Click;

			close.Text = Resources.Cancel;
			close.DialogResult = DialogResult.Cancel;
			close.Location = new Point( 293, 104 );
			close.Size = new Size( 75, 25 );

			CancelButton = close;
			ClientSize = new Size( 380, 141 );
			Controls.AddRange( new Control[] { description, export, import, close } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.Export_DB;
			ResumeLayout( false );
		}
	}
}
