/*
 * Reads and writes a device's history interval, history mode and four alarm thresholds through a
 * user control. The values pass through _configParameters, a dictionary keyed by byte parameter
 * codes; the controls show mSv/h, while the dictionary holds R/h for the thresholds and seconds
 * for the interval. Read resets the controls and starts the reader worker, which fills the
 * dictionary and fetches the allowed ranges; its completion handler then fills the history
 * controls, applies the ranges and converts the thresholds for display. Write keeps each first
 * threshold no higher than the second, converts every control into the dictionary and starts the
 * writer worker, which sends it. DeviceClass and DeviceInfo must be set first, or Read and Write
 * return without raising any event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RDTShared;
using PM1904Library;
using PM1904wrap;
using Galraro.DimUnits;
using PM1904.Properties;
using System.Runtime.InteropServices;

namespace PM1904
{
    [ComVisible(false)]
    public partial class ConfigureDevice : UserControl,IConfigureDevice
    {
        #region IConfigureDevice Members
        public IDeviceClass DeviceClass { get; set; }
        public DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Shared by the UI thread and both workers: the reader gets it by ref and may replace it,
        /// and the writer sends it as it is.
        /// </summary>
        Dictionary<byte, Object> _configParameters = new Dictionary<byte, Object>();

        public ConfigureDevice()
        {
            InitializeComponent();
            // Each entry pairs a resource label with a numeric code from 0 to 4.
            _langs.Add(new Language { Label = Resources.LangEnglish, Value = 0 });
            _langs.Add(new Language { Label = Resources.LangRussian, Value = 1 });
            _langs.Add(new Language { Label = Resources.LangGerman, Value = 2 });
            _langs.Add(new Language { Label = Resources.LangJapan, Value = 3 });
            _langs.Add(new Language { Label = Resources.LangTurkish, Value = 4 });

            // Every parameter starts as null, and the completion handlers read them only after a
            // read has filled them.
            var cps = new Dictionary<DeviceParamName, Object>
                {
                    { DeviceParamName.HistoryInterval, null },
                    { DeviceParamName.HistoryLinear, null },
                    { DeviceParamName.DoseRateThr1, null },
                    { DeviceParamName.DoseRateThr2, null },
                    { DeviceParamName.DoseThr1, null },
                    { DeviceParamName.DoseThr2, null }
                };


            // The keys come from a dictionary, so they cannot repeat, and each one is stored as
            // its byte value.
            foreach (var key in cps)
            {
                _configParameters.Add((byte)key.Key, key.Value);
            }
        }

        #region Events

        public event EventHandler StartReading;
        public event EventHandler EndReading;

        public event EventHandler StartWriting;
        public event EventHandler EndWriting;

        public event ConfigurationError ReadError;
        public event ConfigurationError WriteError;
        
        readonly List<Language> _langs = new List<Language>();

        #endregion

        private void ConfigureDevice_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Attached as the ValueChanged handler for each threshold control, so every edit converts
        /// the shown mSv/h value to R/h and stores it at once.
        /// </summary>
        private void _Convertvalue(NumericUpDown sender, ConfigureParams cp)
        {
            var value = new UnitValue(Convert.ToDouble(sender.Value), UnitCode.mSv_per_h);
            _configParameters[(byte)cp] = Converter.CONVERT(value, UnitCode.R_per_h).Value;
        }

        /// <summary>
        /// Once a read has attached the ValueChanged handlers, the resets below also overwrite the
        /// dictionary's threshold entries before the worker starts.
        /// </summary>
        public void Read(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null) return;
            if (StartReading != null) StartReading(this, null);
            
            // Before a new read starts, the fields are reset to each control's current
            // minimum so stale values are not shown while the background read runs.
            doseRTh1.Value = doseRTh1.Minimum; doseRTh2.Value = doseRTh2.Minimum;
            doseTh1.Value = doseTh1.Minimum; doseTh2.Value = doseTh2.Minimum;                       

            // BackgroundWorker throws InvalidOperationException if a read is already running.
            reader.RunWorkerAsync();
            ShowProgress(reader, pb);
        }

        private void ShowProgress(BackgroundWorker bgw, ProgressBar pb)
        {
        }

        public void Write(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null) return;
            if (StartWriting != null) StartWriting(this, null);

            // For example, with doseRTh1 at 0.5 and doseRTh2 at 0.3, doseRTh1 becomes 0.3 before
            // both are converted.
            if (doseRTh1.Value > doseRTh2.Value) doseRTh1.Value = doseRTh2.Value;
            if (doseTh1.Value > doseTh2.Value) doseTh1.Value = doseTh2.Value;
            
            const UnitCode units = UnitCode.mSv_per_h;

            // The control holds minutes and the device gets seconds, so 15 becomes 900 and the
            // maximum of 1080 becomes 64800.
            _configParameters[(byte)ConfigureParams.HistoryInterval]= Convert.ToInt32(historyStep.Value * 60);
            _configParameters[(byte)ConfigureParams.DoseRateThr1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseRTh1.Value), units), UnitCode.R_per_h).Value;
            _configParameters[(byte)ConfigureParams.DoseRateThr2] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseRTh2.Value), units), UnitCode.R_per_h).Value;
            _configParameters[(byte)ConfigureParams.DoseThr1] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseTh1.Value), units), UnitCode.R_per_h).Value;
            _configParameters[(byte)ConfigureParams.DoseThr2] = Converter.CONVERT(new UnitValue(Convert.ToDouble(doseTh2.Value), units), UnitCode.R_per_h).Value;
            _configParameters[(byte)ConfigureParams.HistoryLinear] = !historyTypeCyclic.Checked;

            // The dictionary is sent from the worker thread, while threshold edits made during the
            // write still update it through their ValueChanged handlers.
            writer.RunWorkerAsync();
            ShowProgress(writer, pb);
        }

        #endregion
        
        /// <summary>
        /// Runs off the UI thread, so exceptions thrown here reach the completion handler as
        /// e.Error rather than the caller of Read.
        /// </summary>
        private void reader_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref _configParameters);
            ranges = PM1904wrap.DeviceDrv.ReadParamsRanges();
        }

        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // After a read error the method returns, raising ReadError if a handler is attached.
            // When no WriteError handler is attached, a failed write carries on.
            if (e.Error != null)
            {
                if (ReadError != null) ReadError(e.Error);
                return;
            }
            // Seconds are turned back into minutes with integer division: 900 gives 15, 30 gives 0
            // and is raised to 1, and -120 gives 2. A stored value above 64800 seconds gives more
            // than 1080, and setting historyStep.Value then throws.
            int time = Math.Abs((int)_configParameters[(byte)ConfigureParams.HistoryInterval] / 60);
            if (time < 1) time = 1;

            historyStep.Value = time; 
            historyStep.Text = historyStep.Value.ToString();
            
            // A true HistoryLinear means linear logging. Write stores the inverse of
            // historyTypeCyclic under the same key.
            historyTypeLinear.Checked = (bool)_configParameters[(byte)ConfigureParams.HistoryLinear];
            historyTypeCyclic.Checked = !historyTypeLinear.Checked;
            
            // Ranges are applied before the values are converted, so each converted value is
            // checked against the device's own limits rather than the designer defaults.
            _SetRanges();
            _ConvertValues();
            // If _ConvertValues fails, ReadError has already been raised, and EndReading is raised
            // after it as well.
            if (EndReading != null) EndReading(this, null);
        }

        /// <summary>
        /// Filled by each read; the limits are multiplied by 1000 to reach the units the controls
        /// show.
        /// </summary>
        Dictionary<DeviceParamName, PM1904Library.DeviceParamRange> ranges; //Параметры/Пределы
       
        private void _SetRanges()
        {
            // The limits are applied only when both dose-rate ranges have Hi and Lo set; the dose
            // ranges themselves are not checked. For example, a Hi of 0.12 becomes a Maximum of
            // 120. Changing Minimum or Maximum clamps the current Value, which can fire
            // ValueChanged.
            if (ranges[DeviceParamName.DoseRateThr1].Hi != null && ranges[DeviceParamName.DoseRateThr1].Lo != null &&
            ranges[DeviceParamName.DoseRateThr2].Hi != null && ranges[DeviceParamName.DoseRateThr2].Lo != null)
            {
                doseRTh1.Maximum = Convert.ToDecimal (((double)ranges[DeviceParamName.DoseRateThr1].Hi) * 1000);
                doseRTh1.Minimum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseRateThr1].Lo) * 1000);
                doseRTh2.Minimum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseRateThr2].Lo) * 1000);
                doseRTh2.Maximum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseRateThr2].Hi) * 1000);
                doseTh1.Minimum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseThr1].Lo) * 1000);
                doseTh1.Maximum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseThr1].Hi) * 1000);
                doseTh2.Minimum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseThr2].Lo) * 1000);
                doseTh2.Maximum = Convert.ToDecimal(((double)ranges[DeviceParamName.DoseThr2].Hi) * 1000);                    
            }
            // These handlers are added again on every successful read, so after several reads one
            // edit runs the same conversion several times, storing the same result each time.
            doseRTh1.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseRateThr1);
            doseRTh2.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseRateThr2);
            doseTh1.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseThr1);
            doseTh2.ValueChanged += (sender, e) => _Convertvalue(sender as NumericUpDown, ConfigureParams.DoseThr2);
        }
        private void _ConvertValues()
        {

            try
            {
                const UnitCode units = UnitCode.mSv_per_h;

                // The value stored in R/h is converted to mSv/h for display. If the converted
                // value falls outside the control's Minimum and Maximum, setting it throws, and
                // the catch below ends the method early and reports the failure through
                // ReadError. The later controls and the unit labels are then not updated.
                doseRTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseRateThr1]), UnitCode.R_per_h), units).Value);
                doseRTh1.Text = doseRTh1.Value.ToString();

                doseRTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseRateThr2]), UnitCode.R_per_h), units).Value);
                doseRTh2.Text = doseRTh2.Value.ToString();
                doseTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseThr1]), UnitCode.R_per_h), units).Value);
                doseTh1.Text = doseTh1.Value.ToString();
                doseTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseThr2]), UnitCode.R_per_h), units).Value);
                doseTh2.Text = doseTh2.Value.ToString();

                if (units == UnitCode.mR_per_h)
                {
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

                // Keeps the same threshold order as Write; through the ValueChanged handlers, the
                // lowered value also replaces the stored R/h value.
                if (doseRTh1.Value > doseRTh2.Value) doseRTh1.Value = doseRTh2.Value;
                if (doseTh1.Value > doseTh2.Value) doseTh1.Value = doseTh2.Value;
            }
            catch (Exception ex)
            { if (ReadError != null) ReadError(ex); }            
        }

        /// <summary>
        /// Runs off the UI thread; a failure reaches writer_RunWorkerCompleted as e.Error.
        /// </summary>
        private void writer_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, _configParameters);
        }

        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A successful write raises only EndWriting, and a failed one with a handler attached
            // raises only WriteError, so each write ends with one of the two.
            if (e.Error != null && WriteError != null)
            {
                WriteError(e.Error);
                return;
            }
            if (EndWriting != null) EndWriting(this, null);
        }

        /// <summary>
        /// Holds a numeric language code alongside the label shown for it.
        /// </summary>
        private class Language
        {
            public int Value { get; set; }
            public string Label { get; set; }
        }
    }
}
