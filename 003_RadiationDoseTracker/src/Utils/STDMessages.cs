/*
 * Shows recurring prompts through MessageBox.Show, with texts taken from Resources. Each method
 * returns the DialogResult, so callers test it for OK or Yes.
 */
using System.Windows.Forms;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Utils
{
    public static class STDMessages
    {
        public static DialogResult RESTART_PROGRAM()
        {
            // The OK and Cancel buttons mean callers must compare the result with DialogResult.OK.
            return MessageBox.Show(Resources.RestartProgram, Resources.ProgramRestartRequired, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
        }

        public static DialogResult DELETE_SELECTED_ITEMS()
        {
            // The same resource string serves as both the text and the caption.
            return MessageBox.Show(Resources.DeleteSelectedItems, Resources.DeleteSelectedItems, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult DELETE_SELECTED_ITEM(string objName)
        {
            // objName is quoted in both the text and the caption. A null value joins as an empty
            // string.
            return MessageBox.Show(Resources.Delete + " \"" + objName + "\"?", Resources.Delete + " \"" + objName + "\"?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult YOU_HAVE_NO_RIGHTS()
        {
            // Offers only an OK button, so the result carries no choice.
            return MessageBox.Show(Resources.YouHaveNoRightsToPerformThisOperation, Resources.SecurityMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
