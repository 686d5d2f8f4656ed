using System;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Utils;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Sign-in of an operator at start. Closes with OK only for the login and password of an
	/// operator in the Users table, who then becomes Program.USER.
	/// </summary>
	public class Login : Form
	{
		private Panel logo;
		private Label message;
		private Label loginLabel;
		private TextBox login;
		private Label passwordLabel;
		private TextBox password;
		private Button ok;
		private Button cancel;

		public Login()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The operator (a user marked isOperator) with exactly this login and password, or null.
		/// Users without a password never match.
		/// </summary>
		public static RDTDataSet.UsersRow FIND_OPERATOR( String login, String password )
		{
			foreach( RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users )
			{
				if( user.isOperator && password != "" && user.login == login && user.password == password )
					return user;
			}
			return null;
		}

		/// <summary>
		/// Checks the credentials; for this sign-in the operator found becomes Program.USER.
		/// </summary>
		public virtual bool TryLogin( String login, String password )
		{
			RDTDataSet.UsersRow user = FIND_OPERATOR( login, password );
			if( user == null )
				return false;
			Program.USER = user;
			return true;
		}

		/// <summary>
		/// Text shown when TryLogin refuses the credentials.
		/// </summary>
		protected virtual String RefusedMessage
		{
			get { return Properties.Resources.Wrong_login_password_combination; }
		}

		private void ok_Click( object sender, EventArgs e )
		{
			if( TryLogin( login.Text, password.Text ) )
			{
				DialogResult = DialogResult.OK;
				return;
			}

			MessageBox.Show( RefusedMessage, Properties.Resources.SecurityMessage, MessageBoxButtons.OK, MessageBoxIcon.Error );
			password.Clear();
			password.Focus();
		}

		private void InitializeComponent()
		{
			logo = new Panel();
			message = new Label();
			loginLabel = new Label();
			login = new TextBox();
			passwordLabel = new Label();
			password = new TextBox();
			ok = new Button();
			cancel = new Button();
			SuspendLayout();

			logo.BackgroundImage = Properties.Resources.Logo;
			logo.BackgroundImageLayout = ImageLayout.Stretch;
			logo.Location = new Point( 0, 0 );
			logo.Size = new Size( 340, 70 );

			message.Text = Properties.Resources.Login_message;
			message.Location = new Point( 12, 78 );
			message.Size = new Size( 316, 32 );

			loginLabel.Text = "Login:";
			loginLabel.Location = new Point( 12, 117 );
			loginLabel.Size = new Size( 90, 20 );
			login.Location = new Point( 108, 114 );
			login.Size = new Size( 220, 20 );
			login.TabIndex = 0;

			passwordLabel.Text = "Password:";
			passwordLabel.Location = new Point( 12, 147 );
			passwordLabel.Size = new Size( 90, 20 );
			password.Location = new Point( 108, 144 );
			password.Size = new Size( 220, 20 );
			password.UseSystemPasswordChar = true;
			password.TabIndex = 1;

			ok.Text = "OK";
			ok.Location = new Point( 172, 180 );
			ok.Size = new Size( 75, 25 );
			ok.TabIndex = 2;
			ok.Click += ok_Click;

			cancel.Text = Properties.Resources.Cancel;
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point( 253, 180 );
			cancel.Size = new Size( 75, 25 );
			cancel.TabIndex = 3;

			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size( 340, 217 );
			Controls.AddRange( new Control[] { logo, message, loginLabel, login, passwordLabel, password, ok, cancel } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = true;
			StartPosition = FormStartPosition.CenterScreen;
			Text = AssemblyInfo.ASSEMBLY_TITLE;
			ResumeLayout( false );
			PerformLayout();
		}
	}
}
