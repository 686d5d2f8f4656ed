/*
 * Edits a PM1603 device's settings in a Windows Forms panel built in code. ConfigParameters, keyed
 * by the byte value of each ConfigureParams member, is the store that the controls and the device
 * connection share. Read fills it on a background worker, and the completion handler then copies
 * it into the controls. Write copies the controls back into it and sends it on a second worker.
 * Threshold edits go into the store as they happen, converted to milliroentgen per hour, while the
 * other controls are copied only in Write. DeviceClass and DeviceInfo must be set first, or Read
 * and Write return without raising any event.
 */
namespace Module_PM1603 {
    using Galraro.DimUnits;
    using RDTShared;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The PM1603 configuration panel, on the model of the PM1621's (same registers, its own display
    /// screens): thresholds, units, history, alarm sound and display settings are read from the device and
    /// written back through the module's connection, the clock set on request. Thresholds are kept in
    /// milliroentgen per hour whatever unit is shown.
    /// </summary>
    public class ConfigureDevice : UserControl, IConfigureDevice {
        /// <summary>
        /// Not readonly because GetDeviceParameters takes it by ref and may put another dictionary
        /// in its place; every handler reads the field anew.
        /// </summary>
        private Dictionary<byte, object> ConfigParameters = new Dictionary<byte, object>();
        /// <summary>
        /// There is one worker for reading and one for writing; each throws
        /// InvalidOperationException if it is started again while busy.
        /// </summary>
        private readonly BackgroundWorker reader = new BackgroundWorker();
        private readonly BackgroundWorker writer = new BackgroundWorker();
        /// <summary>
        /// Dose rate 1 and 2 and dose 1 and 2, each showing its stored value in the unit picked by
        /// the R/Sv radio buttons.
        /// </summary>
        private readonly NumericUpDown doseRTh1 = THRESHOLD(), doseRTh2 = THRESHOLD(), doseTh1 = THRESHOLD(), doseTh2 = THRESHOLD();
        /// <summary>
        /// The unit labels beside the four thresholds; _ConvertValues sets their text.
        /// </summary>
        private readonly Label mu_thDR1 = new Label { AutoSize = true }, mu_thDR2 = new Label { AutoSize = true },
            mu_thD1 = new Label { AutoSize = true }, mu_thD2 = new Label { AutoSize = true };
        /// <summary>
        /// The history interval in whole minutes, 1 to 546; it is held in ConfigParameters in
        /// seconds.
        /// </summary>
        private readonly NumericUpDown historyStep = new NumericUpDown { Minimum = 1, Maximum = 546, Width = 60 };
        /// <summary>
        /// mu_Rh and mu_Sv share one row panel, so checking one clears the other; mu_Rh checked
        /// means Units is true.
        /// </summary>
        private readonly RadioButton mu_Rh = new RadioButton { Text = "R", AutoSize = true, Checked = true };
        private readonly RadioButton mu_Sv = new RadioButton { Text = "Sv", AutoSize = true };
        /// <summary>
        /// The history type radio buttons pair in the same way: periodic checked means HistoryType
        /// is true.
        /// </summary>
        private readonly RadioButton historyTypePeriodic = new RadioButton { Text = "Periodic", AutoSize = true, Checked = true };
        private readonly RadioButton historyTypeChanges = new RadioButton { Text = "Changes only", AutoSize = true };
        private readonly CheckBox Synchronize = new CheckBox { Text = "Set the clock", AutoSize = true };
        /// <summary>
        /// The check boxes and radio buttons that show one yes/no parameter each.
        /// </summary>
        private readonly Dictionary<ConfigureParams, ButtonBase> switches = new Dictionary<ConfigureParams, ButtonBase>();
        /// <summary>
        /// writer_DoWork reads this field rather than the check box; the CheckedChanged handler set
        /// in the constructor keeps it in step.
        /// </summary>
        private bool _synchronizeDateTime;

        public IDeviceClass DeviceClass { get; set; }

        public DeviceInfo DeviceInfo { get; set; }

        public event EventHandler EndReading;

        public event EventHandler EndWriting;

        public event ConfigurationError ReadError;

        public event EventHandler StartReading;

        public event EventHandler StartWriting;

        public event ConfigurationError WriteError;

