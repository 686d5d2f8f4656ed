/*
 * Lets the user pick a loaded device module and runs that module's device search on a
 * BackgroundWorker, so the window keeps responding during the search. The drop-down holds one
 * entry per module and starts on the module saved as LastDevice. find_Click stores the chosen
 * module in DeviceClass and locks the controls before starting the worker. The completed handler
 * unlocks them and then either shows the error or "not found" text, or fills FoundDeviceInfo,
 * saves the module as LastDevice and enables OK. Changing the selection clears the earlier result
 * and disables OK, so OK is never offered for a device found by a different module.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Properties;
using RDTShared;
using RDTShared.Utils;

namespace RadiationDoseTracker.Forms.Device
{
	/// <summary>
	/// Looks for a connected dosimeter: the user picks a loaded device module, the module's
	/// connection finds the device. Closes with OK only after a device was found; the caller
	/// then reads FoundDeviceInfo and DeviceClass (in its Closing handler).
	/// </summary>
	public class FindDevice : Form
	{
		/// <summary>
		/// The device found, or null.
		/// </summary>
		public DeviceInfo FoundDeviceInfo;

		/// <summary>
		/// The module that found FoundDeviceInfo.
		/// </summary>
		public IDeviceClass DeviceClass;

		private IContainer components;
		private Label deviceClassLabel;
		private ComboBox deviceClass;
		private Label description;
		private Button find;
		private MyProgressBar progressBar;
		private Label result;
		private Button ok;
		private Button cancel;
		private BackgroundWorker finder;

		public FindDevice()
		{
			InitializeComponent();

			foreach( IDeviceClass module in ModuleLoader.MODULES )
			{
				deviceClass.Items.Add( new ModuleItem( module ) );
				// The module used last time is offered first.
				if( module.Guid.ToString() == Settings.Default.LastDevice )
					deviceClass.SelectedIndex = deviceClass.Items.Count - 1;
			}
			// With no saved match the first module is chosen. With no modules nothing is selected
			// and Find stays disabled, so find_Click never casts a null SelectedItem.
			if( deviceClass.SelectedIndex < 0 && deviceClass.Items.Count > 0 )
				deviceClass.SelectedIndex = 0;
			find.Enabled = deviceClass.Items.Count > 0;
		}

		/// <summary>
		/// Wraps a module so the combo box shows its DeviceClassName through ToString, while
		/// SelectedItem still gives back the module itself.
		/// </summary>
		private class ModuleItem
		{
			public readonly IDeviceClass Module;

			public ModuleItem( IDeviceClass module )
			{
				Module = module;
			}

			public override String ToString()
			{
				return Module.DeviceClassName;
			}
		}

		/// <summary>
		/// Text describing a found device: serial number, firmware and manufacture date.
		/// </summary>
		public static String DEVICE_STRING( IDeviceClass module, DeviceInfo info )
		{
			// A missing serial (NOSERIALNUMBER) or a missing date is replaced by a resource text,
			// giving three lines: "name № serial", "Firmware: x" and the date.
			String serial = info.SerialNumber == DeviceInfo.NOSERIALNUMBER ? Resources.CantGetDeviceNumber : info.SerialNumber.ToString();
			String made = info.ManufacturedDate.HasValue ? info.ManufacturedDate.Value.ToShortDateString() : Resources.CantGetDeviceManufactureDate;
			return module.DeviceClassName + " № " + serial + Environment.NewLine + "Firmware: " + info.FirmwareVersion + Environment.NewLine + made;
		}

		/// <summary>
		/// Setting SelectedIndex in the constructor also raises this event, since it is wired in
		/// InitializeComponent, which fills description at start.
		/// </summary>
		private void deviceClass_SelectedIndexChanged( object sender, EventArgs e )
		{
			description.Text = ( (ModuleItem)deviceClass.SelectedItem ).Module.Description;
			FoundDeviceInfo = null;
			ok.Enabled = false;
			result.Text = "";
		}

		private void find_Click( object sender, EventArgs e )
		{
			DeviceClass = ( (ModuleItem)deviceClass.SelectedItem ).Module;
			FoundDeviceInfo = null;
			// Locking Find and the module list stops a second RunWorkerAsync while finder is busy
			// (that call throws) and stops a module change during the search.
			ok.Enabled = find.Enabled = deviceClass.Enabled = false;
			result.Text = Resources.ReadingData;
			progressBar.Run();

			// A new search chooses the device again; dialogs of the module (such as the choice
			// among several devices) belong to this form.
			DeviceClass.DeviceConnection.ResetConnectionContext();
			DeviceClass.DeviceConnection.OwnerForm = this;
			finder.RunWorkerAsync( DeviceClass );
		}

		private void finder_DoWork( object sender, DoWorkEventArgs e )
		{
			// Runs on a worker thread. An exception thrown here arrives as e.Error in the
			// completed handler, and a null result means no device was found.
			e.Result = ( (IDeviceClass)e.Argument ).DeviceConnection.FindDevice();
		}

		private void finder_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			find.Enabled = deviceClass.Enabled = true;
			if( e.Error != null || e.Result == null )
			{
				progressBar.Stop( 0 );
				result.Text = e.Error != null ? e.Error.Message : Resources.NoConnectedDeviceFound;
				return;
			}

			progressBar.Stop( progressBar.Maximum );
			FoundDeviceInfo = (DeviceInfo)e.Result;
			result.Text = DEVICE_STRING( DeviceClass, FoundDeviceInfo );
			// Only assigned here; this form does not call Settings.Default.Save.
			Settings.Default.LastDevice = DeviceClass.Guid.ToString();
			ok.Enabled = true;
			ok.Focus();
		}

		/// <summary>
		/// Both Cancel and the window's close box pass through here.
		/// </summary>
		private void FindDevice_FormClosing( object sender, FormClosingEventArgs e )
		{
			// The search cannot be stopped; the dialog stays until it ends.
			if( finder.IsBusy )
				e.Cancel = true;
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
			deviceClassLabel = new Label();
			deviceClass = new ComboBox();
			description = new Label();
			find = new Button();
			progressBar = new MyProgressBar( components );
			result = new Label();
			ok = new Button();
			cancel = new Button();
			finder = new BackgroundWorker();
			SuspendLayout();

			deviceClassLabel.Text = "Device type:";
			deviceClassLabel.Location = new Point( 12, 15 );
			deviceClassLabel.Size = new Size( 100, 20 );
			deviceClass.DropDownStyle = ComboBoxStyle.DropDownList;
			deviceClass.Location = new Point( 116, 12 );
			deviceClass.Size = new Size( 252, 21 );
			deviceClass.SelectedIndexChanged += deviceClass_SelectedIndexChanged;
			description.Location = new Point( 12, 42 );
			description.Size = new Size( 356, 36 );

			find.Image = Resources.device;
			find.ImageAlign = ContentAlignment.MiddleLeft;
			find.Text = "Find device";
			find.Location = new Point( 12, 84 );
			find.Size = new Size( 120, 27 );
			find.Click += find_Click;
			progressBar.Location = new Point( 140, 88 );
			progressBar.Size = new Size( 228, 18 );

			result.BorderStyle = BorderStyle.FixedSingle;
			result.Location = new Point( 12, 120 );
			result.Size = new Size( 356, 52 );

			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Enabled = false;
			ok.Location = new Point( 212, 184 );
			ok.Size = new Size( 75, 25 );
			cancel.Text = Resources.Cancel;
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point( 293, 184 );
			cancel.Size = new Size( 75, 25 );

			finder.DoWork += finder_DoWork;
			finder.RunWorkerCompleted += finder_RunWorkerCompleted;

			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size( 380, 221 );
			Controls.AddRange( new Control[] { deviceClassLabel, deviceClass, description, find, progressBar, result, ok, cancel } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Find device";
			FormClosing += FindDevice_FormClosing;
			ResumeLayout( false );
		}
	}
}
