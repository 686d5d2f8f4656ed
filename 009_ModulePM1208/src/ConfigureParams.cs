using System;

namespace Module_PM1208
{
    /// <summary>Список параметров прибора.<br/>
    /// Если произойдут изменения с индексами, то изменить логику GetDeviceParameters и SetDeviceParameters в PM1208ConnectionMulti</summary>
    public enum ConfigureParams : byte
    {
        /// <summary>
        /// The numeric values are the parameter codes used as byte keys in the parameter
        /// dictionaries, so changing them changes which device parameter each key reads or writes.
        /// </summary>
        DoseRateTh1 = 0,
        DoseTh1 = 1,
        DateTime = 2,
        Voltage = 3,
        Dose = 4,
        HistoryType = 5,
        HistoryStep = 6,
        HistoryDelay = 7,
        AlarmTime = 8,
        IsAlarmOn = 9,
        IsBlockResetDE=10
    }
}
