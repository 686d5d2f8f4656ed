/*
 * Links the shared device-connection base to a static serial-port driver, DeviceDrv. Most public
 * operations follow one pattern: check the device, call Connect, make the driver calls, then
 * Disconnect. On a driver failure the method raises the matching error event, closes the port and
 * throws. Connect and Disconnect share the _isPortInit flag, and SetDeviceParameter and
 * GetDeviceParameter read it, so they only work inside such a session. The history methods read
 * every driver event record in one session and turn them into history records offline. They work
 * out dose increments from the device's running dose reading.
 */
using System;
using System.Collections.Generic;
using PM1610wrap;
using RDTShared;

namespace PM1610
{
  internal class DeviceConnection : RDTShared.ADeviceConnection
  {
    /// <summary>
    /// True from a successful InitPort until Disconnect. Because Connect returns early while it is
    /// set, a Connect nested in an open session does not reopen the port.
    /// </summary>
    private bool _isPortInit;
    /// <summary>
    /// The driver's event codes and the history record types of the same names.
    /// </summary>
    private static readonly Dictionary<DeviceDrv.EVENTTYPE, Byte> _EVENT_TYPES = new Dictionary<DeviceDrv.EVENTTYPE, Byte>
    {
      { DeviceDrv.EVENTTYPE.DeviceReset, HistoryRecordType.DEVICE_RESET },
      { DeviceDrv.EVENTTYPE.Background, HistoryRecordType.BACKGROUND },
      { DeviceDrv.EVENTTYPE.RateAlarm1_Excess, HistoryRecordType.RATEALARM1_EXCESS },
      { DeviceDrv.EVENTTYPE.RateAlarm1_Descent, HistoryRecordType.RATEALARM1_DESCENT },
      { DeviceDrv.EVENTTYPE.RateAlarm2_Excess, HistoryRecordType.RATEALARM2_EXCESS },
      { DeviceDrv.EVENTTYPE.RateAlarm2_Descent, HistoryRecordType.RATEALARM2_DESCENT },
      { DeviceDrv.EVENTTYPE.DoseAlarm1_Excess, HistoryRecordType.DOSEALARM1_EXCESS },
      { DeviceDrv.EVENTTYPE.DoseAlarm2_Excess, HistoryRecordType.DOSEALARM2_EXCESS },
      { DeviceDrv.EVENTTYPE.ManualStatisticsReset, HistoryRecordType.MANUAL_STATISTICS_RESET },
      { DeviceDrv.EVENTTYPE.AutomaticStatisticsReset, HistoryRecordType.AUTOMATIC_STATISTICS_RESET },
      { DeviceDrv.EVENTTYPE.SetTime, HistoryRecordType.SET_TIME },
      { DeviceDrv.EVENTTYPE.SetHistoryMode, HistoryRecordType.SET_HISTORY_MODE },
      { DeviceDrv.EVENTTYPE.SetRateAlarm1, HistoryRecordType.SET_RATE_ALARM1 },
      { DeviceDrv.EVENTTYPE.SetRateAlarm2, HistoryRecordType.SET_RATE_ALARM2 },
      { DeviceDrv.EVENTTYPE.SetDoseAlarm1, HistoryRecordType.SET_DOSE_ALARM1 },
      { DeviceDrv.EVENTTYPE.SetDoseAlarm2, HistoryRecordType.SET_DOSE_ALARM2 },
      { DeviceDrv.EVENTTYPE.ResetDose, HistoryRecordType.RESET_DOSE },
      { DeviceDrv.EVENTTYPE.ResetTotalDose, HistoryRecordType.RESET_TOTAL_DOSE },
      { DeviceDrv.EVENTTYPE.LowVoltage, HistoryRecordType.LOW_VOLTAGE },
      { DeviceDrv.EVENTTYPE.USBStart, HistoryRecordType.USB_START },
      { DeviceDrv.EVENTTYPE.USBStop, HistoryRecordType.USB_STOP },
      { DeviceDrv.EVENTTYPE.ChargeStart, HistoryRecordType.CHARGE_START },
      { DeviceDrv.EVENTTYPE.ChargeStop, HistoryRecordType.CHARGE_STOP },
      { DeviceDrv.EVENTTYPE.LowTemperature, HistoryRecordType.LOW_TEMPERATURE },
      { DeviceDrv.EVENTTYPE.HighTemperature, HistoryRecordType.HIGH_TEMPERATURE },
      { DeviceDrv.EVENTTYPE.HVMalfunction, HistoryRecordType.HV_MALFUNCTION },
      { DeviceDrv.EVENTTYPE.DetectorMalfunction, HistoryRecordType.DETECTOR_MALFUNCTION },
      { DeviceDrv.EVENTTYPE.HistoryWipe, HistoryRecordType.HISTORY_WIPE },
      { DeviceDrv.EVENTTYPE.OverloadRate, HistoryRecordType.OVERLOAD_RATE },
      { DeviceDrv.EVENTTYPE.OverloadDose, HistoryRecordType.OVERLOAD_DOSE },
      { DeviceDrv.EVENTTYPE.UserRequest, HistoryRecordType.USER_REQUEST },
      { DeviceDrv.EVENTTYPE.OffInstrument, HistoryRecordType_Base.DEVICE_OFF },
      { DeviceDrv.EVENTTYPE.OnInstrument, HistoryRecordType_Base.DEVICE_ON }
    };
    #region Change Connection
    /// <summary>
    /// A null comPort asks the driver for the first port with a device. A boundRate of 0 keeps the
    /// rate already stored in ConnectionInfo. The base ConnectionInfo must be this module's
    /// ConnectionInfo, or the casts below throw InvalidCastException.
    /// </summary>
    public void Connect(string comPort, UInt32 boundRate)
    {
      // When the port is already open, the arguments are ignored and no connected event is raised
      // again.
      if (_isPortInit == true)
        return;

      // The driver log file name is set on every connect attempt, before any port call.
      DeviceDrv.SetLogFileName("PM1610_drv.log");


      ((ConnectionInfo)base.ConnectionInfo).ComPort = comPort ?? DeviceDrv.GetFirstPort();
      // The driver reports an empty port name when it finds no device. A caller passing
      // string.Empty takes this path too. The error event is raised before the throw, so listeners
      // see the error even if the caller catches it.
      if (((ConnectionInfo)base.ConnectionInfo).ComPort == string.Empty)
      {
        //инициируем событие ошибки выполнения
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", Culture));
        InvokeConnectionError(ex);
        throw ex;
      }
      // For example, Connect() passes 0, so InitPort gets whatever BoundRate was stored before.
      if(boundRate > 0)
        ((ConnectionInfo)base.ConnectionInfo).BoundRate = boundRate;

      // The InitPort result is stored directly, so a failed init leaves the flag false and a later
      // Connect tries again.
      _isPortInit = DeviceDrv.InitPort(((ConnectionInfo)base.ConnectionInfo).ComPort, ((ConnectionInfo)base.ConnectionInfo).BoundRate);

      //если подключения не прошли то ошибка
      if (_isPortInit == false)
      {
        //инициируем событие ошибки выполнения
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort", Culture) + " <" + ((ConnectionInfo)base.ConnectionInfo).ComPort + ">");
        InvokeConnectionError(ex);
        throw ex;
      }
      //инициируем событие о успешном подключении      
      InvokeConnected(null);
    }
    /// <summary>
    /// Passing null means the stored ComPort is replaced by the driver's first-found port on each
    /// call that actually opens the port.
    /// </summary>
    public override void Connect()
    {
      Connect(null, 0);
    }
    /// <summary>
    /// The port is closed only if open, but the disconnected event is raised on every call,
    /// including when nothing was open.
    /// </summary>
    public override void Disconnect()
    {
      if (_isPortInit == true)
      {
        //закрываем порт
        DeviceDrv.ClosePort();
        _isPortInit = false;
      }
      InvokeDisonnected(null);
    }
    #endregion Change Connection
    #region DeviceInfo
    /// <summary>
    /// для прочтения информации о устройстве
    /// </summary>
    /// <returns></returns>
    public override RDTShared.DeviceInfo FindDevice()
    {
      //подключаемся к устройству
      Connect();

      // Connect either opens the port or throws, so the driver calls below run on an open port.
      if (_isPortInit == false)
        throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("PortIsNotConnected", Culture));

