/*
 * Entry point and program-wide state. Main applies the configured culture, allows one running
 * instance through a named mutex, and turns on DEBUG_MODE when any argument is exactly "debug". It
 * then runs Loader as the message-loop form. Once loading succeeds, Login is shown, and on OK the
 * tray icon, ThresholdsView and MainForm are created. The threshold handlers show tray balloons
 * tagged with the exceeded user or group view, and a balloon click raises UserInfoRequested or
 * GroupInfoRequested with that entity.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.IO;
using RadiationDoseTracker.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Thresholds;




namespace RadiationDoseTracker
{
	public static class Program
	{
		private const int _TRAY_TOOL_TIP_TIMEOUT = 10000;
		/// <summary>
		/// The mutex is not owned at creation and is named by the product name, so every instance
		/// of the program contends for it.
		/// </summary>
		private static readonly Mutex _MUTEX     = new Mutex( false, Application.ProductName );

		public static readonly String APPLICATION_STARTUP_PATH = Application.StartupPath + Path.DirectorySeparatorChar;
		public static readonly String MODULES_DIRECTORY = APPLICATION_STARTUP_PATH;
		public static readonly string USER_PHOTOS_PATH =
			Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) +
			Path.DirectorySeparatorChar + "Galraro" + Path.DirectorySeparatorChar +
			"Personal Dose Tracker (MySQL)" + Path.DirectorySeparatorChar +
			"UserPhotos" + Path.DirectorySeparatorChar;
		/// <summary>
		/// The folder that the installer fills from the program's Database folder; no separator at
		/// the end, callers add it.
		/// </summary>
		public static readonly string DATABASE_PATH =
			Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) +
			Path.DirectorySeparatorChar + "Galraro" + Path.DirectorySeparatorChar +
			"Personal Dose Tracker (MySQL)" + Path.DirectorySeparatorChar + "Database";

		public static SharedDataSource DATA_SOURCE { get; set; }

		/// <summary>
		/// The value is computed once at type initialisation, so a settings change only takes
		/// effect after a restart. With setting 3 it gives 3 when DimensionUnits is 2 and 5
		/// otherwise; the byte cast wraps, so 254 plus 2 gives 0.
		/// </summary>
		public static readonly byte STD_DOSE_ACCURACY = Properties.Settings.Default.DimensionUnits == 2 ? Properties.Settings.Default.STDDoseAccuracy : (byte)( Properties.Settings.Default.STDDoseAccuracy + 2 );


		public static ThresholdsView THRESHOLDS_VIEW;
		public static Database.RDTDataSet.UsersRow USER;

		private static MainForm _MF;
		internal static NotifyIcon TRAY_ICON;
		public static bool DEBUG_MODE;


		[STAThread]
		private static void Main( String[] args )
		{
			CultureInfo culture = CultureInfo.CreateSpecificCulture( Properties.Settings.Default.Language.Name );			
			Thread.CurrentThread.CurrentUICulture = culture;
			Thread.CurrentThread.CurrentCulture = culture;
			Properties.Resources.Culture = culture;


			// The program waits up to 10 seconds for another instance to release the mutex. Giving
			// up returns before the try block, so the finally that releases a mutex this process
			// never owned is not reached.
			if( !_MUTEX.WaitOne( TimeSpan.FromSeconds( 10 ), false ) )
			{
				MessageBox.Show( Properties.Resources.Alert_AnotherInstanceOfProgramIsWorking, Utils.AssemblyInfo.ASSEMBLY_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Hand );
				return;
			}

			try
			{
				if( args.Length > 0 )
					for (Int32 i = 0; i < args.Length; i++)
					{
						if( args[i] == "debug" )
						{
							DEBUG_MODE = true;
						}
					}
				

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault( false );
				Loader loader = new Loader( culture );
				// This runs on the UI thread from Loader's completed handler. The loader is
				// hidden, not closed, because it is the Application.Run form and closing it would
				// end the message loop.
				loader.IsLoaded += delegate
				{
					try
					{
						DialogResult credentials = DialogResult.Cancel;
						Login login = new Login();

						credentials = login.ShowDialog();

						if( credentials == DialogResult.OK )
						{
							_SETUP_NOTYFY_ICON();

							// The tray icon must already exist, because both exceed handlers write
							// TRAY_ICON.Tag and show balloons on it.
							THRESHOLDS_VIEW = new ThresholdsView();
							THRESHOLDS_VIEW.ThresholdGroupExceeded += _THRESHOLDS_VIEW_THRESHOLD_GROUP_EXCEEDED;
							THRESHOLDS_VIEW.ThresholdUserExceeded  += _THRESHOLDS_VIEW_THRESHOLD_USER_EXCEEDED;
							THRESHOLDS_VIEW.Reset();

							_MF = new MainForm();
							_MF.Show();
						}
						else
						{
							EXIT( true );
						}

						loader.Hide();
					}
					catch( Exception err )
					{
						MessageBox.Show( err.Message + Environment.NewLine + err.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
					}
				};

				try
				{
					Application.Run( loader );
				}
				catch( Exception err )
				{
					MessageBox.Show( err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
				}
			}
			finally
			{
				_MUTEX.ReleaseMutex();
			}
		}

		private static void _SETUP_NOTYFY_ICON()
		{
			TRAY_ICON = new NotifyIcon()
			{
				Icon = Properties.Resources.Calendar,
				Text = Utils.AssemblyInfo.ASSEMBLY_TITLE,
				Visible = true,
			};
			TRAY_ICON.BalloonTipClicked += _TRAY_ICON_BALLOON_TIP_CLICKED;
		}

		public static event UserInfoRequested UserInfoRequested;
		public static event GroupInfoRequested GroupInfoRequested;
		private static void _TRAY_ICON_BALLOON_TIP_CLICKED( object sender, EventArgs e )
		{ 
			// Tag is always set by an exceed handler before any balloon is shown. Only the exact
			// types ThresholdUserView and ThresholdGroupView are dispatched; any other type is
			// ignored.
			Type t = TRAY_ICON.Tag.GetType();
			if( t == typeof( ThresholdUserView ) )
			{
				ThresholdUserView tuv = (ThresholdUserView)TRAY_ICON.Tag;
				if( UserInfoRequested != null )
				{
					UserInfoRequested( null, tuv.User );
				}
			}
			else if( t == typeof( ThresholdGroupView ) )
			{
				ThresholdGroupView tgv = (ThresholdGroupView)TRAY_ICON.Tag;
				if( GroupInfoRequested != null )
				{
					GroupInfoRequested( null, tgv.Group );
				}
			}
			return;
		}

		private static void _THRESHOLDS_VIEW_THRESHOLD_USER_EXCEEDED( ThresholdUserView thresholdUserView )
		{
			// New history is stored on a worker thread, and Mono shows a balloon only from the UI thread.
			if( _MF != null && _MF.InvokeRequired ) { _MF.BeginInvoke( new ThresholdUserExceeded( _THRESHOLDS_VIEW_THRESHOLD_USER_EXCEEDED ), thresholdUserView ); return; }
			TRAY_ICON.Tag = thresholdUserView;

			// Dividing the current value by one hundredth of the threshold gives its percentage of
			// the threshold. For example, a threshold of 500 and a current value of 600 give 600 /
			// 5 = 120. Math.Round rounds halves to even, so 120.5 gives 120.
			double thresholdInUsiverts   = thresholdUserView.Threshold.threshold / 100d;
			int    percentOverThreshhold = (int)Math.Round( thresholdUserView.CurrentValue / thresholdInUsiverts );
			
			String strTip  = Properties.Resources._User + ": " + SharedDataSource.GET_FULL_USER_STRING( thresholdUserView.User ) + Environment.NewLine;
			       strTip += Properties.Resources.Excess + ": " + percentOverThreshhold + "%";
			TRAY_ICON.ShowBalloonTip( _TRAY_TOOL_TIP_TIMEOUT, Properties.Resources.UserThresholdExceeded, strTip, ToolTipIcon.Warning );
		}

		private static void _THRESHOLDS_VIEW_THRESHOLD_GROUP_EXCEEDED( ThresholdGroupView thresholdGroupView )
		{
			if( _MF != null && _MF.InvokeRequired ) { _MF.BeginInvoke( new ThresholdGroupExceeded( _THRESHOLDS_VIEW_THRESHOLD_GROUP_EXCEEDED ), thresholdGroupView ); return; }
			TRAY_ICON.Tag = thresholdGroupView;

			double thresholdInUsiverts   = thresholdGroupView.Threshold.threshold / 100d;
			int    percentOverThreshhold = (int)Math.Round( thresholdGroupView.CurrentValue / thresholdInUsiverts );

			String strTip = Properties.Resources._Group + ": " + thresholdGroupView.Group.name + Environment.NewLine;
			strTip += Properties.Resources.Excess + ": " + percentOverThreshhold + "%";
			TRAY_ICON.ShowBalloonTip( _TRAY_TOOL_TIP_TIMEOUT, Properties.Resources.GroupThresholdExceeded, strTip, ToolTipIcon.Warning );
		}

		/// <summary>
		/// Application.Exit makes Application.Run in Main return, so Main's finally releases the
		/// mutex. Disposing the icon removes it from the tray.
		/// </summary>
		public static void EXIT( bool saveSettings )
		{
			if( TRAY_ICON != null )
			{
				TRAY_ICON.Dispose();
			}
			if( saveSettings )
			{
				Properties.Settings.Default.Save();
			}
			Application.Exit();
		}

		/// <summary>
		/// The loader remains the Application.Run form, so disposing the old MainForm does not end
		/// the program.
		/// </summary>
		public static void RELOAD_MF()
		{
			if( _MF != null )
			{
				_MF.Dispose();
			}
			_MF = new MainForm();
			_MF.Show();
		}
	}
}
