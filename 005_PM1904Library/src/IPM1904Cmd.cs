using System;
using System.Collections.Generic;
using CmdDevice;
using DeviceExceptions;

namespace PM1904Library
{
    /// <summary>
    /// Интерфейс для доступа к приборам типа ПМДХ
    /// Every call takes the target device's serial number; DeviceTypeStr and DeviceNumberStr come
    /// from the most recent reply.
    /// </summary>
    public interface IPM1904Cmd
    {
        #region  для совместимости со старыми версиями

        string DeviceTypeStr { get; }

        string DeviceNumberStr { get; }

        /// <summary>
        /// Percent complete of the last history read or firmware update.
        /// Получить состояние процесса (сколько процентов произошло во время обновления прошивки)
        /// </summary>
        int ProcessProgress { get; }

        ///<summary>
        /// Поиск устройства по заводскому номеру
        ///</summary>
        bool FindByNumber(string serial);

        /// <summary>
        /// считать параметры устройства
        /// </summary>
        void GetDeviceParams(string serial, ref Dictionary<DeviceParamName, object> prms);

        /// <summary>
        /// считать параметры с ограничениями 
        /// </summary>
        void GetDeviceParamsRange(string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms);

        /// <summary>
        /// установить параметры
        /// </summary>
        void SetDeviceParams(string serial, Dictionary<DeviceParamName, object> prms);

        /// <summary>
        /// Чтение текущего время прибора
        /// считать время устройства
        /// </summary>
        DateTime GetDeviceTime(string serial);

        /// <summary>
        /// Запись текущего время в прибор
        /// установить время устройе
        /// </summary>
        void SetDeviceTime(string serial, DateTime time);

        /// <summary>
        /// Считать доступные режимы
        /// </summary>
        IEnumerable<MenuMode> GetMenu(string serial);

        /// <summary>
        /// Установить отображаемые режимы
        /// </summary>
        void SetMenu(string serial, IEnumerable<MenuMode> menu);

        /// <summary>
        /// получить историю устройства
        /// перевести event в удобный класс
        /// </summary>
        IEnumerable<HistoryEvent> GetHistory(string serial);

        /// <summary>
        /// Запросить версию устройства
        /// </summary>
        string GetDeviceVersion(string serial);

        /// <summary>
        /// Отключить/включить звук устройства
        /// </summary>
        void SetDeviceSound(string serial, bool soundOn);

        /// <summary>
        /// Выполнить команду устройству
        /// </summary>
        void ClearAccumulatedDose(string serial);

        /// <summary>
        /// Получить оперативные значения и переформатировать их
        /// </summary>
        OnLineInfo GetOnLineInfo(string serial);
        #endregion

        /// <summary>
        /// Получить тип устройства
        /// </summary>
        DeviceType GetDeviceType(string serial);
        /// <summary>
        /// Проверка на наличие в loader
        /// </summary>
        bool IsDeviceInLoader(string serial);
        
        /// <summary>
        /// Обновления ПО прибора
        /// Progress of this call can be read through ProcessProgress as a percentage.
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="fileName">Имя файла с ПО</param>
        void UpdateFirmware(string serial, string fileName);

        /// <summary>
        /// удалить историю устройства
        /// </summary>
        void DeleteHistory(string serial);
        /// <summary>
        /// Device command that resets statistics, declared with no return value.
        /// </summary>
        void ResetStatistics(string serial);
        /// <summary>
        /// Device command that starts calibration, declared with no return value.
        /// </summary>
        void StartCalibration(string serial);
        void DeviceOff(string serial);
        /// <summary>
        /// Pushes the current progress to the attached callback once.
        /// </summary>
        void RefreshProgress();
    }
}
