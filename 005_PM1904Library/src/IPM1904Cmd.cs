using System;
using System.Collections.Generic;

namespace PM1904Library
{
    /// <summary>
    /// Интерфейс для доступа к приборам типа ПМДХ
    /// </summary>
    public interface IPM1904Cmd
    {
        #region  для совместимости со старыми версиями

        string DeviceTypeStr { get; }

        string DeviceNumberStr { get; }

        /// <summary>
        /// Percent complete of the last history read or firmware update.
        /// </summary>
        int ProcessProgress { get; }

        bool FindByNumber(string serial);

        void GetDeviceParams(string serial, ref Dictionary<DeviceParamName, object> prms);

        void GetDeviceParamsRange(string serial, ref Dictionary<DeviceParamName, DeviceParamRange> prms);

        void SetDeviceParams(string serial, Dictionary<DeviceParamName, object> prms);

        /// <summary>
        /// Чтение текущего время прибора
        /// </summary>
        DateTime GetDeviceTime(string serial);

        /// <summary>
        /// Запись текущего время в прибор
        /// </summary>
        void SetDeviceTime(string serial, DateTime time);

        IEnumerable<MenuMode> GetMenu(string serial);

        void SetMenu(string serial, IEnumerable<MenuMode> menu);

        IEnumerable<HistoryEvent> GetHistory(string serial);

        string GetDeviceVersion(string serial);

        void SetDeviceSound(string serial, bool soundOn);

        void ClearAccumulatedDose(string serial);

        OnLineInfo GetOnLineInfo(string serial);
        #endregion

        DeviceType GetDeviceType(string serial);
        bool IsDeviceInLoader(string serial);
        
        /// <summary>
        /// Обновления ПО прибора
        /// </summary>
        /// <param name="serial">Серийный номер прибора</param>
        /// <param name="fileName">Имя файла с ПО</param>
        void UpdateFirmware(string serial, string fileName);

        void DeleteHistory(string serial);
        void ResetStatistics(string serial);
        void StartCalibration(string serial);
        void DeviceOff(string serial);
        /// <summary>
        /// Pushes the current progress to the attached callback once.
        /// </summary>
        void RefreshProgress();
    }
}
