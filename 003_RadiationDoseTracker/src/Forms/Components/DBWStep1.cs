/*
 * Server page of the database wizard: the constructor loads the saved connection settings into the
 * fields and only then attaches param_Changed, which copies all four fields back on any single
 * edit. The buttons and radio buttons get no handlers here; the hosting wizard wires them through
 * the public fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Components
{
	/// <summary>
	/// First page of the database setup wizard: server, port and the server account. Every edit
	/// is written at once into the MySQL* settings that the wizard tests with, and raises
	/// OnParamChange. The controls the wizard drives are public.
	/// </summary>
	public class DBWStep1 : UserControl
	{
		public delegate void ParamChangeHandle( object sender, EventArgs e );

		/// <summary>
		/// Raised after the address, port, user name or password changed.
		/// </summary>
		public event ParamChangeHandle OnParamChange;

		public RadioButton rbLocal;
		public RadioButton rbRemoute;
		public TextBox tbAddress;
		public NumericUpDown nudPort;
		public TextBox tbUser;
		public TextBox tbPassword;
		public Button btTest;
		public Label lbResult;
		public Button bNextStep;
		public Button btCancel1;
		private Label title;
		private Label addressLabel;
		private Label portLabel;
		private Label userLabel;
		private Label passwordLabel;

		public DBWStep1()
		{
			InitializeComponent();

			// The fields start from the saved settings; the handlers are attached afterwards, so
			// filling them changes nothing.
			tbAddress.Text = Settings.Default.MySQLServer;
			// The saved port is clamped to the 1 to 65535 range set in InitializeComponent, since
			// NumericUpDown throws on a value outside it; a saved 0 shows as 1, and 70000 as
			// 65535.
			nudPort.Value = Math.Max( nudPort.Minimum, Math.Min( nudPort.Maximum, Settings.Default.MySQLPort ) );
			tbUser.Text = Settings.Default.MySQLUserName;
			tbPassword.Text = Settings.Default.MySQLUserPassword;

			tbAddress.TextChanged += param_Changed;
			nudPort.ValueChanged += param_Changed;
			tbUser.TextChanged += param_Changed;
			tbPassword.TextChanged += param_Changed;
		}

		private void param_Changed( object sender, EventArgs e )
		{
			Settings.Default.MySQLServer = tbAddress.Text.Trim();
			Settings.Default.MySQLPort = nudPort.Value;
			Settings.Default.MySQLUserName = tbUser.Text;
			Settings.Default.MySQLUserPassword = tbPassword.Text;
			// Any edit clears the last test result, which no longer describes the current
			// settings.
			lbResult.Text = "";

			if( OnParamChange != null )
				OnParamChange( this, e );
		}

		private void InitializeComponent()
		{
			title = new Label();
			rbLocal = new RadioButton();
			rbRemoute = new RadioButton();
			addressLabel = new Label();
			tbAddress = new TextBox();
			portLabel = new Label();
			nudPort = new NumericUpDown();
			userLabel = new Label();
			tbUser = new TextBox();
			passwordLabel = new Label();
			tbPassword = new TextBox();
			btTest = new Button();
			lbResult = new Label();
			bNextStep = new Button();
			btCancel1 = new Button();
			( (System.ComponentModel.ISupportInitialize)nudPort ).BeginInit();
			SuspendLayout();

			title.BackColor = SystemColors.ControlLightLight;
			title.Dock = DockStyle.Top;
			title.Padding = new Padding( 8, 4, 8, 4 );
			title.Size = new Size( 400, 44 );
			title.Text = "Step 1 of 2: the server" + Environment.NewLine + "The MySQL server's address and port, and its account.";

			rbLocal.Text = "Local server";
			rbLocal.Location = new Point( 16, 56 );
			rbLocal.Size = new Size( 180, 22 );
			rbRemoute.Text = "Remote server";
			rbRemoute.Location = new Point( 200, 56 );
			rbRemoute.Size = new Size( 180, 22 );

			addressLabel.Text = "Address:";
			addressLabel.Location = new Point( 16, 91 );
			addressLabel.Size = new Size( 100, 20 );
			tbAddress.Location = new Point( 120, 88 );
			tbAddress.Size = new Size( 260, 20 );
			tbAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			portLabel.Text = "Port:";
			portLabel.Location = new Point( 16, 119 );
			portLabel.Size = new Size( 100, 20 );
			nudPort.Location = new Point( 120, 116 );
			nudPort.Size = new Size( 90, 20 );
			nudPort.Minimum = 1;
			nudPort.Maximum = 65535;

			userLabel.Text = "User:";
			userLabel.Location = new Point( 16, 147 );
			userLabel.Size = new Size( 100, 20 );
			tbUser.Location = new Point( 120, 144 );
			tbUser.Size = new Size( 260, 20 );
			tbUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			passwordLabel.Text = "Password:";
			passwordLabel.Location = new Point( 16, 175 );
			passwordLabel.Size = new Size( 100, 20 );
			tbPassword.Location = new Point( 120, 172 );
			tbPassword.Size = new Size( 260, 20 );
			tbPassword.UseSystemPasswordChar = true;
			tbPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

			btTest.Text = "Test connection";
			btTest.Location = new Point( 120, 202 );
			btTest.Size = new Size( 130, 25 );
			lbResult.Location = new Point( 256, 207 );
			lbResult.Size = new Size( 124, 20 );

			bNextStep.Text = "Next >";
			bNextStep.Location = new Point( 224, 246 );
			bNextStep.Size = new Size( 75, 25 );
			bNextStep.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel1.Text = Resources.Cancel;
			btCancel1.DialogResult = DialogResult.Cancel;
			btCancel1.Location = new Point( 305, 246 );
			btCancel1.Size = new Size( 75, 25 );
			btCancel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			Controls.AddRange( new Control[] { rbLocal, rbRemoute, addressLabel, tbAddress, portLabel, nudPort, userLabel, tbUser,
				passwordLabel, tbPassword, btTest, lbResult, bNextStep, btCancel1, title } );
			Dock = DockStyle.Fill;
			Name = "DBWStep1";
			Size = new Size( 396, 284 );
			( (System.ComponentModel.ISupportInitialize)nudPort ).EndInit();
			ResumeLayout( false );
			PerformLayout();
		}
	}
}
