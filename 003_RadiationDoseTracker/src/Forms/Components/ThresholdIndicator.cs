/*
 * Shows one threshold as a labeled bar filled to the share of the threshold that a current value
 * has reached. Both view-taking constructors run the same steps: build the designer controls,
 * scale the bar against the threshold, color it by channel, then show the threshold name.
 */
#region

using System;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Thresholds;
using RadiationDoseTracker.Properties;

#endregion

namespace RadiationDoseTracker.Forms.Components
{
    public partial class ThresholdIndicator : UserControl
    {
        private readonly ThresholdUserView _userView;
        private readonly ThresholdGroupView _groupView;

        /// <summary>
        /// Leaves both view fields null and the bar at its designer values.
        /// </summary>
        public ThresholdIndicator()
        {
            InitializeComponent();
        }

        public ThresholdIndicator(ThresholdGroupView groupView)
        {
            InitializeComponent();
            _groupView = groupView;

            // A threshold of zero or less skips scaling and coloring, which avoids dividing by
            // zero; the bar keeps Value 0 and its designer color, but the label is still set.
            if (_groupView.Threshold.threshold > 0)
            {
                double percentage = _groupView.Threshold.threshold/100;

                // Dividing by one percent of the threshold gives the fill as a percentage, e.g.
                // threshold 200 and current value 50 give 200/100 = 2, then 50/2 = 25.
                percentageBar.Value = (int) Math.Round(_groupView.CurrentValue/percentage);

                // A channel matching none of the cases keeps the designer color.
                switch (groupView.Threshold.channel)
                {
                    case (int) RdtReading.ColumnIndex.Channel1:
                        percentageBar.ProgressBarColor = Settings.Default.ColorCumulativeDoseAlpha;
                        break;
                    case (int) RdtReading.ColumnIndex.Channel2:
                        percentageBar.ProgressBarColor = Settings.Default.ColorCumulativeDoseGamma;
                        break;
                    case (int) RdtReading.ColumnIndex.Channel3:
                        percentageBar.ProgressBarColor = Settings.Default.ColorDoseRateBeta;
                        break;
                }
            }

            label.Text = _groupView.Threshold.name;
        }

        public ThresholdIndicator(ThresholdUserView userView)
        {
            InitializeComponent();
            _userView = userView;

            // Same steps as the group constructor, applied to the user view.
            if (_userView.Threshold.threshold > 0)
            {
                double percentage = _userView.Threshold.threshold/100;

                percentageBar.Value = (int) Math.Round(_userView.CurrentValue/percentage);

                switch (userView.Threshold.channel)
                {
                    case (int) RdtReading.ColumnIndex.Channel1:
                        percentageBar.ProgressBarColor = Settings.Default.ColorCumulativeDoseAlpha;
                        break;
                    case (int) RdtReading.ColumnIndex.Channel2:
                        percentageBar.ProgressBarColor = Settings.Default.ColorCumulativeDoseGamma;
                        break;
                    case (int) RdtReading.ColumnIndex.Channel3:
                        percentageBar.ProgressBarColor = Settings.Default.ColorDoseRateBeta;
                        break;
                }
            }

            label.Text = _userView.Threshold.name;
        }
    }
}
