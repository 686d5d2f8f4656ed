/*
 * Reads and writes a device's dose-rate and dose thresholds, history step, sound and vibration
 * flags, and optionally its clock. ConfigParameters is the single exchange buffer: the reader
 * worker fills it from DeviceClass.DeviceConnection, the completion handler copies it into the
 * controls, and Write copies the controls back before the writer worker sends it. Threshold
 * entries are held in Sv, while the boxes show mR/h or mSv depending on the selected radio button.
 * DeviceClass and DeviceInfo must both be set, or Read and Write return without raising any event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RDTShared;
using Polimaster.DimUnits;

namespace Module_PM1703MO1
{
    public partial class ConfigureDevice : UserControl, IConfigureDevice
    {
        /// <summary>
        /// Keyed by the byte value of each ConfigureParams member; the reader replaces entries on a
        /// worker thread through the ref argument, so the UI reads it only after completion.
        /// </summary>
        Dictionary<Byte, Object> ConfigParameters = new Dictionary<Byte,Object>();

        public ConfigureDevice()
        {
            InitializeComponent();

            // One entry per enum name, null until a read; two names sharing one value would make
            // Add throw on the duplicate key.
            foreach (var item in Enum.GetNames(typeof(ConfigureParams)))
            {
                Byte value = (byte)Enum.Parse(typeof(ConfigureParams), item);
                ConfigParameters.Add(value, null);
            }

            // Widest limits first, so a value assigned before any unit is chosen still fits.
            _SetMaxRanges();

            // Both buttons raise CheckedChanged when the selection moves, and only the newly
            // checked one acts, so conversion runs once. Order matters: widening first lets the
            // converted values be assigned without ArgumentOutOfRangeException, and narrowing
            // afterwards clamps any value outside the new unit's limits.
            mu_Rh.CheckedChanged += (b, e) =>
            {
                if (mu_Rh.Checked)
                  {
                    _SetMaxRanges();
                    _ConvertValues();
                    _SetRanges();
                  }
            };

            mu_Sv.CheckedChanged += (b, e) =>
            {
                if (mu_Sv.Checked)
                {
                    _SetMaxRanges();
                    _ConvertValues();
                    _SetRanges();
                }
            };

            // Keeps the Sv copy in step with every change, including assignments made by
            // _ConvertValues and Write.
            doseRTh1.ValueChanged += (sender, e) =>
            {
                _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseRateTh1);
            };

            doseRTh2.ValueChanged += (sender, e) =>
            {
                _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseRateTh2);
            };


            doseTh1.ValueChanged += (sender, e) =>
            {
                _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseTh1);
            };
        }

        public IDeviceClass DeviceClass { set; get; }
        public DeviceInfo DeviceInfo { set; get; }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException if an earlier read is still running.
        /// </summary>
        public void Read(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
                return;
            
            if (StartReading != null)
                StartReading(this, null);

            reader.RunWorkerAsync();
        }

        public void Write(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
                return;

            if (StartWriting != null)
                StartWriting(this, null);

            UnitCode currentUnit = mu_Rh.Checked ? UnitCode.mRh : UnitCode.mSv;

            // Keeps the first rate threshold no higher than the second, e.g. 5 and 2 become 2 and
            // 2; the assignment also fires ValueChanged.
            if (doseRTh1.Value > doseRTh2.Value)
                doseRTh1.Value = doseRTh2.Value;

            // True means mR/h is shown; the read handler casts this entry straight back to bool.
            ConfigParameters[(byte)ConfigureParams.DoseRateUnits] = mu_Rh.Checked;
            // Thresholds go out as double Sv values, whichever unit is on screen.
            ConfigParameters[(byte)ConfigureParams.DoseRateTh1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseRTh1.Value), currentUnit), UnitCode.Sv).Value;
            ConfigParameters[(byte)ConfigureParams.DoseRateTh2] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseRTh2.Value), currentUnit), UnitCode.Sv).Value;
            ConfigParameters[(byte)ConfigureParams.DoseTh1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseTh1.Value), currentUnit), UnitCode.Sv).Value;
            ConfigParameters[(byte)ConfigureParams.HistoryStep] = historyStep.Value;
            // Start and ShtoreqStatus are always sent as true, whatever the device reported.
            ConfigParameters[(byte)ConfigureParams.Start] = true;
            ConfigParameters[(byte)ConfigureParams.ShtoreqStatus] = true;
            ConfigParameters[(byte)ConfigureParams.AudioEnabled] = AudioEnabled.Checked;
            ConfigParameters[(byte)ConfigureParams.VibroEnabled] = VibroEnabled.Checked;


            writer.RunWorkerAsync();
        }

        public event EventHandler StartReading;
        public event EventHandler EndReading;
        public event EventHandler StartWriting;
        public event EventHandler EndWriting;
        
        public event ConfigurationError ReadError;
        public event ConfigurationError WriteError;

        /// <summary>
        /// Converts the box's displayed value to Sv and stores it as a decimal under the given key.
        /// </summary>
        private void _Convertvalue(NumericUpDown sender, ConfigureParams cp)
        {
            UnitCode currentUnit = mu_Rh.Checked ? UnitCode.mRh : UnitCode.mSv;
            ConfigParameters[(byte)cp] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)sender.Value, currentUnit), UnitCode.Sv).Value);
        }

        /// <summary>
        /// Each Value assignment fires ValueChanged, which re-stores the rounded box value in Sv.
        /// The unit labels use DeviceClass's connection culture, so DeviceClass must be set before
        /// a unit switch.
        /// </summary>
        private void _ConvertValues()
        {
            UnitCode currrentUnit = mu_Rh.Checked ? UnitCode.mRh : UnitCode.mSv;

            decimal value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(ConfigParameters[(byte)ConfigureParams.DoseRateTh1]), UnitCode.Sv), currrentUnit).Value);
            // Values are rounded to the 5 decimals the boxes show, so a value read is written
            // back unchanged.
            doseRTh1.Value = Math.Round(value,5);
            doseRTh1.Text = Math.Round(value, 5).ToString();

            value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(ConfigParameters[(byte)ConfigureParams.DoseRateTh2]), UnitCode.Sv), currrentUnit).Value);
            doseRTh2.Value = Math.Round(value, 5);
            doseRTh2.Text = Math.Round(value, 5).ToString();

            value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(ConfigParameters[(byte)ConfigureParams.DoseTh1]), UnitCode.Sv), currrentUnit).Value);
            doseTh1.Value = Math.Round(value, 5);
            doseTh1.Text = Math.Round(value, 5).ToString();

            if (currrentUnit == UnitCode.mRh)
            {
                mu_thDR1.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                mu_thDR2.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                mu_thD1.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MROENTGEN", DeviceClass.DeviceConnection.Culture);
            }
            else
            {
                mu_thDR1.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                mu_thDR2.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                mu_thD1.Text = Polimaster.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
            }
        }

        /// <summary>
        /// Runs on the worker thread; it touches no controls, and any exception surfaces as
        /// e.Error.
        /// </summary>
        private void reader_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref ConfigParameters);
        }

        /// <summary>
        /// On error, only ReadError is raised, EndReading is skipped and the controls keep their
        /// previous values.
        /// </summary>
        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (ReadError != null)
                    ReadError(e.Error);

                return;
            }

            // Drops the fraction and lifts anything below 1, e.g. 2.7 becomes 2 and 0 becomes 1.
            decimal step = Math.Truncate(Convert.ToDecimal(ConfigParameters[(byte)ConfigureParams.HistoryStep]));
            if (step < 1)
            {
                step = 1;
            }

            historyStep.Value = step;
            historyStep.Text = historyStep.Value.ToString();

            AudioEnabled.Checked = Convert.ToBoolean(ConfigParameters[(byte)ConfigureParams.AudioEnabled]);
            VibroEnabled.Checked = Convert.ToBoolean(ConfigParameters[(byte)ConfigureParams.VibroEnabled]);

            mu_Rh.Checked = ((bool)ConfigParameters[(byte)ConfigureParams.DoseRateUnits]);
            mu_Sv.Checked = !mu_Rh.Checked;
            // Called explicitly because CheckedChanged does not fire when the stored unit matches
            // the current selection, and the boxes would otherwise keep stale values.
            _ConvertValues();

            if (EndReading != null)
                EndReading(this, null);
        }

        /// <summary>
        /// The chained assignment gives Minimum and Increment the same value: 0.01 up to 999000 for
        /// mR/h, 0.0001 up to 9990 for mSv.
        /// </summary>
        private void _SetRanges()
        {
            UnitCode currrentUnit = mu_Rh.Checked ? UnitCode.mRh : UnitCode.mSv;
            if (currrentUnit == UnitCode.mRh)
            {
                doseRTh1.Maximum = doseRTh2.Maximum = doseTh1.Maximum = 999000;
                doseRTh1.Minimum = doseRTh2.Minimum = doseTh1.Minimum =
                doseRTh1.Increment = doseRTh2.Increment = doseTh1.Increment = 0.01M;
            }
            else
            {
                doseRTh1.Maximum = doseTh1.Maximum = doseRTh2.Maximum = 9990;
                doseRTh1.Minimum = doseRTh2.Minimum = doseTh1.Minimum =
                doseRTh1.Increment = doseRTh2.Increment = doseTh1.Increment = 0.0001M;
            }
        }
        private void _SetMaxRanges()
        {
            doseRTh1.Maximum = doseRTh2.Maximum = doseTh1.Maximum = 999000;
            doseRTh1.Minimum = doseRTh2.Minimum = doseTh1.Minimum =
            doseRTh1.Increment = doseRTh2.Increment = doseTh1.Increment = 0.0001M;
        }

        /// <summary>
        /// The clock is set only after the parameters are written, using the local time at that
        /// moment; a failure in either call reaches writer_RunWorkerCompleted as e.Error.
        /// </summary>
        private void writer_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, ConfigParameters);
            if (_synchronizeDateTime)
                DeviceClass.DeviceConnection.SetDateTime(DeviceInfo, DateTime.Now);
        }

        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (WriteError != null)
                    WriteError(e.Error);

                return;
            }

            if (EndWriting != null)
                EndWriting(this, null);
        }

        /// <summary>
        /// The flag is read by writer_DoWork when a write runs, not when the box changes.
        /// </summary>
        private void Synchronize_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (sender as CheckBox);
            _synchronizeDateTime =  cb.Checked;
        }
    }
}