        public ConfigureDevice() {
            // Every parameter is asked for, so the device layer sees the full key set.
            foreach (ConfigureParams param in Enum.GetValues(typeof(ConfigureParams))) {
                this.ConfigParameters.Add((byte)param, null);
            }
            // A top-down flow that wraps into another column when the groups are taller than the
            // panel. At the 970-pixel width set below, this gives about three 310-pixel columns of
            // groups, with scrolling beyond that.
            var columns = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
            columns.Controls.Add(GROUP("Thresholds",
                ROW(new Label { Text = "Dose rate 1", Width = 80 }, this.doseRTh1, this.mu_thDR1),
                ROW(new Label { Text = "Dose rate 2", Width = 80 }, this.doseRTh2, this.mu_thDR2),
                ROW(new Label { Text = "Dose 1", Width = 80 }, this.doseTh1, this.mu_thD1),
                ROW(new Label { Text = "Dose 2", Width = 80 }, this.doseTh2, this.mu_thD2)));
            columns.Controls.Add(GROUP("Device",
                ROW(new Label { Text = "Units", Width = 80 }, this.mu_Rh, this.mu_Sv),
                this.Switch(ConfigureParams.EnableResetDose, "Dose reset allowed"), this.Synchronize));
            columns.Controls.Add(GROUP("Alarm sound",
                ROW(this.Switch(ConfigureParams.SoundRateAlarm, "Dose rate"), this.Switch(ConfigureParams.SoundDoseAlarm, "Dose"))));
            columns.Controls.Add(GROUP("History",
                ROW(this.Switch(ConfigureParams.HistoryWriteDose, "Write dose"), this.Switch(ConfigureParams.HistoryWriteRate, "Write dose rate")),
                ROW(this.historyTypePeriodic, this.historyTypeChanges),
                ROW(new Label { Text = "Step, min", Width = 80 }, this.historyStep)));
            columns.Controls.Add(GROUP("Display",
                ROW(this.Switch(ConfigureParams.IndicationDER, "Dose rate"), this.Switch(ConfigureParams.IndicationDE, "Dose"),
                    this.Switch(ConfigureParams.IndicationSN, "Serial number")),
                ROW(this.Switch(ConfigureParams.IndicationAlarmClock, "Alarm clock"), this.Switch(ConfigureParams.IndicationTimer, "Timer")),
                ROW(this.Switch(ConfigureParams.IndicationStopWatch, "Stopwatch"), this.Switch(ConfigureParams.IndicationCalendar, "Calendar"))));
            // The three radio switches of each screen group share one row, so at most one of
            // Statistics, Time and Off is checked for the dose rate screen, and the same holds for
            // the dose screen.
            columns.Controls.Add(GROUP("Dose rate screen",
                ROW(this.Switch(ConfigureParams.DERIndicationTh1, "Threshold 1"), this.Switch(ConfigureParams.DERIndicationTh2, "Threshold 2")),
                ROW(this.Switch(ConfigureParams.DERIndicationStat, "Statistics", true), this.Switch(ConfigureParams.DERIndicationTime, "Time", true),
                    this.Switch(ConfigureParams.DERIndicationOff, "Off", true))));
            columns.Controls.Add(GROUP("Dose screen",
                ROW(this.Switch(ConfigureParams.DEIndicationTh1, "Threshold 1"), this.Switch(ConfigureParams.DEIndicationTh2, "Threshold 2"),
                    this.Switch(ConfigureParams.DEIndicationReset, "Reset")),
                ROW(this.Switch(ConfigureParams.DEIndicationAccTime, "Accumulation time", true), this.Switch(ConfigureParams.DEIndicationTime, "Time", true),
                    this.Switch(ConfigureParams.DEIndicationOff, "Off", true))));
            this.Controls.Add(columns);
            this.Size = new Size(970, 400);
            this.Synchronize.CheckedChanged += (sender, e) => this._synchronizeDateTime = this.Synchronize.Checked;
            // A unit switch shows the stored thresholds in the new unit; each edit is stored as it is made.
            this.mu_Sv.CheckedChanged += (sender, e) => this._ConvertValues();
            // Each threshold change, whether typed or set by _ConvertValues, is converted from the
            // shown unit back to milliroentgen per hour by Stored before it is kept.
            this.doseRTh1.ValueChanged += (sender, e) => this.ConfigParameters[(byte)ConfigureParams.DoseRateTh1] = this.Stored(this.doseRTh1);
            this.doseRTh2.ValueChanged += (sender, e) => this.ConfigParameters[(byte)ConfigureParams.DoseRateTh2] = this.Stored(this.doseRTh2);
            this.doseTh1.ValueChanged += (sender, e) => this.ConfigParameters[(byte)ConfigureParams.DoseTh1] = this.Stored(this.doseTh1);
            this.doseTh2.ValueChanged += (sender, e) => this.ConfigParameters[(byte)ConfigureParams.DoseTh2] = this.Stored(this.doseTh2);
            // The workers are wired once. DoWork runs on a pool thread, and RunWorkerCompleted
            // runs on the UI thread when the worker was started from that thread.
            this.reader.DoWork += this.reader_DoWork;
            this.reader.RunWorkerCompleted += this.reader_RunWorkerCompleted;
            this.writer.DoWork += this.writer_DoWork;
            this.writer.RunWorkerCompleted += this.writer_RunWorkerCompleted;
        }

