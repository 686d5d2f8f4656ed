/*
 * Builds a fixed-size About dialog: InitializeComponent lays out a logo strip, three labels and a
 * button, then the constructor fills the window title and the labels from AssemblyInfo; OK both
 * accepts and cancels.
 */
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Utils;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Help > About: the program's title, version and copyright from its assembly attributes.
	/// </summary>
	public class About : Form
	{
		private Panel logo;
		private Label title;
		private Label version;
		private Label copyright;
		private Button ok;

		public About()
		{
			InitializeComponent();
			Text = AssemblyInfo.ASSEMBLY_TITLE;
			title.Text = AssemblyInfo.ASSEMBLY_TITLE;
			version.Text = "Version " + AssemblyInfo.ASSEMBLY_VERSION;
			copyright.Text = AssemblyInfo.ASSEMBLY_COPYRIGHT;
		}

		private void InitializeComponent()
		{
			logo = new Panel();
			title = new Label();
			version = new Label();
			copyright = new Label();
			ok = new Button();
			SuspendLayout();

			logo.BackgroundImage = Properties.Resources.Logo;
			logo.BackgroundImageLayout = ImageLayout.Stretch;
			logo.Location = new Point( 0, 0 );
			logo.Size = new Size( 360, 80 );

			title.Font = new Font( Font.FontFamily, 12F, FontStyle.Bold );
			title.Location = new Point( 12, 90 );
			title.Size = new Size( 336, 24 );
			version.Location = new Point( 12, 118 );
			version.Size = new Size( 336, 20 );
			copyright.Location = new Point( 12, 140 );
			copyright.Size = new Size( 336, 20 );

			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point( 273, 172 );
			ok.Size = new Size( 75, 25 );

			AcceptButton = ok;
			CancelButton = ok;
			ClientSize = new Size( 360, 209 );
			Controls.AddRange( new Control[] { logo, title, version, copyright, ok } );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout( false );
		}
	}
}
