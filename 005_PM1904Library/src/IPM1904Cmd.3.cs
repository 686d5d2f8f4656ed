using System;
using System.Collections.Generic;
using CmdDevice;
using DeviceExceptions;

namespace PM1904Library {
    /// <summary>
    /// Every call takes the target device's serial number; DeviceTypeStr and DeviceNumberStr come
    /// from the most recent reply.
    /// </summary>
    public interface IPM1904Cmd {
        string DeviceTypeStr { get; }
        string DeviceNumberStr { get; }

        ///<summary>
        /// Поиск устройства по заводскому номеру
        ///</summary>
        bool FindByNumber(string serial);

        /// <summary>
        /// Получить тип устройства
        /// </summary>
        DeviceType GetDeviceType(string serial);

        /// <summary>
        /// Проверка на наличие в loader
        /// </summary>
        bool IsDeviceInLoader(string serial);

        /// <summary>
        /// Получить состояние процесса (сколько процентов произошло во время обновления прошивки)
        /// </summary>
        int ProcessProgress { get; }

        #region Time

        /// <summary>
        /// считать время устройства
        /// </summary>
        DateTime GetDeviceTime(string serial);
        /// <summary>
        /// установить время устройе
        /// </summary>
        void SetDeviceTime(string serial, DateTime time);

        #endregion

        #region menu

        /// <summary>
        /// Считать доступные режимы
        /// </summary>
        IEnumerable<MenuMode> GetMenu(string serial);
        /// <summary>
        /// Установить отображаемые режимы
        /// </summary>
        void SetMenu(string serial, IEnumerable<MenuMode> menu);

        #endregion

        #region params

        /// <summary>
        /// считать параметры устройства
        /// </summary>
        void GetDeviceParams(string serial, ref Dictionary<DeviceParamName, object> prms);
        /// <summary>
        /// установить параметры
        /// </summary>
        void SetDeviceParams(string serial, Dictionary<DeviceParamName, object> prms);

        /// <summary>
        /// считать параметры с ограничениями 
        /// </summary>
        void GetDeviceParamsRange(string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms);
        #endregion
        
        /// <summary>
        /// Выполнить команду устройству
        /// </summary>
        void ClearAccumulatedDose(string serial);
        /// <summary>
        /// Device command that resets statistics, declared with no return value.
        /// </summary>
        void ResetStatistics(string serial);
        /// <summary>
        /// Device command that starts calibration, declared with no return value.
        /// </summary>
        void StartCalibration(string serial);


        /// <summary>
        /// Запросить версию устройства
        /// </summary>
        string GetDeviceVersion(string serial);

        /// <summary>
        /// Отключить/включить звук устройства
        /// </summary>
        void SetDeviceSound(string serial, bool soundOn);

        #region OnLine параметры
        /// <summary>
        /// Получить оперативные значения и переформатировать их
        /// </summary>
        OnLineInfo GetOnLineInfo(string serial);
        #endregion

        #region history

        /// <summary>
        /// удалить историю устройства
        /// </summary>
        void DeleteHistory(string serial);

        /// <summary>
        /// получить историю устройства
        /// перевести event в удобный класс
        /// </summary>
        IEnumerable<HistoryEvent> GetHistory(string serial);

        #endregion

        /// <summary>
        /// Progress of this call can be read through ProcessProgress as a percentage.
        /// </summary>
        void UpdateFirmware(string serial, string  fileName);
    }
}
