using System.Collections.Generic;

namespace BrabeRen
{
    /// <summary>
    /// Exchange resutl arguments
    /// </summary>
    public interface IExchangeResultArg
    {
        /// <summary>
        /// Exchange succeed or failed
        /// </summary>
        bool Succeed { get; }
        /// <summary>
        /// If exchange failed, this property contains reason value
        /// </summary>
        ErrorId Error { get; }
        /// <summary>
        /// Serial number of exchanged device
        /// </summary>
        string SerialId { get; }
        /// <summary>
        /// Information about exchange
        /// NOTE: Recervied Commands from device sets in this property
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Exchange resutl process arguments
    /// </summary>
    public interface IExchangeResultProcessArg : IExchangeResultArg
    {              
        /// <summary>
        /// Exchange % complete
        /// </summary>
        int Progress { get; }
        /// <summary>
        /// If it is a last block of data, in this case property equals 'true'
        /// </summary>
        bool EndProcess { get; }
    }

    /// <summary>
    /// Result arguments for finding a connected serial numbers
    /// </summary>
    public interface IFindConnectedResultArg : IExchangeResultArg
    {
        /// <summary>
        /// List of serial numbers for connected and opened devices
        /// </summary>
        IEnumerable<string> CmdResult { get;}
    }

    /// <summary>
    /// Result arguments for receiving parameters from device
    /// </summary>
    public interface IParametersResultArg : IExchangeResultArg
    {
        /// <summary>
        /// List of readed parameters
        /// </summary>
        Dictionary<ParameterId, object> CmdResult { get; }
    }

    /// <summary>
    /// Result arguments for receiving menu modes from device
    /// </summary>
    public interface IMenuModeResultArg : IExchangeResultArg
    {
        /// <summary>
        /// List of readed parameters and menu modes corresponding to that parameters
        /// </summary>
        Dictionary<ParameterId, IEnumerable<MenuModeId>> CmdResult { get; }
    }

    /// <summary>
    /// Result arguments for receiving parameters ranges from device
    /// </summary>
    public interface IParametersRangeResultArg : IExchangeResultArg
    {
        /// <summary>
        /// List of readed parameters and ranges corresponding to that parameters
        /// </summary>
        Dictionary<ParameterId, DeviceParamRange> CmdResult { get; }
    }

    /// <summary>
    /// Result arguments for receiving events list from device
    /// </summary>
    public interface IHistoryResultArg : IProgressResultArg
    {
        /// <summary>
        /// List of events
        /// </summary>
        IEnumerable<HistoryEvent> CmdResult { get; }
    }

    /// <summary>
    /// Result arguments for receiving actual data from device
    /// </summary>
    public interface IOnLineInfoResultArg : IExchangeResultArg
    {
        /// <summary>
        /// Current readings taken from the device.
        /// </summary>
        OnLineInfo CmdResult { get; }
    }

    /// <summary>
    /// Result that lists parameter ids.
    /// </summary>
    public interface ICommandResultArg : IExchangeResultArg
    {
        IEnumerable<ParameterId> CmdResult { get;}
    }

    /// <summary>
    /// Result that carries a date and time read from the device.
    /// </summary>
    public interface IDateTimeResultArg : IExchangeResultArg
    {
        System.DateTime CmdResult { get; }
    }
}
