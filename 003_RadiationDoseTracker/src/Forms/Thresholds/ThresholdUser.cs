/*
 * Adds or edits one ThresholdUsersRow in a modal dialog. The constructor fills defaults only for a
 * new, detached row. Load binds the channel list without code 0, converts the stored threshold
 * from RAD into the configured display units and clamps it to the control's range. On closing with
 * OK, the values are written back inside BeginEdit/EndEdit, the threshold is converted back to
 * RAD, and a detached row is added to the shared table. Any exception keeps the dialog open and
 * shows which fields must be unique or valid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms;
using Galraro.DimUnits;

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    /// Form to add/edit single row of user thresholds table
    /// </summary>
    public partial class ThresholdUser : Form
    {
        /// <summary>
        /// The same row object is edited in place; for a new row it only enters the table when the
        /// dialog closes with OK.
        /// </summary>
        private readonly RDTDataSet.ThresholdUsersRow _boundItem;

        public ThresholdUser(RDTDataSet.ThresholdUsersRow boundItem)
        {
            InitializeComponent();

            _boundItem = boundItem;                                                      /// current row in data table

            // Rows already in the table keep their values; only a new row gets defaults and a
            // fresh id.
            if (boundItem.RowState == DataRowState.Detached)
            {
                boundItem.channel = 2;                            /// default value
                boundItem.name = String.Empty;
                // The threshold is stored in RAD; Load converts it for display.
                boundItem.threshold = 0.0001;
                boundItem.period = 1;
                boundItem.id = Guid.NewGuid();
            }
        }

        private void ThresholdUser_Load(object sender, EventArgs e)
        {
            /// Bind Channel List
            channel.DataSource = Channels.LIST.Where(x => x.Code != 0).ToList();
            channel.DisplayMember = "Label";
            // SelectedValue is later unboxed with a (byte) cast, which throws unless CodeValue
            // holds a byte; that exception lands in the closing handler's catch.
            channel.ValueMember = "CodeValue";

            // The error message in the closing handler removes exactly this suffix again, so the
            // two texts must stay the same.
            thresholdLabel.Text += ", " + Converter.UNITS[(UnitCode)Properties.Settings.Default.DimensionUnits].Ext + ":";

            /// Fill in the contents of controls 
            name.Text = _boundItem.name;
            channel.SelectedValue = _boundItem.channel;                        

            // convert the stored value into the display units
            decimal t = (decimal)Converter.CONVERT(new UnitValue(_boundItem.threshold, UnitCode.RAD),
                                                    (UnitCode)Properties.Settings.Default.DimensionUnits).Value;

            // NumericUpDown.Value throws outside Minimum..Maximum, so a converted value out of
            // range is clamped first.
            if (t < threshold.Minimum) t = threshold.Minimum;
            if (t > threshold.Maximum) t = threshold.Maximum;
            threshold.Value = t;

            /// as number
            period.Value = _boundItem.period;
        }

        private void ThresholdUser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any other result closes the form without touching the row.
            if (DialogResult == DialogResult.OK)
            {
                try
                {
                    _boundItem.BeginEdit();
                    _boundItem.channel = (byte)channel.SelectedValue;
                    _boundItem.name = name.Text;
                    _boundItem.threshold = Converter.CONVERT(new UnitValue((double)threshold.Value, (UnitCode)Properties.Settings.Default.DimensionUnits), UnitCode.RAD).Value;
                    _boundItem.period = (int)period.Value;
                    _boundItem.EndEdit();

                    // Adding the row can throw, for example on a uniqueness constraint, and that
                    // is handled by the catch below like any other failure.
                    if (_boundItem.RowState == DataRowState.Detached)   Program.DATA_SOURCE.rDTDataSet.ThresholdUsers.AddThresholdUsersRow(_boundItem);
                }
                catch (Exception )
                {
                    // A row of the table gets its values back; a new row is filled again on the next OK.
                    if (_boundItem.RowState != DataRowState.Detached) _boundItem.CancelEdit();
                    MessageBox.Show(Properties.Resources.PleaseMakeShureThat + ":"  + Environment.NewLine +
                        "1) " + nameLabel.Text.Replace(':', ' ') + " " + Properties.Resources.FieldHasUniqueValue + Environment.NewLine +
                        "2) " + Properties.Resources.ValuesSet + " " + channelLabel.Text.Replace(":", "") + ", " + periodLabel.Text.Replace(":", "") + 
                        ", " + thresholdLabel.Text.Replace(", " + Converter.UNITS[(UnitCode)Properties.Settings.Default.DimensionUnits].Ext + ":", " ") +
                        Properties.Resources.IsUniqueAndHasAcceptableValues,
                        Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // Cancelling the close keeps the dialog open so the user can correct the
                    // fields.
                    e.Cancel = true;
                }
            }
        }
    }
}
