using System;
using System.Collections.Generic;
using RDTShared;

namespace Module_PM1603
{

    /// <summary>
    /// Предоставляет базовый интерфейс для соединения с устройствами RDT, подключаемыми через интерфейс com-порта
    /// используя протокол группы устройств PM1603.
    /// Каждый экземпляр дает возможность работать только с одним, указанным пользователем, устройством, даже если
    /// через указанный com-порт можно подключить цепочку устройств.
    /// </summary>
    public class PM1603ConnectionMulti : ADeviceConnectionMulti   
    {
        /// <summary>
        /// All device I/O goes through this one worker, so every call acts on the unit it last
        /// connected to.
        /// </summary>
        private readonly PM1603Work dw;
        private Dictionary<byte, string> deviceList;
        private DeviceInfo SelectedDevice;
                
        public PM1603ConnectionMulti(System.Globalization.CultureInfo _Culture)
        {
            Culture = _Culture;
            this.dw = new PM1603Work(_Culture);
        }
      
        /// <summary>
        /// Connect to chosen device by index.
        /// </summary>
        public override void Connect()
        {
            // A null ConnectedDeviceIndex maps to -1, so an unselected device and a failed
            // dw.Connect both raise the connection error event instead of throwing.
            if (((int?)ConnectedDeviceIndex ?? -1) < 0 || ! dw.Connect(ConnectedDeviceIndex.Value))
            {
                var ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
                InvokeConnectionError(ex);
                return;
            }
            InvokeConnected( null);            
        }
        
        /// <summary>
        /// Отсоединиться
        /// </summary>
        public override void Disconnect()
        {
            dw.Disconnect();
            InvokeDisonnected( null);            
        }

        // Возвращает историю дозиметрических измерений, прошедших за указанный период времени. 
        // Если endDate равно null, то в выборку включаются также записи истории, находящиеся в буфере записей будущего.
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            // A null end date becomes DateTime.MaxValue, so every record from startDate onward is
            // kept, with no upper limit.
            endDate = endDate ?? DateTime.MaxValue ;
            var allRecords = GetHistory(deviceInfo);
            var toRet= new List<HistoryRecord>();
            foreach (var rec in allRecords)
            {
                // Only records of Type 3 or 4 are returned. Both date bounds are inclusive.
                if(rec.Type==3 ||rec.Type==4)
                    if ((rec.DateTime >= startDate) && (rec.DateTime <= endDate))
                    {
                        toRet.Add(rec);
                    }
            }
            return toRet;
        }

