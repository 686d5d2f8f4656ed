/*
 * Declares constants for working with the PM1703MO1 device: byte addresses of data and flag words,
 * and 16-bit masks for bits inside those flag words. DEV_COMM is a table of byte templates keyed
 * by DevCommands. DParamType groups parameters, and HistoryType gives the one-character codes of
 * history record kinds. There are no methods; the one piece of shared state is the static DEV_COMM
 * dictionary, initialized with the DMEM_ADDR type.
 */
using System;
using System.Collections.Generic;

namespace PM1703MO1_wrap
{
    /// <summary>
    /// Address of data
    /// </summary>
    public static class DMEM_ADDR
    {
        #region Address0,1,2,3

        /// <summary>
        /// Addresses of the four flag words: 0, 8, 10 and 52. These and the other address constants
        /// are byte-typed, so none can exceed 255.
        /// </summary>
        public const byte FLAG0 = 0;
        public const byte FLAG1 = 8;
        public const byte FLAG2 = 10;
        public const byte FLAG3 = 52;

        #region Address1 -flags

            /// <summary>
            /// Each mask here is a single bit of a 16-bit word. Several share a value: SHOW_ZEROES
            /// and ENABLE_AUTOCALIBRATION are both 1 &lt;&lt; 15, SHOW_TWO_AFTER_COMMA and
            /// ALLOW_BUTTON_SOUND are both 1 &lt;&lt; 3, and ALLOW_SOUND and
            /// ALLOW_CHANGE_SOUND_VOLUME are both 1. A mask therefore identifies a flag only
            /// together with the flag word it is applied to.
            /// </summary>
            public const ushort ROENTGEN_SCALE = 1 << 5;
            public const ushort SHOW_ZEROES = 1 << 15;         //небольшие нули
            public const ushort SHOW_SOUND_VIBRATOR = 1 << 4;
            public const ushort SHOW_TWO_AFTER_COMMA = 1 << 3;
            public const ushort ALLOW_SOUND = 1;
            public const ushort ALLOW_VIBRATOR = 1 << 1;
            public const ushort ALLOW_BUTTON_SOUND = 1 << 3;
            public const ushort ALLOW_CHANGE_SOUND_VOLUME = 1;
            public const ushort ALLOW_START_CALIBRATION_BEEP = 1 << 7;
            public const ushort ALLOW_SOUND_AS_LIGHT = 1 << 6;
            public const ushort ENABLE_AUTOCALIBRATION = 1 << 15; //включить автокалибровку


        #endregion
        
        #region Address2  - flags

            public const ushort QUICK_OFF = 1 << 13;
            public const ushort ALLOW_DOSE_RESET = 1;           //разрешен сброс накопленной дозы
            public const ushort ALLOW_MEASUREMENT_MODE = 1 << 6;//разрешить измерительный режим
            public const ushort ALLOW_SEARCH_MODE = 1 << 7;     //разрешен переход в режим ПОИСК
            public const ushort GAMMA_REGISTRATION = 1 << 8;    //регистрация гамма излучения
            public const ushort ALLOW_ALARM_SETUP = 1 << 9;
            public const ushort ENABLE_COEFF_N_SETUP = 1 << 10; //разрешить изменение n
            public const ushort ENABLE_SEARCH_IN_MEASUREMENT_MODE = 1 << 2;// разрешить переход в ПОИСК из измерительного режима
            /// <summary>
            /// This is the only multi-bit mask in the class: (1 &lt;&lt; 13) | 7 = 0x2007, bits 0,
            /// 1, 2 and 13. It overlaps ALLOW_DOSE_RESET (bit 0), ENABLE_SEARCH_IN_MEASUREMENT_MODE
            /// (bit 2) and QUICK_OFF (bit 13). For a word of 0x0001, (word &amp; mask) != 0 is true
            /// but (word &amp; mask) == mask is false, so the two tests are not interchangeable.
            /// </summary>
            public const ushort ENABLE_MODE_0_9 = (1 << 13) | 7;//разрешить выбор режима 0..9

        #endregion

        #region Address3 - flags

            public const ushort COEFF_VARIATION_INDICATION = 1 << 3;
            public const ushort ENABLE_NEUTRON_REGISTRATION = 1 << 4;
            public const byte COEFFICIENT_N_GAMMA = 2;
            public const byte COEFFICIENT_N_NEUTRON = 32;

