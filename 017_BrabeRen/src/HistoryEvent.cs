/*
 * Decodes one 16-byte device history record into the shared event fields. Arrays shorter than 16
 * bytes throw IncorrectFormat, and bytes past the 16th are ignored. Fields with no source in the
 * record get fixed values: Number and State are zero, and the full dose values copy the dose ones.
 */
using System;

namespace BrabeRen
{
    /// <summary>
    /// Device event
    /// </summary>
    public class HistoryEvent : HistoryItemEventBase
    {
        public const int EVENT_LENGTH = 16;

        /// <summary>
        /// Event 
        /// </summary>
        public HistoryEvent(byte[] data)
        {
            if (data.Length < EVENT_LENGTH)
                throw new DeviceExchangeException(ErrorId.IncorrectFormat);

            // Bytes 0-3 hold the device time, 4-7 the dose as a float, 8 the event letter and 9
            // the info byte.
            Time = DeviceParameters.DeviceTimeToDateTime(BitConverter.ToUInt32(data, 0));
            Dose = BitConverter.ToSingle(data, 4);
            Code = ToHistoryEventCode((char)data[8]);
            Info = data[9];
            // The dose rate is stored in three bytes, which become the upper bytes of a float
            // whose lowest byte is zero.
            byte[] doseRateArr = { 0, data[10], data[11], data[12] };
            DoseRate = BitConverter.ToSingle(doseRateArr, 0);
            // The dose time is a 24-bit value scaled by ten; e.g. bytes 05 00 00 give 50.
            byte[] doseTimeArr = { data[13], data[14], data[15], 0 };
            DoseTime = BitConverter.ToUInt32(doseTimeArr, 0) * 10;
            Number = 0;
            State = 0;
            FullDose = Dose;
            FullDoseTime = DoseTime;
        }

        public uint Number { get; private set; }
        public uint FullDoseTime { get; private set; }
        public double FullDose { get; private set; }

        public void ChangeTime(DateTime newTime)
        {
            Time = newTime;
        }
        
        /// <summary>
        /// Matching is case-sensitive, so 'A' and 'a' map to different events; any other character
        /// gives Unknown.
        /// </summary>
        private static HistoryEventCode ToHistoryEventCode(char code)
        {
            switch (code)
            {
                case '0': return HistoryEventCode.Off;
                case '1': return HistoryEventCode.On;
                case 'C': return HistoryEventCode.Calibration;
                case 'F': return HistoryEventCode.Backround;
                case 'A': return HistoryEventCode.AlertStopDe;
                case 'a': return HistoryEventCode.AlertStopDer;
                case 'G': return HistoryEventCode.DoseRateThreshold1;
                case 'g': return HistoryEventCode.DoseRateThreshold2;
                case 'O': return HistoryEventCode.DoseRateOvl;
                case 'D': return HistoryEventCode.DoseThreshold1;
                case 'd': return HistoryEventCode.DoseThreshold2;
                case 'o': return HistoryEventCode.DoseOvl;
                case 'R': return HistoryEventCode.DoseReset;
                case 'S': return HistoryEventCode.Sigma;
                case 's': return HistoryEventCode.Sound;
                case 'v': return HistoryEventCode.Vibro;
                case 'r': return HistoryEventCode.Radio;
                case 'h': return HistoryEventCode.Mode;
                case 'b': return HistoryEventCode.Battery;
                case 'E': return HistoryEventCode.ScreenMode;
                case 'M': return HistoryEventCode.MaxDer;
                case 'e': return HistoryEventCode.Error;
            }
            return HistoryEventCode.Unknown;
        }
    }
}
