using System;
using System.Collections.Generic;
using System.Text;
using RDTShared;
using System.Globalization;

namespace Module_PM1208
{
    /// <summary>Реализует множественное соединение с радиометром дозиметром, осуществляет работу с радиометром-дозиметром.</summary>
    public class PM1208ConnectionMulti : ADeviceConnectionMulti
    {
        /// <summary>Объект, осуществляющий коммуникации с прибором</summary>
        readonly PM1208Work dw;

        /// <summary>Список доступных приборов</summary>
        Dictionary<byte, string> deviceList;

        /// <summary>ифнормация о выбранном устройстве</summary>
        DeviceInfo SelectedDevice;

        /// <summary>Создаёт соединение с заданной культурой</summary>
        public PM1208ConnectionMulti(CultureInfo _Culture)
        {
            Culture = _Culture;
            dw = new PM1208Work(_Culture);
        }
        /// <summary>Подключение к выбранному прибору</summary>
        public override void Connect()
        {
            if (ConnectedDeviceIndex == null || !dw.Connect((int)ConnectedDeviceIndex))
            {
                var error = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
                InvokeConnectionError(error);
            }
            else InvokeConnected(null);
        }

        /// <summary>метод переведён из intreface</summary>
        public override void Disconnect()
        {
            dw.Disconnect();
            InvokeDisonnected(null);
        }

        /// <summary>Возвращает последовательность записей об изменениях мощности дозы</summary>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            // A null end date means no upper bound, so every record from the start date onward is
            // kept.
            endDate = endDate ?? DateTime.MaxValue;
            var dp = GetHistory(deviceInfo);
            var res = new List<HistoryRecord>();
            foreach (var record in dp)
            {
                // Only records of types 3 and 4 are kept; both date bounds are inclusive.
                if ((record.Type == 3 || record.Type == 4)
                    && record.DateTime >= startDate && record.DateTime <= endDate)
                    res.Add(record);
            }
            return res;
        }