      //запрашиваем серийный номер
      int iSN;
      // Each failed read raises the reading error, closes the port and then throws, so an error
      // does not leave the port open.
      if (!DeviceDrv.GetDeviceID(out iSN))
      {
        //если seriianyy номер не прочитался то ошибка выполнения
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceNumber", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }
      //запрашиваем версию прошивки
      String firmwareVersion;
      if (!DeviceDrv.GetDeviceVersion(out firmwareVersion))
      {
        //если версия firmware не прочиталась то ошибка выполнения
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetFirmwareVersion", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }
      //запрашиваем дату произзводства
      System.DateTime iDevManufactureDate;
      if (!DeviceDrv.GetManufactureDate(out iDevManufactureDate))
      {
        //если время не прочиталось то ошибка выполнения
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantGetDeviceManufactureDate", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }
      //информация о устройстве
      RDTShared.DeviceInfo di = new RDTShared.DeviceInfo
      {
        SerialNumber = iSN,
        FirmwareVersion = firmwareVersion,
        ManufacturedDate = iDevManufactureDate
      };

      //закрываем подключение
      Disconnect();
      // The port is closed before returning, so the device info comes from one short session. This
      // also closes a port the caller had opened.
      return di;
    }
    #endregion DeviceInfo


    #region DoseHistory
    /// <summary>
    /// вычисляем приращение дозы
    /// </summary>
    private static double _GET_DELTA(ref bool isFirst, ref double accumulated, 
    DeviceDrv.CEventData record)
    {
      // The delta is 0 for the first record, which only seeds the accumulator from the device's
      // running dose.
      double dDose = 0;
      if (isFirst)
      {
        // Callers start accumulated at 0, so after this it equals the first reading.
        isFirst = false;
        accumulated += record.ev_Dose;
      }
      else
      {
        // A reading lower than the last one means the device dose restarted. The whole new reading
        // is then taken as the increment. For example, readings 5, 8, 3 give deltas 0, 3, 3.
        if (accumulated > record.ev_Dose)
        {
          dDose = record.ev_Dose;
          accumulated = 0;
        }
        else
        {
          // For example, an accumulator of 5 and a reading of 8 give a delta of 3.
          dDose = record.ev_Dose - accumulated;
        }
        // In both branches accumulated ends equal to the current reading, ready for the next
        // record.
        accumulated += dDose;
      }
      return dDose;
    }
    /// <summary>
    /// Проверка элемента истории на необходимость добавления в историю
    /// </summary>
    /// <param name="isFirst">В начале ничего не накоплено</param>
    /// <param name="accumulated">Накопленная доза</param>
    /// <param name="hlist">История</param>
    /// <param name="record">Обрабатыемый элемент</param>
    private static void _DETECT_DOSE_ITEM(ref  bool isFirst, ref double accumulated, ref bool startCollecting,
      ref DateTime? previousItemDate , ICollection<HistoryRecord> hlist, DeviceDrv.CEventData record, DateTime endDate, DateTime startDate)
    {
      // The delta is taken before the date filter so the accumulator follows every record.
      // Otherwise the first in-range delta would be measured from a much older reading.
      double dDose = _GET_DELTA(ref isFirst, ref accumulated, record);

      // Out-of-range records only move previousItemDate. The first in-range record then measures
      // its interval from the record just before it.
      if (record.ev_DateTime > endDate || record.ev_DateTime < startDate)
      {
        // Bounds are inclusive: a record exactly at startDate or endDate passes the filter.
        previousItemDate = record.ev_DateTime;
        return;
      }

      Byte deviceEvent;
      DateTime t;
      // This picks the extra event record's type and time. Excess events keep the reading time,
      // and rate descents are placed one second earlier.
      switch (record.ev_Code)
      {
        case DeviceDrv.EVENTTYPE.RateAlarm1_Excess:
        case DeviceDrv.EVENTTYPE.RateAlarm2_Excess:
          deviceEvent = _EVENT_TYPES[record.ev_Code];
          t = record.ev_DateTime;
          record.ev_DoseTime = record.ev_DoseTime.Add(new TimeSpan(0, 0, 0, 1));
          break;
        case DeviceDrv.EVENTTYPE.RateAlarm1_Descent:
        case DeviceDrv.EVENTTYPE.RateAlarm2_Descent:
          deviceEvent = _EVENT_TYPES[record.ev_Code];
          // For example, a descent read at 10:00:05 yields an event record stamped 10:00:04.
          t = record.ev_DateTime.Add(new TimeSpan(0, 0, 0, -1));
          break;
        default:
          // Dose-alarm excess codes get the same treatment as rate-alarm excess codes. Every other
          // code gets the Byte.MaxValue marker.
          switch (record.ev_Code)
          {
            case DeviceDrv.EVENTTYPE.DoseAlarm1_Excess:
            case DeviceDrv.EVENTTYPE.DoseAlarm2_Excess:
              deviceEvent = _EVENT_TYPES[record.ev_Code];
              t = record.ev_DateTime;
              record.ev_DoseTime = record.ev_DoseTime.Add(new TimeSpan(0, 0, 0, 1));
              break;
            default:
              deviceEvent = Byte.MaxValue;
              t = record.ev_DateTime;
              break;
          }
          break;
      }

      // Only threshold crossings produce this extra record. Every other code is mapped to Byte.MaxValue
      // and skipped here.
      if (deviceEvent != Byte.MaxValue)
      {
        //смотрим можно ли добавлять в историю дополнительные события (вычисленные по остаткам доз)
        HistoryRecord hyst_Add = new HistoryRecord()
        {
          Channel = 0,
          DateTime = t,
          Type = deviceEvent,
          ValueUnits = 0,
          DeviceDose = record.ev_Dose / 1000
        };
        // As in every record built here, the device dose is divided by 1000.
        hlist.Add(hyst_Add);
      }

      //если найдено событие съема дозы то заносим время и дозу в историю
      if (record.ev_Code != DeviceDrv.EVENTTYPE.RateAlarm1_Excess && record.ev_Code != DeviceDrv.EVENTTYPE.RateAlarm2_Excess)
      {
        //Handle dose history.
        HistoryRecord hdose = new HistoryRecord()
        {
          Channel = 2,
          DateTime = record.ev_DateTime,
          Type = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
          ValueUnits = 2,
          DeviceDose = record.ev_Dose / 1000,
        };

        // Only the first in-range dose record is prorated. Its delta is turned into a rate over
        // the interval since the previous record. That rate is applied only to the part of the
        // interval after startDate. Rate-alarm excess records never reach this block, so they do
        // not clear the flag.
        if (startCollecting)
        {
          // There is no interval if no earlier record exists or the timestamp repeats. That avoids
          // a division by zero and yields 0.
          if (previousItemDate != null && record.ev_DateTime != previousItemDate)
          {
            TimeSpan timeDelta = record.ev_DateTime.Subtract(previousItemDate.Value);
            double rateDelta = dDose / (timeDelta.TotalSeconds);
            TimeSpan lastHourDuration = record.ev_DateTime.Subtract(startDate); //сколько секунд в последнем часе
            // For example, previous 10:50, this record 11:10, startDate 11:00 and delta 6 give
            // 1200 s and 0.005 per second. The result is min(600, 1200) × 0.005 = 3.
            hdose.Value = (Math.Min(lastHourDuration.TotalSeconds, timeDelta.TotalSeconds) * rateDelta);
          }
          else
          {
            hdose.Value = 0;
          }
          // Later in-range records take their full delta.
          startCollecting = false;
        }
        else
          hdose.Value = dDose;

        // This scaling applies to both the prorated and the full value.
        hdose.Value = hdose.Value / 1000; //в Зивертах
        hlist.Add(hdose);

        //Handle dose rate history.
        hlist.Add(
          new HistoryRecord()
          {
            Channel = 2,
            DateTime = record.ev_DateTime,
            Type = HistoryRecordType_Base.DOSE_RATE,
            Value = record.ev_Rate / 1000,
            ValueUnits = 8,
            DeviceDose = record.ev_Dose / 1000
          });
      }
      
      // Updated for every record, including rate-alarm excess ones that add no dose record.
      previousItemDate = record.ev_DateTime;
    }
    
    /// <summary>
    /// для прочтения истории замеров
    /// </summary>
    /// <returns>История дозы</returns>
    public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
    {
      // The whole device history is read in one session and filtered here in memory.
      List<DeviceDrv.CEventData> data = GetEventsData(deviceInfo);

      // A null endDate means no upper bound.
      DateTime endDateValue = endDate ?? DateTime.MaxValue;
      //трансформируем полученную информацию из формата устройства в формать ПО
      List<HistoryRecord> hlist = new List<HistoryRecord>();
      //отображаем события
      double accum = 0;
      // This state is threaded through each _DETECT_DOSE_ITEM call by ref, so the records must be
      // processed in order.
      bool isFirst = true; //в начале все считаем нулем
      DateTime? previousItemDate = null;
      bool startCollecting = true;

      foreach (DeviceDrv.CEventData record in data)
        _DETECT_DOSE_ITEM(ref isFirst, ref accum, ref startCollecting, ref previousItemDate, hlist, record, endDateValue, startDate);

      return hlist;
    }


    /// <summary>
    /// для прочтения истории замеров
    /// </summary>
    /// <returns>История прибора</returns>
    public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
    {
      // Unlike GetDoseHistory, there is no date filter. Each device record yields a dose-delta
      // record, a dose-rate record and an event record.
      List<DeviceDrv.CEventData> data = GetEventsData(deviceInfo);

      //трансформируем полученную информацию из формата устройства в формать ПО
      List<HistoryRecord> hlist = new List<HistoryRecord>();
      //отображаем события
      double accum = 0;
      bool isFirst = true; //в начале все считаем нулем
      // This 1 ms shift separates alarm event records from the dose records carrying the same
      // timestamp.
      TimeSpan oneMSEC = new TimeSpan(0, 0, 0, 0, 1);
      foreach (DeviceDrv.CEventData record in data)
      {
        // The first record's delta is 0, as _GET_DELTA only seeds the accumulator with it.
        double dDose = _GET_DELTA(ref isFirst, ref accum, record);
        //Handle dose history.
        HistoryRecord hdose = new HistoryRecord()
        {
          Channel = 2,
          DateTime = record.ev_DateTime,
          Type = HistoryRecordType_Base.ACCUMULATED_DOSE_DELTA,
          Value = dDose / 1000,
          ValueUnits = 2,
          DeviceDose = record.ev_Dose / 1000,
        };
        hlist.Add(hdose);

        //Handle dose rate history.
        hlist.Add(
          new HistoryRecord()
          {
            Channel = 2,
            DateTime = record.ev_DateTime,
            Type = HistoryRecordType_Base.DOSE_RATE,
            Value = record.ev_Rate / 1000,
            ValueUnits = 8,
            DeviceDose = record.ev_Dose / 1000
          });



        //Handle other events

        HistoryRecord hitem =
          new HistoryRecord()
          {
            Channel = (Byte)0,
            DateTime = record.ev_DateTime,
            DeviceDose = record.ev_Dose / 1000
          };

        // The driver's events map onto the module's history record types of the same names.
        Byte type;
        // An unmapped code leaves type at 0, so an event record with Type 0 is still added.
        _EVENT_TYPES.TryGetValue(record.ev_Code, out type);
        hitem.Type = type;
        switch (record.ev_Code)
        {
          case DeviceDrv.EVENTTYPE.Background:
          case DeviceDrv.EVENTTYPE.LowVoltage:
          case DeviceDrv.EVENTTYPE.SetTime:
            // Only these three codes move the event record to channel 2. All others stay on
            // channel 0.
            hitem.Channel = 2;
            break;
          case DeviceDrv.EVENTTYPE.RateAlarm1_Excess:
          case DeviceDrv.EVENTTYPE.RateAlarm2_Excess:
          case DeviceDrv.EVENTTYPE.DoseAlarm1_Excess:
          case DeviceDrv.EVENTTYPE.DoseAlarm2_Excess:
            // Excess events are stamped 1 ms after the reading and descents 1 ms before it.
            hitem.DateTime += oneMSEC;
            break;
          case DeviceDrv.EVENTTYPE.RateAlarm1_Descent:
          case DeviceDrv.EVENTTYPE.RateAlarm2_Descent:
            hitem.DateTime -= oneMSEC;
            break;
        }
        hlist.Add(hitem);
      }

      return hlist;
    }

    /// <summary>
    /// для атомарного чтения истории
    /// </summary>
    /// <returns></returns>
    private List<DeviceDrv.CEventData> GetEventsData(DeviceInfo deviceInfo)
    {
      // The device check runs before the port is opened.
      CheckDevice(deviceInfo);

      Connect();

      //получаем количество записей истории
      int iCount;
      // Count failures and read failures both raise the reading error, close the port and throw.
      if (!DeviceDrv.GetHistoryCount(out iCount))
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileGettingHistoryCount", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }

      //читаем все записи истории прибора
      List<DeviceDrv.CEventData> data = new List<DeviceDrv.CEventData>();
      // Records are read from index 0. The list passed in comes from the driver's out parameter.
      if (!DeviceDrv.GetHistory(0, ref iCount, out data))
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileReadingHistoryFromDevice", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }
      // The port is closed before returning, and callers process the records offline.
      Disconnect();
      return data;
    }

    /// <summary>
    /// для сброса записей истории в ультре
    /// </summary>
    /// <param name="deviceInfo"></param>
    public override void ClearHistory(DeviceInfo deviceInfo)
    {
      CheckDevice(deviceInfo);

      Connect();

      // A failure here is reported as a writing error, since it changes device state.
      if (!DeviceDrv.ClearHistory())
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", Culture));
        InvokeDataWritingError(ex);
        Disconnect();
        throw ex;
      }
      Disconnect();
    }
    #endregion DoseHistory


    #region DeviceParameters
    public override void SetDeviceParameter(Byte parameter, object parameterValue)
    {
      // This method does not open the port itself. SetDeviceParameters opens it around the loop.
      if (_isPortInit == false)
        throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));

