/*
 * Defines the event-argument types that report the outcome of a device exchange. The abstract base
 * carries whether the operation succeeded, the ErrorId, a serial id and a name, all fixed by its
 * constructor. Each subclass adds one payload, mostly named CmdResult, whose type depends on the
 * kind of request. Progress-reporting variants add a percent and an end flag, and
 * SpectrProgressResultArg also carries the spectrum being read. ResultArg<T> covers any payload
 * type not given its own class.
 */
using System;
using System.Collections.Generic;
using BrabeRen.DetectorClasses.SpectrFolder;

namespace BrabeRen
{
    /// <summary>
    /// Некоторый базовый класс для аргументов, сбоит операция или нет
    /// </summary>
    public abstract class AExchangeResultArg : EventArgs, IExchangeResultArg
    {
        /// <summary>
        /// Stores all four values unchanged; the setters are private, so they cannot change after
        /// construction.
        /// </summary>
        protected AExchangeResultArg(bool succeed, ErrorId error, string serialId, string name)
        {
            Succeed = succeed;
            Error = error;
            SerialId = serialId;
            Name = name;
        }

        public bool Succeed { get; private set; }
        public ErrorId Error { get; private set; }
        public string SerialId { get; private set; }
        public string Name { get; private set; }
    }

    /// <summary>
    /// Generic form whose Result holds any payload type T, read-only after construction.
    /// </summary>
    public class ResultArg<T> : AExchangeResultArg
    {
        public ResultArg(bool succeed, ErrorId error, string serialId, string name, T result)
            : base(succeed, error, serialId, name)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }

    /// <summary>
    /// Результат выполнения команды.
    /// </summary>
    public class CommandResultArg : AExchangeResultArg, ICommandResultArg
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create it, while callers
        /// outside still read CmdResult.
        /// </summary>
        internal CommandResultArg(bool succeed, ErrorId error, string serialId, string name, IEnumerable<ParameterId> cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// The sequence is stored as passed, without copying, so a lazy query would run again each
        /// time it is enumerated.
        /// </summary>
        public IEnumerable<ParameterId> CmdResult { get; private set; }
    }

    /// <summary>
    /// Результат запроса параметров
    /// </summary>
    public class ParametersResultArg : AExchangeResultArg, IParametersResultArg
    {
        public ParametersResultArg(bool succeed, ErrorId error, string serialId, string name, Dictionary<ParameterId, object> cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// The dictionary itself is exposed, so handlers share and can modify the same instance.
        /// </summary>
        public Dictionary<ParameterId, object> CmdResult { get; private set; }
    }

    /// <summary>
    /// Результат запроса режимов меню
    /// </summary>
    public class MenuModeResultArg : AExchangeResultArg, IMenuModeResultArg
    {
        public MenuModeResultArg(bool succeed, ErrorId error, string serialId, string name, Dictionary<ParameterId, IEnumerable<MenuModeId>> cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// Maps each ParameterId to its list of MenuModeId values.
        /// </summary>
        public Dictionary<ParameterId, IEnumerable<MenuModeId>> CmdResult { get; private set; }
    }

    /// <summary>
    /// Результат диапозона параметров
    /// </summary>
    public class ParametersRangeResultArg : AExchangeResultArg, IParametersRangeResultArg
    {
        public ParametersRangeResultArg(bool succeed, ErrorId error, string serialId, string name, Dictionary<ParameterId, DeviceParamRange> cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// Maps each ParameterId to a DeviceParamRange.
        /// </summary>
        public Dictionary<ParameterId, DeviceParamRange> CmdResult { get; private set; }
    }

    /// <summary>
    /// Результат функции поиска подключенных приборов в списке
    /// </summary>
    public class FindConnectedResultArg : AExchangeResultArg, IFindConnectedResultArg
    {
        public FindConnectedResultArg(bool succeed, ErrorId error, string serialId, string name, IEnumerable<string> cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// Holds the strings as passed, like CommandResultArg's sequence.
        /// </summary>
        public IEnumerable<string> CmdResult { get; private set; }
    }

    /// <summary>
    /// Результат запроса истории событий
    /// </summary>
    public class HistoryResultArg : AExchangeResultArg, IHistoryResultArg
    {
        public HistoryResultArg(bool succeed, ErrorId error, string serialId, string name, IEnumerable<HistoryEvent> cmdResult, int percent)
            : base(succeed,  error, serialId, name)
        {
            CmdResult = cmdResult;
            Progress = percent;
        }

        /// <summary>
        /// Percent passed by the caller; it is not checked against any range.
        /// </summary>
        public int Progress { get; private set; }

        public IEnumerable<HistoryEvent> CmdResult { get; private set; }
    }

    /// <summary>
    /// Информация о процессе
    /// </summary>
    public class ProgressResultArg : AExchangeResultArg, IExchangeResultProcessArg
    {
        public ProgressResultArg(bool succeed, ErrorId error, string serialId, string name, int percent, bool endprogress)
            : base(succeed, error, serialId, name)
        {
            // The endprogress argument becomes EndProcess.
            EndProcess = endprogress;
            Progress = percent;
        }

        public int Progress { get; private set; }
        public bool EndProcess { get; private set; }
    }

    public class SpectrProgressResultArg : ProgressResultArg
    {
        public SpectrProgressResultArg(bool succeed, ErrorId error, string serialId, string name, int percent, ISpectr readingSpectr, bool endprogress)
            : base(succeed, error, serialId, name, percent, endprogress)
        {
            ReadingSpectr = readingSpectr;
        }

        /// <summary>
        /// Unlike every other property in these types, this one has a public setter, so the
        /// spectrum can be replaced after the event is created.
        /// </summary>
        public ISpectr ReadingSpectr { get; set; }
    }

    public class DateTimeResultArg : AExchangeResultArg, IDateTimeResultArg
    {
         public DateTimeResultArg(bool succeed, ErrorId error, string serialId, string name, DateTime cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        public DateTime CmdResult { get; private set; }
    }

    /// <summary>
    /// Информация о датчике СД,ДД
    /// </summary>
    public class OnLineInfoResultArg : AExchangeResultArg, IOnLineInfoResultArg
    {
        public OnLineInfoResultArg(bool succeed, ErrorId error, string serialId, string name, OnLineInfo cmdResult)
            : base(succeed, error, serialId, name)
        {
            CmdResult = cmdResult;
        }

        /// <summary>
        /// Carries an OnLineInfo whose properties parse on each read, so parse errors surface when
        /// a handler reads them, not when this object is built.
        /// </summary>
        public OnLineInfo CmdResult { get; private set; }
    }
}