        private static NumericUpDown THRESHOLD() {
            // Five decimal places and a range of 0 to 1,000,000 in the shown unit, since Minimum
            // stays at its default of 0. A value outside this range makes the Value setter throw.
            return new NumericUpDown { DecimalPlaces = 5, Maximum = 1000000M, Width = 110 };
        }

        private static FlowLayoutPanel ROW(params Control[] controls) {
            // WrapContents off keeps every control of a row on one line.
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        private static GroupBox GROUP(string text, params Control[] rows) {
            // The column sits below the group caption. The group's height is the column's
            // preferred height plus 28 pixels for the caption and border, and its width is fixed
            // at 310.
            var column = new FlowLayoutPanel { Location = new Point(6, 16), FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            column.Controls.AddRange(rows);
            var group = new GroupBox { Text = text, Size = new Size(310, column.PreferredSize.Height + 28) };
            group.Controls.Add(column);
            return group;
        }

        /// <summary>
        /// A check box, or a radio button of its row, for one yes/no parameter.
        /// </summary>
        private ButtonBase Switch(ConfigureParams param, string text, bool radio = false) {
            // Radio buttons placed in the same ROW panel act as one exclusive group.
            ButtonBase button = radio ? (ButtonBase)new RadioButton() : new CheckBox();
            button.Text = text;
            button.AutoSize = true;
            // Dictionary.Add throws on a repeated parameter, so each parameter gets exactly one
            // control; Read and Write loop over this map to copy values in both directions.
            this.switches.Add(param, button);
            return button;
        }

        private static bool CHECKED(ButtonBase button) {
            // ButtonBase has no Checked property, so the value is reached through the concrete
            // type; Switch makes only these two types.
            var box = button as CheckBox;
            return box != null ? box.Checked : ((RadioButton)button).Checked;
        }

        private static void CHECK(ButtonBase button, bool value) {
            var box = button as CheckBox;
            if (box != null) box.Checked = value;
            else ((RadioButton)button).Checked = value;
        }

        private UnitCode ShownUnit {
            // Dose and dose-rate thresholds both convert with these per-hour codes; only the
            // labels set in _ConvertValues tell them apart.
            get { return this.mu_Rh.Checked ? UnitCode.MROENTGEN_PER_HOUR : UnitCode.MSIEVERT_PER_HOUR; }
        }

        /// <summary>
        /// Shows the stored thresholds (milliroentgen per hour) in the unit shown.
        /// </summary>
        private void _ConvertValues() {
            // Pairs each box with the parameter that holds its stored value.
            var thresholds = new Dictionary<NumericUpDown, ConfigureParams> {
                { this.doseRTh1, ConfigureParams.DoseRateTh1 }, { this.doseRTh2, ConfigureParams.DoseRateTh2 },
                { this.doseTh1, ConfigureParams.DoseTh1 }, { this.doseTh2, ConfigureParams.DoseTh2 } };
            foreach (var threshold in thresholds) {
                threshold.Key.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(this.ConfigParameters[(byte)threshold.Value]),
                    UnitCode.MROENTGEN_PER_HOUR), this.ShownUnit).Value);
            }
            // Label text comes from the unit library's resources in the connection's culture. The
            // dose-rate labels use the unit code's name, and the dose labels use MROENTGEN or
            // MSIEVERT.
            var culture = this.DeviceClass.DeviceConnection.Culture;
            this.mu_thDR1.Text = this.mu_thDR2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(this.ShownUnit.ToString(), culture);
            this.mu_thD1.Text = this.mu_thD2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString(
                this.mu_Rh.Checked ? "MROENTGEN" : "MSIEVERT", culture);
        }

        /// <summary>
        /// Raises StartReading and then reads on the worker; the caller learns the outcome only
        /// from EndReading or ReadError.
        /// </summary>
        public void Read(ProgressBar pb) {
            if ((this.DeviceClass == null) || (this.DeviceInfo == null)) {
                return;
            }
            if (this.StartReading != null) {
                this.StartReading(this, null);
            }
            this.reader.RunWorkerAsync();
        }

