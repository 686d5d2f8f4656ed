/*
 * A modal dialog that creates or edits a threshold group row and its links to user groups. The
 * threshold is stored in sieverts and shown in the unit chosen by the DimensionUnits setting. The
 * constructor fills defaults into a new, detached row and takes a snapshot of its existing link
 * rows. Load fills the controls and checks the user groups named in that snapshot. On OK,
 * FormClosing writes the fields back, adds a new row to its table, deletes every existing link row
 * and creates one new link per checked group. If any step throws, it shows a message and keeps the
 * dialog open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Galraro.DimUnits;
using Converter = Galraro.DimUnits.Converter;

namespace RadiationDoseTracker.Forms.Thresholds {
    public class ThresholdGroup : Form {
        private readonly Database.RDTDataSet.ThresholdGroupsRow _boundItem;
        /// <summary>
        /// Copy of the link rows taken at construction, used in Load to pre-check the user groups.
        /// </summary>
        private readonly Database.RDTDataSet.Thresholds2GroupsRow[] _groupsRows;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label nameLabel;
        private TextBox name;
        private Label channelLabel;
        private ComboBox channel;
        private Label thresholdLabel;
        private NumericUpDown threshold;
        private Label periodLabel;
        private NumericUpDown period;
        private Button button1;
        private Button button2;
        private CheckedListBox groupListBox;
        private Label label1;

        public ThresholdGroup(Database.RDTDataSet.ThresholdGroupsRow boundItem) {
            InitializeComponent();
            _boundItem = boundItem;

            // A detached row is new and not yet in any table, so it gets defaults: channel 2, an
            // empty name, a threshold of 0.001 Sv, a period of 1 and a new Guid.
            if (boundItem.RowState == DataRowState.Detached) {
                boundItem.channel = 2;
                boundItem.name = string.Empty;
                boundItem.threshold = 0.001;
                boundItem.period = 1;
                boundItem.id = Guid.NewGuid();
            }
            // Array.Clone copies only the array; the rows it holds are the same objects as in the
            // dataset.
            _groupsRows = boundItem.GetThresholds2GroupsRows().Clone() as Database.RDTDataSet.Thresholds2GroupsRow[];
        }

        private void ThresholdUser_Load(object sender, EventArgs e) {
            channel.DataSource = Channels.LIST;
            channel.DisplayMember = "Label";
            channel.ValueMember = "CodeValue";

            // Appends the unit extension to the label text; the error message in FormClosing
            // strips this same suffix back off.
            thresholdLabel.Text += ", " + Converter.UNITS[(UnitCode) Properties.Settings.Default.DimensionUnits].Ext + ":";

            name.Text = _boundItem.name;
            channel.SelectedValue = _boundItem.channel;

            // Converts the stored sievert value to display units, then clamps it to the control's
            // range, because NumericUpDown.Value throws on values outside Minimum and Maximum; a
            // value of 2000000 would show as 1000000.
            var th = (decimal) Converter.CONVERT(new UnitValue(_boundItem.threshold, UnitCode.Sv), (UnitCode) Properties.Settings.Default.DimensionUnits).Value;
            if (th < threshold.Minimum) th = threshold.Minimum;
            if (th > threshold.Maximum) th = threshold.Maximum;

            threshold.Value = th;
            period.Value = _boundItem.period;

            groupListBox.DataSource = Program.DATA_SOURCE.rDTDataSet.UserGroups;
            groupListBox.DisplayMember = Program.DATA_SOURCE.rDTDataSet.UserGroups.nameColumn.ColumnName;
            groupListBox.ValueMember = Program.DATA_SOURCE.rDTDataSet.UserGroups.nameColumn.ColumnName;

            // Matches list items to linked groups by user group name rather than by row, checking
            // every item for each link.
            foreach (Database.RDTDataSet.Thresholds2GroupsRow groupsRow in _groupsRows) {
                for (int i = 0; i < groupListBox.Items.Count; i++) {
                    var row = (((DataRowView) groupListBox.Items[i]).Row as Database.RDTDataSet.UserGroupsRow);
                    if (row != null && row.name == groupsRow.UserGroupsRow.name) {
                        groupListBox.SetItemChecked(i, true);
                    }
                }
            }
        }

        private void ThresholdUser_FormClosing(object sender, FormClosingEventArgs e) {
            // Only OK commits; any other result closes the dialog with the row unchanged.
            if (DialogResult == DialogResult.OK) {
                try {
                    // Existing rows are wrapped in BeginEdit and EndEdit so that CancelEdit in the
                    // catch can undo these field changes; a detached row has no edit to open.
                    bool editing = _boundItem.RowState != DataRowState.Detached;
                    if (editing) _boundItem.BeginEdit();
                    // This unboxing cast works only if SelectedValue holds a boxed byte; any other
                    // type throws and ends up in the catch.
                    _boundItem.channel = (byte) channel.SelectedValue;
                    _boundItem.name = name.Text;
                    // Converts the entered value from display units back to sieverts for storage.
                    _boundItem.threshold = Converter.CONVERT(new UnitValue((double) threshold.Value, (UnitCode) Properties.Settings.Default.DimensionUnits), UnitCode.Sv).Value;
                    _boundItem.period = (int) period.Value;
                    if (editing) _boundItem.EndEdit();

                    // A new row is added to its table only after all its fields are set; if the
                    // table rejects it, the catch shows the message.
                    if (_boundItem.RowState == DataRowState.Detached) {
                        Program.DATA_SOURCE.rDTDataSet.ThresholdGroups.AddThresholdGroupsRow(_boundItem);
                    }

                    // Links are replaced wholesale: every current link row is marked deleted, then
                    // one is created per checked group.
                    foreach (Database.RDTDataSet.Thresholds2GroupsRow groupsRow in _boundItem.GetThresholds2GroupsRows()) { groupsRow.Delete(); }

                    foreach (int index in groupListBox.CheckedIndices) {
                        var userGroupsRow = (((DataRowView) groupListBox.Items[index]).Row as Database.RDTDataSet.UserGroupsRow);
                        Database.RDTDataSet.Thresholds2GroupsRow gr = Program.DATA_SOURCE.rDTDataSet.Thresholds2Groups.NewThresholds2GroupsRow();
                        gr.ThresholdGroupsRow = _boundItem;
                        gr.UserGroupsRow = userGroupsRow;
                        Program.DATA_SOURCE.rDTDataSet.Thresholds2Groups.AddThresholds2GroupsRow(gr);
                    }
                }
                catch (Exception) {
                    // Reverts pending field edits on rows that are already in the table.
                    if (_boundItem.RowState != DataRowState.Detached) _boundItem.CancelEdit();
                    // Builds the field names from the label texts with colons and the unit suffix
                    // removed; placeholder {8} is the newline.
                    MessageBox.Show(String.Format(@"{0}:{8}1) {1} {2}{8}2) {3} {4}, {5}, {6}{7}",
                                    Properties.Resources.PleaseMakeShureThat, nameLabel.Text.Replace(':', ' '), Properties.Resources.FieldHasUniqueValue,
                                    Properties.Resources.ValuesSet, channelLabel.Text.Replace(":", ""), periodLabel.Text.Replace(":", ""),
                                    thresholdLabel.Text.Replace(", " + Converter.UNITS[(UnitCode) Properties.Settings.Default.DimensionUnits].Ext + ":", " "),
                                    Properties.Resources.IsUniqueAndHasAcceptableValues, Environment.NewLine),
                                    Properties.Resources._Error,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation);
                    // Cancelling the close keeps the dialog open so the user can correct the input
                    // and press OK again.
                    e.Cancel = true;
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from resources. threshold has four decimal places and a maximum of
        /// 1000000, period runs from 1 to 9999, button1 returns Cancel and button2 returns OK, and
        /// the Load and FormClosing handlers are attached here.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(ThresholdGroup));
            tableLayoutPanel1 = new TableLayoutPanel();
            nameLabel = new Label();
            name = new TextBox();
            channelLabel = new Label();
            channel = new ComboBox();
            thresholdLabel = new Label();
            threshold = new NumericUpDown();
            periodLabel = new Label();
            period = new NumericUpDown();
            button1 = new Button();
            button2 = new Button();
            groupListBox = new CheckedListBox();
            label1 = new Label();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize) threshold).BeginInit();
            ((ISupportInitialize) period).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(nameLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(name, 1, 0);
            tableLayoutPanel1.Controls.Add(channelLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(channel, 1, 1);
            tableLayoutPanel1.Controls.Add(thresholdLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(threshold, 1, 2);
            tableLayoutPanel1.Controls.Add(periodLabel, 0, 3);
            tableLayoutPanel1.Controls.Add(period, 1, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // nameLabel
            // 
            resources.ApplyResources(nameLabel, "nameLabel");
            nameLabel.Name = "nameLabel";
            // 
            // name
            // 
            resources.ApplyResources(name, "name");
            name.Name = "name";
            // 
            // channelLabel
            // 
            resources.ApplyResources(channelLabel, "channelLabel");
            channelLabel.Name = "channelLabel";
            // 
            // channel
            // 
            channel.DropDownStyle = ComboBoxStyle.DropDownList;
            channel.FormattingEnabled = true;
            resources.ApplyResources(channel, "channel");
            channel.Name = "channel";
            // 
            // thresholdLabel
            // 
            resources.ApplyResources(thresholdLabel, "thresholdLabel");
            thresholdLabel.Name = "thresholdLabel";
            // 
            // threshold
            // 
            threshold.DecimalPlaces = 4;
            resources.ApplyResources(threshold, "threshold");
            threshold.Maximum = new decimal(new int[] {1000000, 0, 0, 0});
            threshold.Minimum = new decimal(new int[] {1, 0, 0, 262144});
            threshold.Name = "threshold";
            threshold.Value = new decimal(new int[] {1, 0, 0, 262144});
            // 
            // periodLabel
            // 
            resources.ApplyResources(periodLabel, "periodLabel");
            periodLabel.Name = "periodLabel";
            // 
            // period
            // 
            resources.ApplyResources(period, "period");
            period.Maximum = new decimal(new int[] {9999, 0, 0, 0});
            period.Minimum = new decimal(new int[] {1, 0, 0, 0});
            period.Name = "period";
            period.Value = new decimal(new int[] {1, 0, 0, 0});
            // 
            // button1
            // 
            button1.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.DialogResult = DialogResult.OK;
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = true;
            // 
            // groupListBox
            // 
            groupListBox.CheckOnClick = true;
            groupListBox.FormattingEnabled = true;
            resources.ApplyResources(groupListBox, "groupListBox");
            groupListBox.Name = "groupListBox";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // ThresholdGroup
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            ControlBox = false;
            Controls.Add(label1);
            Controls.Add(groupListBox);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "ThresholdGroup";
            ShowInTaskbar = false;
            Load += ThresholdUser_Load;
            FormClosing += ThresholdUser_FormClosing;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize) threshold).EndInit();
            ((ISupportInitialize) period).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
