/*
 * Exposes the device's operations by building short-lived request objects over one shared
 * exchange. ParamsRequest and ParamsSet handle name? and name=value commands, ParamsRange reads
 * limits, HistoryRequest reads history block by block, FirmwareSet sends firmware blocks, and
 * DataRequest sends bare commands. Each call names a device by serial, and most calls throw the
 * request classes' exceptions when a reply is unparsed or carries ERR. History reads and firmware
 * updates report progress through one static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;

namespace PM1605Library
{
    public class PM1605Cmd : IPM1605Cmd
    {
        private readonly IDeviceExchange _exchange;

        public string DeviceTypeStr { get; private set; }
        public string DeviceNumberStr { get; private set; }

        public PM1605Cmd(IDeviceExchange exchange)
        {
            _exchange = exchange;
            _gProcessProgress = 0;
        }

        /// <summary>
        /// Triggers a full rescan, which closes every open port. A null serial only asks whether
        /// any device answered, and any exception counts as not found.
        /// </summary>
        public bool FindByNumber(string serial)
        {
            try
            {
                var devs = _exchange.FindConnected();
                return serial != null ? (devs != null && devs.Contains(serial)) : (devs != null && devs.Any());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        public DeviceType GetDeviceType(string serial)
        {
            var dataReq = new ParamsRequest(_exchange, serial);
            var cmd = dataReq.Send(new[] { "id" });
            return DataConverter.MakeDeviceType(cmd.GetParams("id"));
        }

        public bool IsDeviceInLoader(string serial)
        {
            return GetDeviceType(serial) == DeviceType.LOADER;
        }

        #region metrology functions

        public int ProcessProgress
        {
            get { return _gProcessProgress; }
        }
        /// <summary>
        /// Static, so ProcessProgress and GProcessProgress return the same value for every
        /// instance.
        /// </summary>
        private static int _gProcessProgress;
        public static int GProcessProgress
        {
            get { return _gProcessProgress; }
        }

        public DateTime GetDeviceTime(string serial)
        {
            var dataReq = new ParamsRequest(_exchange, serial);
            var cmd = dataReq.Send(new[] { "LongTime" });
            return DataConverter.MakeTimeFromDeviceTime(cmd.GetParams("LongTime"));
        }

        public void SetDeviceTime(string serial, DateTime time)
        {
            var dataSet = new ParamsSet(_exchange, serial);
            dataSet.Send(new Dictionary<string, string> { { "LongTime", 
                                                        DataConverter.MakeDeviceTime(time).ToString(CultureInfo.InvariantCulture) } }, true);
        }

        public IEnumerable<MenuMode> GetMenu(string serial)
        {
            var dataReq = new ParamsRequest(_exchange, serial);
            var cmd = dataReq.Send(new[] { "mode_map" });
            var intMenu = UInt16.Parse(cmd.GetParams("mode_map"));
            var menu = new List<MenuMode>();
            // i walks the 16 single-bit masks from 1 up to 0x8000; shifting the last one overflows
            // to 0 in a UInt16 and ends the loop. Example: mode_map 5 gives DecodeMenu(1) and then
            // DecodeMenu(4).
            for (UInt16 i = 1; i != 0; i <<= 1)
                if ((i & intMenu) != 0)
                    menu.Add(DataConverter.DecodeMenu((UInt16)(i & intMenu)));
            return menu;
        }

        public void SetMenu(string serial, IEnumerable<MenuMode> menu)
        {
            // ORs the bit of each mode together, so an empty menu sends mode_map=0.
            var intMenu = menu.Aggregate((UInt16)0, (current, mnu) => (UInt16)(current | DataConverter.CodeMenu(mnu)));
            var dataSet = new ParamsSet(_exchange, serial);
            dataSet.Send(new Dictionary<string, string> { { "mode_map", intMenu.ToString("D") } }, true);
        }

        public void GetDeviceParams(string serial, ref Dictionary<DeviceParamName, object> prms)
        {
            var dataReq = new ParamsRequest(_exchange, serial);
            var names = prms.Select(prm => DataConverter.ParamTxtName(prm.Key)).ToList();
            var cmd = dataReq.Send(names);
            DataConverter.FillParams(cmd.Parameters, ref prms);
        }

        public void SetDeviceParams(string serial, Dictionary<DeviceParamName, object> prms)
        {
            var ucprms = new Dictionary<string, string>();
            foreach (var prm in prms)
                ucprms[DataConverter.ParamTxtName(prm.Key)] = DataConverter.MakeParamValueByName(prm.Key, prm.Value);
            var dataSet = new ParamsSet(_exchange, serial);
            dataSet.Send(ucprms, true);
        }

        public void GetDeviceParamsRange(string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms)
        {
            var dataReq = new ParamsRange(_exchange, serial);
            dataReq.Send(ref prms);
        }

        public void DeleteHistory(string serial)
        {
            SendCmd(serial, "delete_history", 10000);
        }

        public IEnumerable<HistoryEvent> GetHistory(string serial)
        {
            _gProcessProgress = 0;
            var prms = new Dictionary<DeviceParamName, object> { { DeviceParamName.HistoryLength, null } };
            GetDeviceParams(serial, ref prms);
            // The cast throws InvalidCastException unless an int was stored for HistoryLength.
            var histLength = (int)prms[DeviceParamName.HistoryLength];

            var history = new List<HistoryEvent>();

            if (histLength == 0)
                return history;

            var dataReq = new HistoryRequest(_exchange, serial);
            int bFirst = 1;
            int numBlk = 0;
            int nSaved = 0;
            while (true)
            {
                int nBlk;
                // Blocks must arrive numbered 0, 1, 2 and so on; a skipped or repeated number
                // throws DeviceResponseException. Progress is the share of histLength received, so
                // 250 of 1000 events gives 25.
                var recv = dataReq.Send((bFirst==1), out nBlk);
                if (recv == null)
                    break;
                
                if (numBlk++ != nBlk)
                    throw new DeviceExceptions.DeviceResponseException();

                history.AddRange(recv);
                nSaved += recv.Count();
                if (histLength>0)
                    _gProcessProgress = (int)(100 - (histLength - nSaved) / (double)histLength * 100);
                else
                    _gProcessProgress = 0;
                bFirst = 0;
            }
            DeviceTypeStr = dataReq.DeviceTypeStr;
            DeviceNumberStr = dataReq.DeviceNumberStr;
            return history;
        }

        public void UpdateFirmware(string serial, string fileName)
        {
            _gProcessProgress = 0;
            var firmwareData = new FirmwareData(fileName);

            if (!firmwareData.IsDataReady())
                throw new FormatException();

            // перегружаем прибор в режим загрузчика
            SendCmd(serial, "start_bootloader");
            // WaitConnection gets null, so it stops waiting as soon as any device is found after
            // the restart.
            _exchange.Close(serial);
            WaitConnection(null, 10000);

            var dataSet = new FirmwareSet(_exchange, serial);

            // _gProcessProgress is passed by ref, so FirmwareSet updates the shared progress
            // directly while the blocks are sent.
            foreach (var packet in firmwareData.GetData())
                dataSet.Send(packet, firmwareData.DataLength, ref _gProcessProgress);

            // перезагружаем прибор после обновления внутреннего ПО
            SendCmd(serial, "start_device", 10000);
            _exchange.Close(serial);
            WaitConnection(null, 10000);
        }

        public void ClearAccumulatedDose(string serial)
        {
            SendCmd(serial, "reset_de");
        }

        public void ResetStatistics(string serial)
        {
            SendCmd(serial, "reset_stat");
        }

        public void StartCalibration(string serial)
        {
            SendCmd(serial, "calibration");
        }

        public string GetDeviceVersion(string serial)
        {
            var dataReq = new StringDataRequest(_exchange, serial);
            var cmd = dataReq.Send("version");
            return cmd.StringData;
        }
        
        /// <summary>
        /// Включение/отключение звука управления в приборе 
        /// </summary>
        public void SetDeviceSound(string serial, bool soundOn)
        {
            var ssnd = soundOn ? "\"on\"" : "\"off\"";
            var prms = new Dictionary<string, string> { { "yell", ssnd } };
            var dataSet = new ParamsSet(_exchange, serial);
            dataSet.Send(prms, true);
        }

        /// <summary>
        /// Waits 3 s before the first check, then rescans about once a second until a device
        /// answers or timeout ms pass. It returns without an error when time runs out, so the next
        /// exchange is what fails.
        /// </summary>
        private void WaitConnection(string serial, int timeout=10000)
        {
            Thread.Sleep(3000);
            var prevTime = DateTime.Now;
            while (DateTime.Now < prevTime + TimeSpan.FromMilliseconds(timeout))
            {
                if (FindByNumber(serial))
                    return;
                Thread.Sleep(1000);
            }
        }

        public OnLineInfo GetOnLineInfo(string serial)
        {
            var dataReq = new DataRequest(_exchange, serial);
            var recv = dataReq.Send("info", 1000);
            return DataConverter.MakeOnLineInfo(recv.Parameters);
        }

        #endregion

        private void SendCmd(string serial, string cmd, int timeOut = 1000)
        {
            var dataReq = new DataRequest(_exchange, serial);
            // The reply must answer with a parameter named after the command itself, holding a
            // value.
            DataRequest.CheckOnValue(dataReq.Send(cmd, timeOut), new Dictionary<string, string> { { cmd, "" } });
        }
    }
}
