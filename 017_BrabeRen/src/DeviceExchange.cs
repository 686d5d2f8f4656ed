using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace BrabeRen
{
    /// <summary>
    /// Process-wide serial port manager; all device list access goes through the static Locked
    /// object.
    /// </summary>
    class DeviceExchange : IDeviceExchange
    {
        private const string Modeloader = "LOADER";
        private static IDeviceExchange _exchange;

        private readonly DeviceList _devices;

        /// <summary>
        /// Counts exchanges currently in progress. Device search refuses to run while it is
        /// nonzero, because search closes and clears every port.
        /// </summary>
        private static int _nExchange;
        private bool _disposed;
        static readonly Object Locked = new Object();

        /// <summary>
        /// Организация Singletone-класса
        /// </summary>
        /// <returns>Возвращает ссылку
        /// на объект класса обмена с устройством</returns>
        public static IDeviceExchange GetInstance()
        {
            lock (Locked)
            {
                // Lazily created inside the lock, so concurrent first calls still produce a single
                // instance. RDT_PM1300_EXCHANGE may name another IDeviceExchange type
                // ("Namespace.Type, Assembly") that is used in place of the serial ports.
                var exchangeType = Environment.GetEnvironmentVariable("RDT_PM1300_EXCHANGE");
                return _exchange ?? (_exchange = string.IsNullOrEmpty(exchangeType) ? new DeviceExchange()
                    : (IDeviceExchange)Activator.CreateInstance(Type.GetType(exchangeType, true)));
            }
        }

        private DeviceExchange()
        {
            _devices = new DeviceList();
        }

        /// <summary>
        /// Поиск подключенного устройства
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> FindConnected()
        {
            lock (Locked)
            {
                if (_nExchange > 0)
                {
                    throw new DeviceExchangeException(ErrorId.ExcahgeCannel);
                }

                // Ports are closed before the list is cleared; otherwise open ports would drop out
                // of the list while still open.
                Close();

                _devices.Clear();

                RegistryKey usbKey = null;

                try
                {
                    // Enumerates only the instances registered under this USB vendor and product
                    // ID.
                    usbKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_09E9");
                    if (usbKey == null) throw new DeviceExchangeException(ErrorId.DeviceNotFound);

                    var vidPid = usbKey.GetSubKeyNames();
                    foreach (var vp in vidPid)
                    {
                        RegistryKey deviceKey = null;

                        // описатель последовательного порта
						SerialPort port = null;

                        try
                        {
                            deviceKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_09E9\" + vp + @"\Device Parameters");
                            // A missing key is thrown into the per-device catch, which skips only
                            // this entry.
                            if (deviceKey == null) throw new DeviceExchangeException(ErrorId.DeviceNotFound);

                            var strValue = (string)deviceKey.GetValue("PortName");
                            // Only ports currently listed as usbser in SERIALCOMM are probed;
                            // stale registry entries are ignored.
                            if (IsActive(strValue))
                            {
                                port = new SerialPort(strValue, 9600, Parity.None, 8, StopBits.One);

                                // отправляем команду ID
                                var sendCmd1 = new DeviceCmd(null, DeviceParameters.MakeParameterRequest(ParameterId.Id));
                                // если нет ответа, то бросаем исключение
                                byte[] recv;
                                // A reply that is missing or has a bad CRC throws, and the device
                                // is silently skipped.
                                ExchangeData(port, sendCmd1.BinaryData, out recv, 2000);
                                var rcvCmd1 = new DeviceCmd(null, recv);
                                // распознаем пакет принятых данных
                                var resp1 = new DeviceResponse(rcvCmd1.StringData);
                                // преобразуем пакет в параметры
                                var param = resp1.ToParameters();
                                // читаем наименование устройства - бутлоадер или нет
                                if (param.Values.First().ToUpper() == Modeloader)
                                {
                                    // это будет работать всегда, так как есть аварийный код бардак - ID=loader
                                    if (port.IsOpen) port.Close();

                                    // параметры получаем специально
                                    var parameters = new DeviceParameters(
                                        DeviceParameters.GetAvalibleBootLoaderCommad());

                                    // добавляем найденное устройство BOOTLOADER в список устройств
                                    var devInfo = new DeviceInfo(rcvCmd1.Serial, port, parameters, resp1.ToParameters()["ID"]);
                                    // Bootloader devices get the fixed loader command set, because
                                    // they cannot report their active parameters.
                                    _devices.Add(devInfo);
                                }
                                else
                                {
                                    // отправляем команду чтения список активных параметров
                                    sendCmd1 =
                                        new DeviceCmd(null, DeviceParameters.MakeParameterRequest(ParameterId.ActiveParameters));
                                    // если нет ответа, то бросаем исключение
                                    ExchangeData(port, sendCmd1.BinaryData, out recv, 2000);

                                    // Replaces the ID reply; the serial stored below comes from
                                    // this second reply.
                                    rcvCmd1 = new DeviceCmd(null, recv);

                                    var resp3 = new DeviceResponse(rcvCmd1.StringData);

                                    var cmds = resp3.ToActiveParametersList();

                                    var parameters = new DeviceParameters(cmds);

                                    // The port is closed after probing and reopened lazily on the
                                    // next exchange.
                                    if (port.IsOpen) port.Close();

                                    // готовим к записи в списко активных устройств
                                    var devInfo = new DeviceInfo(rcvCmd1.Serial, port, parameters, resp1.ToParameters()["ID"]);
                                    _devices.Add(devInfo);
                                }
                            }

                            // Nulled after closing so that a later exception in this iteration
                            // does not close the key twice.
                            deviceKey.Close();
                            deviceKey = null;
                        }
                        catch (Exception)
                        {
                            // ошибка чтения серийного номера
                            if (deviceKey != null) deviceKey.Close();

                            // ошибка закрытия COM-порта
							if (port != null && port.IsOpen) port.Close();
                        }
                    }

                    // On any registry failure the devices found so far are kept, and the method
                    // still returns through MakeSerialsList.
                    usbKey.Close();
                }
                catch (Exception)
                {
                    // ошибка чтения реестра
                    Registry.LocalMachine.Close();
                    if (usbKey != null) usbKey.Close();
                }

                // Throws DeviceNotFound when nothing was found, so callers never receive an empty
                // list.
                return MakeSerialsList();
            }
        }

        /// <summary>
        /// Same probing as FindConnected, but only devices answering ID=LOADER are kept, and with
        /// null parameters.
        /// </summary>
        public IEnumerable<string> FindConnectedInLoaderMode()
        {
            lock (Locked)
            {
                if (_nExchange > 0)
                {
                    throw new DeviceExchangeException(ErrorId.ExcahgeCannel);
                }

                Close();

                _devices.Clear();

                RegistryKey usbKey = null;

                try
                {
                    usbKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_09E9");
                    if (usbKey == null) throw new DeviceExchangeException(ErrorId.DeviceNotFound);

                    var vidPid = usbKey.GetSubKeyNames();
                    foreach (var vp in vidPid)
                    {
                        RegistryKey deviceKey = null;

                        // описатель последовательного порта
                        SerialPort port = null;

                        try
                        {
                            deviceKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2047&PID_09E9\" + vp + @"\Device Parameters");
                            if (deviceKey == null) throw new DeviceExchangeException(ErrorId.DeviceNotFound);

                            var strValue = (string)deviceKey.GetValue("PortName");
                            if (IsActive(strValue))
                            {
                                port = new SerialPort(strValue, 9600, Parity.None, 8, StopBits.One);

                                // отправляем команду ID
                                var resp1 = new DeviceResponse(@"ID=LOADER");
                                
                                var sendCmd1 = new DeviceCmd(null, DeviceParameters.MakeParameterRequest(ParameterId.Id));
                                // если нет ответа, то бросаем исключение
                                byte[] recv;
                                // A reply that is missing or has a bad CRC throws, and the device
                                // is skipped.
                                ExchangeData(port, sendCmd1.BinaryData, out recv, 2000);
                                var rcvCmd1 = new DeviceCmd(null, recv);
                                // распознаем пакет принятых данных
                                var resp2 = new DeviceResponse(rcvCmd1.StringData);
                                // преобразуем пакет в параметры
                                var param = resp2.ToParameters();

                                // это будет работать всегда, так как есть аварийный код бардак - ID=loader
                                if (port.IsOpen) port.Close();
                                // читаем наименование устройства - бутлоадер или нет
                                if (param.Values.First().ToUpper() == Modeloader)
                                {
                                    // добавляем найденное устройство BOOTLOADER в список устройств
                                    var devInfo = new DeviceInfo(rcvCmd1.Serial, port, null, resp1.ToParameters()["ID"]);

                                    // The stored ID is always LOADER, taken from the fixed
                                    // response built above rather than from the device's reply.
                                    _devices.Add(devInfo);
                                }
                            }

                            deviceKey.Close();
                            deviceKey = null;
                        }
                        catch (Exception)
                        {
                            // ошибка чтения серийного номера
                            if (deviceKey != null) deviceKey.Close();
                            if (port != null && port.IsOpen) port.Close();
                        }
                    }

                    usbKey.Close();
                }
                catch (Exception)
                {
                    // ошибка чтения реестра
                    Registry.LocalMachine.Close();
                    if (usbKey != null) usbKey.Close();
                }

                return MakeSerialsList();
            }
        }

        /// <summary>
        /// Изменение серийного номера устройства
        /// </summary>
        /// <param name="oldSerial">Старый серийный номер</param>
        /// <param name="newSerial">Новый серийный номер</param>
        public void ChangeSerial(string oldSerial, string newSerial)
        {
            lock (Locked)
            {
                // An unknown serial is ignored rather than reported.
                if (_devices == null || !_devices.ContainsKey(oldSerial)) return;

                if (string.Compare(oldSerial, newSerial, StringComparison.OrdinalIgnoreCase) == 0) return;

                var device = _devices.FindBySerial(oldSerial);
                // блокируем ресурс для исключения одновременных операций 
                lock (device.Port)
                {
                    // Done under the port lock, so no exchange can run with a mismatched serial
                    // while the rename happens.
                    device.ChangeSerialNumber(newSerial);

                    // переименовываем номер команд, если требуется
                    DeviceCmd.ChangeDeviceNumber(oldSerial, newSerial);
                }
            }
        }

        /// <summary>
        /// Осуществляет обмен с устройством
        /// </summary>
        /// <param name="serial">Серийный номер устройства</param>
        /// <param name="send"></param>
        /// <param name="recv"></param>
        /// <param name="timeout"></param>
        /// <exception cref="T:BrabeRen.DeviceExchangeException"><c>DeviceExchangeException</c>.
        ///</exception>
        /// <returns>Возвращает значение, определяющее результат выполнения метода</returns>
        public void ExchangeData(string serial, byte[] send, out byte[] recv, int timeout = 1000)
        {
            lock (Locked)
            {
                if (serial == null)

                {
                    // A null serial is rejected because command numbering and device lookup both
                    // depend on it.
                    throw new DeviceExchangeException(ErrorId.SerialNumber);
                }

                /*Добавление проверки количества доступных устройств. На PC портов нет в списке*/
                if (_devices == null || !_devices.Any() || !_devices.ContainsKey(serial))
                {
                    // Throws when the list is empty or the serial is absent.
                    throw new DeviceExchangeException(ErrorId.DeviceNotFound);
                }

                // The device found here is used below without a null check.
                var device = _devices.FindBySerial(serial);

                try
                {
                    ExchangeData(device.Port, send, out recv, timeout);
                }
                catch (TimeoutException)
                {
                    // A timeout leaves the port open so the next request can reuse it.
                    throw new DeviceExchangeException(ErrorId.TimeOut);
                }

                catch (Exception)
                {
                    // сбрасываем последовательный интерфейс и пересоздаем его
                    device.ChangePort(new SerialPort(device.Port.PortName, device.Port.BaudRate, device.Port.Parity, device.Port.DataBits, device.Port.StopBits));
                    // Any other failure replaces the port with a fresh one using the same
                    // settings, discarding a port object that may be broken.
                    throw new DeviceExchangeException(ErrorId.ExcahgeCannel);
                }
            }
        }

        /// <summary>
        /// Sends a frame and reads one line. The port is opened lazily, and the exchange counter is
        /// decremented on every exit path.
        /// </summary>
        static void ExchangeData(SerialPort port, byte[] send, out byte[] recv, int timeout = 1000)
        {
            lock (port)
            {
                // увеличиваем счетчик запросов
                Interlocked.Increment(ref _nExchange);

                try
                {
                    // проверяем открытость интерфейса
                    if (!port.IsOpen)
                    {
                        // Must match the 1251 encoding used for frames, or ReadTo would decode
                        // non-ASCII bytes wrongly.
                        port.Encoding = Encoding.GetEncoding(1251);
                        port.ReadBufferSize = 4096;
                        port.Open();
                    }

                    port.WriteTimeout = timeout;
                    port.ReadTimeout = timeout;

                    // сначала подготовки, обнуляем буфера ввода-вывода
                    port.DiscardOutBuffer();
                    // Stale input from an earlier, abandoned reply is dropped so it is not taken
                    // as this reply.
                    port.DiscardInBuffer();

                    // отсылаем запос
                    port.Write(send, 0, send.Length);
                    // Lets the write start before the blocking read.
                    Thread.Sleep(1);

                    // считываем данные до EndOfString ('\r')
                    var strBuf = port.ReadTo("\r\n");
                    // формируем массив принятых 
                    recv = Encoding.GetEncoding(1251).GetBytes(strBuf);

                    // The "\r\n" terminator is consumed by ReadTo and is not part of recv;
                    // DeviceCmd does not need it.
                    Interlocked.Decrement(ref _nExchange);
                }
                catch (TimeoutException)
                {
                    Interlocked.Decrement(ref _nExchange);
                    // Timeouts propagate with the port still open.
                    throw;
                }
                catch (Exception)
                {
                    Interlocked.Decrement(ref _nExchange);

                    // закрытие COM-порта, аварийный выход из обмена (или ошибка в записи данных в порт
                    if (port.IsOpen) port.Close();

                    // генерируем исключение
                    throw;
                }
            }
        }

        /// <summary>
        /// Проверка активности порта для устройства PM13хх
        /// </summary>
        /// <param name="port">Имя порта</param>
        /// <returns></returns>
        private static bool IsActive(string port)
        {
            // Returns true when the port name appears among the usbser entries in SERIALCOMM, and
            // false on any registry error.
            var bRes = false;
            RegistryKey comKey = null;
            try
            {
                comKey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");
                if (comKey == null) throw new DeviceExchangeException(ErrorId.Unknown);

                // Value names are matched only in the exact spellings "usbser" and "USBSER"; the
                // port names themselves are compared case-insensitively.
                bool found1 = comKey.GetValueNames()
                    .Where(line => line.Contains("usbser") || line.Contains("USBSER"))
                    .Select(line => (string)comKey.GetValue(line)).Any(strValue => String.Compare(port, strValue, StringComparison.OrdinalIgnoreCase) == 0);

                if (found1)
                {
                    bRes = true;
                    // Both outcomes leave through the catch, so the key is closed on every path;
                    // bRes is set before the throw.
                    throw new Exception();
                }

                // при нормальном выполнении, выходим по исключению - чистый "драйверовый" метод 
                // (есть нарекания к подобному крграм-дизайну, но интересно попробовать выходить по исключениям)
                throw new Exception();
            }
            catch
            {
                Registry.LocalMachine.Close();
                if (comKey != null) comKey.Close();
            }

            return bRes;
        }

        /// <summary>
        /// Принудительное закрытие СОМ-порта устройства
        /// </summary>
        public void Close(string serial=null)
        {
            // закрываем все порты
            if (serial==null)
                foreach (var item in _devices)
                {
                    // Errors are swallowed per port, so one failure does not stop the others from
                    // closing.
                    Close(item.Port);
                }
            else if (_devices.ContainsKey(serial))
                Close(_devices.FindBySerial(serial).Port);

        }

        /// <summary>
        /// Чтение без команды
        /// </summary>
        public DeviceParameters GetParameters(string serial)
        {
            // Returns null for an unknown serial. This method does not take Locked.
            return !_devices.ContainsKey(serial) ? null : _devices.FindBySerial(serial).Parameters;
        }


        private void Close(SerialPort serial)
        {
            try
            {
                // блокируем доступ к ресурсу
                lock (serial)
                {
                    // закрываем порт
                    if (serial.IsOpen) serial.Close();
                }
            }
            catch
            {
                // ошибки игнорируем
            }            
        }

        /// <summary>
        /// Создание списка серийных номеров из списка активных устройств
        /// </summary>
        private IEnumerable<string> MakeSerialsList()
        {
            // Copied into a List so that callers do not enumerate the live device list.
            List<string> devs;
            
            lock (Locked)
            {
                devs = _devices.Select(dev => dev.SerialNumber).ToList();

                if (!devs.Any())
                {
                    throw new DeviceExchangeException(ErrorId.DeviceNotFound);
                }
                return devs;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose is idempotent. It also disposes the ports, after which they cannot be
            // reopened.
            if (_disposed) return;
            if (disposing)
            {
                // закрываем открытые порты
                foreach (var dev in _devices)
                {
                    if(dev.Port.IsOpen)
                        dev.Port.Close();

                    dev.Port.Dispose();
                }

                _devices.Clear();
            }
            _disposed = true;
        }
    }
}
