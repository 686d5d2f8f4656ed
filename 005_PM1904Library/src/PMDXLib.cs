/*
 * Implements IPM1904Cmd on top of a shared IDeviceExchange. Each operation builds a short-lived
 * request object for one serial, which formats a text command, runs it through the exchange and
 * checks the parsed reply. Reads use ParamsRequest, ParamsRange, StringDataRequest or a plain
 * DataRequest, and writes use ParamsSet. Firmware goes through FirmwareSet block by block on a
 * port kept open. Progress of history reads and firmware updates lives in the static
 * _gProcessProgress and is pushed to OnCommantProcessAction, during an update also once a second
 * by a background worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using CmdDevice;
using DeviceExceptions;
using ExchangeLibrary;

namespace PM1904Library
{
    public class PM1904Cmd : IPM1904Cmd
    {
        private readonly IDeviceExchange _exchange;
        /// <summary>
        /// Runs refreshWorker_DoWork during UpdateFirmware; cancellable so a transfer error can
        /// stop it.
        /// </summary>
        private BackgroundWorker refreshWorker = new BackgroundWorker();
        /// <summary>
        /// Progress callback, called from the calling thread and, during updates, from the worker's
        /// DoWork thread.
        /// </summary>
        public Action<int> OnCommantProcessAction;
        /// <summary>
        /// Static, so every PM1904Cmd instance and GProcessProgress see the same value; each
        /// constructor, GetHistory and UpdateFirmware reset it to 0.
        /// </summary>
        private static int _gProcessProgress;

        public PM1904Cmd(IDeviceExchange exchange)
        {
            _exchange = exchange;
            _gProcessProgress = 0;
            refreshWorker.DoWork += refreshWorker_DoWork;
            refreshWorker.RunWorkerCompleted += refreshWorker_RunWorkerCompleted;
            refreshWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Invokes OnCommantProcessAction without a null check, so the callback must be set first.
        /// </summary>
        public void RefreshProgress()
        {
            OnCommantProcessAction(_gProcessProgress);
        }

        #region IPm40Cmd

        public string DeviceTypeStr { get; private set; }

        public string DeviceNumberStr { get; private set; }

        /// <summary>
        /// Наличие прибора по серийному номеру
        /// </summary>
        public bool FindByNumber(string serial)
        {
            try
            {
               var devList = _exchange.FindConnected(); //Возвращаем true, если будет найден хоть 1 прибор
                // A null serial asks whether any device answered; the null list from a scan that
                // found nothing gives false. Each call is a full rescan that closes any open port.
                return serial != null ? (devList != null && devList.Contains(serial)) : (devList != null && devList.Any());
            }
            catch (Exception e)
            {
                // Scan errors are reported as not found.
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends "id?" and converts the id value; throws DeviceResponseException if the reply lacks
        /// it.
        /// </summary>
        public DeviceType GetDeviceType(string serial)
        {
            var reqest = new ParamsRequest(_exchange, serial);
            var recv = reqest.Send(new[] { "id" });
            return DataConverter.MakeDeviceType(recv.GetParams("id"));
        }

        public bool IsDeviceInLoader(string serial)
        {
            return GetDeviceType(serial) == DeviceType.LOADER;
        }

        public int ProcessProgress { get { return _gProcessProgress; } }

        public static int GProcessProgress { get { return _gProcessProgress; } }

        private void refreshWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Reports once a second until progress reaches 99 or CancelAsync is requested;
            // RunWorkerCompleted then sends the last value once more.
            while (_gProcessProgress < 99 && !refreshWorker.CancellationPending)
            {
                if (OnCommantProcessAction != null)
                {
                    OnCommantProcessAction(_gProcessProgress);
                }
                Thread.Sleep(1000);
            }
        }
        private void refreshWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (OnCommantProcessAction != null)
            {
                OnCommantProcessAction(_gProcessProgress);
            }
        }

        /// <summary>
        /// Чтение текущего время прибора
        /// </summary>
        public DateTime GetDeviceTime(string serial)
        {
            var reqest = new ParamsRequest(_exchange, serial);
            var recv = reqest.Send(new[] { "LongTime" });
            return DataConverter.MakeTimeFromDeviceTime(recv.GetParams("LongTime"));
        }

        /// <summary>
        /// Запись текущего время в прибор
        /// </summary>
        public void SetDeviceTime(string serial, DateTime time)
        {
            var reqest = new ParamsSet(_exchange, serial);
            // The converted device time is sent as an invariant-culture string and must be echoed
            // back, since bCheck is true.
            reqest.Send(new Dictionary<string, string> { { "LongTime", DataConverter.MakeDeviceTime(time).ToString(CultureInfo.InvariantCulture) } }, true);
        }

        public IEnumerable<MenuMode> GetMenu(string serial)
        {
            var reqest = new ParamsRequest(_exchange, serial);
            var recv = reqest.Send(new[] { "mode_map" });
            // mode_map arrives as a decimal 16-bit mask; ushort.Parse throws on anything else.
            ushort mode = ushort.Parse(recv.GetParams("mode_map"));
            var retVal = new List<MenuMode>();
            // Walks the 16 single-bit masks; shifting 0x8000 left wraps the ushort to 0 and ends
            // the loop. Example: mode 5 yields DecodeMenu(0x0001) and then DecodeMenu(0x0004).
            for (ushort i = 0x01; i != 0; i <<= 1)
            {
                if ((i & mode) != 0)
                {
                    retVal.Add(DataConverter.DecodeMenu((ushort)(i & mode)));
                }
            }
            return retVal;
        }

        public void SetMenu(string serial, IEnumerable<MenuMode> menu)
        {
            // ORs the bit of each mode; an empty menu writes mode_map=0.
            var mode = menu.Aggregate<MenuMode, ushort>(0, (current, mnu) => (ushort)(current | DataConverter.CodeMenu(mnu)));
            var reqest = new ParamsSet(_exchange, serial);
            reqest.Send(new Dictionary<string, string> { { "mode_map", mode.ToString("D") } }, true);
        }

        /// <summary>
        /// Чтение внутренних параметров прибора
        /// </summary>
        public void GetDeviceParams(string serial, ref Dictionary<DeviceParamName, object> prms)
        {
            var reqest = new ParamsRequest(_exchange, serial);
            // Only the keys of prms are sent; their values are replaced by FillParams from the
            // reply.
            var names = prms.Select(prm => DataConverter.ParamTxtName(prm.Key)).ToList();
            var recv = reqest.Send(names);
            DataConverter.FillParams(recv.Parameters, ref prms);
        }

        /// <summary>
        /// Запись внутренних параметров прибора
        /// </summary>
        public void SetDeviceParams(string serial, Dictionary<DeviceParamName, object> prms)
        {
            var names = new Dictionary<string, string>();
            foreach (var prm in prms)
            {
                // Two keys with the same text name collapse to the last value.
                names[DataConverter.ParamTxtName(prm.Key)] = DataConverter.MakeParamValueByName(prm.Key, prm.Value);
            }
            var reqest = new ParamsSet(_exchange, serial);
            reqest.Send(names, true);
        }

        /// <summary>
        /// Чтение диапазонов внутренних параметров прибора
        /// </summary>
        public void GetDeviceParamsRange(string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms)
        {
            var reqest = new ParamsRange(_exchange, serial);
            reqest.Send(ref prms);
        }


        /// <summary>
        /// Waits up to 10000 ms for the reply instead of the default 1000.
        /// </summary>
        public void DeleteHistory(string serial)
        {
            SendCmd(serial, ExpectedName.HistoryDelete, 10000);
        }

        public IEnumerable<HistoryEvent> GetHistory(string serial)
        {
            // HistoryLength is read first to scale progress; a zero length returns an empty list
            // without creating a HistoryRequest.
            _gProcessProgress = 0;
            var prms = new Dictionary<DeviceParamName, object>()
            {
                {DeviceParamName.HistoryLength,null}
            };
            GetDeviceParams(serial, ref prms);
            // Unboxing cast, so FillParams must have stored an int here.
            var max = (int)prms[DeviceParamName.HistoryLength];

            var list = new List<HistoryEvent>();
            if (max == 0)
            {
                return list;
            }
            var request = new HistoryRequest(_exchange, serial);
            bool first = true;
            var count = 0;
            var i = 0;
            while (true)
            {
                IEnumerable<HistoryEvent> recv = null;
                int rcount;
                try
                {
                    // A null result ends the read; first is true only for the opening request.
                    recv = request.Send(first, ref count, out rcount);
                    if (recv == null)
                    {
                        break;
                    }
                }
                catch (DeviceResponseException)
                {
                    // A failure mid-read is rethrown with a message built from the records read so
                    // far and the expected total.
                    throw new DeviceResponseException(String.Format(Properties.Resources.ReadX0RecordFromX1, list.Count, max));
                }

                // rcount from Send must equal count, as Send left it, before count is advanced; a
                // mismatch aborts the read.
                if (count++ != rcount)
                {
                    throw new DeviceResponseException(Properties.Resources.ErrorLenght);
                }
                list.AddRange(recv);

                i += recv.Count();
                // Percentage of the expected records read so far. Example: max 200 and i 50 give
                // 100 - 150/200*100 = 25.
                _gProcessProgress = max > 0 ? (int)(100 - (((double)max - i) / max * 100)) : 0;
                if (OnCommantProcessAction != null)
                {
                    OnCommantProcessAction(_gProcessProgress);
                }
                first = false;
            }
            // Taken from the request only after a complete read.
            DeviceTypeStr = request.DeviceTypeStr;
            DeviceNumberStr = request.DeviceNumberStr;
            return list;
        }

        /// <summary>
        /// Обновления ПО прибора
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="fileName">Имя файла с ПО</param>
        public void UpdateFirmware(string serial, string fileName)
        {
            // The file is parsed before the device is touched, so a bad file fails before any
            // command is sent.
            _gProcessProgress = 0;
            var fwData = new FirmwareData(fileName);
            if (!fwData.IsDataReady())
            {
                throw new FormatException(@"Неверный формат файла ПО");
            }
            try
            {
                // An error here is swallowed after closing the port, and the update goes on to
                // wait for a device.
                SendCmd(serial, ExpectedName.StartBootloader);
            }
            catch (Exception)
            {
                _exchange.Close(serial);
            }
            _exchange.Close(serial);
            // Called with no serial, so it waits for any device to be found, not for this serial.
            WaitConnection();
            var request = new FirmwareSet(_exchange, serial);
            // RunWorkerAsync throws InvalidOperationException if a previous run is still busy; on
            // success the worker stops once progress reaches 99.
            refreshWorker.RunWorkerAsync();
            Exception transferError = null;
            try
            {
                foreach (var packet in fwData.GetData())
                {
                    // Send updates the shared progress by ref as blocks go out.
                    request.Send(packet, fwData.DataLength, ref _gProcessProgress);
                    if (OnCommantProcessAction != null)
                    {
                        OnCommantProcessAction(_gProcessProgress);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is held so the device still gets start_device before the error is
                // rethrown.
                transferError = ex;
                refreshWorker.CancelAsync();
            }
            // Runs after success and after a transfer failure; if this send throws, its exception
            // propagates instead of the held one.
            SendCmd(serial, ExpectedName.StartDevice, 10000);
            _exchange.Close(serial);
            WaitConnection();
            if (transferError != null)
            {
                throw transferError;
            }
        }

        /// <summary>
        /// Сброс дозы
        /// </summary>
        public void ClearAccumulatedDose(string serial)
        {
            SendCmd(serial, ExpectedName.AccumulatedDoseReset);
        }

        public void DeviceOff(string serial)
        {
            SendCmd(serial, ExpectedName.DeviceOff);
        }

        public void ResetStatistics(string serial)
        {
            SendCmd(serial, ExpectedName.Reset);
        }

        public void StartCalibration(string serial)
        {
            SendCmd(serial, ExpectedName.Calibration);
        }

        public string GetDeviceVersion(string serial)
        {
            var request = new StringDataRequest(_exchange, serial);
            var recv = request.Send(ExpectedName.DeviceVersion);
           
            return recv.StringData;
        }

        public void SetDeviceSound(string serial, bool soundOn)
        {
            // The quotes are part of the value sent, giving yell="on" or yell="off".
            var value = soundOn ? "\"on\"" : "\"off\"";
            var prms = new Dictionary<string, string> { { ExpectedName.Sound, value } };
            var reqest = new ParamsSet(_exchange, serial);
            reqest.Send(prms, true);
        }

        /// <summary>
        /// Sleeps 3 s first, then polls FindByNumber once a second until timeout ms have passed; a
        /// timeout is not reported.
        /// </summary>
        private void WaitConnection(string serial = null, int timeout = 10000)
        {
            Thread.Sleep(3000);
            var startTime = DateTime.Now;
            while (DateTime.Now < startTime + TimeSpan.FromMilliseconds(timeout))
            {
                if (FindByNumber(serial))
                {
                    return;
                }
                Thread.Sleep(1000);
            }
        }

        public OnLineInfo GetOnLineInfo(string serial)
        {
            var request = new DataRequest(_exchange, serial);
            // The reply is parsed into parameters and handed to MakeOnLineInfo.
            var recv = request.Send(ExpectedName.Info, 1000);
            return DataConverter.MakeOnLineInfo(recv.Parameters);
        }
        
        #endregion

        /// <summary>
        /// Sends the bare command name and requires the reply to carry that same name as a
        /// parameter; the empty value in the dictionary is not compared.
        /// </summary>
        private void SendCmd(string serial, string cmd, uint timeOut = 1000)
        {
            var request = new DataRequest(_exchange, serial);
            DataRequest.CheckOnValue(request.Send(cmd, timeOut), new Dictionary<string, string> { { cmd, "" } });
        }
    }

    /// <summary>
    /// Sends one name and returns the parsed reply without MakeParameters or the ERR check, and
    /// leaves DeviceTypeStr empty.
    /// </summary>
    internal class StringDataRequest : DataRequest
    {
        public StringDataRequest(IDeviceExchange exchange, string serial) : base(exchange, serial)
        { }


        public DeviceCmd Send(string name)
        {
            var cmd = new DeviceCmd(Serial, name);
            byte[] recv;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out recv, 1000);
            var rcmd = new DeviceCmd(Serial, recv);
            if (!rcmd.IsParsed)
            {
                throw new DeviceExceptions.DeviceResponseException();
            }
            return rcmd;
        }
    }

    internal class FirmwareSet : DataRequest
    {
        /// <summary>
        /// Data bytes sent so far across all packets of the current update; static, and reset by
        /// each new FirmwareSet.
        /// </summary>
        private static int _gSended;

        public FirmwareSet(IDeviceExchange exchange, string serial) : base(exchange, serial)
        {
            _gSended = 0;
        }

        /// <summary>
        /// Splits a packet into blocks of at most 16 bytes written as two-digit hex. Example: 40
        /// data bytes go out as blocks of 16, 16 and 8, the last marked final. After each block
        /// progress becomes the share of length sent: with length 1000, 480 bytes earlier and 16
        /// now, 100 - 504/1000*100 = 49.6, stored as 49.
        /// </summary>
        public void Send(FirmwareData.Packet packet, uint length, ref int progress)
        {
            var index = 0;
            var sended = 0;
            var strValues = "";
            var first = true;
            foreach (var b in packet.Data)
            {
                if (strValues.Length > 0)
                {
                    strValues += " ";
                }
                strValues += b.ToString("X2");
                // Short-circuit: on the last byte index is not incremented, and either condition
                // sends the block.
                if ((++sended >= packet.Data.Count) || (++index >= 16))
                {
                    SendBlock(packet.Address, packet.Length, packet.Crc, strValues, sended >= packet.Data.Count, ref first);
                    index = 0;
                    strValues = "";
                    progress = (int)(100 - (((double)length - (double)(_gSended + sended)) / length * 100));
                }
            }
            _gSended += sended;
        }

        private void SendBlock(string packAddress, uint packLength, ushort crc, string values, bool last, ref bool first)
        {
            var strBody = @"blk={";
            if (first)
            {
                strBody += packAddress + @" " + packLength.ToString(@"X8") + @" ";
                first = false;
            }
            strBody += values;
            if (last)
            {
                for (var i = 0; i < 2; i++)
                {
                    strBody += @" " + BitConverter.GetBytes(crc)[i].ToString(@"X2");
                }
            }
            strBody += @"}";
            if (last)
            {
                strBody += @" pack_end";
            }
            var cmd = new DeviceCmd(Serial, strBody);
            // If the exchange knows exactly one device and lists it under another serial, that
            // entry is renamed to Serial so the lookup in ExchangeWithoutDisconnectionData
            // succeeds.
            if (!Exchange.DeviceSerials.Contains(Serial) && (Exchange.DeviceSerials.Count == 1))
            {
                Exchange.ChangeSerial(Exchange.DeviceSerials[0], Serial);
            }
            // The final block of a packet gets 5000 ms for its reply, the others 1000 ms.
            var tout = last ? 5000 : 1000;
            byte[] recv;
            Exchange.ExchangeWithoutDisconnectionData(Serial, cmd.BinaryData, out recv, (uint)tout);
            DeviceCmd rcmd;

            try
            {
                rcmd = new DeviceCmd(Serial, recv);
                if (!rcmd.IsParsed)
                {
                    throw new DeviceResponseException();
                }
            }
            catch (Exception)
            {
                // An unparsable reply closes the port, so the next block reopens it.
                Exchange.Close(Serial);
                throw;
            }
            
            rcmd.MakeParameters();
            CheckOnError(rcmd);
            // The reply must carry a blk parameter.
            CheckOnValue(rcmd, new Dictionary<string, string> { { @"blk", "" } });
        }
    }

    internal class ParamsRequest : DataRequest
    {
        public ParamsRequest(IDeviceExchange exchange, string serial) : base(exchange, serial) 
        { }

        /// <summary>
        /// Example: names id and LongTime become "id? LongTime?". Every requested name must appear
        /// in the reply, or DeviceResponseException is thrown.
        /// </summary>
        public DeviceCmd Send(IEnumerable<string> prms)
        {
            var strBody = "";
            foreach (var prm in prms)
            {
                if (strBody.Length > 0)
                {
                    strBody += " ";
                }
                strBody += prm + @"?";
            }
            var cmd = new DeviceCmd(Serial, strBody);
            byte[] recv;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out recv, 1000);
            var rcmd = new DeviceCmd(Serial, recv);
            if (!rcmd.IsParsed)
            {
                throw new DeviceResponseException();
            }
            // Recorded before the ERR and completeness checks, so they reflect any reply that
            // parsed.
            DeviceTypeStr = rcmd.DeviceType;
            DeviceNumberStr = rcmd.Serial;
            rcmd.MakeParameters();
            CheckOnError(rcmd);
            CheckOnMode(rcmd, prms);
            return rcmd;
        }
    }

    internal class ParamsRange : DataRequest
    {
        public ParamsRange(IDeviceExchange exchange, string serial) : base(exchange, serial)
        { }

        /// <summary>
        /// Asks for limits with name&lt;&gt; for each parameter and parses each reply value of the
        /// form &lt;lo ~ hi&gt;. Example: "&lt;0 ~ 100&gt;" gives Lo "0" and Hi "100", which
        /// FillParamsRange then converts into prms.
        /// </summary>
        public void Send(ref Dictionary<DeviceParamName, DeviceParamRange> prms)
        {
            var strBody = "";
            foreach (var prm in prms)
            {
                if (strBody != string.Empty)
                {
                    strBody += " ";
                }
                strBody += DataConverter.ParamTxtName(prm.Key) + @"<>";
            }
            var cmd = new DeviceCmd(Serial, strBody);
            byte[] recv;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out recv, 1000);
            var rcmd = new DeviceCmd(Serial, recv);
            if (!rcmd.IsParsed)
            {
                throw new DeviceResponseException();
            }
            rcmd.MakeParameters();
            CheckOnError(rcmd);
            var prmsStr = new Dictionary<string, DataConverter.DeviceParamStrRange>();
            // Lazy groups: Lo stops at the first ~ with any whitespace before it left out, and Hi
            // stops at the next >.
            const string paramPattern = @"<(?<vallo>[^\0]+?)\s*~\s*(?<valhi>[^\0]+?)>\s*";
            var paramReg = new System.Text.RegularExpressions.Regex(paramPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (var par in rcmd.Parameters)
            {
                var match = paramReg.Match(par.Value);
                prmsStr[par.Key] = new DataConverter.DeviceParamStrRange
                {
                    Lo = match.Result("${vallo}"),
                    Hi = match.Result("${valhi}")
                };
            }
            DataConverter.FillParamsRange(prmsStr, ref prms);
        }
    }
}
