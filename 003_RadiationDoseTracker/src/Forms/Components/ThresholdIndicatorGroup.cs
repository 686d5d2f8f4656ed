using System;
using System.Data;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Forms.Thresholds;

namespace RadiationDoseTracker.Forms
{
    /// <summary>
    /// Column of threshold indicators for one user: each user threshold, then each threshold of
    /// the groups the user belongs to. It follows the thresholds view while its handle exists.
    /// </summary>
    public class ThresholdIndicatorGroup : UserControl
    {
        private readonly TableLayoutPanel _table;
        private RDTDataSet.UsersRow _user;

        public ThresholdIndicatorGroup()
        {
            _table = new TableLayoutPanel
                         {
                             Dock = DockStyle.Fill,
                             AutoScroll = true,
                             ColumnCount = 1
                         };
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(_table);
        }

        public RDTDataSet.UsersRow User
        {
            get { return _user; }
            set
            {
                _user = value;
                Fill();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (DesignMode || Program.THRESHOLDS_VIEW == null) return;
            Program.THRESHOLDS_VIEW.ThresholdUsersChanged += ThresholdsChanged;
            Program.THRESHOLDS_VIEW.ThresholdGroupsChanged += ThresholdsChanged;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (Program.THRESHOLDS_VIEW != null)
            {
                Program.THRESHOLDS_VIEW.ThresholdUsersChanged -= ThresholdsChanged;
                Program.THRESHOLDS_VIEW.ThresholdGroupsChanged -= ThresholdsChanged;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The thresholds view recalculates on the thread that stored new history, so the
        /// indicators are rebuilt on the UI thread.
        /// </summary>
        private void ThresholdsChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(Fill));
        }

        private void Fill()
        {
            _table.SuspendLayout();
            while (_table.Controls.Count > 0)
                _table.Controls[0].Dispose();

            if (_user != null && _user.RowState != DataRowState.Deleted && _user.RowState != DataRowState.Detached &&
                Program.THRESHOLDS_VIEW != null)
            {
                // Views hold the rows of the shared data set, so they are matched by reference.
                foreach (ThresholdUserView view in Program.THRESHOLDS_VIEW.ThresholdUserList)
                    if (view.User == _user)
                        Add(new ThresholdIndicator(view));

                foreach (RDTDataSet.Users2GroupsRow link in _user.GetUsers2GroupsRows())
                    foreach (ThresholdGroupView view in Program.THRESHOLDS_VIEW.ThresholdGroupList)
                        if (view.Group == link.UserGroupsRow)
                            Add(new ThresholdIndicator(view));
            }
            _table.ResumeLayout();
        }

        private void Add(ThresholdIndicator indicator)
        {
            indicator.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            _table.Controls.Add(indicator);
        }
    }
}