      switch (parameter)
      {
        #region language
        case CommandParameters.LANGUAGE:
          DeviceDrv.SetLang((Int32)parameterValue);
          break;
        #endregion language
        #region Dose rate threshold
        case CommandParameters.RADIATION_RATE_THRESHOLD_CH1:
          DeviceDrv.SetDERThreshValue(1, Convert.ToDouble(parameterValue));
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_ENABLE_CH1:
          DeviceDrv.SetDERThreshState(1, (bool)parameterValue);
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_CH2:
          DeviceDrv.SetDERThreshValue(2, Convert.ToDouble(parameterValue));
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_ENABLE_CH2:
          DeviceDrv.SetDERThreshState(2, (bool)parameterValue);
          break;
        #endregion Dose threshold
        #region Dose threshold
        case CommandParameters.RADIATION_DOSE_THRESHOLD_CH1:
          DeviceDrv.SetDEThreshValue(1, Convert.ToDouble(parameterValue));
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_ENABLE_CH1:
          DeviceDrv.SetDEThreshState(1, (bool)parameterValue);
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_CH2:
          DeviceDrv.SetDEThreshValue(2, Convert.ToDouble(parameterValue));
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_ENABLE_CH2:
          DeviceDrv.SetDEThreshState(2, (bool)parameterValue);
          break;
        #endregion Dose threshold
        #region history step
        case CommandParameters.HISTORY_DELAY:
          // The value is taken as minutes. For example, 1.5 becomes a 90-second TimeSpan.
          DeviceDrv.SetHistoryDelay(TimeSpan.FromMinutes(Convert.ToDouble(parameterValue)));
          break;
        case CommandParameters.HISTORY_STEP:
          DeviceDrv.SetHistoryStep(TimeSpan.FromMinutes(Convert.ToDouble(parameterValue)));
          break;
        #endregion history step
        #region light
        case CommandParameters.LIGHT:
          DeviceDrv.SetLight((bool)parameterValue);
          break;
        #endregion light
        #region measurements unit
        case CommandParameters.MEASUREMENT_UNITS:
          DeviceDrv.SetMeasUnits((bool)parameterValue);
          break;
        #endregion measurements unit
        #region sound
        case CommandParameters.SOUND:
          DeviceDrv.SetSound(Convert.ToInt32(parameterValue));
          break;
        #endregion sound
        #region viblation
        case CommandParameters.VIBRATION_ENABLE:
          DeviceDrv.SetVibro((bool)parameterValue);
          break;
        #endregion viblation
        #region history mode
        case CommandParameters.HISTORY_MODE:
          DeviceDrv.SetHistoryMode((Int32)parameterValue);
          break;
        #endregion history step
        #region locks
        case CommandParameters.LOCK_RESET:
          // Each lock passes either its bit or 0 as the first argument, with that same bit as the
          // second. For example, LOCK_INGIBITOR_VOLTAGE true sends (4, 4) and false sends (0, 4).
          DeviceDrv.SetLocks(((Boolean)parameterValue) ? (Byte)1 : (Byte)0, 1);
          break;
        case CommandParameters.LOCK_INGIBITOR_SENSIVITY:
          DeviceDrv.SetLocks(((Boolean)parameterValue) ? (Byte)2 : (Byte)0, 2);
          break;
        case CommandParameters.LOCK_INGIBITOR_VOLTAGE:
          DeviceDrv.SetLocks(((Boolean)parameterValue) ? (Byte)4 : (Byte)0, 4);
          break;
        case CommandParameters.LOCK_CALIBRATION:
          DeviceDrv.SetLocks(((Boolean)parameterValue) ? (Byte) 8 : (Byte) 0, 8);
          break;
        case CommandParameters.TURN_OFF_LOCK:
          DeviceDrv.SetTurnOffLock((Boolean)parameterValue);
          break;
        #endregion locks
      }
    }
    public override object GetDeviceParameter(Byte parameter)
    {
      // It needs an open port like SetDeviceParameter, and GetDeviceParameters provides one.
      if (_isPortInit == false)
        throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));

      // It stays null for parameter codes not handled below.
      object result = null;


      double td;
      Boolean tb;
      Byte tBits;
      Int32 ti;
      TimeSpan ts;
      Boolean tl; //для получения состояний
      Boolean tm;
      Int32 tst;
      Boolean tt;
      DateTime tdt;
      Int32 tMode;
      // On a failed read ConfigReadingError throws, so each result assignment after it runs only
      // on success.
      switch (parameter)
      {
        #region languageModel
        case CommandParameters.LANGUAGE:
          if (!DeviceDrv.GetLang(out ti))
            ConfigReadingError();
          result = ti;
          break;
        #endregion languageModel
        #region DER threshold model
        case CommandParameters.RADIATION_RATE_THRESHOLD_CH1:
          // One driver call returns both the threshold and its enable flag. Each case keeps one of
          // them, so reading both costs two calls.
          if (!DeviceDrv.GetDERThresh(1, out td, out tb))
            ConfigReadingError();
          result = td;
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_ENABLE_CH1:
          if (!DeviceDrv.GetDERThresh(1, out td, out tb))
            ConfigReadingError();
          result = tb;
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_CH2:
          if (!DeviceDrv.GetDERThresh(2, out td, out tb))
            ConfigReadingError();
          result = td;
          break;
        case CommandParameters.RADIATION_RATE_THRESHOLD_ENABLE_CH2:
          if (!DeviceDrv.GetDERThresh(2, out td, out tb))
            ConfigReadingError();
          result = tb;
          break;
        #endregion Dose rate threshold model
        #region DE threshold
        case CommandParameters.RADIATION_DOSE_THRESHOLD_CH1:
          if (!DeviceDrv.GetDEThresh(1, out td, out tt))
            ConfigReadingError();
          result = td;
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_ENABLE_CH1:
          if (!DeviceDrv.GetDEThresh(1, out td, out tt))
            ConfigReadingError();
          result = tt;
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_CH2:
          if (!DeviceDrv.GetDEThresh(2, out td, out tt))
            ConfigReadingError();
          result = td;
          break;
        case CommandParameters.RADIATION_DOSE_THRESHOLD_ENABLE_CH2:
          if (!DeviceDrv.GetDEThresh(2, out td, out tt))
            ConfigReadingError();
          result = tt;
          break;
        #endregion Dose threshold
        #region Hystory delay
        case CommandParameters.HISTORY_DELAY:
          if (!DeviceDrv.GetHistoryDelay(out ts))
            ConfigReadingError();
          // The minutes are truncated to an integer. For example, 90.5 minutes gives 90.
          result = (Int32)ts.TotalMinutes;
          break;
        #endregion Hystory delay
        #region History step
        case CommandParameters.HISTORY_STEP:
          if (!DeviceDrv.GetHistoryStep(out ts))
            ConfigReadingError();
          result = (Int32)ts.TotalMinutes;
          break;
        #endregion History step
        #region Lignt
        case CommandParameters.LIGHT:
          if (!DeviceDrv.GetLight(out tl))
            ConfigReadingError();
          result = tl;
          break;
        #endregion Lignt
        #region Measurements unit
        case CommandParameters.MEASUREMENT_UNITS:
          if (!DeviceDrv.GetMeasUnits(out tm))
            ConfigReadingError();
          result = tm;
          break;
        #endregion Measurements unit
        #region Sound
        case CommandParameters.SOUND:
          if (!DeviceDrv.GetSound(out tst))
            ConfigReadingError();
          result = tst;
          break;
        #endregion Sound
        #region Vibration
        case CommandParameters.VIBRATION_ENABLE:
          if (!DeviceDrv.GetVibro(out tl))
            ConfigReadingError();
          result = tl;
          break;
        #endregion Vibration
        #region Get calibration date
        case CommandParameters.CALIBRATION_DATE:
          if (!DeviceDrv.GetNextCalibrationDate(out tdt))
            ConfigReadingError();
          result = tdt;
          break;
        #endregion Get calibration date
        #region History mode
        case CommandParameters.HISTORY_MODE:
          if (!DeviceDrv.GetHistoryMode(out tMode))
            ConfigReadingError();
          result = tMode;
          break;

        #endregion History mode
        #region locks
        case CommandParameters.LOCK_RESET:
          // The lock result is true when the driver reports any bit of the given mask set.
          DeviceDrv.GetLocks(out tBits, 1);
          result = (tBits > 0);
          break;
        case CommandParameters.LOCK_INGIBITOR_SENSIVITY:
          DeviceDrv.GetLocks(out tBits, 2);
          result = (tBits > 0);
          break;
        case CommandParameters.LOCK_INGIBITOR_VOLTAGE:
          DeviceDrv.GetLocks(out tBits, 4);
          result = (tBits > 0);
          break;
        case CommandParameters.LOCK_CALIBRATION:
          DeviceDrv.GetLocks(out tBits, 8);
          result = (tBits > 0);
          break;
        case CommandParameters.TURN_OFF_LOCK:
          DeviceDrv.GetTurnOffLock(out tb);
          result = tb;
          break;
        #endregion locks
      }
      return result;
    }
    public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<Byte, object> parameters)
    {
      CheckDevice(deviceInfo);

      // All parameters are written in one session. A failure stops the loop, and values already
      // written stay on the device.
      Connect();
      foreach (KeyValuePair<Byte, object> param in parameters)
      {
        try
        {
          SetDeviceParameter(param.Key, param.Value);
        }
        catch (System.Exception)
        {
          Disconnect();
          // A bare throw rethrows the original exception with its stack, after the port is closed.
          throw;
        }
      }
    Disconnect();
    }
    public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<Byte, object> parameters)
    {
      CheckDevice(deviceInfo);

      Connect();
      // The keys are copied first because assigning parameters[key] while enumerating Keys would
      // invalidate the enumerator.
      Byte[] keys = new Byte[parameters.Keys.Count];
      parameters.Keys.CopyTo(keys, 0);
      for (int i = 0; i < keys.Length; i++)
      { 
        try
        {
          // Each requested key's value is replaced with the device reading. Codes that
          // GetDeviceParameter does not handle get null.
          parameters[keys[i]] = GetDeviceParameter(keys[i]);
        }
        catch (System.Exception)
        {
          Disconnect();
          throw;
        }
      }
      Disconnect();
    }
    #endregion DeviceParameters

    #region DeviceDateTime
    public override void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime)
    {
      CheckDevice(deviceInfo);

      // The device must be found by CheckDevice before the port is opened.
      Connect();

      if (!DeviceDrv.SetDeviceTime())//banned - проблема с часовым поясом
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
        InvokeDataWritingError(ex);
        Disconnect();
        throw ex;
      }
      Disconnect();
    }
    public override DateTime? GetDateTime(DeviceInfo deviceInfo)
    {
      CheckDevice(deviceInfo);

      Connect();
      
      DateTime dt;
      if (!DeviceDrv.GetDeviceTime(out dt))//banned - проблема с часовым поясом
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", Culture));
        InvokeDataWritingError(ex);
        Disconnect();
        throw ex;
      }
      // The value is boxed into the nullable before Disconnect, then returned.
      DateTime? result = dt;
      Disconnect();
      return result;
    }
    #endregion DeviceDateTime

    #region Dose
    /// <summary>
    /// для прочтения дозы
    /// </summary>
    /// <returns>текущая доза</returns>
    public override double GetDose(DeviceInfo deviceInfo)
    {
      CheckDevice(deviceInfo);

      Connect();
      double doze;
      TimeSpan timeSpan;
      // Only the dose is returned to the caller.
      if (!DeviceDrv.GetDose(out doze, out timeSpan))
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableGetDoseFromDevice", Culture));
        InvokeDataReadingError(ex);
        Disconnect();
        throw ex;
      }
      Disconnect();
      return doze;
    }

    /// <summary>
    /// для прочтения дозы
    /// </summary>
    /// <returns>текущая доза</returns>
    public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
    {
      double doze = GetDose(deviceInfo);
      // The dose is truncated toward zero to five decimal places. For example, 0.1234567 gives
      // 0.12345, and -0.1234567 gives -0.12345.
      return Math.Truncate(doze * 100000) / 100000;            
    }


    /// <summary>
    /// для сброса дозы в ультре
    /// </summary>
    /// <param name="deviceInfo"></param>
    public override void ResetDose(DeviceInfo deviceInfo)
    {
      CheckDevice(deviceInfo);

      Connect();

      // A failure raises the writing error, closes the port and throws.
      if (!DeviceDrv.ResetDose())
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
        InvokeDataWritingError(ex);
        Disconnect();
        throw ex;
      }
      Disconnect();
    }
    #endregion Dose


    /// <summary>
    /// This device always reports that it can be turned off.
    /// </summary>
    public override Boolean IsTurnOffAvailable
    {
      get { return true; }
    }

    /// <summary>
    /// This helper raises the reading error and throws but does not close the port.
    /// GetDeviceParameters' catch closes it.
    /// </summary>
    private void ConfigReadingError()
    {
      Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", Culture));
      InvokeDataReadingError(ex);
      throw ex;
    }

    public override void TurnOff(DeviceInfo deviceInfo)
    {
      CheckDevice(deviceInfo);

      Connect();

      // A failure raises the writing error, closes the port and throws. On success the port is
      // also closed afterwards.
      if (!DeviceDrv.TurnOff())
      {
        Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("UnableResetDoseInDevice", Culture));
        InvokeDataWritingError(ex);
        Disconnect();
        throw ex;
      }
      Disconnect();
    }
  }
}
