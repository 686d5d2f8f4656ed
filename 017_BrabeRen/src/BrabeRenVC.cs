using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Collections;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using BrabeRen.DetectorClasses;
using BrabeRen.DetectorClasses.SpectrFolder;

namespace BrabeRen
{
    #region Delegates

    #endregion Delegats

    #region Enums
    /// <summary>
    /// Numeric values are explicit and have gaps (1 to 3 are unused), so a value may not be
    /// renumbered or filled in without the same change on the device side; callers use these ids as
    /// dictionary keys for reads, writes and commands alike.
    /// </summary>
    public enum ParameterId
    {
        Id = 0,
        UserName = 4,
        ActiveParameters = 5,
        ModesInfo = 6,
        ModeMeasurementSettings = 7,
        ModeMeasurementData = 8,
        ModeServiceSettings = 9,
        ModeServiceData = 10,
        DoseRateThr1 = 11,
        DoseRateThr2 = 12,
        DoseThr1 = 13,
        DoseThr2 = 14,
        Time = 15,
        /// <summary>
        /// DeleteHistory, StartReadHistory, ContinueReadHistory and ResetDose sit in the same id
        /// space as stored settings, which is how SendDeviceCommand can take a ParameterId as its
        /// command.
        /// </summary>
        DeleteHistory = 16,
        StartReadHistory = 17,
        ContinueReadHistory = 18,
        ResetDose = 19,
        DoseRateOvl = 20,
        DoseOvl = 21,
        Volume = 22,
        Version = 23,
        SerialNumber = 24,
        HistoryInterval = 25,
        Vibro = 26,
        LED = 27,
        BackInterval = 28,
        HistoryLength = 29,
        HistoryIsLinear = 30,
        HistoryType = 31,
        HistoryDEDelta = 32,
        LCD = 33,
        CalibrationDate = 34,
        MaxDer = 35,
        DeAlert = 36,
        TimerAlert = 37,
        TimeResumptDe = 38,
        TimeResumptDer = 39,
        TimeSavemem = 40,
        DeviceMap = 41,
        Rtf = 42,
        Screen = 43,
        Lint = 44,
        UserId = 45,
        UserTld = 46,
        UserOrder = 47,
        UserAccsess = 48,
        DerVal = 49,
        DerPrc = 50,
        DesVal = 51,
        DesTime = 52,
        MaxDerTime = 53,
        DefVal = 54,
        DefTime = 55,
        Charge = 56,
        Error = 57,
        DetectorCommand = 58,
        CoeffDer = 59,
        CoeffDerChan1 = 60,
        CoeffDerChan2 = 61,
        ThermCorrection = 62,
        ThresholdRom = 63,
        FirmwareDevice = 64,
        StartBootloader = 65, // команда, чтобы загрузчик начал загружать прошивку     
        StartDevice = 66,// команда запуска прибора
        EnableService = 67,
        FactoryStore = 68,
        FactoryReset = 69,

        /// <summary>
        /// Added after the blank line as the highest id; new ids should continue above 70 so
        /// existing numbers keep their meaning.
        /// </summary>
        BatteryType = 70,
        ApplySettings = 71,
        IndicationParametersInfo = 72
    }

    /// <summary>
    /// Values run 0 to 26 without gaps, and list calls accept and return these ids in the order the
    /// device menu shows them.
    /// </summary>
    public enum MenuModeId
    {
        Dose = 0,
        FullDose = 1,
        DoseReset = 2,
        DoseFirstThreshold = 3,
        DoseSecondThreshold = 4,
        DoseRate = 5,
        MaxDoseRate = 6,
        DoseRateFirstThreshold = 7,
        DoseRateSecondThreshold = 8,
        Timer = 9,
        MeasTime = 10,
        IdNumber = 11,
        FullName = 12,
        TLD = 13,
        SerialNumber = 14,
        CalibrationDate = 15,
        Version = 16,
        OrderNumber = 17,
        Access = 18,
        HistoryInterval = 19,
        DoseAlert = 20,
        SoundLevel = 21,
        Vibro = 22,
        Light = 23,
        Time = 24,
        Date = 25,
        Radio = 26
    }
    #endregion Enums