        /// <summary>Метод переведён из interface</summary>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                var res = dw.GetHistory();
                // The number of history read errors is saved before returning, so callers can see
                // how many records failed to read.
                HistoryErrors = dw.HistoryReadingErrors.Count;
                return res;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                // The error is reported through the event and then rethrown, so callers still see
                // the exception.
                throw;
            }
        }

        /// <summary>Метод переведён из interface</summary>
        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                dw.ClearHistory();
            }
            catch (Exception ex)
            {
                InvokeConnectionError(ex);
                throw;
            }
        }

        /// <summary>Устанавливает параметр прибора. Для установки других параметров разработать отдельные методы.</summary>
        /// <param name="parameter">Код параметра</param>
        /// <param name="parameterValue">Устанавливаемое значение параметра</param>
        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            try
            {
                // Every write is wrapped in a begin and end editing pair; if a write throws, the
                // end call is skipped.
                dw.BeginParamEditting();
                dw.SetDeviceParam((ConfigureParams)parameter, parameterValue);
                dw.EndParamEditting();
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }
        }

        /// <summary>Устанавливает параметры прибора, указанные в parameters.</summary>
        /// <param name="deviceInfo">Информация о дозиметре</param>
        /// <param name="parameters">Параметры радиометра, которые надо установить.<br/>
        /// Ключи - код параметра, значения - устанавливаемые значения.</param>
        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            try
            {
                CheckDevice(deviceInfo);
                dw.BeginParamEditting();
                // Parameters are written in the dictionary's key order within one editing session.
                foreach (var par in parameters.Keys)
                {
                    dw.SetDeviceParam((ConfigureParams)par, parameters[par]);
                }
                dw.EndParamEditting();
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }
        }

        /// <summary>Возвращает значение указанного параметра</summary>
        /// <param name="parameter">Код параметра</param>
        /// <returns>Значение параметра</returns>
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

        /// <summary>Возвращает значения указанных параметров.</summary>
        /// <param name="deviceInfo">Информация о дозиметре</param>
        /// <param name="parameters">заранее подготовленный empty на стороне вызова лист, в него запишется пары
        /// Ключи - код параметра, значения - текущий уставака - вызывающий assembly должна получить конвертировать в определённый тип данных</param>
        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            // The device check runs outside the try block, so a failure here is not reported
            // through the reading error event.
            CheckDevice(deviceInfo);
            try
            {
                // Keys are copied first because assigning values while enumerating the dictionary
                // would invalidate the enumerator.
                List<byte> keys = new List<byte>();
                foreach (var kvp in parameters)
                {
                    keys.Add(kvp.Key);
                }
                foreach (var par in keys)
                {
                    // Only keys already in the dictionary are read; an empty dictionary reads
                    // nothing.
                    parameters[par] = GetDeviceParameter(par);
                }
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }


        /// <summary>Установить текущую дату и время для прибора.</summary>
        public override void SetDateTime(DeviceInfo DeviceInfo, DateTime dateTime)
        {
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

        /// <summary>Считывает дату и время, установленное в приборе.</summary>
        /// <returns>Дата и время, установленные в приборе.</returns>
        public override DateTime? GetDateTime(DeviceInfo DeviceInfo)
        {
            CheckDevice(DeviceInfo);
            try
            {
                // The cast assumes the DateTime parameter returns a boxed DateTime; any other type
                // throws InvalidCastException.
                var date = (DateTime)GetDeviceParameter((byte)ConfigureParams.DateTime);
                return date;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>Возвращает текущее значение накопленной дозы.</summary>
        public override double GetDose(DeviceInfo DeviceInfo)
        {
            CheckDevice(DeviceInfo);
            try
            {
                // The raw dose from the device is multiplied by 100, for example 0.0123 becomes
                // 1.23.
                return dw.GetDose() * 100;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }


        /// <summary>Если возвращается значения не сеанса, а всех данных, то значение дозы не нуждается в обработке.</summary>
        public override double GetAttachDeviceDose(DeviceInfo deviceInfo)
        {
            var dose = GetDose(deviceInfo);
            // Truncation keeps one decimal place without rounding, for example 1.27 becomes 1.2.
            dose = (Math.Truncate(dose * 10)) / 10; //отбрасываем всё после десятых
            return dose;
        }

        /// <summary>Сбрасывает накопленную дозу.</summary>
        public override void ResetDose(DeviceInfo DeviceInfo)
        {
            try
            {
                CheckDevice(DeviceInfo);
                dw.ClearDose();
            }
            catch (Exception ex)
            {
                InvokeConnectionError(ex);
                throw;
            }
        }


        /// <summary>Получает список доступных в системе устройств указанного типа.</summary>
        protected override Dictionary<byte, string> GetDeviceNames()
        {
            try
            {
                var devList = dw.DeviceList;
                // Device indexes are the list positions cast to byte, so only the first 256
                // devices get distinct keys.
                deviceList = new Dictionary<byte, string>(devList.Count);
                for (int i = 0; i < devList.Count; i++)
                {
                    deviceList.Add((byte)i, devList[i]);
                }
                return deviceList;
            }
            catch (Exception)
            {
                // Any failure while listing devices is reported as a search timeout and then
                // rethrown.
                InvokeFindTimeout(null);
                throw;
            }
        }

        /// <summary>Возвращает информацию об устройстве с заданным индексом.</summary>
        /// <param name="selectedIndex">Индекс устройства в списке или null</param>
        protected override DeviceInfo FindSelectedDevice(byte? selectedIndex)
        {
            try
            {
                // This relies on GetDeviceNames having filled the device list first.
                if (deviceList.Count == 0)
                {
                    throw new Exception(
                        RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                }
                if (selectedIndex == null || 
                    selectedIndex > deviceList.Count ||
                    selectedIndex == null) 
                {
                    throw new Exception(
                        RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                }
                ConnectedDeviceIndex = selectedIndex;

                // Infrared communication is turned on before connecting to the selected index.
                dw.isIrComm = true;
                if (!dw.Connect((int)ConnectedDeviceIndex))
                {
                    throw new Exception(
                      RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort", Culture));
                }
                // The device information is read only after a successful connection.
                SelectedDevice = dw.DevInfo;
                return SelectedDevice;
            }
            catch(Exception ex)
            {
                InvokeConnectionError(ex);
                throw;
            }
        }

        /// <summary>Определяет, может ли прибор очищать историю</summary>
        public override bool CanResetHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                var upd = (byte)GetDeviceParameter((byte)ConfigureParams.HistoryType);
                // History can be cleared only when the history type parameter is 0; any read error
                // is treated as unable to clear.
                return upd == 0;
            }
            catch
            {
                return false;
            }
        }

        public override bool IsTurnOffAvailable
        {
            // This device cannot be turned off from the application.
            get { return false; }
        }
    }
}
