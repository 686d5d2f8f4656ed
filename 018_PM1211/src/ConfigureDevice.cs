/*
 * Lets the user view and edit a device's settings: dose-rate and dose thresholds, the display
 * unit, the history step and mode, and four block flags. Read starts a background worker that has
 * the device connection fill a shared dictionary keyed by ConfigureParams byte values, and its
 * completion handler copies the entries into the controls. Write does the reverse: it copies the
 * controls into the same dictionary and sends it from a second worker. Thresholds are kept in rh
 * in the dictionary and shown in the chosen unit, so ValueChanged handlers, _ConvertValues and
 * _SetRanges work together whenever values or the unit change. DeviceClass and DeviceInfo must be
 * set before Read or Write, and the Start, End and Error events bracket each operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Galraro.DimUnits;
using PM1211.Properties;
using RDTShared;

namespace PM1211
{
    public partial class ConfigureDevice : UserControl, IConfigureDevice
    {

        /// <summary>
        /// Backing delegates for the public events below. Each is null while nothing is subscribed,
        /// so every raise site checks first; events are raised with null EventArgs.
        /// </summary>
        private EventHandler startReading;
        private EventHandler endReading;
        private EventHandler startWriting;
        private EventHandler endWriting;
        /// <summary>
        /// Error callbacks behind ReadError and WriteError. readingException also receives the
        /// exceptions caught in _ConvertValues.
        /// </summary>
        private ConfigurationError readingException;
        private ConfigurationError writingException;
        /// <summary>
        /// Shared between the UI thread and both workers. Thresholds are stored as decimal in rh
        /// whatever unit is shown; the other entries hold the boxed types that the completion
        /// handler unboxes.
        /// </summary>
        private Dictionary<byte, Object> _configParameters = new Dictionary<byte, Object>();

        private readonly List<Language> _langs = new List<Language>();

        public ConfigureDevice()
        {
            InitializeComponent();

            // Value codes run from 0 to 4 in the order added.
            _langs.Add(new Language { Label = Resources.LangEnglish, Value = 0 });
            _langs.Add(new Language { Label = Resources.LangRussian, Value = 1 });
            _langs.Add(new Language { Label = Resources.LangGerman, Value = 2 });
            _langs.Add(new Language { Label = Resources.LangJapan, Value = 3 });
            _langs.Add(new Language { Label = Resources.LangTurkish, Value = 4 });

            // Creates one null entry per ConfigureParams name, so that later indexer reads and
            // writes find every key. Two names sharing a value would make Add throw
            // ArgumentException here.
            var names = Enum.GetNames(typeof(ConfigureParams));
            byte MaskID;
            foreach (var s in names)
            {
                MaskID = (byte)Enum.Parse(typeof(ConfigureParams), s);
                _configParameters.Add(MaskID, null);
            }

            // Both handlers fire when the selection moves. The Checked test lets only the newly
            // selected unit convert the values and reset the ranges.
            mu_Rh.CheckedChanged += (e, n) => { if (mu_Rh.Checked) { _ConvertValues(); _SetRanges(); } };
            mu_Sv.CheckedChanged += (e, n) => { if (mu_Sv.Checked) { _ConvertValues(); _SetRanges(); } };

            // Each change re-stores the threshold in rh, so the dictionary follows the controls.
            // These handlers also fire when code sets Value, as in _ConvertValues, Write and
            // _SetRanges.
            doseRTh1.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_RATE_TH1);
            doseRTh2.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_RATE_TH2);
            doseTh1.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_TH1);
            doseTh2.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DOSE_TH2);
        }

        /// <summary>
        /// Gets or sets the device class.
        /// </summary>
        /// <value>
        /// The device class.
        /// </value>
        public IDeviceClass DeviceClass { get; set; }
        /// <summary>
        /// Gets or sets the device info.
        /// </summary>
        /// <value>
        /// The device info.
        /// </value>
        public DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Handles the Load event of the ConfigureDevice control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ConfigureDevice_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Converts the shown value from the current unit to rh and stores it as decimal under cp.
        /// For example, in rh mode a shown 5 is stored as 5.
        /// </summary>
        private void _Convertvalue(NumericUpDown sender, ConfigureParams cp)
        {
            var unit = mu_Rh.Checked ? UnitCode.rh : UnitCode.sv;
            var resUnit = Converter.CONVERT(new UnitValue((double)sender.Value, unit), UnitCode.rh);
            _configParameters[(byte)cp] = Convert.ToDecimal(resUnit.Value);
        }

        #region IConfigureDevice Members

        /// <summary>
        /// Reads the device's parameters
        /// </summary>
        /// <param name="pb">A progress bar to view the progress.</param>
        public void Read(ProgressBar pb)
        {
            // If either is missing, the method returns silently and raises no events.
            if (DeviceClass == null || DeviceInfo == null)
                return;

            if (startReading != null)
            {
                startReading(this, null);
            }

            // RunWorkerAsync throws InvalidOperationException if the previous read is still
            // running. Results come back through reader_RunWorkerCompleted.
            reader.RunWorkerAsync();
            ShowProgress(reader, pb);
        }

        private void ShowProgress(BackgroundWorker bgw, ProgressBar pb)
        {
        }
        /// <summary>
        /// Writes the specified parameters to the device
        /// </summary>
        /// <param name="pb">A progress bar to view the progress.</param>
        public void Write(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
                return;

            if (startWriting != null)
            {
                startWriting(this, null);
            }

            // Threshold 1 is lowered to threshold 2 so the pair is ordered before sending: 3 and 2
            // become 2 and 2. Setting Value also fires ValueChanged.
            if (doseRTh1.Value > doseRTh2.Value)
            {
                doseRTh1.Value = doseRTh2.Value;
            }
            if (doseTh1.Value > doseTh2.Value)
            {
                doseTh1.Value = doseTh2.Value;
            }

            var unit = mu_Rh.Checked ? UnitCode.rh : UnitCode.sv;

            // The MU_SV entry holds true when mu_Rh is checked. reader_RunWorkerCompleted reads it
            // back the same way.
            _configParameters[(byte)ConfigureParams.MU_SV] = mu_Rh.Checked;
            _configParameters[(byte)ConfigureParams.OVERLAY_STEP] = historyStep.Value;

            // Each threshold is converted again from the shown unit to rh, so the sent values
            // match the controls after the clamping above.
            _configParameters[(byte)ConfigureParams.DOSE_RATE_TH1] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseRTh1.Value, unit), UnitCode.rh).Value);
            _configParameters[(byte)ConfigureParams.DOSE_RATE_TH2] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseRTh2.Value, unit), UnitCode.rh).Value);
            _configParameters[(byte)ConfigureParams.DOSE_TH1] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseTh1.Value, unit), UnitCode.rh).Value);
            _configParameters[(byte)ConfigureParams.DOSE_TH2] = Convert.ToDecimal(Converter.CONVERT(new UnitValue((double)doseTh2.Value, unit), UnitCode.rh).Value);

            // Stores 0 for cyclic and 1 otherwise. The reader maps 0 back to cyclic.
            _configParameters[(byte)ConfigureParams.OVERLAY_MODE] = historyTypeCyclic.Checked ? 0 : 1;

            _configParameters[(byte)ConfigureParams.BLOCK_DOSETH_CHANGE] = blockChangeDETresholds.Checked;
            _configParameters[(byte)ConfigureParams.BLOCK_DOSERATE_CHANGE] = blockChangeDERTresholds.Checked;
            _configParameters[(byte)ConfigureParams.BLOCK_CLEAR] = blockResetDE.Checked;
            _configParameters[(byte)ConfigureParams.BLOCK_OVERLAY] = blockChangeHistory.Checked;

            writer.RunWorkerAsync();
            ShowProgress(writer, pb);
        }

        #endregion
        #region Events
        private void reader_DoWork(object sender, DoWorkEventArgs e)
        {

            // Runs on a worker thread and touches no controls. The connection fills the dictionary
            // by ref, and any exception it throws arrives as e.Error in the completion handler.
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref _configParameters);
        }
        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An error is reported when a handler is subscribed; in either case the dictionary,
            // whose values may still be null, is not read.
            if (e.Error != null)
            {
                if (readingException != null)
                {
                    readingException(e.Error);
                }
                return;
            }

            // These are unboxing casts. OVERLAY_STEP and OVERLAY_MODE must come back as boxed int,
            // and the unit and block entries as bool, or InvalidCastException is thrown. A step
            // below 1 becomes 1.
            var o = (int)_configParameters[(byte)ConfigureParams.OVERLAY_STEP];
            if (o < 1) { o = 1; }
            historyStep.Value = o;
            historyStep.Text = historyStep.Value.ToString();
            historyTypeCyclic.Checked = (int)_configParameters[(byte)ConfigureParams.OVERLAY_MODE] == 0;
            historyTypeLinear.Checked = !historyTypeCyclic.Checked;

            // Changing Checked fires a unit handler, which already converts. The explicit
            // _ConvertValues call below covers the case where the unit is unchanged and no event
            // fires.
            mu_Rh.Checked = (bool)_configParameters[(byte)ConfigureParams.MU_SV];
            mu_Sv.Checked = !mu_Rh.Checked;
            _ConvertValues();

            blockChangeDETresholds.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_DOSETH_CHANGE];
            blockChangeDERTresholds.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_DOSERATE_CHANGE];
            blockResetDE.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_CLEAR];
            blockChangeHistory.Checked = (bool)_configParameters[(byte)ConfigureParams.BLOCK_OVERLAY];

            // Ranges are set after the values have been converted. _ConvertValues widens the
            // ranges first, so converted values are accepted before the ranges are narrowed.
            _SetRanges();

            if (endReading != null)
            {
                endReading(this, null);
            }
        }

        /// <summary>
        /// In rh the limits are 0.001 to 2000000; in sv they are 0.00001 to 20000. In both, the
        /// increment equals the minimum. NumericUpDown moves a Value that lies outside a new limit
        /// onto that limit, which fires ValueChanged and re-stores it in rh.
        /// </summary>
        private void _SetRanges()
        {
            var unit = mu_Rh.Checked ? UnitCode.rh : UnitCode.sv;
            if (unit == UnitCode.rh)
            {
                doseRTh1.Maximum = doseRTh2.Maximum
                = 2000000;
                doseTh1.Maximum = doseTh2.Maximum
                = 2000000;

                doseRTh1.Minimum = doseRTh2.Minimum
                    = doseRTh1.Increment = doseRTh2.Increment
                    = 0.001m;
                doseTh1.Minimum = doseTh2.Minimum
                    = doseTh1.Increment = doseTh2.Increment
                    = 0.001m;
            }
            else
            {
                doseRTh1.Maximum = doseRTh2.Maximum
                = 20000;
                doseTh1.Maximum = doseTh2.Maximum
                = 20000;

                doseRTh1.Minimum = doseRTh2.Minimum
                    = doseRTh1.Increment = doseRTh2.Increment
                    = 0.00001m;
                doseTh1.Minimum = doseTh2.Minimum
                    = doseTh1.Increment = doseTh2.Increment
                    = 0.00001m;
            }
        }
        /// <summary>
        /// Lets the threshold controls take the values of either unit, so that converted values
        /// are not refused before _SetRanges narrows the limits to the chosen unit.
        /// </summary>
        private void _WidenRanges()
        {
            // Math.Max and Math.Min only widen, so limits that are already wider stay as they are
            // across repeated calls.
            doseRTh1.Maximum = Math.Max(doseRTh1.Maximum, 2000000m);
            doseRTh2.Maximum = Math.Max(doseRTh2.Maximum, 2000000m);
            doseTh1.Maximum = Math.Max(doseTh1.Maximum, 2000000m);
            doseTh2.Maximum = Math.Max(doseTh2.Maximum, 2000000m);
            doseRTh1.Minimum = Math.Min(doseRTh1.Minimum, 0.00001m);
            doseRTh2.Minimum = Math.Min(doseRTh2.Minimum, 0.00001m);
            doseTh1.Minimum = Math.Min(doseTh1.Minimum, 0.00001m);
            doseTh2.Minimum = Math.Min(doseTh2.Minimum, 0.00001m);
        }
        /// <summary>
        /// Reads each stored rh threshold, converts it to the selected unit and shows it, then
        /// updates the unit labels and orders each pair. Setting each Value fires _Convertvalue,
        /// which writes the converted-back rh value into the dictionary.
        /// </summary>
        private void _ConvertValues()
        {
            try
            {
                var ucode = mu_Rh.Checked ? UnitCode.rh : UnitCode.sv;
                _WidenRanges();

                doseRTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_RATE_TH1]), UnitCode.rh), ucode).Value);
                doseRTh1.Text = doseRTh1.Value.ToString();

                doseRTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_RATE_TH2]), UnitCode.rh), ucode).Value);
                doseRTh2.Text = doseRTh2.Value.ToString();

                doseTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_TH1]), UnitCode.rh), ucode).Value);
                doseTh1.Text = doseTh1.Value.ToString();

                doseTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DOSE_TH2]), UnitCode.rh), ucode).Value);
                doseTh2.Text = doseTh2.Value.ToString();

                if (ucode == UnitCode.rh)
                {
                    // drth1l takes its string from the resource property, which uses the thread's
                    // UI culture. The other labels look theirs up in the connection's Culture.
                    drth1l.Text = Galraro.DimUnits.Properties.Resources.MREM_PER_HOUR;
                    drth2l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MREM_PER_HOUR", DeviceClass.DeviceConnection.Culture);

                    dth1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MREM", DeviceClass.DeviceConnection.Culture);
                    dth2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MREM", DeviceClass.DeviceConnection.Culture);
                }
                else
                {
                    drth1l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                    drth2l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);

                    dth1.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
                    dth2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
                }

                // Applies the same ordering rule as Write: threshold 1 is lowered to threshold 2
                // when it is larger.
                if (doseRTh1.Value > doseRTh2.Value)
                {
                    doseRTh1.Value = doseRTh2.Value;
                }
                if (doseTh1.Value > doseTh2.Value)
                {
                    doseTh1.Value = doseTh2.Value;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a null DeviceClass, a converter error or a value outside a
                // control's range, goes to ReadError subscribers, even when a unit change rather
                // than a read started the conversion. With no subscriber, the failure is dropped.
                if (readingException != null)
                {
                    readingException(ex);
                }
            }
        }

        private void writer_DoWork(object sender, DoWorkEventArgs e)
        {
            // Sends the whole dictionary on a worker thread, including entries that were never
            // filled. An exception arrives as e.Error below.
            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, _configParameters);
        }
        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // As with reading, a failure is reported when a WriteError handler is subscribed, and
            // EndWriting is not raised after a failure.
            if (e.Error != null)
            {
                if (writingException != null)
                {
                    writingException(e.Error);
                }
                return;
            }
            if (endWriting != null)
            {
                endWriting(this, null);
            }
        }

        #endregion
        #region newEvents
        /// <summary>
        /// Occurs when [start reading].
        /// </summary>
        public event EventHandler StartReading
        {
            // The custom accessors keep subscribers in the private delegate fields that the raise
            // sites check.
            add { startReading += value; }
            remove { startReading -= value; }
        }

        /// <summary>
        /// Occurs when [end reading].
        /// </summary>
        public event EventHandler EndReading
        {
            add { endReading += value; }
            remove { endReading -= value; }
        }
        /// <summary>
        /// Occurs when [start writing].
        /// </summary>
        public event EventHandler StartWriting
        {
            add { startWriting += value; }
            remove { startWriting -= value; }
        }

        /// <summary>
        /// Occurs when [end writing].
        /// </summary>
        public event EventHandler EndWriting
        {
            add { endWriting += value; }
            remove { endWriting -= value; }
        }
        /// <summary>
        /// Occurs when [reading error].
        /// </summary>
        public event ConfigurationError ReadError
        {
            add { readingException += value; }
            remove { readingException -= value; }
        }

        /// <summary>
        /// Occurs when [writing error].
        /// </summary>
        public event ConfigurationError WriteError
        {
            add { writingException += value; }
            remove { writingException -= value; }
        }
        #endregion

        /// <summary>
        /// Pairs a localized display label with a numeric language code.
        /// </summary>
        private class Language
        {
            public int Value { get; set; }
            public string Label { get; set; }
        }
    }
}