         /// <summary>
        /// Возвращает историю событий устройства. Основная информация о формировании дозы и мощности дозы 
        /// выдаётся в виде записей дозы и мощности дозы, которые 
        /// накапливаются каждый час. Другие записи информируют о разных событиях в работе устройства.
        /// </summary>
        /// <returns></returns>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            try
            {
                // This runs inside the try, so a device check failure is reported through
                // InvokeDataReadingError and then rethrown.
                CheckDevice(deviceInfo);
                var toRet = dw.GetHistory();
                return toRet;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }
        /// <summary>
        /// Очистить историю записей
        /// </summary>
        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                dw.ClearHistory();
            }
            catch (Exception ex)
            {
                // A failure while clearing is reported as a connection error, not as a writing
                // error.
                InvokeConnectionError(ex);
                throw;
            }
        }

        /// <summary>
        /// Записать в прибор параметр конфигурации.
        /// </summary>
        /// <param name="parameter">код параметра конфигурации</param>
        /// <param name="parameterValue">значение параметра конфигурации</param>
        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            try
            {
                // The code is cast to ConfigureParams without a range check. dw.SetDeviceParam
                // decides how an unknown code is handled.
                dw.SetDeviceParam((ConfigureParams)parameter, parameterValue);
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;

            }
        }

        /// <summary>
        /// Записать в прибор параметры конфигурации из набора.
        /// </summary>
        /// <param name="parameters">коды и значения параметров конфигурации</param>
        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            try
            {
                CheckDevice(deviceInfo);
                // Status query mode and the bit queries wrap the whole batch. They are switched
                // off after the last parameter is written, or after a failed write, in the same
                // order they were started.
                dw.StatusQueryMode = true;
                dw.StartBitQuery(151);
				dw.StartBitQuery(153);
                dw.StartBitQuery(167);
                try
                {
                    foreach (var paramCode in parameters.Keys)
                    {
                        // Each call goes through SetDeviceParameter, so a failure raises
                        // InvokeDataWritingError there and again in the outer catch.
                        SetDeviceParameter(paramCode, parameters[paramCode]);
                    }
                }
                finally
                {
                    dw.StatusQueryMode = false;
                    dw.EndBitQuery(151);
                    dw.EndBitQuery(153);
                    dw.EndBitQuery(167);
                }
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }

        }

        /// <summary>
        /// Cчитать конфигурационный параметр из устройства
        /// </summary>
        /// <param name="parameter">код считываемого параметра, см. ConfigureParams</param>
        /// <returns></returns>
        public override object GetDeviceParameter(byte parameter)
        {
            try
            {
                return dw.GetDeviceParam((ConfigureParams)parameter);
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Чтение набора параметров конфигурации из устройства.
        /// </summary>
        /// <param name="parameters">коды считываемых параметров конфигурации; сюда же записываются значения, полученные из устройства</param>
        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            // This check runs before the try, so its failure propagates without
            // InvokeDataReadingError.
            CheckDevice(deviceInfo);
            
            try
            {
                dw.StatusQueryMode = true;
                dw.StartBitQuery(151);
				dw.StartBitQuery(153);
                dw.StartBitQuery(167);
                // Reading uses two more bit queries than writing does, 168 and 169. Each one is
                // closed after the loop.
                dw.StartBitQuery(168);
                dw.StartBitQuery(169);
                // The keys are copied first because assigning values while enumerating the
                // dictionary would throw InvalidOperationException.
                var list = new List<byte>();
                foreach (var kvp in parameters)
                    list.Add(kvp.Key);

                try
                {
                    foreach (var paramCode in list)
                    {
                        parameters[paramCode] = GetDeviceParameter(paramCode);
                    }
                }
                finally
                {
                    dw.StatusQueryMode = false;
                    dw.EndBitQuery(151);
                    dw.EndBitQuery(153);
                    dw.EndBitQuery(167);
                    dw.EndBitQuery(168);
                    dw.EndBitQuery(169);
                }
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Установить в отключенный от группы регистратор новые дату и время
        /// </summary>
        /// <param name="dateTime"></param>
        public override void SetDateTime(DeviceInfo DeviceInfo, DateTime dateTime)
        {
            // A device check failure here escapes without InvokeDataWritingError. Only the clock
            // write itself is reported.
            CheckDevice(DeviceInfo);
            try
            {
                dw.DeviceTime = dateTime;
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Прочитать текущие дату и время из указанного устройства.
        /// </summary>
        /// <returns>Дата и время, считанные из устройства</returns>
        public override DateTime? GetDateTime(DeviceInfo DeviceInfo)
        {
            CheckDevice(DeviceInfo);
            try
            {
                // The cast assumes GetDeviceParam returns a DateTime for ConfigureParams.DateTime.
                // Any other type throws InvalidCastException, which is reported as a reading error.
                return (DateTime)GetDeviceParameter((byte)ConfigureParams.DateTime);
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Возвращает значение дозы, измеренное устройством.
        /// </summary>
        public override double GetDose(DeviceInfo DeviceInfo)
        {
            CheckDevice(DeviceInfo);
            try
            {
                return dw.GetDose();
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Возвращает значение дозы, измеренное устройством.
        /// </summary>
        public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            // This delegates to GetDose, so its errors are already reported there.
            var dose = GetDose(deviceInfo);
            return dose;
        }

        /// <summary>
        /// Обнулить значение дозы
        /// </summary>
        public override void ResetDose(DeviceInfo DeviceInfo)
        {
            try
            {
                CheckDevice(DeviceInfo);
                dw.ClearDose();
            }
            catch(Exception ex)
            {
                // A dose reset failure is reported as a connection error.
                InvokeConnectionError(ex);
                throw;
            }
        }

        protected override Dictionary<byte, string> GetDeviceNames()
        {
            try
            {
                var modelList = this.dw.DeviceList;
  					
			    // The list is rebuilt on every call. Indices are positions in dw.DeviceList,
			    // stored as byte.
			    deviceList = new Dictionary<byte, string>(modelList.Count);
			    for(int i=0;i< modelList.Count; i++)
			    {
				    // An index past 255 wraps around; for example, 256 becomes 0. The duplicate
				    // key then makes Add throw, which ends up in InvokeFindTimeout.
				    deviceList.Add((byte)i, modelList[i]);
			    }
                return deviceList;
            }
			catch(Exception)
			{
                // Any failure while listing devices is reported as a find timeout before it is
                // rethrown.
                InvokeFindTimeout( null);
                throw;
			}
        }

        protected override DeviceInfo FindSelectedDevice(byte? selectedIndex)                
        {
            //Находим тот, который в списке пользователь указал индексом; приводим к нему фактическое состояние
            try
            {
                // deviceList is filled by GetDeviceNames, so that method must run first; otherwise
                // this dereference fails.
                if (deviceList.Count == 0)
                {
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                }

                if ((selectedIndex??-1) < 0 || ((int)selectedIndex) > deviceList.Count)
                {
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                }

                // The index is stored before connecting, so it stays set even when dw.Connect
                // fails.
                ConnectedDeviceIndex = selectedIndex;

                // Selecting through this path always turns infrared communication off before
                // connecting.
                dw.isIrComm = false;
                if (dw.Connect(ConnectedDeviceIndex.Value)==false)
                {
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort", Culture));
                }
                // Если правильно введен номер устройства - соединение с ним уже установлено
                // Возвращаем ссылку на параметры устройства
                SelectedDevice = dw.DevInfo;
                // The returned DeviceInfo is dw.DevInfo, captured right after a successful
                // connect.
                return SelectedDevice;
            }
            catch (Exception ex)
            {
                InvokeConnectionError(ex);
                throw;
            }        
        }

        
    }
}
