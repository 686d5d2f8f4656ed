/*
 * Reads a device's sound, light, vibration, alarm threshold and history settings into the form's
 * controls, and writes the edited values back, using one BackgroundWorker for each direction. Read
 * and Write both return at once unless DeviceClass and DeviceInfo are set. The reader fills the
 * shared _configParameters dictionary from the device connection and fetches value ranges. Its
 * completion handler then applies those ranges and values to the controls. Write copies the
 * controls into the same dictionary, converting thresholds from the mSv unit code to Sieverts and
 * minutes to seconds, and the writer sends them. Failures from either worker are reported through
 * ReadError or WriteError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PM1300.Properties;
using Galraro.DimUnits;
using RDTShared;
using BrabeRen;

namespace PM1300
{
    public partial class ConfigureDevice : UserControl, IConfigureDevice
    {
        /// <summary>
        /// Per-parameter limits fetched by the reader. This stays null when the connection is not a
        /// DeviceConnection, and _SetRanges then keeps the designer limits.
        /// </summary>
        private Dictionary<ParameterId, BrabeRen.DeviceParamRange> ranges;
        #region Implementation Of IConfigurator

        public event EventHandler StartReading;
        public event EventHandler EndReading;
        public event EventHandler StartWriting;
        public event EventHandler EndWriting;
        public event ConfigurationError ReadError;
        public event ConfigurationError WriteError;
        public IDeviceClass DeviceClass { get; set; }
        public DeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// Raises StartReading before the worker starts. EndReading or ReadError follows later from
        /// reader_RunWorkerCompleted.
        /// </summary>
        public void Read(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
            {
                return;
            }
            if (StartReading != null)
                StartReading(this, null);
            // A BackgroundWorker runs one job at a time, so calling Read again while a read is
            // running makes RunWorkerAsync throw.
            reader.RunWorkerAsync();
            ShowProgress(reader, pb);
        }

        /// <summary>
        /// Raises StartWriting, fills _configParameters from the controls and starts the writer.
        /// EndWriting or WriteError follows from writer_RunWorkerCompleted.
        /// </summary>
        public void Write(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
            {
                return;
            }
            if (StartWriting != null)
            {
                StartWriting(this, null);
            }
            //—делаем панировку значений, по которым должны сработать предупреждени€ и тревоги
           
            if (doseRTh1.Value > doseRTh2.Value)
            {
                // The first threshold is lowered to the second rather than the second raised, so
                // 0.5 over 0.3 leaves both at 0.3.
                doseRTh1.Value = doseRTh2.Value;
            }
            

            // The dose pair follows the same rule as the dose-rate pair: the first never ends up
            // above the second.
            if (doseTh1.Value > doseTh2.Value)
            {
                doseTh1.Value = doseTh2.Value;
            }
         
         

            // The spinners hold values in the mSv unit code. Each threshold and the dose delta is
            // converted to Sieverts before storing, which is the reverse of _ConvertValues.
            UnitCode type = UnitCode.mSv;

            _configParameters[(byte)ConfigureParams.Volume] = soundLevel.Value;
            _configParameters[(byte) ConfigureParams.LED] = lightSignal.Checked;
            _configParameters[(byte)ConfigureParams.Vibro] = vibroSignal.Checked;
            // historyStep is in minutes and the device field is in seconds, so 5 becomes 300.
            _configParameters[(byte)ConfigureParams.HistoryInterval] =  Convert.ToInt32((historyStep.Value)*60);
            _configParameters[(byte)ConfigureParams.DoseRateThr1] = Converter.CONVERT(new UnitValue((Double)doseRTh1.Value, type), UnitCode.Sieverts).Value;
            _configParameters[(byte)ConfigureParams.DoseRateThr2] = Converter.CONVERT(new UnitValue((Double)doseRTh2.Value, type), UnitCode.Sieverts).Value;
            _configParameters[(byte)ConfigureParams.DoseThr1] = Converter.CONVERT(new UnitValue((Double)doseTh1.Value, type), UnitCode.Sieverts).Value;
            _configParameters[(byte)ConfigureParams.DoseThr2] = Converter.CONVERT(new UnitValue((Double)doseTh2.Value, type), UnitCode.Sieverts).Value;
            // Linear is stored whenever the cyclic button is not checked.
            _configParameters[(byte)ConfigureParams.HistoryIsLinear] = !historyTypeCyclic.Checked;
            // 0 means time-based recording and 1 means dose-based. The read side also treats only
            // 0 as time-based.
            _configParameters[(byte)ConfigureParams.HistoryType] = timeInc.Checked ? 0 : 1;
            _configParameters[(byte)ConfigureParams.HistoryDEDelta] = Converter.CONVERT(new UnitValue((double)nUDinc.Value, type), UnitCode.Sieverts).Value;
            // The dictionary is filled completely before the worker thread starts reading it.
            writer.RunWorkerAsync();
            ShowProgress(writer, pb);
        }
        #endregion

        private readonly List<Language> _langs = new List<Language>();
        /// <summary>
        /// Keyed by the byte value of each ConfigureParams member and shared by the reader and
        /// writer. After a read, the completion handler expects Int32 or Boolean entries for the
        /// keys it unboxes.
        /// </summary>
        private Dictionary<byte, Object> _configParameters = new Dictionary<byte, Object>();

        public ConfigureDevice()
        {
            InitializeComponent();
            _langs.Add(new Language {Label = Resources.LangEnglish, Value = 0});
            _langs.Add(new Language {Label = Resources.LangRussian, Value = 1});
            _langs.Add(new Language {Label = Resources.LangGerman, Value = 2});
            _langs.Add(new Language {Label = Resources.LangJapan, Value = 3});
            _langs.Add(new Language {Label = Resources.LangTurkish, Value = 4});

            // Pre-creates one null entry per ConfigureParams name so every key exists before the
            // first read. The unboxing cast needs byte as the enum's underlying type.
            foreach (string c in Enum.GetNames(typeof (ConfigureParams)))
            {
                byte v = (byte)Enum.Parse(typeof(ConfigureParams), c);
                _configParameters.Add(v, null);
            }
        }

        #region Additional methods

        private void ConfigureDevice_Load(object sender, EventArgs e)
        {
        }

        private void ShowProgress(BackgroundWorker bgw, ProgressBar pb)
        {
        }

        #endregion

        #region Read Section

        private void reader_DoWork(object sender, DoWorkEventArgs e)
        {
        
            // Runs on the worker thread, so it touches only the dictionary and ranges, never
            // controls. Any exception ends up in e.Error.
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref _configParameters);
            ranges = GetDeviceParamsRange(); 
        }

        private Dictionary<ParameterId, DeviceParamRange> GetDeviceParamsRange()
        {
            // Ranges come only from the concrete DeviceConnection type; any other connection
            // yields null.
            var conn = DeviceClass.DeviceConnection as DeviceConnection;
            if (conn != null)
            {
                return conn.GetRanges();
               
            }
            return null;
        }

        /// <summary>
        /// When a read failed and ReadError has a handler, the handler gets the exception, and
        /// neither the controls nor EndReading are touched.
        /// </summary>
        private void reader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (ReadError != null)
                {
                    ReadError(e.Error);
                    return;
                }
            }

            // Volume above the trackbar maximum of 5 is capped, so 7 shows as 5.
            soundLevel.Value = (Int32) _configParameters[(byte) ConfigureParams.Volume]>soundLevel.Maximum?soundLevel.Maximum : (Int32)_configParameters[(byte)ConfigureParams.Volume];
            soundLevel.Text = soundLevel.Value.ToString();
            lightSignal.Checked = (Boolean) _configParameters[(byte) ConfigureParams.LED];
            vibroSignal.Checked = (Boolean)_configParameters[(byte)ConfigureParams.Vibro];

            // Device seconds become whole minutes by integer division and Abs, then at least 1.
            // For example, 300 gives 5, 90 gives 1, and 30 gives 0, which is raised to 1.
            var history = Math.Abs((Int32)_configParameters[(byte)ConfigureParams.HistoryInterval] / 60);
            
            if (history < 1)
            {
                history = 1;
            }
            historyStep.Value = (Decimal)history;
            historyStep.Text = historyStep.Value.ToString();
            historyTypeLinear.Checked = (Boolean) _configParameters[(byte) ConfigureParams.HistoryIsLinear];
            historyTypeCyclic.Checked = !historyTypeLinear.Checked;

            timeInc.Checked = (Int32)_configParameters[(byte)ConfigureParams.HistoryType] == 0;
            doseInc.Checked = !timeInc.Checked;

            // Ranges must be set before _ConvertValues assigns the values, because a NumericUpDown
            // rejects a Value outside its Minimum and Maximum.
            _SetRanges();
            _ConvertValues();

            if (EndReading != null)
                EndReading(this, null);
        }

        /// <summary>
        /// Device limits are multiplied by 1000 for the mSv spinners, so Hi 0.01 gives a maximum of
        /// 10. The history maximum is seconds divided by 60 with integer division, so 86400 gives
        /// 1440, and its minimum stays 1 whatever the device reports.
        /// </summary>
        private void _SetRanges()
        {
            if (ranges != null)
            {
                doseRTh1.Maximum = Convert.ToDecimal((Double) ranges[ParameterId.DoseRateThr1].Hi*1000);
                doseRTh1.Minimum = Convert.ToDecimal((Double) ranges[ParameterId.DoseRateThr1].Lo*1000);

                doseRTh2.Maximum = Convert.ToDecimal((Double) ranges[ParameterId.DoseRateThr2].Hi*1000);
                doseRTh2.Minimum = Convert.ToDecimal((Double) ranges[ParameterId.DoseRateThr2].Lo*1000);

                doseTh1.Maximum = Convert.ToDecimal((Double) ranges[ParameterId.DoseThr1].Hi * 1000);
                doseTh1.Minimum = Convert.ToDecimal((Double) ranges[ParameterId.DoseThr1].Lo * 1000);

                doseTh2.Maximum = Convert.ToDecimal((Double) ranges[ParameterId.DoseThr2].Hi * 1000);
                doseTh2.Minimum = Convert.ToDecimal((Double) ranges[ParameterId.DoseThr2].Lo * 1000);

                historyStep.Maximum = (Decimal)Convert.ToInt32((Int32)ranges[ParameterId.HistoryInterval].Hi / 60);
                historyStep.Minimum = 1;

                nUDinc.Maximum = Convert.ToDecimal((Double)ranges[ParameterId.HistoryDEDelta].Hi * 1000);
                nUDinc.Minimum = Convert.ToDecimal((Double)ranges[ParameterId.HistoryDEDelta].Lo * 1000);
            }
        }
        /// <summary>
        /// Converts stored Sievert values to the mSv code for display and sets the unit labels in
        /// the connection's culture. Any exception is passed to ReadError instead of escaping, and
        /// assignments made before the failure stay in place.
        /// </summary>
        private void _ConvertValues()
        {
            try
            {
                UnitCode type = UnitCode.mSv;
                doseRTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseRateThr1]), UnitCode.Sieverts), type).Value);
                doseRTh1.Text = doseRTh1.Value.ToString();
                
                doseRTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseRateThr2]), UnitCode.Sieverts), type).Value);
                doseRTh2.Text = doseRTh2.Value.ToString();
               
                doseTh1.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseThr1]), UnitCode.Sieverts), type).Value);
                doseTh1.Text = doseTh1.Value.ToString();

                doseTh2.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.DoseThr2]), UnitCode.Sieverts), type).Value);
                doseTh2.Text = doseTh2.Value.ToString();

               
                nUDinc.Value = Convert.ToDecimal(Converter.CONVERT(new UnitValue(Convert.ToDouble(_configParameters[(byte)ConfigureParams.HistoryDEDelta]), UnitCode.Sieverts), type).Value);
                nUDinc.Text = nUDinc.Value.ToString();

                // Both dose-rate labels take the per-hour string. The dose and increment labels
                // below take the plain dose string.
                drth1l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                drth2l.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT_PER_HOUR", DeviceClass.DeviceConnection.Culture);
                dth1.Text = lbIncUnit.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);
                dth2.Text = Galraro.DimUnits.Properties.Resources.ResourceManager.GetString("MSIEVERT", DeviceClass.DeviceConnection.Culture);

                //—делаем панировку значений, по которым должны сработать предупреждени€ и тревоги
                if (doseRTh1.Value > doseRTh2.Value)
                {
                    // This uses the same ordering as Write, so a device holding the first
                    // threshold above the second shows both at the second's value.
                    doseRTh1.Value = doseRTh2.Value;
                }

                if (doseTh1.Value > doseTh2.Value)
                {
                    doseTh1.Value = doseTh2.Value;
                }
            }
            catch (Exception ex)
            {
                if (ReadError != null)
                    ReadError(ex);
            }
        }
        #endregion

        #region Write Section

        /// <summary>
        /// Sets the clock after the parameters, using the PC's local time at that moment, and only
        /// when the sync box was ticked.
        /// </summary>
        private void writer_DoWork(object sender, DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, _configParameters);
            if (_synchronizeDateTime)
            {
                DeviceClass.DeviceConnection.SetDateTime(DeviceInfo, DateTime.Now);
            }
        }

        /// <summary>
        /// EndWriting fires after a successful write, but not after a failure reported through
        /// WriteError.
        /// </summary>
        private void writer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (WriteError != null)
                {
                    WriteError(e.Error);
                    return;
                }
            }
            if (EndWriting != null)
                EndWriting(this, null);
        }

        #endregion

        private class Language
        {
            public Int32 Value { get; set; }
            public String Label { get; set; }
        }

        /// <summary>
        /// Enables the dose increment row for dose-based history and the interval row for
        /// time-based history. Both radio buttons call this, so it runs twice per switch with the
        /// same result.
        /// </summary>
        private void IncType_CheckedChanged(object sender, EventArgs e)
        {
            lbInc.Enabled = panelDoseIncrement.Enabled = doseInc.Checked;
            lpRI.Enabled = panelRecInt.Enabled = !doseInc.Checked;
        }
        /// <summary>
        /// Mirrors cbSync and starts false, so the clock is sent only after the user ticks the box.
        /// </summary>
        private Boolean _synchronizeDateTime;
        private void cbSync_CheckedChanged(object sender, EventArgs e)
        {
            _synchronizeDateTime = (sender as CheckBox).Checked;
        }
    }
}
