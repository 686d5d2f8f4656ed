using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;
using RDTShared.Utils;
using RDTShared;


namespace RadiationDoseTracker.Forms
{
	public class Loader : Form
	{
		private readonly CultureInfo _culture;
		private static String _LOADING_TEXT;

		private IContainer components;
		private BackgroundWorker mainLoader;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private Label status;
		private TableLayoutPanel tableLayoutPanel2;
		private Label copyright;
		private Label version;

		public Loader( CultureInfo culture )
		{
			_culture = culture;
			InitializeComponent();
			// This must follow InitializeComponent, which creates status. The designer text
			// becomes the fixed prefix of every progress message.
			_LOADING_TEXT = status.Text;
		}

		internal delegate void Loaded();
		internal event Loaded IsLoaded;


		private void Loader_Load( object sender, EventArgs e )
		{
			Text            = AssemblyInfo.ASSEMBLY_TITLE;
			copyright.Text  = AssemblyInfo.ASSEMBLY_COPYRIGHT;
			version.Text    = AssemblyInfo.ASSEMBLY_VERSION.ToString();
			mainLoader.RunWorkerAsync();
		}


		private void mainLoader_DoWork( object sender, System.ComponentModel.DoWorkEventArgs e )
		{
				// A pool thread does not pick up the culture Main set on its own thread, so it is
				// set again here.
				Thread.CurrentThread.CurrentCulture = _culture;
				Thread.Sleep( 500 );
				SetLoadingText( Properties.Resources.InitialDataLoading );
				Program.DATA_SOURCE = new SharedDataSource();

				ModuleLoader.moduleLoaded += SetLoadingText;
				ModuleLoader.LOAD( Program.MODULES_DIRECTORY, typeof( IDeviceClass ).ToString() );
				
				foreach( IDeviceClass devClass in ModuleLoader.MODULES )
				{
					foreach( KeyValuePair<Byte, String> type in devClass.HistoryRecordTypes )
					{
						// Keys already present are kept, so when two modules declare the same
						// byte, the first one loaded supplies its name.
						if( !Program.DATA_SOURCE.HistoryRecordTypes.ContainsKey( type.Key ) )
						{
							Program.DATA_SOURCE.HistoryRecordTypes.Add( type.Key, type.Value );
						}
					}
				}

				SetLoadingText( Properties.Resources.InitialDataLoaded );
		}


		private void SetLoadingText( String text )
		{
			if( status.InvokeRequired )
			{
				SetLoadingCallback d = SetLoadingText;
				// Invoke blocks the worker until the UI thread has re-entered this method and set
				// the label.
				Invoke( d, new object[] { text } );
			}
			else
			{
				status.Text = _LOADING_TEXT + text;
			}
		}

		private class ConnectioinFailed : Exception
		{
			public ConnectioinFailed( String message ) : base( message ) { }
		}
		private delegate void SetLoadingCallback( String text );

		private void mainLoader_RunWorkerCompleted( object sender, System.ComponentModel.RunWorkerCompletedEventArgs e )
		{
			if( e.Error == null )
			{
				if( IsLoaded != null )
				{
					IsLoaded();
				}
			}
			else
			{
				// Only this exact type, not a subclass, opens the database settings dialog. On OK
				// a restart is requested, and EXIT(false) follows either way without saving
				// settings.
				if( e.Error.GetType() == typeof( ConnectioinFailed ) )
				{
					MessageBox.Show( e.Error.Message, Properties.Resources._Error );

					DataBaseSettings s = new DataBaseSettings();
					DialogResult r = s.ShowDialog();
					if( r == DialogResult.OK )
					{
						Application.Restart();
					}
					Program.EXIT( false );
				}
				else
				{
					(new SysErrorMessage( e.Error )).ShowDialog();
					Program.EXIT( false );
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( Loader ) );
			mainLoader = new BackgroundWorker();
			tableLayoutPanel1 = new TableLayoutPanel();
			panel1 = new Panel();
			status = new Label();
			tableLayoutPanel2 = new TableLayoutPanel();
			version = new Label();
			copyright = new Label();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// mainLoader
			// 
			mainLoader.DoWork += mainLoader_DoWork;
			mainLoader.RunWorkerCompleted += mainLoader_RunWorkerCompleted;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.AccessibleDescription = null;
			tableLayoutPanel1.AccessibleName = null;
			resources.ApplyResources( tableLayoutPanel1, "tableLayoutPanel1" );
			tableLayoutPanel1.BackColor = Color.White;
			tableLayoutPanel1.BackgroundImage = null;
			tableLayoutPanel1.Controls.Add( panel1, 0, 1 );
			tableLayoutPanel1.Controls.Add( tableLayoutPanel2, 0, 0 );
			tableLayoutPanel1.Cursor = Cursors.AppStarting;
			tableLayoutPanel1.Font = null;
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// panel1
			// 
			panel1.AccessibleDescription = null;
			panel1.AccessibleName = null;
			resources.ApplyResources( panel1, "panel1" );
			panel1.BackColor = Color.White;
			panel1.BackgroundImage = null;
			panel1.Controls.Add( status );
			panel1.Font = null;
			panel1.Name = "panel1";
			// 
			// status
			// 
			status.AccessibleDescription = null;
			status.AccessibleName = null;
			resources.ApplyResources( status, "status" );
			status.Font = null;
			status.Name = "status";
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.AccessibleDescription = null;
			tableLayoutPanel2.AccessibleName = null;
			resources.ApplyResources( tableLayoutPanel2, "tableLayoutPanel2" );
			tableLayoutPanel2.BackColor = Color.Transparent;
			tableLayoutPanel2.BackgroundImage = Properties.Resources.Logo;
			tableLayoutPanel2.Controls.Add( version, 1, 1 );
			tableLayoutPanel2.Controls.Add( copyright, 0, 0 );
			tableLayoutPanel2.Font = null;
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// version
			// 
			version.AccessibleDescription = null;
			version.AccessibleName = null;
			resources.ApplyResources( version, "version" );
			version.Font = null;
			version.ForeColor = Color.White;
			version.Name = "version";
			// 
			// copyright
			// 
			copyright.AccessibleDescription = null;
			copyright.AccessibleName = null;
			resources.ApplyResources( copyright, "copyright" );
			copyright.Font = null;
			copyright.ForeColor = Color.White;
			copyright.Name = "copyright";
			// 
			// Loader
			// 
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Black;
			BackgroundImage = null;
			Controls.Add( tableLayoutPanel1 );
			Font = null;
			FormBorderStyle = FormBorderStyle.None;
			Name = "Loader";
			Load += Loader_Load;
			tableLayoutPanel1.ResumeLayout( false );
			panel1.ResumeLayout( false );
			panel1.PerformLayout();
			tableLayoutPanel2.ResumeLayout( false );
			tableLayoutPanel2.PerformLayout();
			ResumeLayout( false );
		}
	}
}