        #endregion

        public const byte SEARCH_THRESHOLD = 54;
        public const byte DOSE_RATE_THRESHOLD1 = 112; // Первый порог превышения мощности дозы
        public const byte DOSE_RATE_THRESHOLD2 = 116; // Второй порог превышения мощности дозы
        public const byte DOSE_THRESHOLD = 108; // Порог дозы гамма излучения
        public const byte DOSE_RATE_THRESHOLD = 102;
        public const byte SEARCH_NEUTRON_THRESHOLD = 56;
        public const byte HISTORY_RECORDING_INTERVAL = 4;
        /// <summary>
        /// Has the same value, 0, as FLAG0.
        /// </summary>
        public const byte TIME_BEFORE_FIRST_RECORD = 0;   // Время до первой записи
     
        /// <summary>
        /// Byte sequence template for each command. The field is readonly but neither the
        /// dictionary nor its arrays are, and one array instance is shared by every lookup, so
        /// writing into it changes the template for all later users unless a copy is made first.
        /// Looking up a command with no entry through the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<DevCommands, byte[]> DEV_COMM = new Dictionary<DevCommands, byte[]>()
        {
            {DevCommands.OK,                      new Byte[]{0xA0, 0, 0x05, 0xB2}},
            {DevCommands.OK1,                     new Byte[]{0xA0, 0, 0x0C, 0x72, 0, 0x09}},
            {DevCommands.OK2,                     new Byte[]{0xA0, 0, 0x08, 0xF2}},
            {DevCommands.OK3,                     new Byte[]{0xA0, 0, 3}},
            {DevCommands.OK4,                     new Byte[]{0xA0, 0, 0x08, 0x72, 0, 5}},
            {DevCommands.OK5,                     new Byte[]{0xA0, 0, 0x08, 0x72, 0}},
            {DevCommands.OK_ARR,                  new Byte[]{0xA0, 0, 0, 114, 0, 0}},
            {DevCommands.GET_DEVICE_ID,           new Byte[]{0x83, 0, 5, 0xB1, 1}},
            {DevCommands.GET_PAGER_TYPE,          new Byte[]{0x83, 0, 5, 0xB1, 0xD7}},
            {DevCommands.GET_BATTERY_STATUS_VOLTS,new Byte[]{0x83, 0, 5, 0xB1, 0xCF}},
            {DevCommands.GET_BATTERY_THRESHOLD,   new Byte[]{0x83, 0, 5, 0xB1, 0xD2}},
            {DevCommands.GET_DEVICE_VERSION,      new Byte[]{0x83, 0, 5, 0xB1, 0xFB}},
            {DevCommands.GET_STAT_ALARM,          new Byte[]{0x83, 0, 5, 0xB1, 0xD4}},
            {DevCommands.SET_STAT_ALARM,          new Byte[]{0x82, 0, 0x0A, 0xB1, 0xD4, 0x72, 0, 5, 0, 0}},
            {DevCommands.GET_STAT_DSP,            new Byte[]{0x83, 0, 5, 0xB1, 0xD3}},
            {DevCommands.SET_STAT_DSP,            new Byte[]{0x82, 0, 0x0A, 0xB1, 0xD3, 0x72, 0, 5, 0, 0}},
            {DevCommands.GET_TIME,                new Byte[]{0x83, 0, 5, 0xB1, 0xD5}},
            {DevCommands.SET_TIME,                new Byte[]{0x82, 0, 0x0A, 0xB1, 0xD5, 0xF2, 0, 0, 0, 0}},
            {DevCommands.GET_COEFFICIENT_N_GAMMA, new Byte[]{0x83, 0, 5, 0xB1, 0x90}},
            {DevCommands.SET_COEFFICIENT_N_GAMMA, new Byte[]{0x82, 0, 0x0A, 0xB1, 0x90, 0x72, 0, 5, 0, 0}},
            {DevCommands.GET_HISTORY_INTERVAL,    new Byte[]{0x83, 0, 5, 0xB1, 0xD1}},
            {DevCommands.SET_HISTORY_INTERVAL,    new Byte[]{0x82, 0, 0x0A, 0xB1, 0xD1, 0x72, 0, 5, 0, 0}},
            {DevCommands.SET_TIME_BEFORE_FIRST_RECORD,    new Byte[]{0x82, 0, 0x0A, 0xB1, 0xD6, 0x72, 0, 5, 0, 0}},
            //for data access
            {DevCommands.GET_WORD,                new Byte[]{0x83, 0, 5, 0xB1, 0x9C}},
            {DevCommands.SET_WORD,                new Byte[]{0x82, 0, 0x0A, 0xB1, 0x9C, 0x72, 0, 5, 0, 0}},
            
            // for history operations
            {DevCommands.GET_HISTORY,             new Byte[]{0x83, 0, 5, 0xB1, 0x40}},
            {DevCommands.GET_HISTORY_NEXT,        new Byte[]{0x83, 0, 3, 0xB1, 0x40}},
            {DevCommands.DEL_HISTORY,             new Byte[]{0x82, 0, 5, 0xB1, 0x42}},
            {DevCommands.OK_HISTORY,              new Byte[]{0x90, 0, 0x36, 0x72, 0}},
            
            {DevCommands.SET_ADDRESS,             new Byte[]{0x82, 0, 0x0A, 0xB1, 0, 0x72, 0, 5, 0, 0}},
        };

