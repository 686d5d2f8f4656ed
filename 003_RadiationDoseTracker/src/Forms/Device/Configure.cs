/*
 * Hosts the device module's configuration control in a dialog. The constructor takes one component
 * from the device class and wires its start, end and error events to _Busy, _Done and _Failed,
 * which move to the UI thread with Invoke. The first read runs on Load, the Read button repeats
 * it, and Write sends the values through the same component, which gets the progress bar to drive.
 * While an operation runs the Close button is disabled, and FormClosing uses that state to refuse
 * closing. After the operation ends, closing resets the connection context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Properties;
using RDTShared;

namespace RadiationDoseTracker.Forms.Device
{
	/// <summary>
	/// Tools > Configure device: hosts the configuration component of the device's module. The
	/// configuration is read when the dialog opens, Read reads it again and Write sends the
	/// edited values; the module raises the start, end and error events shown here.
	/// </summary>
	public class Configure : Form
	{
		private readonly IDeviceClass _deviceClass;
		private readonly IConfigureDevice _component;

		private IContainer components;
		private Label device;
		private Panel host;
		private MyProgressBar progressBar;
		private Label status;
		private Button read;
		private Button write;
		private Button close;

		public Configure( IDeviceClass deviceClass, DeviceInfo deviceInfo )
		{
			_deviceClass = deviceClass;
			InitializeComponent();
			device.Text = FindDevice.DEVICE_STRING( deviceClass, deviceInfo ).Replace( Environment.NewLine, ", " );

			// Every read of ConfigurationComponent makes a new component, so this one is kept.
			_component = deviceClass.ConfigurationComponent;
			_component.DeviceClass = deviceClass;
			_component.DeviceInfo = deviceInfo;
			_component.StartReading += ( s, e ) => _Busy( Resources.ReadingData );
			_component.StartWriting += ( s, e ) => _Busy( Resources.WritingData );
			_component.EndReading += ( s, e ) => _Done( Resources.Ready );
			_component.EndWriting += ( s, e ) => _Done( Resources.ValuesSet );
			_component.ReadError += ex => _Failed( Resources.UnableToGetDeviceConfigurationParameter, ex );
			_component.WriteError += ex => _Failed( Resources.UnableToSetDeviceConfigurationParameter, ex );

			// The component is a control of the module; the dialog grows to its size.
			Control view = (Control)_component;
			host.Controls.Add( view );
			// Example: with the 420x386 layout and a 300-pixel host, a 500x400 control gives
			// Math.Max(420, 500) = 500 wide and 386 - 300 + 400 = 486 tall, so the host fits the
			// control exactly.
			ClientSize = new Size( Math.Max( ClientSize.Width, view.Width ), ClientSize.Height - host.Height + view.Height );
			view.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Lets _Busy and _Done pass themselves to Invoke when a module event arrives on another
		/// thread.
		/// </summary>
		private delegate void StatusCallback( String text );

		private void _Busy( String text )
		{
			if( InvokeRequired )
			{
				// Invoke is synchronous, so the module's thread waits until the status has been
				// shown.
				Invoke( new StatusCallback( _Busy ), text );
				return;
			}
			// Disabling the host stops edits during a transfer; the disabled Close button also
			// marks the dialog as busy for Configure_FormClosing.
			read.Enabled = write.Enabled = close.Enabled = host.Enabled = false;
			status.Text = text;
			progressBar.Run();
		}

		private void _Done( String text )
		{
			if( InvokeRequired )
			{
				Invoke( new StatusCallback( _Done ), text );
				return;
			}
			read.Enabled = write.Enabled = close.Enabled = host.Enabled = true;
			status.Text = text;
			progressBar.Stop( progressBar.Maximum );
		}

		private void _Failed( String text, Exception ex )
		{
			if( InvokeRequired )
			{
				Invoke( new Action<String, Exception>( _Failed ), text, ex );
				return;
			}
			// _Done unlocks the controls and sets the status; the Stop(0) after it replaces the
			// full bar that _Done leaves.
			_Done( text );
			progressBar.Stop( 0 );
			MessageBox.Show( text + ":" + Environment.NewLine + ex.Message, Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		private void _Read()
		{
			// The connection is given this form as its owner before each read; write_Click does
			// the same before each write.
			_deviceClass.DeviceConnection.OwnerForm = this;
			_component.Read( progressBar );
		}

		private void write_Click( object sender, EventArgs e )
		{
			_deviceClass.DeviceConnection.OwnerForm = this;
			_component.Write( progressBar );
		}

		private void Configure_FormClosing( object sender, FormClosingEventArgs e )
		{
			// Closing waits for a running read or write to end.
			if( !close.Enabled )
			{
				e.Cancel = true;
				return;
			}
			// Reached only when no read or write is running.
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
			host = new Panel();
			progressBar = new MyProgressBar( components );
			status = new Label();
			read = new Button();
			write = new Button();
			close = new Button();
			Panel bottom = new Panel();
			SuspendLayout();

			device.Dock = DockStyle.Top;
			device.Size = new Size( 420, 24 );
			device.TextAlign = ContentAlignment.MiddleLeft;
			host.Dock = DockStyle.Fill;
			host.AutoScroll = true;
			host.Size = new Size( 420, 300 );

			bottom.Dock = DockStyle.Bottom;
			bottom.Size = new Size( 420, 62 );
			progressBar.Location = new Point( 6, 6 );
			progressBar.Size = new Size( 408, 14 );
			progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			status.Location = new Point( 6, 30 );
			status.Size = new Size( 168, 24 );
			read.Text = "Read";
			read.Location = new Point( 177, 28 );
			read.Size = new Size( 75, 25 );
			read.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			read.Click += ( s, e ) => _Read();
			write.Text = "Write";
			write.Location = new Point( 258, 28 );
			write.Size = new Size( 75, 25 );
			write.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			write.Click += write_Click;
			close.Text = "OK";
			close.DialogResult = DialogResult.OK;
			close.Location = new Point( 339, 28 );
			close.Size = new Size( 75, 25 );
			close.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			bottom.Controls.AddRange( new Control[] { progressBar, status, read, write, close } );

			ClientSize = new Size( 420, 386 );
			Controls.Add( host );
			Controls.Add( bottom );
			Controls.Add( device );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Configure device";
			FormClosing += Configure_FormClosing;
			Load += ( s, e ) => _Read();
			ResumeLayout( false );
		}
	}
}
