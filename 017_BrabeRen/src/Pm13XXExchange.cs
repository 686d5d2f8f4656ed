/*
 * Talks to devices addressed by serial number over the IDeviceExchange returned by
 * DeviceExchange.GetInstance(). Each synchronous method builds a text request with
 * DeviceParameters, wraps it in a DeviceCmd, sends it with ExchangeData and parses the reply
 * through DeviceResponse, throwing DeviceExchangeException when the reply does not fit. Most
 * parameter methods first pass CheckOnActiveParameters, which rejects any id the device's
 * parameter table does not mark active; detector operations instead wrap a CmdDetector in the
 * DetectorCommand parameter through SendDetectorCommand. The asynchronous overloads put their
 * arguments in an object array with the callback first and the serial second, then start a Task
 * whose worker unpacks the array, runs the synchronous method and reports a result object, turning
 * DeviceExchangeException into a failed result. History reading keeps per-serial progress in
 * _historyProgress between calls, and FindConnected clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using BrabeRen.DetectorClasses;

namespace BrabeRen
{
    /// <summary>
    /// Implements the synchronous and callback-based halves of IPm13XXExchange, plus the detector
    /// calls of IDetectorExchange; Dispose hands disposal on to the exchange object.
    /// </summary>
    public class Pm13XXExchange : IPm13XXExchange, IDisposable, IDetectorExchange
    {
        /// <summary>
        /// Chunk size used by ReadDetectorMemoryTask to work out how many reads cover the requested
        /// byte count.
        /// </summary>
        protected const int MaxFirmwareByte = 128;
        protected const byte GammaAddress = 0x01;

        /// <summary>
        /// Every device request goes through this object; CheckOnActiveParameters,
        /// MakeActiveParametersRange and ChangeSerial call DeviceExchange.GetInstance() directly
        /// instead.
        /// </summary>
        private readonly IDeviceExchange _exchange;
        /// <summary>
        /// Upper bound of the spectrum loop in GetSpectrTask; with the step of 64 it gives four
        /// page requests, page indexes 0 to 3.
        /// </summary>
        private int MaxSpectrSize = 256;

        /// <summary>
        /// Keyed by serial; holds the expected history length, the next block number and the bytes
        /// read so far for a history read that spans several GetDeviceHistory calls.
        /// </summary>
        private Dictionary<string, HistoryTemplate> _historyProgress;

        public Action<int> OnProcessProgressAction;

        /// <summary>
        /// The exchange is fetched once here, so every later call on this instance uses the same
        /// IDeviceExchange.
        /// </summary>
        public Pm13XXExchange()
        {
            _exchange = DeviceExchange.GetInstance();
            _historyProgress = new Dictionary<string, HistoryTemplate>();
        }

        protected IDeviceExchange Exchange
        {
            get { return _exchange; }
        }

        public void Disconnect(string serial)
        {
            _exchange.Close(serial);
        }

        public IEnumerable<string> FindConnected()
        {
            // Any history read in progress is forgotten on a new search, so a later
            // GetDeviceHistory with fromBegin false for a previous serial finds no entry.
            _historyProgress = new Dictionary<string, HistoryTemplate>();
            return _exchange.FindConnected();
        }

        /// <summary>
        /// Проверка - находится ли прибор в режиме прошивальщика
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <returns>true/false</returns>
        public bool IsDeviceInLoader(string serial)
        {
            // Costs one device round trip; any reply that does not parse gives Unknown, so the
            // result is false rather than an exception.
            return GetDeviceType(serial) == DeviceType.LOADER;
        }


        /// <summary>
        /// Получить тип устройства: линейное, многоканальное
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <returns>Тип устройства: линейный, многоканальный</returns>
        public DeviceType GetDeviceType(string serial)
        {
            byte[] resbuf;
            // No CheckOnActiveParameters here: only the Id parameter is requested, with a 2000 ms
            // timeout.
            var reqpid = new DeviceCmd(null, DeviceParameters.MakeParameterRequest(ParameterId.Id));
            _exchange.ExchangeData(serial, reqpid.BinaryData, out resbuf, timeout: 2000);
            var resid = new DeviceCmd(null, resbuf);
            if (resid.IsParsed)
            {
                // Only the first value of the parsed reply is used to pick the type; an unparsed
                // reply falls through to Unknown below.
                var devicename = new DeviceResponse(resid.StringData).ToParameters().Values.First();
                return DeviceParameters.MakeDeviceType(devicename);
            }
            return DeviceType.Unknown;
        }


        /// <summary>
        /// Получить параметры прибора
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="prms">Список параметров</param>
        /// <returns>Параметры прибора</returns>
        public Dictionary<ParameterId, object> GetDeviceParams(string serial, IEnumerable<ParameterId> prms)
        {
            // Throws IncorrectFormat before anything is sent if the device has no parameter table
            // or any requested id is inactive.
            CheckOnActiveParameters(serial, prms);

            // Ids for which MakeParameterRequest returns an empty string are dropped; the rest are
            // joined with single spaces, and the trailing space is trimmed when the command is
            // built.
            var strparams = prms
                .Select(DeviceParameters.MakeParameterRequest)
                .Where(strParam => strParam != string.Empty)
                .Aggregate(string.Empty, (current, strParam) => current + (strParam + " "));

            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, strparams.Trim()).BinaryData, out resbuf);

            // The reply is decoded twice, once here and once more for UserName below, because the
            // UserName value is taken from the raw reply text.
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);

            var res = new Dictionary<ParameterId, object>();

            foreach (var prmval in devres.ToParameters())
            {
                // A MODE entry in the reply is skipped in any letter case and never appears in the
                // result.
                if (string.Compare(prmval.Key, "mode", StringComparison.OrdinalIgnoreCase) == 0)
                    continue;

                var pid = DeviceParameters.GetParameterId(prmval.Key);

                // For UserName the quoted text is cut from the raw reply: the greedy pattern runs
                // from the key to the last double quote, and element 1 of the split is the text
                // between the first two quotes, so USERNAME="AB C" gives AB C.
                if (pid == ParameterId.UserName)
                {
                    var strPattern = string.Format("{0}{1}{2}", "\\b?", prmval.Key, "\\w*=[\"].*[\"]");
                    var rgx = new Regex(strPattern, RegexOptions.IgnoreCase);
                    var mtch = rgx.Match(new DeviceCmd(null, resbuf).StringData);
                    // With no match, ToString gives an empty string, the split has one element and
                    // index 1 throws IndexOutOfRangeException.
                    var strmtchparts = mtch.ToString().Split('\"');
                    res.Add(pid, DeviceParameters.ParameterValueToObject(pid, strmtchparts[1]));
                }
                else
                {
                    // Add throws if the reply maps two keys to the same ParameterId.
                    res.Add(pid, DeviceParameters.ParameterValueToObject(pid, prmval.Value));
                }
            }
            return res;
        }


        /// <summary>
        /// Записать параметры в прибор
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="prms">Список параметров</param>
        public void SetDeviceParams(string serial, Dictionary<ParameterId, object> prms)
        {
            // Every key must be active; one inactive key rejects the whole set before anything is
            // written.
            CheckOnActiveParameters(serial, prms.Keys);

            // Each pair becomes a MakeParameterSet text joined by spaces, in the dictionary's
            // enumeration order.
            var strparams = prms
                    .Aggregate(string.Empty, (current, prm) => current + (DeviceParameters
                                                                          .MakeParameterSet(prm.Key, prm.Value) +
                                                                          " "));
            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, strparams.Trim()).BinaryData, out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            // The write counts as successful only when the reply holds exactly as many parameters
            // as were sent; the values themselves are not compared.
            if (devres.ToParameters().Count() != prms.Count)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
        }


        /// <summary>
        /// Отправка команды управления устройством
        /// </summary>
        /// <param name="serial">серийный номер</param>
        /// <param name="cmd">идентификатор команды</param>
        public void SendDeviceCommand(string serial, ParameterId cmd)
        {
            // The command id is checked against the active parameter table like an ordinary
            // parameter.
            CheckOnActiveParameters(serial, new List<ParameterId> { cmd });

            var strcmd = DeviceParameters.MakeCommand(cmd);

            byte[] resbuf;
            // DeleteHistory gets an 8000 ms timeout; every other command uses ExchangeData's
            // default timeout.
            if (cmd == ParameterId.DeleteHistory)
                _exchange.ExchangeData(serial, new DeviceCmd(null, strcmd).BinaryData, out resbuf, timeout: 8000);
            else
                _exchange.ExchangeData(serial, new DeviceCmd(null, strcmd).BinaryData, out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            // The device must echo the command: the first value of the reply is mapped back to a
            // ParameterId and compared with cmd.
            if (cmd != DeviceParameters.GetParameterId(devres.ToParameters().Values.First()))
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
        }

        /// <summary>
        /// Запрос на очистку истории установки
        /// </summary>
        /// <param name="serial"> Инвентарный номер установки</param>
        public void ClearHistory(string serial)
        {
            SendDeviceCommand(serial, ParameterId.DeleteHistory);
        }


        /// <summary>
        /// Получить параметры с диапазонами значений. Не для всех параметров можно получить диапазоны.
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="prms">Коллекция параметров для получения диапазонов</param>
        /// <returns>Параметры с диапазонами</returns>
        public Dictionary<ParameterId, DeviceParamRange> GetDeviceParamsRange(string serial, IEnumerable<ParameterId> prms)
        {
            // Unlike CheckOnActiveParameters, MakeActiveParametersRange drops ids without an
            // active range instead of throwing, so the result can hold fewer entries than
            // requested, or none.
            var strparams = MakeActiveParametersRange(serial, prms)
                .Aggregate(string.Empty, (current, p) => current + (DeviceParameters
                                                                        .MakeParametersRangesRequest(p) + " "));

            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, strparams.Trim()).BinaryData, out resbuf);

            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);

            var res = new Dictionary<ParameterId, DeviceParamRange>();

            foreach (var prmval in devres.ToRanges())
            {
                var pid = DeviceParameters.GetParameterId(prmval.Key);

                // Hi and Lo are cast to string before conversion, so ToRanges must deliver
                // strings; each is converted with the same rules as a plain value of that id.
                res.Add(pid, new DeviceParamRange
                {
                    Hi = DeviceParameters.ParameterValueToObject(pid, (string)prmval.Value.Hi),
                    Lo = DeviceParameters.ParameterValueToObject(pid, (string)prmval.Value.Lo)
                });
            }

            return res;
        }


        /// <summary>
        /// Версия прошивки
        /// </summary>
        /// <param name="serial">Серийный девайса</param>
        /// <returns>Версия прошивки</returns>
        public string GetDeviceVersion(string serial)
        {
            // The reply here is parsed with a local regex instead of DeviceResponse.ToParameters.
            CheckOnActiveParameters(serial, new List<ParameterId>() { ParameterId.Version });
            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, DeviceParameters
                                                                .MakeParameterRequest(ParameterId.Version)).BinaryData,
                                   out resbuf);
            var deviceParams = new Dictionary<string, string>();
            // Each match takes a word before '=' as the name and everything after it to the end of
            // the line as the value.
            var rx = new Regex(@"\b(?<paramname>\w*)=(?<paramval>.*)", RegexOptions.IgnoreCase);
            var matches = rx.Matches(new DeviceCmd(null, resbuf).StringData);
            for (int i = 0; i < matches.Count; i++)
            {
                var key = matches[i].Result("${paramname}").Trim().ToUpper();
                // Names and values are trimmed and upper-cased; a repeated name gets the match
                // index appended, so a second VER found as match 2 is stored as VER2 and the first
                // value is kept under the plain name.
                if (deviceParams.ContainsKey(key)) key += i.ToString("D");
                deviceParams[key] = matches[i].Result("${paramval}").Trim().ToUpper();
            }
            // A reply without the Version key raises KeyNotFoundException from the dictionary
            // lookup.
            return deviceParams[DeviceParameters.GetParameterAsText(ParameterId.Version)];
        }
        

        /// <summary>
        /// Установить время
        /// </summary>
        /// <param name="serial">Инвентарный номер установки</param>
        /// <param name="date">Время</param>
        public void SetDeviceTime(string serial, DateTime date)
        {
            CheckOnActiveParameters(serial, new List<ParameterId> { ParameterId.Time });
            // The DateTime is converted to the device's own time format by DeviceParameters before
            // the set command is built.
            var prms = DeviceParameters
                .MakeParameterSet(ParameterId.Time, DeviceParameters.DateTimeToDeviceTime(date));

            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, prms.Trim()).BinaryData, out resbuf);

            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            // Success means the reply has exactly one parameter; its value is not checked.
            if (devres.ToParameters().Count != 1)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
        }


        /// <summary>
        /// Получение текущего времени устройства
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <returns>Текущее время</returns>
        public DateTime GetDeviceTime(string serial)
        {
            // Goes through GetDeviceParams, so Time must be active and its converted value must be
            // a uint for the cast below.
            var prm = GetDeviceParams(serial, new List<ParameterId> { ParameterId.Time });
            return DeviceParameters.DeviceTimeToDateTime((uint)prm[ParameterId.Time]);
        }


        /// <summary>
        /// Синхронизация времени
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        public void SynchronizeDateTime(string serial)
        {
            // Uses the local clock, not UTC.
            var time = DateTime.Now;
            SetDeviceTime(serial, time);
        }


        /// <summary>
        /// Прочитать историю
        /// </summary>
        /// <param name="serial">Серийный номер установки</param>
        /// <param name="percentage">Прогресс чтения</param>
        /// <returns>События</returns>
        public IEnumerable<HistoryEvent> GetDeviceHistory(string serial, out int percentage, bool fromBegin = true)
        {
            // The first call of a read sends StartReadHistory; every later call for the same
            // serial sends ContinueReadHistory.
            var prmId = (fromBegin) ? ParameterId.StartReadHistory : ParameterId.ContinueReadHistory;
            CheckOnActiveParameters(serial, new List<ParameterId> { prmId });

            // Only a fresh read asks for HistoryLength and creates the progress entry, so a call
            // with fromBegin false needs an earlier fromBegin call for the same serial or the
            // lookups below throw KeyNotFoundException.
            if (fromBegin)
            {
                var prmLength = GetDeviceParams(serial, new List<ParameterId> { ParameterId.HistoryLength });
                var length = (int)prmLength[ParameterId.HistoryLength];
                // An empty history ends at once with 100 percent and an empty list, and the
                // StartReadHistory command is never sent.
                if (length <= 0)
                {
                    percentage = 100;
                    return new List<HistoryEvent>();
                }

                // A fresh read replaces any earlier entry for this serial, so a read cut short and
                // restarted begins again from block zero.
                if (_historyProgress.ContainsKey(serial))
                    _historyProgress.Remove(serial);
                _historyProgress.Add(serial, new HistoryTemplate(length, new List<byte>()));
            }

            // A history block request uses a 2000 ms timeout.
            byte[] resbuf;
            _exchange.ExchangeData(serial, new DeviceCmd(null, DeviceParameters.MakeCommand(prmId)).BinaryData,
                                   out resbuf, timeout: 2000);

            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);

            // The reply must carry BLK equal to the block number this reader expects; a missing,
            // repeated or skipped block fails the whole read.
            if (!devres.ToBlkParameters().ContainsKey("BLK") || int.Parse(devres.ToBlkParameters()["BLK"]) != _historyProgress[serial].Block)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            // The block counter moves on only after the check passes, so a failed reply does not
            // advance it.
            _historyProgress[serial].ToNextBlock();

            var resvals = devres.ToHistoryList();
            // A null list from ToHistoryList counts as a malformed reply; the block counter has
            // already advanced by then.
            if (resvals == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            var values = resvals.ToArray();
            _historyProgress[serial].Buffer.AddRange(values);

            // Length counts 16-byte events, so progress is bytes / 16 / Length * 100; with Length
            // 50 and 320 bytes buffered it is 20 / 50 * 100 = 40.
            percentage = (int)(_historyProgress[serial].Buffer.Count / 16d / _historyProgress[serial].Length * 100);
            if (percentage > 100) percentage = 100;

            // The read goes on, signalled by null, while the block holds any byte other than 0xFF
            // and the reply text has no END; a block of only 0xFF bytes or an END ends it.
            if (values.Any(i => i != 0xFF) && !devres.Text.Contains("END"))
            {
                return null;
            }
            // Everything buffered, the final block too, is cut into 16-byte records; trailing
            // bytes short of 16 are dropped, so 40 bytes give two events.
            var totalbuffer = _historyProgress[serial].Buffer.ToArray();
            var events = new List<HistoryEvent>();

            for (var i = 0; i < (totalbuffer.Length / 16); i++)
            {
                var histevent = new byte[16];
                Array.Copy(totalbuffer, i * 16, histevent, 0, 16);
                var e = new HistoryEvent(histevent);
                events.Add(e);
            }
            return events;
        }


        /// <summary>
        /// Чтение списка режимов отображения счетчика или выбора единиц измерения тока
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <param name="param">Режим отображение или выбор единиц измерения тока</param>
        /// <returns>Полученный список</returns>
        public IEnumerable<MenuModeId> GetDeviceMenuModesList(string serial, ParameterId param)
        {
            // The device's mode table is read first, costing one extra round trip; it maps the
            // numeric values of the list to MenuModeId.
            var devModes = GetDeviceMenuModes(serial);
            CheckOnActiveParameters(serial, new List<ParameterId>() { param });
            byte[] resbuf;
            _exchange.ExchangeData(serial, new DeviceCmd(null, DeviceParameters.MakeParameterRequest(param)).BinaryData, out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            var resList = new List<MenuModeId>();
            // Each value of the multi-value reply is one numeric mode code.
            foreach (var val in devres.ToMultidataList())
            {
                try
                {
                    // A code missing from the table raises KeyNotFoundException and is recorded as
                    // unknown instead of being returned; any other failure, such as a non-numeric
                    // value, becomes IncorrectFormat.
                    var intVal = Int32.Parse(val);
                    resList.Add(devModes.GetParameterId(intVal));
                }
                catch (KeyNotFoundException)
                {
                    // devModes is built for this call alone, so the unknown record does not
                    // outlive it.
                    devModes.AddUnknown(param, val);
                }
                catch (Exception)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
            }
            return resList;
        }

        /// <summary>
        /// Установка списка режимов отображения счетчика или выбора единиц измерения тока
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <param name="param">Режим отображение или выбор единиц измерения тока</param>
        /// <param name="list">Список, который необходимо установить</param>
        public void SetDeviceMenuModesList(string serial, ParameterId param, IEnumerable<MenuModeId> list)
        {
            // The mode table, the active check and the unknown scan must come before MakeSet,
            // which builds the values from the table.
            var devModes = GetDeviceMenuModes(serial);
            CheckOnActiveParameters(serial, new List<ParameterId>() { param });
            // Reads the current list for param and records in devModes each value it does not
            // know.
            CheckUnknownDeviceMenuModes(serial, param, devModes);
            // The reply to this write is parsed but nothing in it is checked.
            var parameters = DeviceParameters.MakeMultiParameterSet(param, devModes.MakeSet(param, list));
            byte[] resbuf;
            _exchange.ExchangeData(serial, new DeviceCmd(null, parameters).BinaryData, out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
        }

        public OnLineInfo GetOnLineInfo(string serial)
        {
            // The seven values are requested in one exchange and assembled into an OnLineInfo by
            // the response parser.
            var reqparams = new List<ParameterId>()
                {
                    ParameterId.DerVal,
                    ParameterId.DerPrc,
                    ParameterId.DesVal,
                    ParameterId.DesTime,
                    ParameterId.DefVal,
                    ParameterId.Charge,
                    ParameterId.Error
                };
            CheckOnActiveParameters(serial, reqparams);

            // Same request building as GetDeviceParams: empty request texts are dropped and the
            // rest joined by spaces.
            var strparams = reqparams.Select(DeviceParameters.MakeParameterRequest)
                .Where(strParam => strParam != string.Empty)
                .Aggregate(string.Empty, (current, strParam) => current + (strParam + " "));

            byte[] resbuf;
            _exchange.ExchangeData(serial, new DeviceCmd(null, strparams.Trim()).BinaryData, out resbuf);

            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);

            return devres.ToOnLineInfo();
        }

        #region Асинхонный обмен

        public void FindConnected(EventHandler<FindConnectedResultArg> onReady)
        {
            // The callback itself is the task state here, not an object array; FindConnectedTask
            // casts it directly.
            var task = new Task(FindConnectedTask, onReady);
            task.Start();
        }

        public void GetDeviceParams(string serial, IEnumerable<ParameterId> prms, EventHandler<ParametersResultArg> onReady)
        {
            // Every worker checks the array length and returns without calling onReady when it
            // does not match, so the element order here must match the unpacking in the worker.
            object[] pars = { onReady, serial, prms };
            var task = new Task(GetDeviceParamsTask, pars);
            task.Start();
        }
        public void SetDeviceParams(string serial, Dictionary<ParameterId, object> prms, EventHandler<CommandResultArg> onReady)
        {
            object[] pars = { onReady, serial, prms };
            var task = new Task(SetDeviceParamsTask, pars);
            task.Start();
        }

        public void SendDeviceCommand(string serial, ParameterId cmd, EventHandler<CommandResultArg> onReady)
        {
            object[] pars = { onReady, serial, cmd };
            var task = new Task(SendDeviceCommandTask, pars);
            task.Start();
        }

        public void GetDeviceParamsRange(string serial, IEnumerable<ParameterId> prms, EventHandler<ParametersRangeResultArg> onReady)
        {
            object[] pars = { onReady, serial, prms };
            var task = new Task(GetDeviceParamsRangeTask, pars);
            task.Start();
        }
        /// <summary>
        /// Версия прошивки
        /// </summary>
        /// <param name="serial">Серийный девайса</param>
        /// <param name="onReady">Пораметры события на завершения чтения</param>
        public void GetDeviceVersion(string serial, EventHandler<ParametersResultArg> onReady)
        {
            object[] pars = { onReady, serial };
            var task = new Task(GetDeviceVersionTask, pars);
            task.Start();
        }

        public void SetDeviceTime(string serial, DateTime date, EventHandler<CommandResultArg> onReady)
        {
            object[] pars = { onReady, serial, date };
            var task = new Task(SetDeviceTimeTask, pars);
            task.Start();
        }
        public void GetDeviceHistory(string serial, EventHandler<HistoryResultArg> onReady)
        {
            object[] pars = { onReady, serial };
            var task = new Task(GetDeviceHistoryTask, pars);
            task.Start();
        }

        public void GetDeviceMenuModesList(string serial, ParameterId param, EventHandler<MenuModeResultArg> onReady)
        {
            object[] pars = { onReady, serial, param };
            var task = new Task(GetDeviceMenuModesListTask, pars);
            task.Start();
        }
        public void SetDeviceMenuModesList(string serial, ParameterId param, IEnumerable<MenuModeId> modes, EventHandler<CommandResultArg> onReady)
        {
            object[] pars = { onReady, serial, param, modes };
            var task = new Task(SetDeviceMenuModesListTask, pars);
            task.Start();
        }

        public void GetOnLineInfo(string serial, EventHandler<OnLineInfoResultArg> onReady)
        {
            object[] pars = { onReady, serial };
            var task = new Task(GetOnLineInfoTask, pars);
            task.Start();
        }

        public void GetDetectorInfo(string serial, EventHandler<ResultArg<DetectorInfo>> onReady)
        {
            // The Task methods read pars[0] as the callback and pars[1] as the serial, which is
            // the order TransData builds.
            TransData(serial, onReady, GetGammaDetectorInfo);
        }
        public void GetDetectorParams(string serial, EventHandler<ResultArg<DetectorParams>> onReady)
        {
            // The method group resolves to the private GetDetectorParams(object) worker, the only
            // overload that fits Action<object>.
            TransData(serial, onReady, GetDetectorParams);
        }

        public void GetTemperTable(string serial, EventHandler<ResultArg<IEnumerable<ushort>>> onReady)
        {
            TransData(serial, onReady, GetTemperTableTask);
        }

        public void GetSpectr(string serial, EventHandler<SpectrProgressResultArg> onReady)
        {
            TransData(serial, onReady, GetSpectrTask);
        }

        public void SetDedectorWords(string serial, ushort beginadress, IEnumerable<ushort> values,
                           EventHandler<ResultArg<bool>> onReady)
        {
            // beginadress is boxed as a ushort; the worker unboxes it with a ushort cast, which
            // needs that exact type.
            TransData(serial, beginadress, values, onReady, SetWordToRomTask);
        }

        public void GetDedectorWords(string serial, ushort beginadress, ushort count,
                            EventHandler<ResultArg<IEnumerable<ushort>>> onReady)
        {
            TransData(serial, beginadress, count, onReady, GetWordsFromRomTask);
        }

        public void ReadDetectorMemory(string serial, uint beginadress, uint countByte,
                                       EventHandler<ProgressDataResultArg<IList<byte>>> onReady)
        {
            // Boxed as uint values; ReadDetectorMemoryTask unboxes them with uint casts.
            TransData(serial, beginadress, countByte, onReady, ReadDetectorMemoryTask);
        }

        public void SetDetectorParams(string serial, DetectorParams detectorParams,
                                      EventHandler<CommandResultArg> onReady)
        {
            TransData(serial, detectorParams, onReady, SetDetectorParamsTask);
        }

        public void ClearSpectr(string serial, EventHandler<CommandResultArg> onReady)
        {
            TransData(serial, onReady, ClearSpectrTask);
        }

        /// <summary>
        /// Puts onReady first and serial second in the state array, the layout every two-element
        /// worker expects.
        /// </summary>
        private void TransData<TU>(string serial, TU onReady, Action<object> action)
        {
            object[] pars = { onReady, serial };
            var task = new Task(action, pars);
            task.Start();
        }
        /// <summary>
        /// Adds one argument after the serial, for workers expecting three elements.
        /// </summary>
        public void TransData<T, TU>(string serial, T Params, TU onReady, Action<object> action)
        {
            object[] pars = { onReady, serial, Params };
            var task = new Task(action, pars);
            task.Start();
        }
        /// <summary>
        /// Adds two arguments after the serial, in the order given, for four-element workers.
        /// </summary>
        public void TransData<T, T1, T2>(string serial, T paramsT, T1 paramsT1, T2 onReady, Action<object> action)
        {
            object[] pars = { onReady, serial, paramsT, paramsT1 };
            var task = new Task(action, pars);
            task.Start();
        }
        /// <summary>
        ///  Методы для работы с пакетами хороши тем, что позволяет обойти ограничение на количество запрашиваемых параметров за одну посылку
        /// в конфигурации приборов (см. рег.конфиг). В рег.конфиг задается количество обрабатываемых запросов.
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="prms"></param>
        /// <param name="onReady"></param>
        public void GetDeviceParamsPack(string serial, IEnumerable<ParameterId> prms, EventHandler<ProgressDataResultArg<Dictionary<ParameterId, object>>> onReady)
        {
            // The fourth element is the pack size: parameters are requested six per exchange.
            object[] pars = { onReady, serial, prms, 6 };
            var task = new Task(GetDeviceParamsPackTask, pars);
            task.Start();
        }
        /// <summary>
        /// Методы для работы с пакетами хороши тем, что позволяет обойти ограничение на количество запрашиваемых параметров за одну посылку
        /// в конфигурации приборов (см. рег.конфиг). В рег.конфиг задается количество обрабатываемых запросов.
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="prms"></param>
        /// <param name="onReady"></param>
        public void SetDeviceParamsPack(string serial, Dictionary<ParameterId, object> prms, EventHandler<CommandResultArg> onReady)
        {
            // Also six per exchange; each pack is a separate SetDeviceParams call, so packs
            // already written stay written if a later pack fails.
            object[] pars = { onReady, serial, prms, 6 };
            var task = new Task(SetDeviceParamsPackTask, pars);
            task.Start();
        }
        #endregion

        #region Детектор

        /// <summary>
        /// Получить версию определенного детектора
        /// </summary>
        /// <param name="serial">Серийный номер устройства</param>
        /// <returns>Версия детектора</returns>
        public string GetDetectorVersion(string serial)
        {
            // GetDetectorInfo throws on a failed reply, so an empty string is returned only if it
            // gives back null.
            var drarr = GetDetectorInfo(serial);
            return drarr == null ? string.Empty : drarr.Version;
        }

        /// <summary>
        /// Получить информацию о версии детектора
        /// </summary>
        /// <param name="serial">Серийный номер устройства</param>
        /// <returns>Версия детектора</returns>
        public DetectorInfo GetDetectorInfo(string serial)
        {
            // Command 73 is sent to the gamma detector; its raw data bytes are turned into
            // DetectorInfo by the conversion operator below.
            var drarr = GetDetectorDataArrayBytes(serial, 73);

            if (drarr == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }

            // Relies on an explicit conversion from byte[] to DetectorInfo; a null conversion
            // result is reported as a response error.
            var detectorInfo = (DetectorInfo)drarr;
            if (detectorInfo == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            // Writes the version, temperature and the first threshold to the console on every
            // call.
            Console.WriteLine("Version: {0} {1}Temperature= {2} {3}THreshold1={4}{5}", detectorInfo.Version, Environment.NewLine,
                detectorInfo.Temperature, Environment.NewLine, detectorInfo.ThresholdChannel1, Environment.NewLine);
            return detectorInfo;
        }

        public byte[] GetDetectorMemory(string serial, UInt32 addrmem)
        {
            // The request bytes for the RAM address come from DetectorExchange and travel as the
            // data of command 103.
            var arrcmd = DetectorExchange.MakeRquestToReadRam(addrmem);
            var cmd = new CmdDetector((byte)103, (byte)1, arrcmd);
            var answer = SendDetectorCommand(serial, cmd, DetectorType.GammaDetector);
            if (answer == null || !answer.IsParsed)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            return answer.Data;
        }
        public DetectorParams GetDetectorParams(string serial)
        {
            // Command 80 reads the parameter block; the conversion into DetectorParams happens
            // before the null check, which therefore tests the converted value.
            var drarr = (DetectorParams)GetDetectorDataArrayBytes(serial, 80);

            if (drarr == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }

            return drarr;
        }

        public void SetDetectorParams(string serial, DetectorParams paramsScToSet)
        {
            // Read-modify-write: the current block is read first so that the | operator can lay
            // the new values over the bytes the device already holds.
            var bytes = GetDetectorDataArrayBytes(serial, 80);
            if (bytes == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            bytes = paramsScToSet | bytes;
            // The merged block goes back as the data of command 83; only the parse state of the
            // reply is checked.
            var cmd = new CmdDetector((byte)83, (byte)1, bytes);
            var answer = SendDetectorCommand(serial, cmd, DetectorType.GammaDetector);
            if (answer == null || !answer.IsParsed)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
        }

        public void ClearSpectr(string serial)
        {
            // Command 65 with no data; a missing or unparsed reply throws.
            var cmd = new CmdDetector((byte)65, (byte)1);
            var answer = SendDetectorCommand(serial, cmd, DetectorType.GammaDetector);
            if (answer == null || !answer.IsParsed)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
        }

        /// <summary>
        /// Shared path of the detector reads: sends command with the second byte 1 and optional
        /// data, and throws unless the reply parses, so callers get only parsed data.
        /// </summary>
        private byte[] GetDetectorDataArrayBytes(string serial, byte command, byte[] commandData = null)
        {
            var cmd = commandData == null ? new CmdDetector(command, (byte)1) :
                                            new CmdDetector(command, (byte)1, commandData);

            var answer = SendDetectorCommand(serial, cmd, DetectorType.GammaDetector);
            if (answer == null || !answer.IsParsed)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            return answer.Data;
        }

        /// <summary>
        /// Получить температурную таблицу детектора
        /// </summary>
        /// <param name="serial">Серийный номер</param>
        /// <returns>Таблица</returns>
        public IEnumerable<ushort> GetTemperTable(string serial)
        {
            // Command 0x74 returns the table as bytes, which ConvertBytesToWords turns into 16-bit
            // values.
            var rres = GetDetectorDataArrayBytes(serial, 0x74);
            if (rres == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            return DetectorExchange.ConvertBytesToWords(rres);
        }

        /// <summary>
        /// Получить массив слов из ПЗУ детектора
        /// </summary>
        /// <param name="serial">Серийный номер детектора</param>
        /// <param name="address">Адрес начала считывания</param>
        /// <param name="count">Количество считываемых слов</param>
        /// <returns>массив слов</returns>
        public IEnumerable<ushort> GetWordsFromRom(string serial, ushort address, ushort count = 1)
        {
            // Address and word count are encoded by MakeRquestToReadRom and sent with command
            // 0x72.
            var prm = DetectorExchange.MakeRquestToReadRom(address, count);
            var rres = GetDetectorDataArrayBytes(serial, 0x72, prm);
            if (rres == null)
            {
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            }
            return DetectorExchange.ConvertBytesToWords(rres);
        }

        /// <summary>
        /// Записать массив слов из ПЗУ детектора
        /// </summary>
        /// <param name="serial">Серийный номер детектора</param>
        /// <param name="address">Адрес начала записи. Адрес записи вычисляется так: адрес(слов) * 2</param>
        /// <param name="values">Значения которые нужно записать. Слово записывается сначала младшим байтом</param>
        public void SetWordsToRom(string serial, ushort address, ushort[] values)
        {
            var prm = DetectorExchange.MakeRquestToWriteRom(address, values);
            // The reply data is discarded; a missing or unparsed reply still throws through
            // GetDetectorDataArrayBytes.
            GetDetectorDataArrayBytes(serial, 0x73, prm);
        }
        /// <summary>
        /// Смена серийного номера устройства
        /// </summary>
        /// <param name="oldSerial">Старый серийный номер</param>
        /// <param name="newSerial">Новый серийный номер</param>
        public void ChangeSerial(string oldSerial, string newSerial)
        {
            // Goes straight to DeviceExchange.GetInstance() rather than through _exchange.
            DeviceExchange.GetInstance().ChangeSerial(oldSerial, newSerial);
        }
        #endregion

        #region Реализации событий

        private void FindConnectedTask(object data)
        {
            // A state that is not a handler of this type leaves onready null, so the search still
            // runs but nobody is told.
            var onready = data as EventHandler<FindConnectedResultArg>;

            FindConnectedResultArg result;
            try
            {
                result = new FindConnectedResultArg(true, ErrorId.None, null, null, _exchange.FindConnected());
            }
            catch (DeviceExchangeException e)
            {
                result = new FindConnectedResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void GetDeviceParamsTask(object data)
        {
            // pars[0](EventHandler<ParametersResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](IEnumerable<ParameterId>) - prms
            var pars = data as object[];

            // The worker ends silently on a malformed state array, and onReady is never called.
            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<ParametersResultArg>;
            var serial = pars[1] as string;
            var prms = pars[2] as IEnumerable<ParameterId>;

            ParametersResultArg result;
            try
            {
                // A missing serial or list is reported through the callback as IncorrectFormat;
                // any exception other than DeviceExchangeException leaves the task without a
                // callback.
                if (serial == null || prms == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                result = new ParametersResultArg(true, ErrorId.None, null, null, GetDeviceParams(serial, prms));
            }
            catch (DeviceExchangeException e)
            {
                result = new ParametersResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void GetDeviceParamsPackTask(object data)
        {
            // pars[0](EventHandler<ProgressDataResultArg<Dictionary<ParameterId, object>>>) - onReady
            // pars[1](String) - serial
            // pars[2](List<ParameterId>) - prms
            // pars[3](int) - packSize
            var pars = data as object[];

            if (pars == null || pars.Length != 4) return;

            var onready = pars[0] as EventHandler<ProgressDataResultArg<Dictionary<ParameterId, object>>>;
            var serial = pars[1] as string;
            // The public wrapper accepts any IEnumerable, which is copied into a list here. Any
            // other type leaves prms null, and the first use of prms.Count throws
            // NullReferenceException inside the task, which the DeviceExchangeException catch does
            // not handle.
            var prms = pars[2] is IEnumerable<ParameterId> ? ((IEnumerable<ParameterId>)pars[2]).ToList() : null;
            // The unbox needs a boxed int, which GetDeviceParamsPack always provides.
            var packSize = (int)pars[3];

            var dict = new Dictionary<ParameterId, object>();
            ProgressDataResultArg<Dictionary<ParameterId, object>> result = new ProgressDataResultArg<Dictionary<ParameterId, object>>(true, ErrorId.None, null, null, 0, true, null);
            try
            {
                // size is Count rounded down to a multiple of packSize, or Count when that
                // multiple is not smaller; with 14 parameters and packs of 6 it is 12, so step is
                // 100 / 12.
                var size = (prms.Count / packSize) * packSize < prms.Count ? (prms.Count / packSize) * packSize : prms.Count;
                var step = 100 / (double)size;
                bool flag = false;
                int last = -1;
                // last marks the start index of the final full pack when Count divides evenly;
                // with 12 parameters and packs of 6 it is 6, and otherwise stays -1.
                if (prms.Count % packSize == 0) last = prms.Count - packSize;
                // With 14 parameters and packs of 6 the loop runs at i = 0, 6 and 12, reporting 0,
                // 50 and 100 percent.
                for (int i = 0; i < prms.Count; i += packSize)
                {
                    List<ParameterId> range = null;
                    try {
                        // GetRange throws ArgumentException when fewer than packSize items remain,
                        // which sends control to the catch below for the last, shorter pack.
                        range = prms.GetRange(i, packSize);
                        if (i == last) flag = true;
                    } 
                    catch (Exception) {
                        // Takes the Count % packSize leftover items from the last multiple of
                        // packSize; with 14 and 6 that is GetRange(12, 2).
                        range = prms.GetRange(((prms.Count / packSize) * packSize), prms.Count % packSize);
                        flag = true;
                    }
                    // Each pack is a full GetDeviceParams call with its own active check and round
                    // trip; a failure in any pack ends the loop.
                    var newprms = GetDeviceParams(serial, range);
                    var percent = i * step;
                    if (percent > 100) percent = 100;
                    // ToDictionary rebuilds the merged map each time and throws if two packs
                    // return the same id.
                    dict = dict.Concat(newprms).ToDictionary(x => x.Key, x => x.Value);
                    // Every pack, the final one too, reports the dictionary built up so far, so the
                    // final result holds the values of all packs.
                    result = flag ?
                        new ProgressDataResultArg<Dictionary<ParameterId, object>>(true, ErrorId.None, serial, null, (int)percent, false, dict) :
                        new ProgressDataResultArg<Dictionary<ParameterId, object>>(true, ErrorId.None, serial, null, (int)percent, true, dict);

                    if (onready != null)
                        onready(this, result);
                }
            }
            catch (DeviceExchangeException)
            {
                // Any DeviceExchangeException becomes a generic DeviceResponseError result, not
                // the exception's own error code.
                result = new ProgressDataResultArg<Dictionary<ParameterId, object>>(false, ErrorId.DeviceResponseError, null, null, 0, true, null);
            }

            // This closing call runs after the loop as well, so on success the final result is
            // passed to onReady a second time.
            if (onready != null)
                onready(this, result);
        }
        private void SetDeviceParamsPackTask(object data)
        {
            // pars[0](EventHandler<CommandResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](Dictionary<ParameterId, Object>) - prms
            // pars[3](int) - packSize
            var pars = data as object[];

            if (pars == null || pars.Length != 4) return;

            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;
            var prms = pars[2] as Dictionary<ParameterId, object>;
            var packSize = (int)pars[3];

            CommandResultArg res;
            try
            {
                if (serial == null || prms == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                
                // Keys are copied into a list once so that packs can be cut by index.
                var prmsKeys = prms.Keys.ToList();
                for (int i = 0; i < prmsKeys.Count; i += packSize)
                {
                    var d = new Dictionary<ParameterId, object>();
                    // The inner loop takes at most packSize keys from i and stops at the end of
                    // the list, so 14 keys in packs of 6 give packs of 6, 6 and 2.
                    for (int step = i + packSize, j = i; j < step; j++)
                    {
                        if (j >= prmsKeys.Count) break;
                        d.Add(prmsKeys[j], prms[prmsKeys[j]]);
                    }
                    // Each pack is checked against the device's reply count on its own.
                    SetDeviceParams(serial, d);
                }
                // On success all keys are reported, whether they went out in one pack or several.
                res = new CommandResultArg(true, ErrorId.None, null, null, prms.Keys);
            }
            catch (DeviceExchangeException e)
            {
                res = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, res);
        }
        private void SetDeviceParamsTask(object data)
        {
            // pars[0](EventHandler<CommandResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](Dictionary<ParameterId, Object>) - prms
            var pars = data as object[];

            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;
            var prms = pars[2] as Dictionary<ParameterId, object>;

            CommandResultArg result;
            try
            {
                if (serial == null || prms == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                // On success the result lists the keys that were written.
                SetDeviceParams(serial, prms);
                result = new CommandResultArg(true, ErrorId.None, null, null, prms.Keys);
            }
            catch (DeviceExchangeException e)
            {
                result = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void SendDeviceCommandTask(object data)
        {
            // pars[0](EventHandler<CommandResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](ParameterId) - cmd
            var pars = data as object[];

            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;
            // A third element that is not a ParameterId falls back to ApplySettings instead of
            // failing.
            var cmd = (pars[2] is ParameterId) ? (ParameterId)pars[2] : ParameterId.ApplySettings;
            CommandResultArg result;
            try
            {
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                SendDeviceCommand(serial, cmd);
                result = new CommandResultArg(true, ErrorId.None, null, null, new List<ParameterId>() { cmd });
            }
            catch (DeviceExchangeException e)
            {
                result = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void GetDeviceParamsRangeTask(object data)
        {
            // pars[0](EventHandler<ParametersRangeResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](IEnumerable<ParameterId>) - prms
            var pars = data as object[];

            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<ParametersRangeResultArg>;
            var serial = pars[1] as string;
            var prms = pars[2] as IEnumerable<ParameterId>;

            ParametersRangeResultArg result;
            try
            {
                if (serial == null || prms == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                result = new ParametersRangeResultArg(true, ErrorId.None, null, null, GetDeviceParamsRange(serial, prms));
            }
            catch (DeviceExchangeException e)
            {
                result = new ParametersRangeResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        /// <summary>
        /// Версия прошивки
        /// </summary>
        /// <param name="data">объект с входными данными</param>
        private void GetDeviceVersionTask(object data)
        {
            // pars[0](EventHandler<ParametersResultArg>) - onReady
            // pars[1](String) - serial
            var pars = data as object[];

            // Если в метод передано null или передано меньшее/большее количество параметров чем ожидается, то выходим из метода
            if (pars == null || pars.Length != 2) return;

            var onready = pars[0] as EventHandler<ParametersResultArg>;
            var serial = pars[1] as string;
            
            ParametersResultArg result;
            try
            {
                // если серийный номер не передан, то выбрасываем эксепшен
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                // The single version string is reported in a dictionary under ParameterId.Version.
                result = new ParametersResultArg(true, ErrorId.None, null, null, new Dictionary<ParameterId, object> { { ParameterId.Version, GetDeviceVersion(serial) } });
            }
            catch (DeviceExchangeException e)
            {
                result = new ParametersResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void SetDeviceTimeTask(object data)
        {
            // pars[0](EventHandler<CommandResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](DateTime) - date
            var pars = data as object[];

            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;
            // A non-DateTime argument falls back to default(DateTime), which is still sent to the
            // device.
            var date = (pars[2] is DateTime) ? (DateTime)pars[2] : default(DateTime);

            CommandResultArg result;
            try
            {
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                SetDeviceTime(serial, date);
                result = new CommandResultArg(true, ErrorId.None, null, null, null);
            }
            catch (DeviceExchangeException e)
            {
                result = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void GetDeviceHistoryTask(object data)
        {
            // pars[0](EventHandler<HistoryResultArg>) - onReady
            // pars[1](String) - serial
            var pars = data as object[];

            if (pars == null || pars.Length != 2) return;

            var onready = pars[0] as EventHandler<HistoryResultArg>;
            var serial = pars[1] as string;

            try
            {
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                int percentage;
                // The first call starts a new read; a null result means more blocks remain.
                var res = GetDeviceHistory(serial, out percentage);
                // Each pass reports progress with no events, then asks for the next block with
                // fromBegin false until a list comes back.
                while (res == null)
                {
                    if (onready != null)
                        onready(this, new HistoryResultArg(true, ErrorId.None, null, null, null, percentage));
                    res = GetDeviceHistory(serial, out percentage, false);
                }
                // The final report carries the events and a percentage of 0, not 100.
                if (onready != null)
                    onready(this, new HistoryResultArg(true, ErrorId.None, null, null, res, 0));
            }
            catch (DeviceExchangeException e)
            {
                if (onready != null)
                    onready(this, new HistoryResultArg(false, e.ErrorCode, null, null, null, 0));
            }
        }

        private void GetSpectrTask(object data)
        {
            // pars[0](EventHandler<SpectrProgressResultArg>) - onReady
            // pars[1](String) - serial
            var pars = data as object[];

            if (pars == null || pars.Length != 2) return;

            var onready = pars[0] as EventHandler<SpectrProgressResultArg>;
            var serial = pars[1] as string;
            var commandData = new byte[2];
            var tspectr = new DetectorClasses.SpectrFolder.SpectrSpe();

            tspectr.SpectrData = new List<ushort>();

            try
            {
                // Percent per page index: with 256 the pages report 0, 25, 50 and 75, so the final
                // page is announced at 75.
                var step = 100 / (double)MaxSpectrSize;
                bool flag = false;
                for (int i = 0; i < MaxSpectrSize; i += 64)
                {
                    // The page number goes in byte 0 of the request data; byte 1 stays zero.
                    commandData[0] = (byte)(i / 64);
                    // Command 77 fetches one page; an unparsed reply throws and ends the loop
                    // through the catch below.
                    var rbytes = GetDetectorDataArrayBytes(serial, 77, commandData);
                    // The first two reply bytes are skipped; the rest are copied as raw 16-bit
                    // values in the machine's byte order, so 130 bytes give 64 values.
                    var rres = new ushort[(rbytes.Length - 2) / 2];
                    System.Buffer.BlockCopy(rbytes, 2, rres, 0, rbytes.Length - 2);
                    tspectr.SpectrData.AddRange(rres);
                    var percent = i * step;
                    if (percent > 100) percent = 100;
                    // Only the page whose end reaches MaxSpectrSize marks the result final.
                    if ((i + 64) >= MaxSpectrSize) flag = true;
                    // Intermediate reports carry no spectrum; the final one passes the object
                    // being filled, together with the complete flag.
                    if (onready != null)
                        onready(this, flag
                                          ? new SpectrProgressResultArg(true, ErrorId.None, null, null, (int)percent,
                                                                        tspectr, true)
                                          : new SpectrProgressResultArg(true, ErrorId.None, null, null, (int)percent,
                                                                        null, false));

                    // Words 0 and 1 of the collected data form RealTime, low word first. For
                    // example, words 0x0010 and 0x0002 give 0x00020010. They are zeroed afterwards
                    // so they do not count as channel data. RealTime is taken after the first page
                    // only; the zeroing runs after every page, and after the final callback, which
                    // has already passed tspectr.
                    if (i == 0) tspectr.RealTime = ((uint)tspectr.SpectrData[1] << 16) | tspectr.SpectrData[0];

                    tspectr.SpectrData[0] = 0;
                    tspectr.SpectrData[1] = 0;
                }
            }
            catch (DeviceExchangeException e)
            {
                if (onready != null)
                    onready(this, new SpectrProgressResultArg(false, e.ErrorCode, null, null, 0, null, true));
            }
        }
        
        private void GetWordsFromRomTask(object data)
        {
            // 0 - onready
            // 1 - serial
            // 2 - beginAddress
            // 3 - count
            var pars = data as object[];
            if (pars == null || pars.Length != 4)
            {
                return;
            }
            var onready = pars[0] as EventHandler<ResultArg<IEnumerable<ushort>>>;
            var serial = pars[1] as string;
            // Both unboxes need boxed ushort values, as GetDedectorWords provides.
            var beginaddress = (ushort)pars[2];
            var count = (ushort)pars[3];

            ResultArg<IEnumerable<ushort>> res = null;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                var values = GetWordsFromRom(serial, beginaddress, count);
                res = new ResultArg<IEnumerable<ushort>>(true, ErrorId.None, null, null, values);
            }
            catch (DeviceExchangeException e)
            {
                res = new ResultArg<IEnumerable<ushort>>(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }

        private void SetWordToRomTask(object data)
        {
            // 0 - onready
            // 1 - serial
            // 2 - beginAddress
            // 3 - values
            var pars = data as object[];
            if (pars == null || pars.Length != 4)
            {
                return;
            }
            var onready = pars[0] as EventHandler<ResultArg<bool>>;
            var serial = pars[1] as string;
            var beginaddress = (ushort)pars[2];
            // An array is used as is and any other ushort sequence is copied to an array; anything
            // else leaves values null and is passed on like that.
            ushort[] values = (pars[3] is ushort[]) ? pars[3] as ushort[] :
                                  (pars[3] is IEnumerable<ushort>) ? (pars[3] as IEnumerable<ushort>).ToArray() :
                                      null;
            ResultArg<bool> res = null;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                // The write runs with the address and values unchanged; success is reported when
                // no DeviceExchangeException is raised.
                SetWordsToRom(serial, beginaddress, values);
                res = new ResultArg<bool>(true, ErrorId.None, null, null, true);
            }
            catch (DeviceExchangeException e)
            {
                res = new ResultArg<bool>(false, e.ErrorCode, null, null, false);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }

        private void ReadDetectorMemoryTask(object data)
        {
            // pars[0] - onReady
            // pars[1](String) - serial
            // pars[2](uint) - beginAddress
            // pars[3](uint) - countByte
            var pars = data as object[];
            if (pars == null || pars.Length != 4)
                return;

            // The public wrapper takes an EventHandler<ProgressDataResultArg<IList<byte>>>.
            var onready = pars[0] as EventHandler<ProgressDataResultArg<IList<byte>>>;
            var serial = pars[1] as string;
            var beginaddress = (uint)pars[2];
            var countByte = (uint)pars[3];

            ProgressDataResultArg<IList<byte>> res = null;
            try
            {
                if (serial == null)
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                // size is countByte rounded down to a multiple of 128 when that is smaller,
                // otherwise countByte itself; it only scales progress.
                uint size = ((countByte / 128) * 128 < countByte) ? (countByte / 128) * 128 : countByte;
                double step = 100d / size;
                var resByte = new List<byte>();
                // Rounds the read count up to whole chunks of MaxFirmwareByte: 300 bytes need 3
                // reads and 256 bytes need 2.
                var iterations = ((countByte % MaxFirmwareByte) == 0) ? (countByte / MaxFirmwareByte) : (countByte / MaxFirmwareByte + 1);

                for (int i = 0; i < iterations; i++)
                {
                    // Each read appends the whole reply data, so the list can end up longer than
                    // countByte.
                    resByte.AddRange(GetDetectorMemory(serial, beginaddress));
                    int percent = (int)(i * step);
                    if (percent > 100) percent = 100;
                    if (onready != null)
                    {
                        onready(this, new ProgressDataResultArg<IList<byte>>(true, ErrorId.None, null, null, percent, false, resByte));
                    }
                    // After each read the address moves on by 0x40.
                    beginaddress += 0x40;
                }
                // The final result is marked complete at 100 percent and holds the same list
                // object the progress reports passed along.
                res = new ProgressDataResultArg<IList<byte>>(true, ErrorId.None, null, null, 100, true, resByte);
            }
            catch (DeviceExchangeException e)
            {
                res = new ProgressDataResultArg<IList<byte>>(false, e.ErrorCode, null, null, 0, true, null);
            }
            // On success res carries the collected data, so the closing call passes it as well as
            // the progress reports.
            if (onready != null)
                onready(this, res);
        }
        private void GetGammaDetectorInfo(object data)
        {
            // 0 - onready
            // 1 - serial
            var pars = data as object[];
            if (pars == null || pars.Length != 2)
            {
                return;
            }
            var onready = pars[0] as EventHandler<ResultArg<DetectorInfo>>;
            var serial = pars[1] as string;

            ResultArg<DetectorInfo> res;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                // Also writes the detector summary to the console through GetDetectorInfo.
                var info = GetDetectorInfo(serial);
                res = new ResultArg<DetectorInfo>(true, ErrorId.None, null, null, info);
            }
            catch (DeviceExchangeException e)
            {
                res = new ResultArg<DetectorInfo>(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }
        private void GetDetectorParams(object data)
        {
            // 0 - onready
            // 1 - serial
            var pars = data as object[];
            if (pars == null || pars.Length != 2)
            {
                return;
            }
            var onready = pars[0] as EventHandler<ResultArg<DetectorParams>>;
            var serial = pars[1] as string;

            ResultArg<DetectorParams> res;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                // Resolves to the synchronous GetDetectorParams(string), which reads command 80
                // and converts it.
                var prms = GetDetectorParams(serial);
                res = new ResultArg<DetectorParams>(true, ErrorId.None, null, null, prms);
            }
            catch (DeviceExchangeException e)
            {
                res = new ResultArg<DetectorParams>(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }
        private void SetDetectorParamsTask(object data)
        {
            // 0 - onready
            // 1 - serial
            // 2 - detectorParams
            var pars = data as object[];
            if (pars == null || pars.Length != 3)
            {
                return;
            }
            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;

            // A third element that is not DetectorParams gives null, which is still passed to
            // SetDetectorParams.
            DetectorParams detectorPars = pars[2] as DetectorParams;

            CommandResultArg res;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                // The set is a read of the current block, a merge and a write, all inside this one
                // task.
                SetDetectorParams(serial, detectorPars);
                res = new CommandResultArg(true, ErrorId.None, null, null, null);
            }
            catch (DeviceExchangeException e)
            {
                res = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }
        private void ClearSpectrTask(object data)
        {
            // 0 - onready
            // 1 - serial
            var pars = data as object[];
            if (pars == null || pars.Length != 2)
            {
                return;
            }
            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;

            CommandResultArg res;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                ClearSpectr(serial);
                res = new CommandResultArg(true, ErrorId.None, null, null, null);
            }
            catch (DeviceExchangeException e)
            {
                res = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
            {
                onready(this, res);
            }
        }
        private void GetTemperTableTask(object data)
        {
            var pars = data as object[];
            if (pars == null || pars.Length != 2)
            {
                return;
            }
            var onready = pars[0] as EventHandler<ResultArg<IEnumerable<ushort>>>;
            var serial = pars[1] as string;

            ResultArg<IEnumerable<ushort>> res;
            try
            {
                if (serial == null)
                {
                    throw new DeviceExchangeException(ErrorId.IncorrectFormat);
                }
                // One command exchange; the callback gets the table converted to words.
                var table = GetTemperTable(serial);
                res = new ResultArg<IEnumerable<ushort>>(true, ErrorId.None, null, null, table);
            }
            catch (DeviceExchangeException e)
            {
                res = new ResultArg<IEnumerable<ushort>>(false, e.ErrorCode, null, null, null);
            }
            if (onready != null)
                onready(this, res);
        }

        private void GetDeviceMenuModesListTask(object data)
        {
            // pars[0](EventHandler<MenuModeResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](ParameterId) - param
            var pars = data as object[];
            if (pars == null || pars.Length != 3) return;

            var onready = pars[0] as EventHandler<MenuModeResultArg>;
            var serial = pars[1] as string;
            // A missing or mistyped param falls back to IndicationParametersInfo.
            var param = (pars[2] is ParameterId) ? (ParameterId)pars[2] : ParameterId.IndicationParametersInfo;

            MenuModeResultArg result;
            try
            {
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                // The result maps the requested param to its list of recognised modes; unknown
                // codes are left out.
                result = new MenuModeResultArg(true, ErrorId.None, null, null,
                    new Dictionary<ParameterId, IEnumerable<MenuModeId>>() { { param, GetDeviceMenuModesList(serial, param) } });
            }
            catch (DeviceExchangeException e)
            {
                result = new MenuModeResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null)
                onready(this, result);
        }
        private void SetDeviceMenuModesListTask(object data)
        {
            // pars[0](EventHandler<CommandResultArg>) - onReady
            // pars[1](String) - serial
            // pars[2](ParameterId) - param
            // pars[3](IEnumerable<MenuModeId>) - modes
            var pars = data as object[];
            if (pars == null || pars.Length != 4) return;

            var onready = pars[0] as EventHandler<CommandResultArg>;
            var serial = pars[1] as string;
            // Same fallback to IndicationParametersInfo as the read worker.
            var param = (pars[2] is ParameterId) ? (ParameterId)pars[2] : ParameterId.IndicationParametersInfo;
            var modes = pars[3] as IEnumerable<MenuModeId>;

            CommandResultArg result;
            try
            {
                if (serial == null || modes == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                // Success is reported once the write completes, since the reply to it is not
                // checked.
                SetDeviceMenuModesList(serial, param, modes);
                result = new CommandResultArg(true, ErrorId.None, null, null, null);
            }
            catch (DeviceExchangeException e)
            {
                result = new CommandResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null) onready(this, result);
        }
        private void GetOnLineInfoTask(object data)
        {
            // pars[0](EventHandler<OnLineInfoResultArg>) - onReady
            // pars[1](String) - serial
            var pars = data as object[];
            if (pars == null || pars.Length != 2)
            {
                return;
            }

            var onready = pars[0] as EventHandler<OnLineInfoResultArg>;
            var serial = pars[1] as string;

            OnLineInfoResultArg res;
            try
            {
                if (serial == null) throw new DeviceExchangeException(ErrorId.IncorrectFormat);

                // The seven on-line values come from a single exchange.
                res = new OnLineInfoResultArg(true, ErrorId.None, null, null, GetOnLineInfo(serial));

            }
            catch (DeviceExchangeException e)
            {
                res = new OnLineInfoResultArg(false, e.ErrorCode, null, null, null);
            }

            if (onready != null) onready(this, res);
        }

        /// <summary>
        /// Every detector operation in this class goes through here, always with GammaDetector.
        /// </summary>
        public CmdResponse SendDetectorCommand(string serial, CmdDetector cmd, DetectorType detType)
        {
            // Any other detector type is rejected before anything is sent.
            if (detType != DetectorType.GammaDetector)
            {
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            }
            byte[] resbuf;
            // The CmdDetector is encoded into the DetectorCommand parameter text and sent with a
            // 2000 ms timeout.
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, DeviceParameters
                                   .MakeDetectorCommand(ParameterId.DetectorCommand, cmd)).BinaryData,
                                   out resbuf, timeout: 2000);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);

            // The parsed response may be null or unparsed; callers check both and throw.
            return devres.ToCmdResponse();
        }
        #endregion
        #region Private

        /// <summary>
        /// Uses the parameter table that DeviceExchange keeps for this serial; a serial without one
        /// is treated like an inactive parameter.
        /// </summary>
        private void CheckOnActiveParameters(string serial, IEnumerable<ParameterId> prms)
        {
            // проиндексированный список с параметрами
            var devParams = DeviceExchange.GetInstance().GetParameters(serial);
            if (devParams == null)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            // One inactive id fails the whole call with IncorrectFormat; an empty list passes.
            if (prms.Any(p => !devParams.IsActive(p)))
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
        }

        /// <summary>
        /// Filters instead of failing: ids without an active range are dropped, and ToList fixes
        /// the result before it is used.
        /// </summary>
        private IEnumerable<ParameterId> MakeActiveParametersRange(string serial, IEnumerable<ParameterId> prms)
        {
            var devParams = DeviceExchange.GetInstance().GetParameters(serial);
            if (devParams == null)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);
            // The same missing-table case still throws IncorrectFormat.
            return prms.Where(devParams.IsRangeActive).ToList();
        }

        /// <summary>
        /// ModesInfo must be active; the mode table is read anew on every call and never cached.
        /// </summary>
        private DeviceMenuModes GetDeviceMenuModes(string serial)
        {
            CheckOnActiveParameters(serial, new List<ParameterId>() { ParameterId.ModesInfo });
            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                   new DeviceCmd(null, DeviceParameters
                                   .MakeParameterRequest(ParameterId.ModesInfo)).BinaryData,
                                   out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            // Each DeviceMenuModes made here belongs to one caller, so unknown marks added later
            // stay with that instance.
            return new DeviceMenuModes(devres.ToMenuModes());
        }

        /// <summary>
        /// Rebuilds the unknown set for param from the device's current list: earlier marks are
        /// cleared before the scan.
        /// </summary>
        private void CheckUnknownDeviceMenuModes(string serial, ParameterId param, DeviceMenuModes modes)
        {
            byte[] resbuf;
            _exchange.ExchangeData(serial,
                                  new DeviceCmd(null, DeviceParameters
                                      .MakeParameterRequest(param)).BinaryData,
                                  out resbuf);
            var devres = new DeviceResponse(new DeviceCmd(null, resbuf).StringData);
            // Clearing first keeps only the values the device reports now.
            modes.ClearUnknown(param);
            foreach (var val in devres.ToMultidataList())
            {
                // Empty items of the multi-value reply are skipped instead of parsed.
                if (string.IsNullOrEmpty(val)) continue;
                // A non-numeric item makes Int32.Parse throw FormatException, which is not turned
                // into DeviceExchangeException here.
                if (!modes.IsParameterIdExists(Int32.Parse(val)))
                    modes.AddUnknown(param, val);
            }
        }

        #endregion

        /// <summary>
        /// Disposes the object obtained from DeviceExchange.GetInstance(), which other code calling
        /// GetInstance may also hold.
        /// </summary>
        public void Dispose()
        {
            _exchange.Dispose();
        }
    }
}
