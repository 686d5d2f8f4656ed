using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Components;
using SoftwareUpdateNetLibrary;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Result of an update check: a newer version and the news items of the update server,
	/// each shown as an UpdateControl. OnCheckerEvent takes the result of SoftwareUpdateLibrary
	/// and has the main window show this form when there is something to show.
	/// </summary>
	public class Update : Form
	{
		private FlowLayoutPanel items;
		private Button ok;

		public Update()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The newer version offered, or null.
		/// </summary>
		public IVersionWeb Vers { get; private set; }

		/// <summary>
		/// News items newer than the last check, or null.
		/// </summary>
		public IEnumerable<IInfoItem> Info { get; private set; }

		/// <summary>
		/// The error the update server or the connection gave, or null.
		/// </summary>
		public IWebErrorData Error { get; private set; }

		/// <summary>
		/// Takes a check's result (an IUpdateEventArgs) and shows it through MainForm.SHOW_UPDATE.
		/// </summary>
		public void OnCheckerEvent( object sender, EventArgs e )
		{
			IUpdateEventArgs result = e as IUpdateEventArgs;
			Vers = result == null ? null : result.Version;
			Info = result == null ? null : result.Info;
			Error = result == null ? null : result.Error;

			items.Controls.Clear();
			if( Vers != null )
				_ADD_ITEM( items, new UpdateControl( Vers.Name, Vers.Version + "  " + Vers.Datetime.ToShortDateString(), Vers.DownloadLink, Vers.Description ?? "", true ) );
			if( Info != null )
				foreach( IInfoItem info in Info.OrderByDescending( i => i.Datetime ) )
					_ADD_ITEM( items, new UpdateControl( info.Title, info.Datetime.ToShortDateString(), info.Link, info.Description ?? "", false ) );

			// Checks run only from the main window; without it there is nowhere to show them.
			if( MainForm._mainForm != null )
				MainForm.SHOW_UPDATE();
		}

		private static void _ADD_ITEM( FlowLayoutPanel panel, UpdateControl item )
		{
			item.Width = panel.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 6;
			panel.Controls.Add( item );
		}

		/// <summary>
		/// News shown once are not asked for again: the next check asks from now on.
		/// </summary>
		private void Update_FormClosed( object sender, FormClosedEventArgs e )
		{
			Properties.Settings.Default.LastDate = DateTime.Now;
			Properties.Settings.Default.Save();
		}

		private void InitializeComponent()
		{
			items = new FlowLayoutPanel();
			ok = new Button();
			SuspendLayout();

			items.AutoScroll = true;
			items.FlowDirection = FlowDirection.TopDown;
			items.WrapContents = false;
			items.Location = new Point( 0, 0 );
			items.Size = new Size( 480, 340 );
			items.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point( 393, 350 );
			ok.Size = new Size( 75, 25 );
			ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			AcceptButton = ok;
			CancelButton = ok;
			ClientSize = new Size( 480, 387 );
			Controls.Add( items );
			Controls.Add( ok );
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = Properties.Resources.Update;
			FormClosed += Update_FormClosed;
			ResumeLayout( false );
		}
	}
}
