/*
 * Reads, and can reset, the dose stored in a dosimeter. Read, Reset and the form's Load event all
 * go through _Start, which locks the buttons, starts the marquee and passes a reset flag to the
 * BackgroundWorker. The worker optionally resets the dose and then always reads it.
 * RunWorkerCompleted shows the dose through DOSE_STRING or shows the error. Closing is refused
 * while the worker runs, and the device connection context is reset once closing goes ahead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Galraro.DimUnits;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Properties;
using RDTShared;

namespace RadiationDoseTracker.Forms.Device
{
	/// <summary>
	/// Tools > Instrument dose: reads the dose a found dosimeter has accumulated and offers to
	/// reset it. The device is talked to on a worker thread.
	/// </summary>
	public class DeviceDose : Form
	{
		private readonly DeviceInfo _deviceInfo;
		private readonly IDeviceClass _deviceClass;

		private IContainer components;
		private Label device;
		private Label doseLabel;
		private Label dose;
		private MyProgressBar progressBar;
		private Button read;
		private Button reset;
		private Button close;
		private BackgroundWorker worker;

		public DeviceDose( DeviceInfo deviceInfo, IDeviceClass deviceClass )
		{
			_deviceInfo = deviceInfo;
			_deviceClass = deviceClass;
			InitializeComponent();
			device.Text = FindDevice.DEVICE_STRING( deviceClass, deviceInfo );
		}

		/// <summary>
		/// A dose of the device (as the modules give it) in the units the user chose.
		/// </summary>
		public static String DOSE_STRING( double value, IDeviceClass deviceClass )
		{
			// The value is taken as sieverts with the device class's accuracy and converted into
			// the unit code stored in the DimensionUnits setting.
			return Converter.CONVERT( new UnitValue( value, UnitCode.SIEVERT, deviceClass.DoseAccuracy ), (UnitCode)Settings.Default.DimensionUnits ).ToString();
		}

		private void _Start( bool resetDose )
		{
			// Close stays enabled; DeviceDose_FormClosing blocks closing while the command runs.
			read.Enabled = reset.Enabled = false;
			dose.Text = Resources.ReadingData;
			progressBar.Run();
			_deviceClass.DeviceConnection.OwnerForm = this;
			// The flag is boxed into e.Argument: true resets the dose before the read, false only
			// reads.
			worker.RunWorkerAsync( resetDose );
		}

		private void worker_DoWork( object sender, DoWorkEventArgs e )
		{
			if( (bool)e.Argument )
				_deviceClass.DeviceConnection.ResetDose( _deviceInfo );
			// The dose is read again after a reset, so the label shows the value the device holds
			// afterwards.
			e.Result = _deviceClass.DeviceConnection.GetDose( _deviceInfo );
		}

		private void worker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// The buttons are unlocked in both outcomes, so a failed read can be retried.
			read.Enabled = reset.Enabled = true;
			if( e.Error != null )
			{
				progressBar.Stop( 0 );
				dose.Text = "";
				MessageBox.Show( Resources.ThereWasErrorWhileProcessingWithThisDevice + ": " + Environment.NewLine + e.Error.Message,
					Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			progressBar.Stop( progressBar.Maximum );
			dose.Text = DOSE_STRING( (double)e.Result, _deviceClass );
		}

		private void reset_Click( object sender, EventArgs e )
		{
			// A reset runs only after the user confirms; a plain Read needs no confirmation.
			if( MessageBox.Show( Resources.AreYouShure, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
				_Start( true );
		}

		private void DeviceDose_FormClosing( object sender, FormClosingEventArgs e )
		{
			// The device is left only after the running command ended.
			if( worker.IsBusy )
			{
				e.Cancel = true;
				return;
			}
			// The connection context is reset only when the form actually closes.
			_deviceClass.DeviceConnection.ResetConnectionContext();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			components = new Container();
			device = new Label();
			doseLabel = new Label();
			dose = new Label();
			progressBar = new MyProgressBar( components );
			read = new Button();
			reset = new Button();
			close = new Button();
			worker = new BackgroundWorker();
			SuspendLayout();

			device.Location = new Point( 12, 12 );
			device.Size = new Size( 336, 48 );
			doseLabel.Text = Resources.Dose + ":";
			doseLabel.Location = new Point( 12, 72 );
			doseLabel.Size = new Size( 100, 24 );
			dose.Font = new Font( Font.FontFamily, 14F, FontStyle.Bold );
			dose.Location = new Point( 116, 68 );
			dose.Size = new Size( 232, 28 );
			progressBar.Location = new Point( 12, 104 );
			progressBar.Size = new Size( 336, 14 );

			read.Text = "Read";
			read.Location = new Point( 12, 132 );
			read.Size = new Size( 100, 25 );
			read.Click += ( s, e ) => _Start( false );
			reset.Text = "Reset dose";
			reset.Location = new Point( 118, 132 );
			reset.Size = new Size( 100, 25 );
			reset.Click += reset_Click;
			close.Text = "OK";
			close.DialogResult = DialogResult.OK;
			close.Location = new Point( 273, 132 );
			close.Size = new Size( 75, 25 );

			worker.DoWork += worker_DoWork;
			worker.RunWorkerCompleted += worker_RunWorkerCompleted;

			CancelButton = close;
			ClientSize = new Size( 360, 169 );
			Controls.AddRange( new Control[] { device, doseLabel, dose, progressBar, read, reset, close } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.Dose;
			FormClosing += DeviceDose_FormClosing;
			Load += ( s, e ) => _Start( false );
			ResumeLayout( false );
		}
	}
}
