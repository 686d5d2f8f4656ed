using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    /// Table of the given exceeded thresholds, user thresholds first: who, which threshold, its
    /// limit, the dose reached over its period and the share of the limit.
    /// </summary>
    public class ExceededThresholdsView : Form
    {
        protected readonly DataGridView Grid = new DataGridView();
        protected readonly FlowLayoutPanel Buttons = new FlowLayoutPanel();
        protected readonly Button CloseButton = new Button();

        public ExceededThresholdsView(List<ThresholdUserView> userViews, List<ThresholdGroupView> groupViews)
        {
            InitializeComponent();

            // The dose reached is compared with the limit as it is stored, so both are shown in the
            // units the threshold keeps: RAD for user thresholds, Sv for group thresholds.
            foreach (ThresholdUserView view in userViews)
                AddRow(Properties.Resources._User, SharedDataSource.GET_FULL_USER_STRING(view.User), view.Threshold.name,
                       view.Threshold.channel, view.Threshold.threshold, view.CurrentValue, view.Threshold.period, UnitCode.RAD);
            foreach (ThresholdGroupView view in groupViews)
                AddRow(Properties.Resources._Group, view.Group.name, view.Threshold.name,
                       view.Threshold.channel, view.Threshold.threshold, view.CurrentValue, view.Threshold.period, UnitCode.Sv);
        }

        private void AddRow(string kind, string who, string threshold, byte channel, double limit, double reached, int period, UnitCode units)
        {
            // The share as the tray message gives it: a limit of 500 with 600 reached is 120%.
            string share = limit > 0 ? Math.Round(reached / (limit / 100d)) + "%" : string.Empty;
            Grid.Rows.Add(kind, who, threshold, ThresholdsList.CHANNEL_LABEL(channel), ThresholdsList.DOSE_TEXT(limit, units),
                          ThresholdsList.DOSE_TEXT(reached, units), share, period);
        }

        private void InitializeComponent()
        {
            Grid.Dock = DockStyle.Fill;
            Grid.ReadOnly = true;
            Grid.AllowUserToAddRows = false;
            Grid.AllowUserToDeleteRows = false;
            Grid.RowHeadersVisible = false;
            Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Grid.BackgroundColor = SystemColors.Window;
            foreach (string column in new[] { string.Empty, Properties.Resources.LC_User, "Threshold", "Channel", "Limit", "Reached",
                                              Properties.Resources.Excess, "Period, days" })
                Grid.Columns.Add(column, column);

            CloseButton.Text = "OK";
            CloseButton.DialogResult = DialogResult.Cancel;
            Buttons.Dock = DockStyle.Bottom;
            Buttons.FlowDirection = FlowDirection.RightToLeft;
            Buttons.Height = 36;
            Buttons.Controls.Add(CloseButton);

            Text = "Exceeded thresholds";
            ClientSize = new Size(700, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            CancelButton = CloseButton;
            Controls.Add(Grid);
            Controls.Add(Buttons);
        }
    }
}