        #endregion
    }

    /// <summary>
    /// Members take implicit values 0..4 in declaration order, so inserting or reordering one
    /// renumbers the rest wherever the numeric value is stored or compared.
    /// </summary>
    public enum DParamType
    {    
        INDICATION,
        SOUND,
        BEHAVIOR,//поведение
        THRESHOLDS,//Пороги 
        HISTORY,
    }

    /// <summary>
    /// Implicit values 0..39 in declaration order. Ten members have no DEV_COMM entry:
    /// GET_PAGER_NAME, GET_MODE_JOB, SET_MODE_JOB, GET_FLOAT, SET_FLOAT, GET_BYTE, SET_BYTE,
    /// GET_DATA_M, SEND_COMMAND and NULL_INSTRSET.
    /// </summary>
    public enum DevCommands
    {
        OK,
        OK1,
        OK2,
        OK3,
        OK4,
        OK5,
        OK_ARR,
        GET_DEVICE_ID,
        GET_PAGER_TYPE,
        GET_PAGER_NAME,
        GET_BATTERY_STATUS_VOLTS,
        GET_BATTERY_THRESHOLD,
        GET_DEVICE_VERSION,
        GET_STAT_ALARM,
        SET_STAT_ALARM,
        GET_STAT_DSP,
        SET_STAT_DSP,
        GET_COEFFICIENT_N_GAMMA,
        SET_COEFFICIENT_N_GAMMA,
        GET_HISTORY_INTERVAL,
        SET_HISTORY_INTERVAL,
        SET_TIME_BEFORE_FIRST_RECORD,
        GET_MODE_JOB,
        SET_MODE_JOB,
        GET_FLOAT,
        SET_FLOAT,
        GET_BYTE,
        SET_BYTE,
        GET_WORD,
        SET_WORD,
        GET_TIME,
        SET_TIME,
        GET_DATA_M,
        GET_HISTORY,
        DEL_HISTORY,
        OK_HISTORY,
        GET_HISTORY_NEXT,
        SEND_COMMAND,
        SET_ADDRESS,
        NULL_INSTRSET,
    }

    /// <summary>
    /// Character codes of history record kinds, distinguished by case: 'S' and 's', and 'E' and
    /// 'e', are different kinds, so codes must not be case-folded before comparison. Each constant
    /// shares its name with a Resources string.
    /// </summary>
    public struct HistoryType
    {
        public const char DEV_OFF = '0';
        public const char DEV_ON = '1';
        public const char BACKGROUND  = 'F';
        public const char ALARM_GAMMA = 'A';
        public const char CHANGE_N_COEFF = 'S';
        public const char CHANGE_SIGNALIZATION = 's';
        public const char DOSE_RATE_THRESHOLD1_EXCEEDED = 'e';
        public const char DOSE_RATE_THRESHOLD2_EXCEEDED = 'E';
        public const char DOSE_THRESHOLD_EXCEEDED  	= 'D';
        public const char CALIBRATION = 'C';
    }
}