    #region Interfaces
    /// <summary>
    /// Every call addresses one device by its serial number string, as returned by FindConnected;
    /// most operations come as a blocking form and a form that reports through an EventHandler
    /// callback.
    /// </summary>
    public interface IPm13XXExchange : IDisposable
    {

        #region Functions: IsConnected

        /// <summary>
        /// Takes the serial of a device and tells whether it is running its loader rather than
        /// normal firmware, which relates to the StartBootloader and StartDevice commands.
        /// </summary>
        bool IsDeviceInLoader(string serial);

        #endregion Functions: IDeviceInLpoader

        #region Functions: FindConnected

        /// <summary>
        /// Synchronous function for searching all avaliable devices.
        /// </summary>
        /// <returns>An non-nullable set of device serial numbers</returns>
        IEnumerable<string> FindConnected();
        /// <summary>
        /// Asynchronous function with event alert when search is over.
        /// </summary>
        /// <param name="onFound">Callback when search is over</param>
        void FindConnected(EventHandler<FindConnectedResultArg> onFound);
        /// <summary>
        /// Disconnect COM-port for selected device from library
        /// </summary>
        /// <param name="serial"></param>
        void Disconnect(string serial);

        #endregion Functions: FindConnected

        #region Functions: Device parameters

        /// <summary>
        /// Syncronous read of device parameters, specified by param IEnumerable
        /// </summary>
        /// <param name="serial">Serial number of device, which need to communicate</param>
        /// <param name="prms">Set of library parameters, which you need to recieve</param>
        /// <returns></returns>
        Dictionary<ParameterId, Object> GetDeviceParams(string serial, IEnumerable<ParameterId> prms);

        /// <summary>
        /// Syncronous write of device parameters, specifed by params KeyValuePair<ParameterId, Object>.
        /// </summary>
        /// <param name="serial">Serial number of device, which need to communicate</param>
        /// <param name="prms">Dictionary of parameter Id and parameter itself in object type (values are stored as decinmals, ASCII strings, DataTime structures and other primitive types</param>
        void SetDeviceParams(string serial, Dictionary<ParameterId, Object> prms);
        /// <summary>
        /// Asynchronous read of device parameters
        /// </summary>
        /// <param name="serial">Serial number of device</param>
        /// <param name="prms">Set of library parameters, which you need to receive</param>
        /// <param name="onReady">Callback event when all is completed</param>
        void GetDeviceParams(string serial, IEnumerable<ParameterId> prms, EventHandler<ParametersResultArg> onReady);
        /// <summary>
        /// Asynchronous write of device parameters, specifed by params KeyValuePair<ParameterId, Object>.
        /// </summary>
        /// <param name="serial">Serial number of device, which need to communicate</param>
        /// <param name="prms">Dictionary of parameter Id and parameter itself in object type (values are stored as decinmals, ASCII strings, DataTime structures and other primitive types</param>
        /// <param name="onReady">Callback event when all is completed</param>
        void SetDeviceParams(string serial, Dictionary<ParameterId, Object> prms, EventHandler<CommandResultArg> onReady);

        /// <summary>
        /// Sync sending of command to the device.
        /// </summary>
        /// <param name="serial">Serial number of device, which need to communicate</param>
        /// <param name="cmd">Command name</param>
        void SendDeviceCommand(string serial, ParameterId cmd);
        /// <summary>
        /// Async sending of the command to the device.
        /// </summary>
        /// <param name="serial">Serial number of device, which need to communicate</param>
        /// <param name="cmd">Command name</param>
        /// <param name="onReady">Callback event when all is completed</param>
        void SendDeviceCommand(string serial, ParameterId cmd, EventHandler<CommandResultArg> onReady);

        #endregion Functions: Device parameters

        #region Functions: Device parameters min-max

        /// <summary>
        /// Read min-max ranges of parameters which passed as param
        /// </summary>
        /// <param name="serial">The serial number of communicated device</param>
        /// <param name="prms">Set of library parameters which need to know</param>
        /// <returns></returns>
        Dictionary<ParameterId, DeviceParamRange> GetDeviceParamsRange(string serial, IEnumerable<ParameterId> prms);
        /// <summary>
        /// Callback form of the range read; the result arrives in ParametersRangeResultArg rather
        /// than as a return value.
        /// </summary>
        void GetDeviceParamsRange(string serial, IEnumerable<ParameterId> prms, EventHandler<ParametersRangeResultArg> onReady);

