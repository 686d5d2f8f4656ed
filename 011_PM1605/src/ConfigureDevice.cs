/*
 * Lets the user view and edit a device's signal, unit, history and dose-threshold settings, and
 * moves them to and from the device on two BackgroundWorkers through DeviceClass.DeviceConnection.
 * Everything passes through _configParameters, a dictionary keyed by the byte value of each
 * parameter name. Read fills it and the ranges field off the UI thread, then
 * reader_RunWorkerCompleted copies the values into the controls. Thresholds are stored in uR_H and
 * converted to the chosen Rh or Sv unit for display. Write copies the controls back, keeping each
 * first threshold at or below the second, and then starts the writer.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RDTShared;

#endregion

namespace PM1605
{
    public partial class ConfigureDevice : UserControl, IConfigureDevice
    {
        /// <summary>
        /// Holds the four thresholds as doubles in uR_H, Volume and HistoryInterval as ints, and
        /// the switches as bools. reader_RunWorkerCompleted casts the entries straight to int and
        /// bool, so any other stored type makes that handler throw InvalidCastException.
        /// </summary>
        private Dictionary<byte, object> _configParameters;
        private readonly List<Language> _langs;
        #region Prop

        /// <summary>
        /// Read and Write both return at once, raising no event, unless DeviceClass and DeviceInfo
        /// are both set.
        /// </summary>
        public IDeviceClass DeviceClass { get; set; }
        public DeviceInfo DeviceInfo { get; set; }

        #endregion

        public ConfigureDevice()
        {
            _configParameters = new Dictionary<byte, object>();
            _langs = new List<Language>();
            InitializeComponent();
            // Value is the numeric code paired with each localized label, here 0 to 4.
            _langs.Add(new Language { Value = 0, Label = Properties.Resources.LangEnglish });
            _langs.Add(new Language { Value = 1, Label = Properties.Resources.LangRussian });
            _langs.Add(new Language { Value = 2, Label = Properties.Resources.LangGerman });
            _langs.Add(new Language { Value = 3, Label = Properties.Resources.LangJapan });
            _langs.Add(new Language { Value = 4, Label = Properties.Resources.LangTurkish });

            var _dict = new Dictionary<PM1605Library.DeviceParamName, object> { 
                    { PM1605Library.DeviceParamName.Units, null },
                    { PM1605Library.DeviceParamName.Sound, null },
                    { PM1605Library.DeviceParamName.Leds, null},
                    { PM1605Library.DeviceParamName.Vibro, null },
                    { PM1605Library.DeviceParamName.DoseRateThr1, null },
                    { PM1605Library.DeviceParamName.DoseRateThr2, null },
                    { PM1605Library.DeviceParamName.DoseThr1, null },
                    { PM1605Library.DeviceParamName.DoseThr2, null },
                    { PM1605Library.DeviceParamName.Volume, null } ,
                    { PM1605Library.DeviceParamName.HistoryInterval, null },
                    { PM1605Library.DeviceParamName.HistoryLinear, null },
            };

            foreach (var item in _dict)
            {
                _configParameters.Add((byte)item.Key, item.Value);
            }
            // The bounds are widened before any handler is attached, because a NumericUpDown.Value
            // outside Minimum and Maximum throws ArgumentOutOfRangeException.
            _SetMaxRanges();

            // Each handler acts only for the button that became checked. It widens the bounds,
            // converts the stored uR_H values into the new unit, and then narrows to the device
            // ranges. Without the widening step, a converted value could pass the old Maximum and
            // throw.
            mu_Rh.CheckedChanged += (e, n) => { if (mu_Rh.Checked) { _SetMaxRanges(); _ConvertValues(); _SetRanges(); } };
            mu_Sv.CheckedChanged += (e, n) => { if (mu_Sv.Checked) { _SetMaxRanges(); _ConvertValues(); _SetRanges(); } };

            // Every edit of a threshold is stored back in uR_H straight away, so a later unit
            // switch converts from the edited value rather than the last one read.
            doseRTh1.ValueChanged += (sender, e) => { _Convertvalue((sender as NumericUpDown), ConfigureParams.DoseRateThr1); };
            doseRTh2.ValueChanged += (sender, e) => { _Convertvalue((sender as NumericUpDown), ConfigureParams.DoseRateThr2); };
            doseTh1.ValueChanged += (sender, e) => { _Convertvalue((sender as NumericUpDown), ConfigureParams.DoseThr1); };
            doseTh2.ValueChanged += (sender, e) => { _Convertvalue((sender as NumericUpDown), ConfigureParams.DoseThr2); };
        }
        
        private void ConfigureDevice_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the unit from mu_Rh and converts the control's value into uR_H. This also runs
        /// when _ConvertValues or _SetRanges changes a Value in code.
        /// </summary>
        private void _Convertvalue(NumericUpDown sender, ConfigureParams cp)
        {
            var unit = mu_Rh.Checked ? Galraro.DimUnits.UnitCode.RH : Galraro.DimUnits.UnitCode.SV;
            _configParameters[(byte)cp] = Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue((Double)sender.Value, unit), Galraro.DimUnits.UnitCode.uR_H).Value;
        }

        #region Etc

        public void Read(ProgressBar pb)
        {
            if (DeviceClass == null || DeviceInfo == null)
            {
                return;
            }

            // StartReading is raised on the UI thread before the worker starts. RunWorkerAsync
            // throws InvalidOperationException if a read is already running.
            if (StartReading != null)
            {
                StartReading(this, null);
            }
            reader.RunWorkerAsync();
            ShowProgress(reader, pb);
        }

        private void ShowProgress(System.ComponentModel.BackgroundWorker bgw, ProgressBar pb)
        {
        }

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

            // Example: if doseRTh1 is 5 and doseRTh2 is 3, doseRTh1 becomes 3. Its ValueChanged
            // handler stores that value, and the same entry is then overwritten below.
            if(doseRTh1.Value > doseRTh2.Value )
            {
                doseRTh1.Value = doseRTh2.Value;
            }
            if (doseTh1.Value > doseTh2.Value)
            {
                    doseTh1.Value = doseTh2.Value;  
            }

                var unit = mu_Rh.Checked ? Galraro.DimUnits.UnitCode.RH : Galraro.DimUnits.UnitCode.SV;
                _configParameters[(byte)PM1605Library.DeviceParamName.Volume] = (Int32)soundLevel.Value;
                _configParameters[(byte)PM1605Library.DeviceParamName.Sound] = soundSignal.Checked;
                _configParameters[(byte)PM1605Library.DeviceParamName.Leds] = lightSignal.Checked;
                _configParameters[(byte)PM1605Library.DeviceParamName.Vibro] = vibroSignal.Checked;
                // Stores 1 for Rh and 0 for Sv. The read side treats any nonzero value as Rh.
                _configParameters[(byte)PM1605Library.DeviceParamName.Units] = Convert.ToInt32(mu_Rh.Checked);
                // Converts minutes to seconds, so 15 becomes 900. The read side divides by 60
                // again.
                _configParameters[(byte)PM1605Library.DeviceParamName.HistoryInterval] = Convert.ToInt32(historyStep.Value *60);

                _configParameters[(byte)PM1605Library.DeviceParamName.DoseRateThr1] = Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue((Double)doseRTh1.Value, unit), Galraro.DimUnits.UnitCode.uR_H).Value;
                _configParameters[(byte)PM1605Library.DeviceParamName.DoseRateThr2] = Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue((Double)doseRTh2.Value, unit), Galraro.DimUnits.UnitCode.uR_H).Value;
                _configParameters[(byte)PM1605Library.DeviceParamName.DoseThr1] = Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue((Double)doseTh1.Value, unit), Galraro.DimUnits.UnitCode.uR_H).Value;
                _configParameters[(byte)PM1605Library.DeviceParamName.DoseThr2] = Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue((Double)doseTh2.Value, unit), Galraro.DimUnits.UnitCode.uR_H).Value;

                // Linear history is stored unless the cyclic button is checked.
                _configParameters[(byte)PM1605Library.DeviceParamName.HistoryLinear] = !historyTypeCyclic.Checked;
          

            writer.RunWorkerAsync();

            ShowProgress(writer, pb);
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls. The dictionary is passed by ref, so
        /// the connection may replace it. The ranges it reads are used later on the UI thread by
        /// _SetRanges.
        /// </summary>
        private void reader_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            DeviceClass.DeviceConnection.GetDeviceParameters(DeviceInfo, ref _configParameters);
            this.ranges = PM1605wrap.DeviceDrv.ReadParamsRanges();
        }
        /// <summary>
        /// Stays null until a read succeeds. Until then _SetRanges fails on the lookup and leaves
        /// the wide bounds from _SetMaxRanges in place.
        /// </summary>
        private Dictionary<PM1605Library.DeviceParamName, PM1605Library.DeviceParamRange> ranges;

        private void reader_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // When an error occurs the attached ReadError handler is told and the casts below are
            // skipped, since the values may never have been read.
            if (e.Error != null)
            {
                if (ReadError != null)
                    ReadError(e.Error);
                return;
            }

            // Volumes above soundLevel.Maximum (4) are clamped. Example: 7 shows as 4.
            if ((int)_configParameters[(byte)PM1605Library.DeviceParamName.Volume] > soundLevel.Maximum )
                soundLevel.Value = soundLevel.Maximum;
            else
                soundLevel.Value = (int)_configParameters[(byte)PM1605Library.DeviceParamName.Volume];

            soundLevel.Text = soundLevel.Value.ToString();

            soundSignal.Checked = (bool)_configParameters[(byte)PM1605Library.DeviceParamName.Sound];
            lightSignal.Checked = (bool)_configParameters[(byte)PM1605Library.DeviceParamName.Leds];
            vibroSignal.Checked = (bool)_configParameters[(byte)PM1605Library.DeviceParamName.Vibro];
            // Integer division truncates, and the result is forced to at least 1. Example: 900 s
            // gives 15, and 30 s gives 0, which is raised to 1. A result above historyStep.Maximum
            // (1080) makes the Value setter throw.
            var xhistoryStep =Math.Abs( (int)_configParameters[(byte)PM1605Library.DeviceParamName.HistoryInterval]/60 );
            if (xhistoryStep < 1)
                xhistoryStep = 1;
           historyStep.Value = Convert.ToDecimal(xhistoryStep);
            historyStep.Text = historyStep.Value.ToString();
            
            // The cyclic button is set explicitly as the complement of the linear flag.
            historyTypeLinear.Checked = (bool)_configParameters[(byte)PM1605Library.DeviceParamName.HistoryLinear];
            historyTypeCyclic.Checked = !historyTypeLinear.Checked;

            // Setting the unit radio buttons fires their CheckedChanged handlers, which convert
            // the stored uR_H values and apply ranges; the calls below then repeat the conversion
            // and the ranges so labels and limits are updated even when the unit did not change.
            mu_Rh.Checked = Convert.ToBoolean(_configParameters[(byte)PM1605Library.DeviceParamName.Units]);
            // mu_Sv is set as the complement of mu_Rh, so one unit button always ends up checked.
            mu_Sv.Checked = !mu_Rh.Checked;

               _ConvertValues();
            _SetRanges();

            // EndReading is raised only after a read without error, once every control has been
            // updated.
            if (EndReading != null)
            {
                EndReading(this, null);
            }
        }

        /// <summary>
        /// Device ranges are scaled into display units: by 1000 for Sv and 100000 for Rh. Example:
        /// a Hi of 0.5 gives a Maximum of 500 in Sv and 50000 in Rh. Lowering Maximum below a
        /// control's current Value pulls that Value down and fires its ValueChanged handler.
        /// </summary>
        void _SetRanges()
        {
            try
            {
                var unit = mu_Rh.Checked ? Galraro.DimUnits.UnitCode.RH : Galraro.DimUnits.UnitCode.SV;
                if (unit == Galraro.DimUnits.UnitCode.SV)
                {
                    doseRTh1.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr1].Hi*1000);
                    doseRTh1.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr1].Lo * 1000);
                    doseRTh2.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr2].Hi * 1000);
                    doseRTh2.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr2].Lo * 1000);

                    doseTh1.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr1].Hi * 1000);
                    doseTh1.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr1].Lo * 1000);
                    doseTh2.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr2].Hi * 1000);
                    doseTh2.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr2].Lo * 1000);
                }
                else
                {
                    doseRTh1.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr1].Hi * 100000);
                    doseRTh1.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr1].Lo * 100000);
                    doseRTh2.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr2].Hi * 100000);
                    doseRTh2.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseRateThr2].Lo * 100000);

                    doseTh1.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr1].Hi * 100000);
                    doseTh1.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr1].Lo * 100000);
                    doseTh2.Maximum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr2].Hi * 100000);
                    doseTh2.Minimum = Convert.ToDecimal((Double)ranges[PM1605Library.DeviceParamName.DoseThr2].Lo * 100000);
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets fixed wide bounds so that converted values fit before the device ranges are
        /// applied.
        /// </summary>
        void _SetMaxRanges()
        {
            doseRTh1.Maximum = doseRTh2.Maximum = 999000 ;
            doseRTh1.Minimum = doseRTh2.Minimum = doseTh1.Minimum = doseTh2.Minimum = 0.0001M ;
            doseTh1.Maximum = doseTh2.Maximum = 10000000;
        }
        /// <summary>
        /// Converts each stored uR_H threshold into the selected unit and updates the unit labels.
        /// Each Value assignment fires _Convertvalue, which stores the round-tripped value back.
        /// </summary>
        private void _ConvertValues()
        { 
             try 
		     {
                 var unit = mu_Rh.Checked ? Galraro.DimUnits.UnitCode.RH : Galraro.DimUnits.UnitCode.SV;
                 doseRTh1.Value = Convert.ToDecimal(Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue(Convert.ToDouble(_configParameters[(byte)PM1605Library.DeviceParamName.DoseRateThr1]), Galraro.DimUnits.UnitCode.uR_H), unit).Value);
                 doseRTh1.Text = doseRTh1.Value.ToString();

                 doseRTh2.Value = Convert.ToDecimal(Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue(Convert.ToDouble(_configParameters[(byte)PM1605Library.DeviceParamName.DoseRateThr2]), Galraro.DimUnits.UnitCode.uR_H), unit).Value);
                 doseRTh2.Text = doseRTh2.Value.ToString();

                 doseTh1.Value = Convert.ToDecimal(Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue(Convert.ToDouble(_configParameters[(byte)PM1605Library.DeviceParamName.DoseThr1]), Galraro.DimUnits.UnitCode.uR_H), unit).Value);
                 doseTh1.Text = doseTh1.Value.ToString();

                 doseTh2.Value = Convert.ToDecimal(Galraro.DimUnits.Converter.CONVERT(new Galraro.DimUnits.UnitValue(Convert.ToDouble(_configParameters[(byte)PM1605Library.DeviceParamName.DoseThr2]), Galraro.DimUnits.UnitCode.uR_H), unit).Value);
                 doseTh2.Text = doseTh2.Value.ToString();
                
                 if (unit == Galraro.DimUnits.UnitCode.RH)
                 {
                     drth1l.Text = Galraro.DimUnits.Properties.Resources.MREM_PER_HOUR;
                     // drth1l reads the resource property with the resource class's current
                     // culture, while the other three labels look up the connection's Culture.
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
               // Applies the same ordering rule as Write, so each first threshold never shows
               // above the second.
               if (doseRTh1.Value > doseRTh2.Value )
                 {
                     doseRTh1.Value = doseRTh2.Value;
                 }
                 if (doseTh1.Value > doseTh2.Value)
                 {
                     doseTh1.Value = doseTh2.Value;
                 }
		} catch (Exception ex) { if (ReadError != null) ReadError(ex); }
        }

        /// <summary>
        /// Runs on a worker thread and sends the dictionary exactly as Write filled it.
        /// </summary>
        private void writer_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            DeviceClass.DeviceConnection.SetDeviceParameters(DeviceInfo, _configParameters);
        }

        private void writer_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // With an error and no WriteError handler attached, execution falls through and
            // EndWriting is still raised.
            if (e.Error != null && WriteError != null)
            {
                WriteError(e.Error);
                return;
            }

            if (EndWriting != null)
            {
                EndWriting(this, null);
            }
        }
        #endregion

        #region IConfigureDevice Members

        public event EventHandler StartReading;
        public event EventHandler EndReading;
        public event EventHandler StartWriting;
        public event EventHandler EndWriting;
        public event RDTShared.ConfigurationError ReadError;
        public event RDTShared.ConfigurationError WriteError;

        #endregion

        /// <summary>
        /// Keeps at least one of the vibration, sound and light signals on. Example: with sound and
        /// light off, unchecking vibration checks it again. That assignment re-enters this handler,
        /// which then returns at the first check.
        /// </summary>
        private void Signal_CheckedChanged(object sender, EventArgs e)
        {
            if (vibroSignal.Checked) return;
            if (soundSignal.Checked || lightSignal.Checked) return;
            vibroSignal.Checked = true;
        }

        /// <summary>
        /// Pairs a numeric language code with its localized label.
        /// </summary>
        private class Language
        {
            public int Value { get; set; }
            public string Label { get; set; }
        }
    }
}
