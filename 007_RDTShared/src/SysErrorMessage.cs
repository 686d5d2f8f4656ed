/*
 * Builds an error window for an exception: the message in a label on top, the full ToString text
 * read-only and scrollable in the middle, and at the bottom an OK button that closes it with
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RDTShared
{
    /// <summary>
    /// Shows an unexpected exception: its message, and its full text (type, inner exceptions,
    /// stack trace) in a box below it.
    /// </summary>
    public class SysErrorMessage : Form
    {
        private readonly Label lbMessage;
        private readonly TextBox tbDetails;
        private readonly Button btOk;

        public SysErrorMessage(Exception ex)
        {
            Text = Application.ProductName;
            ClientSize = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;

            lbMessage = new Label { Dock = DockStyle.Top, Height = 48, Padding = new Padding(8), Text = ex.Message };
            tbDetails = new TextBox
                            {
                                Dock = DockStyle.Fill,
                                Multiline = true,
                                ReadOnly = true,
                                ScrollBars = ScrollBars.Both,
                                Text = ex.ToString()
                            };
            btOk = new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK };
            // The Fill box is added first, which puts it at the front of the z-order so it docks
            // last and takes only the space the label and button leave.
            Controls.Add(tbDetails);
            Controls.Add(lbMessage);
            Controls.Add(btOk);
            AcceptButton = btOk;
        }
    }
}
