using System.Collections.Generic;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    /// Shows the exceeded thresholds of a user before a device is assigned and asks whether to go on:
    /// OK goes on, Cancel stops the assignment.
    /// </summary>
    public class ExceededThresholds : ExceededThresholdsView
    {
        public ExceededThresholds(List<ThresholdUserView> userViews, List<ThresholdGroupView> groupViews)
            : base(userViews, groupViews)
        {
            Text = Properties.Resources.ProceedWithThisUser;
            Controls.Add(new Label
                             {
                                 Text = Properties.Resources.ProceedWithThisUser,
                                 Dock = DockStyle.Top,
                                 Height = 28,
                                 TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                                 Padding = new Padding(6, 0, 0, 0)
                             });

            CloseButton.Text = Properties.Resources.Cancel;
            var proceed = new Button { Text = Properties.Resources.Proceed, DialogResult = DialogResult.OK };
            Buttons.Controls.Add(proceed);
            AcceptButton = proceed;
        }
    }
}
