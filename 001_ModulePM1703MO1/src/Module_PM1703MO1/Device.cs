/*
 * Runs device operations over the IrDA driver on BackgroundWorker threads: reading and writing
 * settings, two single-word EEPROM writes, clearing history and downloading history records. Each
 * worker body calls FIND_DEVICE first, which rescans for a device, sets IsBt to pick one of two
 * device types and connects the shared DEVICE_INFO; the body then does its work and calls
 * Disconnect on its normal path. Settings travel through two static DeviceParameter tables, one
 * per device type, whose Get and Set delegates read and write properties of DEVICE_INFO, while
 * flag entries pack booleans into the StatDsp, StatAlarm and Mode09 bit words. Downloaded history
 * lands in HISTORY or History1703GN depending on IsBt, and UNIT_CODE follows one StatDsp bit.
 * CHECK_RESULT and GET_STRING_VALUE are byte-level helpers for device replies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IrDA;
using Module_PM1703MO1.Properties;
using Galraro.DimUnits;
using PM1703MO1_wrap;
using System.Linq;

namespace Module_PM1703MO1
{
    /// <summary>
    /// All members are static, so the whole program shares one driver, one DEVICE_INFO and one copy
    /// of each parameter table and history list.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Scan window in milliseconds for _DEVICE_LIST; the scan retries back to back, with no
        /// pause, until 5000 ms have passed and then throws NoDeviceException.
        /// </summary>
        private const int _C_TIME_OUT = 5000;
        /// <summary>
        /// Description filter for the first lookup in _DEVICE_LIST; a non-empty hit leaves IsBt
        /// false, which selects PARAMETERS and the HISTORY download path.
        /// </summary>
        private const string _DEV_DESCR = "GM_Pager";
        /// <summary>
        /// Description filter for the second lookup, tried only when the first lookup succeeds with
        /// an empty list; a non-empty hit sets IsBt true, which selects PM1703GM_PARAMETERS and
        /// History1703GN.
        /// </summary>
        private const string _DEVBT_DESCR = "PM_Pager";

        /// <summary>
        /// Single driver instance from the static constructor; DEVICE_INFO is built on it, and
        /// _CLEAR_HISTORY also sends raw command bytes through it directly.
        /// </summary>
        public static readonly IrDAdrv _IRDA;
        /// <summary>
        /// The six workers are created in the static constructor, each running one private method
        /// as its DoWork body. Nothing in this class serializes them, and all of them open and
        /// close the same DEVICE_INFO connection. An exception thrown by a body reaches
        /// RunWorkerCompleted through e.Error.
        /// </summary>
        public static readonly BackgroundWorker PARAM_READER;
        public static readonly BackgroundWorker PARAM_WRITER;
        public static readonly BackgroundWorker RESET_DOSE_PROCESSOR;
        public static readonly BackgroundWorker CLEAR_HISTORY_PROCESSOR;
        public static readonly BackgroundWorker FACTORY_RESET_PROCESSOR;
        /// <summary>
        /// Cancellation of this worker is polled between steps of _GET_HISTORY. Early returns do
        /// not set e.Cancel, because the DoWork lambda drops its event args, so RunWorkerCompleted
        /// sees Cancelled as false even after a cancel.
        /// </summary>
        public static readonly BackgroundWorker HISTORY_READER;
        /// <summary>
        /// Assigned only inside _DEVICE_LIST during a scan, so it describes the most recent scan;
        /// the write and history bodies save it before FIND_DEVICE and compare afterwards to detect
        /// that a device of the other type answered.
        /// </summary>
        public static bool IsBt { get; private set; }


        /// <summary>
        /// Both history lists are replaced with new instances at the start of each download, so
        /// code that kept a reference to an earlier list keeps the earlier records.
        /// </summary>
        public static List<HistoryRecord> HISTORY = new List<HistoryRecord>();
        public static List<HistoryRecord1703_GN> History1703GN = new List<HistoryRecord1703_GN>();
        /// <summary>
        /// Created once in the static constructor from _IRDA. The Get delegates in both tables are
        /// evaluated only when _READ_SETTINGS calls them, so they return whatever this object holds
        /// after Connect at that moment.
        /// </summary>
        public static DeviceInfo DEVICE_INFO;

        public static readonly List<DeviceParameter> PARAMETERS = new List<DeviceParameter>
                                                                  {
                                                                      new DeviceParameter
                                                                      {
                                                                            // Param 32 in a StatDsp entry is the bit that drives
                                                                            // UNIT_CODE, both when reading and when writing: set
                                                                            // gives UR_UNIT_RH, clear gives UR_UNIT_MU_RH.
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.INDICATION,
                                                                            Param   = 32,
                                                                            Name    = Resources.Roentgen_Scale,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.INDICATION,
                                                                            Param   = 32768,
                                                                            Name    = Resources.Show_Prefix_0s,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.INDICATION,
                                                                            Param   = 8,
                                                                            Name    = Resources.Show_Two_After_Comma,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.SOUND,
                                                                            Param   = 1,
                                                                            Name    = Resources.Allow_Sound,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.SOUND,
                                                                            Param   = 2,
                                                                            Name    = Resources.Allow_Vibrator,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.SOUND,
                                                                            Param   = 8,
                                                                            Name    = Resources.Allow_Button_Sound,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.SOUND,
                                                                            Param   = 128,
                                                                            Name    = Resources.Allow_Start_Calibration_Beep,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type    = DParamType.SOUND,
                                                                            Param   = 64,
                                                                            Name    = Resources.Allow_Sound_As_Light,
                                                                            Get     = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.BEHAVIOR,
                                                                            Param   = 8192,
                                                                            Name    = Resources.Quick_Off,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.BEHAVIOR,
                                                                            Param   = 1,
                                                                            Name    = Resources.Allow_Dose_Reset,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.BEHAVIOR,
                                                                            Param   = 512,
                                                                            Name    = Resources.Allow_Alarm_Setup,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type    = DParamType.BEHAVIOR,
                                                                            Param   = 1024,
                                                                            Name    = Resources.Enable_Coeff__n_Setup,
                                                                            Get     = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 52,
                                                                            Type    = DParamType.BEHAVIOR,
                                                                            Param   = 8199,
                                                                            Name    = Resources.Enable_Mode_0_9,
                                                                            Get     =
                                                                                () => DEVICE_INFO.Mode09
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.THRESHOLDS,
                                                                            Param   = 2,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.CoefficientNGamma,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.CoefficientNGamma =
                                                                                Convert.ToDouble(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.THRESHOLDS,
                                                                            Param   = 54,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.SearchThreshold,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.SearchThreshold =
                                                                                Convert.ToUInt16(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.THRESHOLDS,
                                                                            Param   = 112,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.ThresholdDER1,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.ThresholdDER1 =
                                                                                Convert.ToDouble(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.THRESHOLDS,
                                                                            Param   = 116,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.ThresholdDER2,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.ThresholdDER2 =
                                                                                Convert.ToDouble(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.THRESHOLDS,
                                                                            Param   = 108,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.ThresholdDE,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.ThresholdDE =
                                                                                Convert.ToDouble(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.HISTORY,
                                                                            Param   = 4,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.HistoryRecordingInterval,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.HistoryRecordingInterval =
                                                                                Convert.ToUInt16(
                                                                                    v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type    = DParamType.HISTORY,
                                                                            Param   = 0,
                                                                            Name    = "",
                                                                            Get     =
                                                                                () =>
                                                                                DEVICE_INFO.TimeBeforeFirstRecord,
                                                                            Set     =
                                                                                v =>
                                                                                DEVICE_INFO.TimeBeforeFirstRecord =
                                                                                Convert.ToUInt16(
                                                                                    v)
                                                                      }
                                                                  };

        /// <summary>
        /// Table used when IsBt is true, with the same FlagType and Param conventions as PARAMETERS
        /// but a different set of entries, including the neutron values and the extra flag bits
        /// 32768 in StatAlarm and 16 in StatDsp. Unlike PARAMETERS this field is not readonly, so
        /// the list itself can be replaced, not only edited.
        /// </summary>
        public static List<DeviceParameter> PM1703GM_PARAMETERS = new List<DeviceParameter>
                                                                  {
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type        = DParamType.INDICATION,
                                                                            Param       = 32,
                                                                            Name        = Resources.Roentgen_Scale,
                                                                            Get         = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type        = DParamType.SOUND,
                                                                            Param       = 1,
                                                                            Name        = Resources.Allow_Sound,
                                                                            Get         = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type        = DParamType.SOUND,
                                                                            Param       = 2,
                                                                            Name        = Resources.Allow_Vibrator,
                                                                            Get         = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 8192,
                                                                            Name        = Resources.Quick_Off,
                                                                            Get         = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 512,
                                                                            Name        = Resources.Allow_Alarm_Setup,
                                                                            Get         = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 1024,
                                                                            Name        = Resources.Enable_Coeff__n_Setup,
                                                                            Get         = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 52,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 8199,
                                                                            Name        = Resources.Enable_Mode_0_9,
                                                                            Get         = () => DEVICE_INFO.Mode09
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.THRESHOLDS,
                                                                            Param       = 2,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.CoefficientNGamma,
                                                                            Set         = v => DEVICE_INFO.CoefficientNGamma = Convert.ToDouble(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.THRESHOLDS,
                                                                            Param       = 102,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.ThresholdDER,
                                                                            Set         = v => DEVICE_INFO.ThresholdDER = Convert.ToDouble(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.THRESHOLDS,
                                                                            Param       = 32,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.CoefficientNNeutron,
                                                                            Set         = v => DEVICE_INFO.CoefficientNNeutron = Convert.ToDouble(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.THRESHOLDS,
                                                                            Param       = 54,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.SearchThreshold,
                                                                            Set         = v => DEVICE_INFO.SearchThreshold = Convert.ToUInt16(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.THRESHOLDS,
                                                                            Param       = 56,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.SearchNeutronThreshold,
                                                                            Set         = v => DEVICE_INFO.SearchNeutronThreshold = Convert.ToDouble(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 10,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 32768,
                                                                            Name        = Resources.Allow_Autocalbration,
                                                                            Get         = () => DEVICE_INFO.StatAlarm
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            FlagType    = 8,
                                                                            Type        = DParamType.BEHAVIOR,
                                                                            Param       = 16,
                                                                            Name        = Resources.Enable_neutron_registration,
                                                                            Get         = () => DEVICE_INFO.StatDsp
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.HISTORY,
                                                                            Param       = 4,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.HistoryRecordingInterval,
                                                                            Set         = v => DEVICE_INFO.HistoryRecordingInterval = Convert.ToUInt16(v)
                                                                      },
                                                                      new DeviceParameter
                                                                      {
                                                                            Type        = DParamType.HISTORY,
                                                                            Param       = 0,
                                                                            Name        = "",
                                                                            Get         = () => DEVICE_INFO.TimeBeforeFirstRecord,
                                                                            Set         = v => DEVICE_INFO.TimeBeforeFirstRecord = Convert.ToUInt16(v)
                                                                      }
                                                                  };

        /// <summary>
        /// Runs a full scan through _DEVICE_LIST on every access; when no device answers within the
        /// window the scan throws NoDeviceException rather than this property returning false.
        /// </summary>
        public static bool IS_DEVICE_FOUND
        {
            get { return _DEVICE_LIST.Count > 0; }
        }

        /// <summary>
        /// Scans on every get, trying the first description and, when that lookup succeeds but
        /// lists nothing, the second one. Example: the first lookup returns true with an empty list
        /// and the second returns true with one entry, so IsBt becomes true and that one-entry list
        /// is returned. A lookup that returns false just starts the next pass of the loop.
        /// </summary>
        public static List<string> _DEVICE_LIST
        {
            get
            {
                List<string> res = null;
                // The deadline is fixed once before the loop, while DateTime.Now is read again on
                // each pass.
                var endTime = DateTime.Now;
                endTime = endTime.AddMilliseconds(_C_TIME_OUT);
                while (endTime >= DateTime.Now)
                {
                    if (_IRDA.GetDevicesList(out res, _DEV_DESCR))
                    {
                        if (res != null && res.Count > 0)
                        {
                            // A device of the first type wins even when one of the second type is
                            // also present, because the second lookup is not reached on this path.
                            IsBt = false;
                            return res;
                        }
                        if (_IRDA.GetDevicesList(out res, _DEVBT_DESCR))
                        {
                            if (res != null && res.Count > 0)
                            {
                                // IsBt changes only on a non-empty second list; a null or empty
                                // result is still returned with IsBt left as the previous scan set
                                // it, and FIND_DEVICE then turns it into false.
                                IsBt = true;
                            }
                            return res;

                        }
                    }
                }
                // Reached only after the deadline passes without any list being returned.
                throw new NoDeviceException();
            }
        }

        /// <summary>
        /// Runs once, on first use of any Device member. An exception thrown here, including
        /// NoIrDaDeviceException, reaches the caller wrapped in TypeInitializationException, and
        /// every later use of Device throws again without retrying the constructor.
        /// </summary>
        static Device()
        {
            try
            {
                _IRDA = IrDAdrv.GetIrDAdrv();
            }
            catch (Exception)
            {
                // The driver's own exception is replaced by NoIrDaDeviceException, so its message
                // and stack trace do not travel past this point.
                throw new NoIrDaDeviceException();
            }

            // Must follow the _IRDA assignment, since DeviceInfo receives the driver instance.
            DEVICE_INFO = new DeviceInfo(_IRDA);
            // WorkerReportsProgress must stay true for the reader, writer and history workers,
            // whose bodies call ReportProgress; BackgroundWorker throws InvalidOperationException
            // when progress is reported without it.
            PARAM_READER = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            PARAM_READER.DoWork += (b, e) => _READ_SETTINGS();

            PARAM_WRITER = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            PARAM_WRITER.DoWork += (b, e) => _WRITE_SETTINGS();

            RESET_DOSE_PROCESSOR = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            RESET_DOSE_PROCESSOR.DoWork += (b, e) => _RESET_DOSE();

            FACTORY_RESET_PROCESSOR = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };

            FACTORY_RESET_PROCESSOR.DoWork += (b, e) => _FACTORY_RESET();

            // Built without progress or cancellation support; _CLEAR_HISTORY neither reports
            // progress nor polls CancellationPending, and CancelAsync on this worker would throw
            // InvalidOperationException.
            CLEAR_HISTORY_PROCESSOR = new BackgroundWorker();
            CLEAR_HISTORY_PROCESSOR.DoWork += (b, e) => _CLEAR_HISTORY();

            HISTORY_READER = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            HISTORY_READER.DoWork += (b, e) => _GET_HISTORY();
        }

        /// <summary>
        /// Returns true only when the scan lists at least one device and Connect completes. Every
        /// exception, including the scan's NoDeviceException on timeout and any failure inside
        /// Connect, is swallowed into false. Callers turn false into NoDeviceException, except
        /// _GET_HISTORY during a pending cancel, which returns quietly.
        /// </summary>
        public static bool FIND_DEVICE()
        {
            try
            {
                // When the first read is non-null the property is read a second time, so two full
                // scans run and IsBt reflects the second one.
                if (_DEVICE_LIST == null || _DEVICE_LIST.Count < 1)
                {
                    throw new NoDeviceException();
                }

                // Connect runs only after a device was listed; its failures also end as false.
                DEVICE_INFO.Connect();
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Fills each entry's Value from the current DEVICE_INFO state. The table depends on IsBt
        /// from the scan inside FIND_DEVICE, so the same worker can fill either table from one run
        /// to the next.
        /// </summary>
        private static void _READ_SETTINGS()
        {
            if (!FIND_DEVICE())
            {
                throw new NoDeviceException();
            }

            List<DeviceParameter> p = PARAMETERS;

            if (IsBt)
            {
                p = PM1703GM_PARAMETERS;
            }

            // Progress step per entry. With the 20 entries of PARAMETERS it is 100 / 20 = 5, so
            // reports run 0, 5 ... 95 and then the final 100; the 16 entries of
            // PM1703GM_PARAMETERS give 100 / 16 = 6 and a last per-entry report of 15 * 6 = 90.
            // Integer division keeps the per-entry reports below 100, and an empty table gives
            // step 0.
            int step = p.Count > 0 ? 100 / p.Count : 0;

            int i = 0;
            foreach (DeviceParameter dp in p)
            {
                // Entries without a Get delegate are skipped, keep their current Value and do not
                // advance the progress counter.
                if (dp.Get != null)
                {
                    // Flag entries for StatDsp and StatAlarm become booleans by masking. Example:
                    // StatDsp 40 (0x28) with Param 8 gives 40 & 8 = 8, so Value is true; with
                    // Param 512 it gives 0, so false.
                    if (dp.FlagType == 8 || dp.FlagType == 10)
                    {
                        dp.Value = ((ushort)dp.Get() & dp.Param) != 0;

                        // Only the StatDsp entry with Param 32 reaches this check; the
                        // CoefficientNNeutron entry also has Param 32 but leaves FlagType unset
                        // and is read as a value entry, so it never changes UNIT_CODE.
                        if (dp.Param == 32)
                        {
                            UNIT_CODE = (bool)dp.Value
                                            ? UnitCode.UR_UNIT_RH
                                            : UnitCode.UR_UNIT_MU_RH;
                        }
                    }
                    else
                        switch (dp.FlagType)
                        {
                            // Value entries copy the property value as it is; the write path later
                            // hands it to Set, which does the conversion.
                            case 0: //parameters
                                {
                                    dp.Value = dp.Get();

                                    break;
                                }
                            // 8199 is 0x2007, so the entry reads true when any of bits 0, 1, 2 or
                            // 13 of Mode09 is set; the write path sets or clears all four
                            // together.
                            case 52: //mode 0-9
                                {
                                    dp.Value = (((ushort)dp.Get()) & 8199) != 0;

                                    break;
                                }
                        }

                    // Reported before i is incremented, so the first report is 0.
                    PARAM_READER.ReportProgress(i * step);
                    i++;
                }
            }

            PARAM_READER.ReportProgress(100);
            // Entries whose FlagType matched no branch keep a null Value and are removed from the
            // shared static table itself, so later reads, writes and any display of the table no
            // longer see them.
            p.RemoveAll(t => t.Value == null);
            // SetTime and Disconnect run only when no step above threw.
            DEVICE_INFO.SetTime();
            DEVICE_INFO.Disconnect();
        }

        /// <summary>
        /// Pushes the Values of the table matching IsBt back into DEVICE_INFO and then commits the
        /// flag words. Each flag entry's Value is cast with (bool), so the table must already be
        /// filled by _READ_SETTINGS or by the caller; a null Value on a flag entry throws at that
        /// cast.
        /// </summary>
        private static void _WRITE_SETTINGS()
        {
            // Saved before FIND_DEVICE rescans, so a change of device type between filling the
            // table and writing it can be detected.
            var wasBt = IsBt;

            if (!FIND_DEVICE())
            {
                throw new NoDeviceException();
            }
            ushort dsp = 0, alarm = 0;

            // The table filled earlier belongs to the previous device type, so writing it to the
            // other type is refused; IsBt is restored so that it keeps pointing at the table that
            // was filled.
            if (wasBt != IsBt)
            {
                DEVICE_INFO.Disconnect();
                IsBt = wasBt;
                throw new Exception(Resources.YouVeTriedToRecordSettingsInTheInstrumentO);
            }

            // For the second device type the two flag words are built up in locals, starting from
            // the current DEVICE_INFO values, and stored back once after the loop, while Mode09 is
            // edited in place.
            if (IsBt)
            {
                dsp = DEVICE_INFO.StatDsp;
                alarm = DEVICE_INFO.StatAlarm;

                foreach (DeviceParameter parameter in PM1703GM_PARAMETERS)
                {
                    switch (parameter.FlagType)
                    {
                        // Setting ORs the mask in and clearing ANDs with its complement. Example:
                        // dsp 0x2021 with Param 32 false gives 0x2021 & ~0x0020 = 0x2001; with
                        // Param 512 true it gives 0x2021 | 0x0200 = 0x2221.
                        case 8: // 8 is dsp
                            {
                                if ((bool)parameter.Value)
                                {
                                    dsp |= parameter.Param;
                                }
                                else
                                {
                                    // ~ on a ushort yields an int, so the complement is cast back
                                    // to ushort before the compound AND.
                                    dsp &= (ushort)~parameter.Param;
                                }
                                if (parameter.Param == 32)
                                {
                                    // Reads the bit just written, so UNIT_CODE matches the value
                                    // about to be committed.
                                    var isRh = (dsp & parameter.Param) != 0;
                                    if (parameter.Param == 32)
                                    {
                                        UNIT_CODE = isRh ? UnitCode.UR_UNIT_RH : UnitCode.UR_UNIT_MU_RH;
                                    }
                                }
                                break;
                            }
                        case 10: // 10 is alarm
                            {
                                if ((bool)parameter.Value)
                                {
                                    alarm |= parameter.Param;
                                }
                                else
                                {
                                    alarm &= (ushort)~parameter.Param;
                                }
                                break;
                            }
                        case 0: // 0 is parameters
                            {
                                if (parameter.Set != null)
                                {
                                    parameter.Set(parameter.Value);
                                }
                                break;
                            }
                        // Mode09 entries write the whole 8199 mask at once: with the value true,
                        // Mode09 0x0000 becomes 0x2007, and false clears the same four bits.
                        case 52:
                            {
                                if ((bool)parameter.Value)
                                {
                                    DEVICE_INFO.Mode09 |= parameter.Param;
                                }
                                else
                                {
                                    DEVICE_INFO.Mode09 &= (ushort)~parameter.Param;
                                }

                                break;
                            }
                    }
                }
                // Both words are stored after the loop, so they change together before the
                // argument-less commit calls below run.
                DEVICE_INFO.StatDsp = dsp;
                DEVICE_INFO.StatAlarm = alarm;
                PM1703GM_PARAMETERS.RemoveAll(t => t.Value == null);
            }
            else
            {
                bool haveSomeSounds = false;

                foreach (DeviceParameter parameter in PARAMETERS.Where(parameter => parameter.Type == DParamType.BEHAVIOR && (parameter.Param == 64 || parameter.Param == 128)).Where(parameter => (bool)parameter.Value))
                {
                    haveSomeSounds = true;
                }

                foreach (DeviceParameter parameter in PARAMETERS)
                {
                    if (!IsBt && !haveSomeSounds && parameter.Param == 64 && parameter.Type == DParamType.BEHAVIOR)
                    {
                        parameter.Value = true;
                    }

                    // Same switch as the branch above, except that this path edits
                    // DEVICE_INFO.StatDsp and StatAlarm in place, one entry at a time.
                    switch (parameter.FlagType)
                    {
                        case 8: // 8 is dsp
                            {
                                if ((bool)parameter.Value)
                                {
                                    DEVICE_INFO.StatDsp |= parameter.Param;
                                }
                                else
                                {
                                    DEVICE_INFO.StatDsp &= (ushort)~parameter.Param;
                                }

                                if (parameter.Param == 32)
                                {
                                    var isRh = ((DEVICE_INFO.StatDsp & parameter.Param) != 0);
                                    if (parameter.Param == 32)
                                    {
                                        UNIT_CODE = isRh ? UnitCode.UR_UNIT_RH : UnitCode.UR_UNIT_MU_RH;
                                    }
                                }
                                break;
                            }
                        case 10: // 10 is alarm
                            {
                                if ((bool)parameter.Value)
                                {
                                    DEVICE_INFO.StatAlarm |= parameter.Param;
                                }
                                else
                                {
                                    DEVICE_INFO.StatAlarm &= (ushort)~parameter.Param;
                                }
                                break;
                            }
                        case 0: // 0 is parameters
                            {
                                if (parameter.Set != null)
                                {
                                    parameter.Set(parameter.Value);
                                }
                                break;
                            }
                        case 52:
                            {
                                if ((bool)parameter.Value)
                                {
                                    DEVICE_INFO.Mode09 |= parameter.Param;
                                }
                                else
                                {
                                    DEVICE_INFO.Mode09 &= (ushort)~parameter.Param;
                                }

                                break;
                            }
                    }
                }

                PARAMETERS.RemoveAll(t => t.Value == null);
            }

            // Progress is coarse: 33 once the table is applied, 66 after the first commit and 100
            // after the second commit and SetTime.
            PARAM_WRITER.ReportProgress(33);

            // The commits run for both device types, after whichever branch built the flag words.
            DEVICE_INFO.CommitStatDsp();
            PARAM_WRITER.ReportProgress(66);
            DEVICE_INFO.CommitStatAlarm();
            DEVICE_INFO.SetTime();

            PARAM_WRITER.ReportProgress(100);
            DEVICE_INFO.Disconnect();
        }

        /// <summary>
        /// Writes a single word to EEPROM address 128 on the first device type. The second type is
        /// refused, and the connection is closed before that refusal is thrown.
        /// </summary>
        private static void _RESET_DOSE()
        {
            if (!FIND_DEVICE())
            {
                throw new NoDeviceException();
            }

            if (IsBt)
            {
                DEVICE_INFO.Disconnect();
                throw new Exception(Resources.ThisOperationIsnTSupportedForThisTypeOfThe);
            }

            // Same address as in _FACTORY_RESET; only the written value differs between the two
            // operations.
            DEVICE_INFO.WriteWordEEPROM(128, 30583);
            DEVICE_INFO.Disconnect();
        }

        /// <summary>
        /// Follows _RESET_DOSE step for step, writing a different value to EEPROM address 128.
        /// </summary>
        private static void _FACTORY_RESET()
        {
            if (!FIND_DEVICE())
            {
                throw new NoDeviceException();
            }

            if (IsBt)
            {
                DEVICE_INFO.Disconnect();
                throw new Exception(Resources.ThisOperationIsnTSupportedForThisTypeOfThe);
            }

            DEVICE_INFO.WriteWordEEPROM(128, 21060);
            DEVICE_INFO.Disconnect();
        }

        /// <summary>
        /// Downloads history for the second device type into a fresh History1703GN. shouldCancel is
        /// true on every early return, each of which has already disconnected, and tells
        /// _GET_HISTORY to return at once; after a full download it stays false and the caller
        /// still has to call SetTime and Disconnect.
        /// </summary>
        private static void _GET_HISTORYExtractedBt(out bool shouldCancel)
        {
            shouldCancel = false;
            History1703GN = new List<HistoryRecord1703_GN> ();

            // A failed record count disconnects and raises InconsistentDataException, unless a
            // cancel is pending, in which case it ends like a cancellation.
            if (!DEVICE_INFO.ReadHistoryRecordCount())
            {
                DEVICE_INFO.Disconnect();
                shouldCancel = true;
                if (!HISTORY_READER.CancellationPending)
                    throw new InconsistentDataException();
                return;
            }

            if (HISTORY_READER.CancellationPending)
            {
                DEVICE_INFO.Disconnect();
                shouldCancel = true;
                return;
            }


            // The first call passes true and later calls pass false. This first batch is fetched
            // outside the loop's try, so its exceptions propagate unchanged rather than as
            // NoDeviceException.
            IEnumerable<HistoryRecord1703_GN> tmpHistory = DEVICE_INFO.GetHistoryRecordBt(true);


            if (HISTORY_READER.CancellationPending)
            {
                DEVICE_INFO.Disconnect();
                shouldCancel = true;
                return;

            }

            // A null first batch is skipped; inside the loop a null batch would make AddRange
            // throw, which the catch there turns into NoDeviceException.
            if (tmpHistory != null)
                History1703GN.AddRange(tmpHistory);

            // HistoryEnd decides when to stop; if it is already true after the first batch, the
            // loop body, including the filter at its end, never runs.
            while (!DEVICE_INFO.HistoryEnd)
            {

                if (HISTORY_READER.CancellationPending)
                {
                    shouldCancel = true;
                    DEVICE_INFO.Disconnect();
                    return;
                }

                try
                {
                    History1703GN.AddRange (DEVICE_INFO.GetHistoryRecordBt(false));
                }
                catch (Exception)
                {
                    // Any failure while fetching a batch is reported as NoDeviceException after
                    // disconnecting; the original exception is not kept.
                    DEVICE_INFO.Disconnect();
                    throw new NoDeviceException();
                }

                // Percent fetched so far. Example: HistoryCount 400 with 150 records held gives
                // 150 / (400 / 100) = 37.5, truncated to 37. The count is taken before the filter
                // on the next line, so records removed there can make a later report smaller.
                HISTORY_READER.ReportProgress((int)(History1703GN.Count / (DEVICE_INFO.HistoryCount / 100d)));
                // Drops records whose ValueGFloat exceeds 1E+20. It runs over the whole list after
                // each batch, so the first batch is filtered on the first pass through the loop.
                History1703GN.RemoveAll(tval => tval.ValueGFloat > 1E+20);
            }
        }

        /// <summary>
        /// Shared cancel check for the first device type's download: when a cancel is pending it
        /// tries SetTime and Disconnect, ignores their failures so a broken link cannot turn the
        /// cancellation into an error, and returns true so the caller returns.
        /// </summary>
        private static bool _CheckCancelHistoryRead()
        {
            bool shouldExit = false;
            if (HISTORY_READER.CancellationPending)
            {
                try
                {
                    DEVICE_INFO.SetTime();
                    DEVICE_INFO.Disconnect();
                }
                catch (Exception)
                {
                }
                shouldExit = true;
            }
            return shouldExit;
        }

        /// <summary>
        /// Body of HISTORY_READER. It connects, calls SetTime, then branches on IsBt to one of two
        /// download paths that differ in list type, fetch call and cancellation handling; both
        /// finish with SetTime and Disconnect on success.
        /// </summary>
        private static void _GET_HISTORY()
        {
            // A cancel requested before the work started ends here; Disconnect is called even
            // though this run has not connected yet.
            if (HISTORY_READER.CancellationPending)
            {
                DEVICE_INFO.Disconnect();
                return;
            }

            // Saved before the rescan for the same reason as in _WRITE_SETTINGS.
            var wasBt = IsBt;
            if (!FIND_DEVICE())
            {
                // A failed scan while a cancel is pending is taken as the cancellation and ends
                // quietly.
                if (!HISTORY_READER.CancellationPending)
                    throw new NoDeviceException();
                return;
            }

            // A change of device type since the previous scan raises OtherDeviceException; unlike
            // _WRITE_SETTINGS, IsBt keeps the new value here.
            if (wasBt != IsBt)
            {
                DEVICE_INFO.Disconnect();
                throw new OtherDeviceException();
            }
            // A SetTime failure is swallowed only when a cancel is pending; otherwise throw;
            // rethrows the original exception with its stack trace.
            try
            {
                DEVICE_INFO.SetTime();
            }
            catch (Exception)
            {
                if (HISTORY_READER.CancellationPending)
                {
                    try
                    {
                        DEVICE_INFO.Disconnect();
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                throw;
            }



            #region bt
            //bt
            if (IsBt)
            {
                bool shouldCancel;
                _GET_HISTORYExtractedBt(out shouldCancel);
                // A true flag means the helper has already disconnected, so this return skips the
                // closing SetTime and Disconnect below.
                if (shouldCancel)
                    return;

                DEVICE_INFO.SetTime();
                DEVICE_INFO.Disconnect();
                return;
            }
            #endregion

            #region non-bt
            // Replaced before the first cancel check, so a cancelled or failed download leaves
            // HISTORY empty or partly filled rather than holding the previous run's records.
            HISTORY = new List<HistoryRecord>();
            
            // Cancellation is polled before the count, after it and before each later batch; the
            // first batch is fetched right after the second poll.
            if (_CheckCancelHistoryRead())
            {
                return;
            }

            if (!DEVICE_INFO.ReadHistoryRecordCount())
            {
                DEVICE_INFO.Disconnect();
                if (!HISTORY_READER.CancellationPending)
                    throw new InconsistentDataException();
                return;
            }

            if (_CheckCancelHistoryRead())
            {
                return;
            }

            // As in the other path, the first batch is fetched outside a try; this path applies no
            // ValueGFloat filter.
            IEnumerable<HistoryRecord> tmpHistory = DEVICE_INFO.GetHistoryRecord(true);

            if (tmpHistory != null)
                HISTORY.AddRange(tmpHistory);
            while (!DEVICE_INFO.HistoryEnd)
            {
                
                // Because the poll comes before each further batch, a batch already in progress
                // when CancelAsync is called still completes before the worker stops.
                if (_CheckCancelHistoryRead())
                {
                    return;
                }
                try
                {
                    HISTORY.AddRange(DEVICE_INFO.GetHistoryRecord(false));
                }
                catch (Exception)
                {
                    DEVICE_INFO.Disconnect();
                    throw new NoDeviceException();
                }

                // Same percentage formula as in _GET_HISTORYExtractedBt, here over HISTORY.Count
                // with nothing removed afterwards.
                HISTORY_READER.ReportProgress((int)(HISTORY.Count / (DEVICE_INFO.HistoryCount / 100d)));
            }

            DEVICE_INFO.SetTime();
            DEVICE_INFO.Disconnect();
            #endregion
        }


        /// <summary>
        /// Sends the delete-history command as raw bytes through the driver instead of a
        /// DEVICE_INFO method, and accepts only a reply that matches the OK3 pattern.
        /// </summary>
        private static void _CLEAR_HISTORY()
        {
            if (!FIND_DEVICE())
            {
                throw new NoDeviceException();
            }

            // Command bytes come from the DMEM_ADDR.DEV_COMM table keyed by DevCommands, the same
            // table CHECK_RESULT reads expected replies from.
            var command = DMEM_ADDR.DEV_COMM[DevCommands.DEL_HISTORY];

            byte[] res;
            // A false return from transfer and a reply that does not match OK3 both end in
            // ErrorWritintToDeviceException.
            if (!_IRDA.transfer(command, out res))
            {
                throw new ErrorWritintToDeviceException();
            }

            if (!CHECK_RESULT(res, DevCommands.OK3))
            {
                throw new ErrorWritintToDeviceException();
            }

            DEVICE_INFO.SetTime();
            // After clearing, TimeBeforeFirstRecord on DEVICE_INFO is set to 1; it is the property
            // the HISTORY value entries read, so their Value shows 1 after the next settings read.
            DEVICE_INFO.TimeBeforeFirstRecord = 1;
            DEVICE_INFO.Disconnect();
        }

        /// <summary>
        /// Checks a reply against the expected pattern for command. The NULL_INSTRSET and OK1 to
        /// OK5 patterns are compared byte for byte from index 0 over the pattern's length, so buff
        /// may be longer than the pattern. OK_ARR replies carry lengths, so that pattern is patched
        /// from buff before comparing. Any other command returns true without looking at buff.
        /// </summary>
        internal static bool CHECK_RESULT(byte[] buff, DevCommands command)
        {
            var res = DMEM_ADDR.DEV_COMM[command];
            if (command == DevCommands.NULL_INSTRSET ||
                command == DevCommands.OK1 ||
                command == DevCommands.OK2 ||
                command == DevCommands.OK3 ||
                command == DevCommands.OK4 ||
                command == DevCommands.OK5)
            {
                // The index overload of Where pairs each pattern byte t with buff[i] at the same
                // position; Any is true as soon as one pair differs.
                if (res.Where((t, i) => buff[i] != t).Any())
                {
                    return false;
                }
            }

            if (command == DevCommands.OK_ARR)
            {
                // Bytes 1 and 2 get the total reply length and bytes 4 and 5 the length minus 3,
                // both high byte first; subtraction binds tighter than &, so the mask on the third
                // line applies to Length - 3. Example: a 262-byte reply gives 0x01, 0x06 and 259
                // gives 0x01, 0x03, and only the first 6 bytes are then compared.
                res[1] = (byte)((buff.Length & 0xFF00) >> 8);
                res[2] = (byte)(buff.Length & 0x00FF);
                res[4] = (byte)((buff.Length - 3 & 0xFF00) >> 8);
                res[5] = (byte)((buff.Length - 3) & 0x00FF);
                for (var i = 0; i < 6; i++)
                {
                    if (buff[i] != res[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Decodes the payload after a 6-byte reply header as ASCII, where bytes above 127 become
        /// '?'. Example: a 10-byte reply yields the 4 characters at indices 6 to 9, and a 6-byte
        /// reply yields an empty string. A null or shorter buffer makes GetString throw, which is
        /// caught, so the result is empty as well.
        /// </summary>
        internal static string GET_STRING_VALUE(byte[] b)
        {
            var str = string.Empty;
            try
            {
                str = System.Text.Encoding.ASCII.GetString(b, 6, b.Length - 6);
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// Set by _READ_SETTINGS and _WRITE_SETTINGS from bit 32 of StatDsp; until one of them runs
        /// it holds the enum's default value.
        /// </summary>
        public static UnitCode UNIT_CODE { get; set; }
    }
}