        private void reader_DoWork(object sender, DoWorkEventArgs e) {
            // Runs on the worker thread. Any exception thrown here reaches
            // reader_RunWorkerCompleted as e.Error.
            this.DeviceClass.DeviceConnection.GetDeviceParameters(this.DeviceInfo, ref this.ConfigParameters);
        }

        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // On a failed read, ReadError is raised if it has a handler, EndReading is not raised,
            // and the controls keep their values.
            if (e.Error != null) {
                if (this.ReadError != null)
                    this.ReadError(e.Error);
                return;
            }
            try {
                // Units true means R, and mu_Sv is set as well to keep the pair consistent.
                // _ConvertValues is called directly because mu_Sv.CheckedChanged fires only when
                // its state actually changes.
                this.mu_Rh.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.Units]);
                this.mu_Sv.Checked = !this.mu_Rh.Checked;
                this._ConvertValues();
                this.historyTypePeriodic.Checked = Convert.ToBoolean(this.ConfigParameters[(byte)ConfigureParams.HistoryType]);
                this.historyTypeChanges.Checked = !this.historyTypePeriodic.Checked;
                // The step is held in seconds and shown in whole minutes, at least one.
                this.historyStep.Value = Math.Max(1M, Math.Truncate(Convert.ToDecimal(this.ConfigParameters[(byte)ConfigureParams.HistoryStep]) / 60M));
                // Each switch gets its boolean. Checking a radio button clears the others in its
                // row, so if several of a row are true, only the one set last stays checked.
                foreach (var item in this.switches) {
                    CHECK(item.Value, Convert.ToBoolean(this.ConfigParameters[(byte)item.Key]));
                }
            } catch (Exception ex) {
                // A conversion error is shown in a dialog, and EndReading is still raised
                // afterwards.
                new SysErrorMessage(ex).ShowDialog();
            }
            if (this.EndReading != null) {
                this.EndReading(this, null);
            }
        }

        /// <summary>
        /// Copies the controls into the shared dictionary on the calling thread and then sends it
        /// on the writer worker; this throws if a previous write is still running.
        /// </summary>
        public void Write(ProgressBar pb) {
            if ((this.DeviceClass == null) || (this.DeviceInfo == null)) {
                return;
            }
            if (this.StartWriting != null) {
                this.StartWriting(this, null);
            }
            // Each lower threshold stays at or below its upper one; the thresholds are stored as they change.
            this.doseRTh1.Value = Math.Min(this.doseRTh1.Value, this.doseRTh2.Value);
            this.doseTh1.Value = Math.Min(this.doseTh1.Value, this.doseTh2.Value);
            // The booleans map as they do in reading: true means R is shown and history is
            // periodic.
            this.ConfigParameters[(byte)ConfigureParams.Units] = this.mu_Rh.Checked;
            this.ConfigParameters[(byte)ConfigureParams.HistoryType] = this.historyTypePeriodic.Checked;
            // Minutes are turned back into seconds, so 5 becomes 300.
            this.ConfigParameters[(byte)ConfigureParams.HistoryStep] = this.historyStep.Value * 60M;
            foreach (var item in this.switches) {
                this.ConfigParameters[(byte)item.Key] = CHECKED(item.Value);
            }
            // The value screens are always shown; no control edits them.
            this.ConfigParameters[(byte)ConfigureParams.DERIndicationValue] = true;
            this.ConfigParameters[(byte)ConfigureParams.DEIndicationValue] = true;
            this.writer.RunWorkerAsync();
        }

        /// <summary>
        /// A threshold as the device stores it: in milliroentgen per hour.
        /// </summary>
        private double Stored(NumericUpDown threshold) {
            // The inverse of the conversion in _ConvertValues; with R shown, the source and target
            // units are the same.
            return Converter.CONVERT(new UnitValue(Convert.ToDouble(threshold.Value), this.ShownUnit), UnitCode.MROENTGEN_PER_HOUR).Value;
        }

        private void writer_DoWork(object sender, DoWorkEventArgs e) {
            // The clock read with the other parameters is not written back: it would put the device's
            // clock back by the time the panel was open.
            var parameters = new Dictionary<byte, object>(this.ConfigParameters);
            // The clock is removed from a copy, so the panel's dictionary keeps the value read
            // from the device.
            parameters.Remove((byte)ConfigureParams.DateTime);
            this.DeviceClass.DeviceConnection.SetDeviceParameters(this.DeviceInfo, parameters);
            if (this._synchronizeDateTime) {
                // Sets the device clock to this computer's local time at the moment of writing,
                // after the other parameters have been sent.
                this.DeviceClass.DeviceConnection.SetDateTime(this.DeviceInfo, DateTime.Now);
            }
        }

        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // EndWriting is raised after success, or after an error when no WriteError handler is
            // attached; otherwise the error goes only to WriteError.
            if ((e.Error != null) && (this.WriteError != null)) {
                this.WriteError(e.Error);
            }
            else if (this.EndWriting != null) {
                this.EndWriting(this, null);
            }
        }
    }
}