        /// <summary>
        /// Returns fw version number
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        string GetDeviceVersion(string serial);
        /// <summary>
        /// Get device FW version via result class.
        /// </summary>
        /// <param name="serial">Device serial number</param>
        /// <param name="onReady">Result callback</param>
        void GetDeviceVersion(string serial, EventHandler<ParametersResultArg> onReady);
        #endregion Functions: Device parameters min-max

        #region Functioons: Device specific - device timer


        /// <summary>
        /// Set device clock with Date
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="date"></param>
        void SetDeviceTime(string serial, DateTime date);
        /// <summary>
        /// Read device inner clock and returns DateTime structure with year, month, day, hour, minute, second. 
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        DateTime GetDeviceTime(string serial);
        /// <summary>
        /// Async set device inner clock with date
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="date">Synced date</param>
        /// <param name="onReady">Callback event</param>
        void SetDeviceTime(string serial, DateTime date, EventHandler<CommandResultArg> onReady);

        /// <summary>
        /// Reads history in portions: fromBegin true starts over (default), false continues, and
        /// progress reports how far the read has got.
        /// </summary>
        IEnumerable<HistoryEvent> GetDeviceHistory(string serial, out int progress, bool fromBegin = true);
        /// <summary>
        /// Callback form has no fromBegin flag.
        /// </summary>
        void GetDeviceHistory(string serial, EventHandler<HistoryResultArg> onReady);

        #endregion Functioons: Device specific - device timer

        /// <summary>
        /// param selects which stored mode list to read, so it is expected to be a list id such as
        /// ModesInfo or ActiveParameters rather than any ParameterId.
        /// </summary>
        IEnumerable<MenuModeId> GetDeviceMenuModesList(string serial, ParameterId param);
        void SetDeviceMenuModesList(string serial, ParameterId param, IEnumerable<MenuModeId> modes);

        /// <summary>
        /// Callback forms of the menu-mode list read and write above.
        /// </summary>
        void GetDeviceMenuModesList(string serial, ParameterId param, EventHandler<MenuModeResultArg> onReady);
        void SetDeviceMenuModesList(string serial, ParameterId param, IEnumerable<MenuModeId> modes,
                                    EventHandler<CommandResultArg> onReady);

        /// <summary>
        /// oldSerial identifies the connected device; afterwards it is addressed by newSerial.
        /// </summary>
        void ChangeSerial(string oldSerial, string newSerial);
        
        void ClearHistory(string serial);

        /// <summary>
        /// Pack variants report through ProgressDataResultArg, so a caller can see progress while a
        /// large set is read.
        /// </summary>
        void GetDeviceParamsPack(string serial, IEnumerable<ParameterId> prms, EventHandler<ProgressDataResultArg<Dictionary<ParameterId, Object>>> onReady);
        /// <summary>
        /// Live readings are returned as one OnLineInfo structure rather than through the parameter
        /// dictionary.
        /// </summary>
        OnLineInfo GetOnLineInfo(string serial);
        void GetOnLineInfo(string serial, EventHandler<OnLineInfoResultArg> onReady);
        void SetDeviceParamsPack(string serial, Dictionary<ParameterId, Object> prms, EventHandler<CommandResultArg> onReady);
        /// <summary>
        /// Has no date argument, unlike SetDeviceTime, so the time written comes from the library
        /// side.
        /// </summary>
        void SynchronizeDateTime(string serial);

    }


    /// <summary>
    /// The out modifier makes this covariant, so a result of a derived type can be read through an
    /// IProgressDataResultArg of a base type.
    /// </summary>
    interface IProgressDataResultArg<out T>
    {
        T Result { get; }
    }

    /// <summary>
    /// Adds a progress value to the common exchange result for operations that complete in stages.
    /// </summary>
    public interface IProgressResultArg : IExchangeResultArg
    {
        int Progress { get; }
    }
    #endregion Interfaces
}
