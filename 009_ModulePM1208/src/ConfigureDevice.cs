/*
 * Lets the user read and write the PM1208 settings through DeviceClass.DeviceConnection on two
 * BackgroundWorker threads. Read raises StartReading and fetches the parameters on the reader
 * thread. The completion handler, back on the UI thread, copies them into the controls and raises
 * EndReading. Write copies the controls into the same dictionary on the UI thread; the writer
 * thread then sends it and, when the box is ticked, the PC clock. Errors from either thread come
 * back through ReadError or WriteError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RDTShared;

namespace Module_PM1208
{
    /// <summary>
    /// The PM1208 configuration panel: the thresholds, the history (mode, step, delay) and the alarm
    /// clock, as PM1208Work reads and writes them, and the clock set on request. The thresholds are shown
    /// as the device keeps them: dose rate in hundredths, dose in thousandths of its units.
    /// </summary>
    public class ConfigureDevice : UserControl, IConfigureDevice
    {
        /// <summary>The parameters the panel shows and writes back.</summary>
        private static readonly ConfigureParams[] EDITED =
        {
            ConfigureParams.DoseRateTh1, ConfigureParams.DoseTh1, ConfigureParams.HistoryType, ConfigureParams.HistoryStep,
            ConfigureParams.HistoryDelay, ConfigureParams.AlarmTime, ConfigureParams.IsAlarmOn
        };

        /// <summary>
        /// Keys are the EDITED bytes. The connection reads them to know which values to fetch and
        /// may replace the whole dictionary through its ref parameter, so the field is not
        /// readonly. The same object is shared with the worker threads, and Write fills it before
        /// its worker starts.
        /// </summary>
        private Dictionary<byte, object> ConfigParameters = new Dictionary<byte, object>();
        private readonly BackgroundWorker reader = new BackgroundWorker();
        private readonly BackgroundWorker writer = new BackgroundWorker();
        /// <summary>
        /// The maxima follow the decimal places: 9999.99 for the rate in hundredths and 9999.999
        /// for the dose in thousandths. The minimum stays at the default 0.
        /// </summary>
        private readonly NumericUpDown doseRTh1 = new NumericUpDown { DecimalPlaces = 2, Maximum = 9999.99M, Width = 90 };
        private readonly NumericUpDown doseTh1 = new NumericUpDown { DecimalPlaces = 3, Maximum = 9999.999M, Width = 90 };
        private readonly Label mu_thDR1 = new Label { AutoSize = true }, mu_thD1 = new Label { AutoSize = true };
        private readonly RadioButton historyTimer = new RadioButton { Text = "On the timer", AutoSize = true };
        private readonly RadioButton historyThreshold = new RadioButton { Text = "On thresholds", AutoSize = true, Checked = true };
        private readonly DateTimePicker historyStep = TIME("HH:mm:ss"), historyDelay = TIME("HH:mm:ss"), alarmTime = TIME("HH:mm");
        private readonly CheckBox alarmOn = new CheckBox { Text = "On", AutoSize = true };
        private readonly CheckBox Synchronize = new CheckBox { Text = "Set the clock", AutoSize = true };
        /// <summary>
        /// The worker thread reads this copy of the box rather than the control itself; the
        /// CheckedChanged handler keeps it in step.
        /// </summary>
        private bool _synchronizeDateTime;

        public IDeviceClass DeviceClass { get; set; }

        public DeviceInfo DeviceInfo { get; set; }

        public event EventHandler StartReading;
        public event EventHandler EndReading;
        public event EventHandler StartWriting;
        public event EventHandler EndWriting;
        public event ConfigurationError ReadError;
        public event ConfigurationError WriteError;

        public ConfigureDevice()
        {
            foreach (var param in EDITED)
            {
                // Null values only reserve the keys until the device fills them.
                ConfigParameters.Add((byte)param, null);
            }
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The unit labels come from the DimUnits resources in the thread's current culture.
            mu_thDR1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN_PER_HOUR", culture);
            mu_thD1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", culture);
            var column = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            column.Controls.Add(GROUP("Thresholds",
                ROW(new Label { Text = "Dose rate", Width = 90 }, doseRTh1, mu_thDR1),
                ROW(new Label { Text = "Dose", Width = 90 }, doseTh1, mu_thD1)));
            column.Controls.Add(GROUP("History",
                ROW(new Label { Text = "Records", Width = 90 }, historyThreshold, historyTimer),
                ROW(new Label { Text = "Step", Width = 90 }, historyStep),
                ROW(new Label { Text = "Delay", Width = 90 }, historyDelay)));
            column.Controls.Add(GROUP("Alarm clock", ROW(new Label { Text = "Time", Width = 90 }, alarmTime, alarmOn)));
            column.Controls.Add(Synchronize);
            Controls.Add(column);
            Size = new Size(360, 330);
            Synchronize.CheckedChanged += (sender, e) => _synchronizeDateTime = Synchronize.Checked;
            reader.DoWork += reader_DoWork;
            reader.RunWorkerCompleted += reader_RunWorkerCompleted;
            writer.DoWork += writer_DoWork;
            writer.RunWorkerCompleted += writer_RunWorkerCompleted;
        }

        private static DateTimePicker TIME(string format)
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = format, ShowUpDown = true, Width = 90 };
        }

        private static FlowLayoutPanel ROW(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        private static GroupBox GROUP(string text, params Control[] rows)
        {
            var column = new FlowLayoutPanel { Location = new Point(6, 16), FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
            column.Controls.AddRange(rows);
            // The group's height is the stacked rows' preferred height plus 28 for the caption and
            // the bottom margin.
            var group = new GroupBox { Text = text, Size = new Size(340, column.PreferredSize.Height + 28) };
            group.Controls.Add(column);
            return group;
        }

        public void Read(ProgressBar pb)
        {
            // Without a device class or a device, the call returns without raising any event.
            if (DeviceClass == null || DeviceInfo == null) return;
            if (StartReading != null) StartReading(this, null);
            // RunWorkerAsync throws InvalidOperationException if a read is still running.
            reader.RunWorkerAsync();
        }

        private void reader_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref ConfigParameters);
        }

        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On a failed read only ReadError is raised; EndReading is not, and the controls keep
            // their values.
            if (e.Error != null)
            {
                if (ReadError != null) ReadError(e.Error);
                return;
            }
            try
            {
                // The unboxing casts need the exact stored types (decimal, TimeSpan, bool); any
                // other type throws and the error box below is shown. Values over the maximum are
                // clamped, so 12000.5 becomes 9999.99. A negative value is below the control's
                // minimum and throws. Either way, the controls after the failing one keep their
                // old values.
                doseRTh1.Value = Math.Min(doseRTh1.Maximum, (decimal)ConfigParameters[(byte)ConfigureParams.DoseRateTh1]);
                doseTh1.Value = Math.Min(doseTh1.Maximum, (decimal)ConfigParameters[(byte)ConfigureParams.DoseTh1]);
                // Convert.ToByte accepts any numeric type here; 1 selects the timer and every
                // other value selects the thresholds.
                historyTimer.Checked = Convert.ToByte(ConfigParameters[(byte)ConfigureParams.HistoryType]) == 1;
                historyThreshold.Checked = !historyTimer.Checked;
                // The TimeSpan is shown as a time of today; the pickers display only its time
                // part.
                historyStep.Value = DateTime.Today + (TimeSpan)ConfigParameters[(byte)ConfigureParams.HistoryStep];
                historyDelay.Value = DateTime.Today + (TimeSpan)ConfigParameters[(byte)ConfigureParams.HistoryDelay];
                alarmTime.Value = DateTime.Today + (TimeSpan)ConfigParameters[(byte)ConfigureParams.AlarmTime];
                alarmOn.Checked = (bool)ConfigParameters[(byte)ConfigureParams.IsAlarmOn];
            }
            catch (Exception ex)
            {
                new SysErrorMessage(ex).ShowDialog();
            }
            // EndReading follows even when the values could not be shown.
            if (EndReading != null) EndReading(this, null);
        }

        public void Write(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null) return;
            if (StartWriting != null) StartWriting(this, null);
            ConfigParameters[(byte)ConfigureParams.DoseRateTh1] = doseRTh1.Value;
            ConfigParameters[(byte)ConfigureParams.DoseTh1] = doseTh1.Value;
            ConfigParameters[(byte)ConfigureParams.HistoryType] = historyTimer.Checked ? (byte)1 : (byte)0;
            ConfigParameters[(byte)ConfigureParams.HistoryStep] = historyStep.Value.TimeOfDay;
            ConfigParameters[(byte)ConfigureParams.HistoryDelay] = historyDelay.Value.TimeOfDay;
            // Seconds are dropped because the alarm picker shows only hours and minutes, so
            // 07:30:45 is written as 07:30:00.
            ConfigParameters[(byte)ConfigureParams.AlarmTime] = new TimeSpan(alarmTime.Value.Hour, alarmTime.Value.Minute, 0);
            ConfigParameters[(byte)ConfigureParams.IsAlarmOn] = alarmOn.Checked;
            writer.RunWorkerAsync();
        }

        private void writer_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, ConfigParameters);
            // The clock is set only after the parameters were sent without an exception.
            if (_synchronizeDateTime)
            {
                DeviceClass.DeviceConnection.SetDateTime(DeviceInfo, DateTime.Now);
            }
        }

        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (WriteError != null) WriteError(e.Error);
            }
            else if (EndWriting != null)
            {
                EndWriting(this, null);
            }
        }
    }
}
