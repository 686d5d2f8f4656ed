/*
 * Links a found dosimeter to a user in four steps. The constructor fills the labels from the user
 * row and device info. When the dialog is shown, HOLDER scans every user; if another user holds
 * the device, the dialog cancels itself and can raise UserInfoRequested for that holder. Attach
 * locks the inputs and reads the device's dose on a BackgroundWorker. On completion the link is
 * stored through DATA_SOURCE.AttachDevice; on failure the inputs are unlocked for another try.
 * FormClosing refuses to close while the worker runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Properties;
using RDTShared;

namespace RadiationDoseTracker.Forms.Device
{
	/// <summary>
	/// Assigns a found dosimeter to a user: reads the device's dose at assignment (the start of
	/// the user's dose from it) and records the link through SharedDataSource.AttachDevice. A
	/// device that another user holds is not assigned; the dialog offers to open that user.
	/// </summary>
	public class AttachDevice : Form
	{
		/// <summary>
		/// Raised to open the card of the user who already holds the device.
		/// </summary>
		public static event UserInfoRequested UserInfoRequested;

		private readonly RDTDataSet.UsersRow _row;
		private readonly DeviceInfo _deviceInfo;
		private readonly IDeviceClass _deviceClass;

		private IContainer components;
		private PictureBox photo;
		private Label name;
		private Label device;
		private Label noteLabel;
		private TextBox note;
		private MyProgressBar progressBar;
		private Button attach;
		private Button cancel;
		private BackgroundWorker worker;

		public AttachDevice( RDTDataSet.UsersRow row, DeviceInfo deviceInfo, IDeviceClass deviceClass )
		{
			_row = row;
			_deviceInfo = deviceInfo;
			_deviceClass = deviceClass;
			InitializeComponent();

			// A user without a stored image gets the default photo resource.
			photo.Image = SharedDataSource.GET_USER_IMAGE( row ) ?? Resources.UserPhoto;
			name.Text = SharedDataSource.GET_FULL_USER_STRING( row );
			device.Text = FindDevice.DEVICE_STRING( deviceClass, deviceInfo );
		}

		/// <summary>
		/// The user other than row who holds this device, or null.
		/// </summary>
		public static RDTDataSet.UsersRow HOLDER( RDTDataSet.UsersRow row, DeviceInfo deviceInfo, IDeviceClass deviceClass )
		{
			// A linear scan over all users in the data set; it stops at the first match.
			foreach( RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users )
			{
				// The null checks come first because the typed getters of a null column throw; a
				// match needs both the serial number and the device class.
				if( user != row && !user.IslinkedDeviceSNNull() && !user.IslinkedDeviceClassNull()
					&& user.linkedDeviceSN == deviceInfo.SerialNumber && user.linkedDeviceClass == deviceClass.Guid )
					return user;
			}
			return null;
		}

		private void AttachDevice_Shown( object sender, EventArgs e )
		{
			RDTDataSet.UsersRow holder = HOLDER( _row, _deviceInfo, _deviceClass );
			if( holder == null )
				return;

			DialogResult answer = MessageBox.Show( Resources.ThisDeviceIsAlreadyUsedBy + " " + SharedDataSource.GET_FULL_USER_STRING( holder ) +
				Environment.NewLine + Environment.NewLine + Resources.ProceedWithThisUser, Resources._Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning );
			// The result is set whatever the answer, so the dialog closes after this handler; a
			// Yes only adds the request to open the holder.
			DialogResult = DialogResult.Cancel;
			if( answer == DialogResult.Yes && UserInfoRequested != null )
				UserInfoRequested( this, holder );
		}

		private void attach_Click( object sender, EventArgs e )
		{
			// Locking the inputs keeps the note fixed during the read and stops a second Attach
			// while the worker is busy.
			attach.Enabled = cancel.Enabled = note.Enabled = false;
			progressBar.Run();
			// The connection is given this form as its owner before the device call starts.
			_deviceClass.DeviceConnection.OwnerForm = this;
			worker.RunWorkerAsync();
		}

		private void worker_DoWork( object sender, DoWorkEventArgs e )
		{
			// Runs off the UI thread; an exception here reaches RunWorkerCompleted as e.Error
			// instead of propagating.
			e.Result = _deviceClass.DeviceConnection.GetAttachDeviceDose( _deviceInfo );
		}

		private void worker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// The connection context is reset after every attempt, whether it succeeded or failed.
			_deviceClass.DeviceConnection.ResetConnectionContext();
			Exception error = e.Error;
			if( error == null )
			{
				try
				{
					// The dose read from the device and the current time are stored with the link
					// and the note.
					Program.DATA_SOURCE.AttachDevice( _row, _deviceInfo.SerialNumber, _deviceClass.Guid, note.Text, DateTime.Now, (double)e.Result );
				}
				catch( Exception ex )
				{
					// A failure while storing is reported in the same way as a device failure.
					error = ex;
				}
			}

			if( error != null )
			{
				// An empty bar and unlocked inputs let the user try again without reopening the
				// dialog.
				progressBar.Stop( 0 );
				attach.Enabled = cancel.Enabled = note.Enabled = true;
				MessageBox.Show( Resources.ThereIsErrorWhileAssigningDevice + ":" + Environment.NewLine + error.Message,
					Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			progressBar.Stop( progressBar.Maximum );
			DialogResult = DialogResult.OK;
		}

		private void AttachDevice_FormClosing( object sender, FormClosingEventArgs e )
		{
			// The assignment is not left half done.
			if( worker.IsBusy )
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
			photo = new PictureBox();
			name = new Label();
			device = new Label();
			noteLabel = new Label();
			note = new TextBox();
			progressBar = new MyProgressBar( components );
			attach = new Button();
			cancel = new Button();
			worker = new BackgroundWorker();
			SuspendLayout();

			photo.Location = new Point( 12, 12 );
			photo.Size = new Size( 94, 125 );
			photo.SizeMode = PictureBoxSizeMode.Zoom;
			name.Font = new Font( Font, FontStyle.Bold );
			name.Location = new Point( 116, 12 );
			name.Size = new Size( 292, 36 );
			device.Location = new Point( 116, 52 );
			device.Size = new Size( 292, 56 );
			noteLabel.Text = "Note:";
			noteLabel.Location = new Point( 116, 114 );
			noteLabel.Size = new Size( 60, 20 );
			note.Location = new Point( 180, 111 );
			note.Size = new Size( 228, 20 );
			progressBar.Location = new Point( 12, 148 );
			progressBar.Size = new Size( 396, 14 );

			attach.Image = Resources.device_add;
			attach.ImageAlign = ContentAlignment.MiddleLeft;
			attach.Text = Resources.AssignInstrument;
			attach.Location = new Point( 182, 172 );
			attach.Size = new Size( 145, 27 );
			attach.Click += attach_Click;
			cancel.Text = Resources.Cancel;
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point( 333, 173 );
			cancel.Size = new Size( 75, 25 );

			worker.DoWork += worker_DoWork;
			worker.RunWorkerCompleted += worker_RunWorkerCompleted;

			AcceptButton = attach;
			CancelButton = cancel;
			ClientSize = new Size( 420, 211 );
			Controls.AddRange( new Control[] { photo, name, device, noteLabel, note, progressBar, attach, cancel } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.AssignDevice;
			FormClosing += AttachDevice_FormClosing;
			Shown += AttachDevice_Shown;
			ResumeLayout( false );
		}
	}
}
