/*
 * Converts a detector info payload into a DetectorInfo. Bytes 0 to 31 are ASCII version text,
 * bytes 32 and 33 are a UInt16 threshold in the machine's byte order, byte 34 is the status and
 * byte 35 is a signed temperature. A buffer shorter than 36 bytes, or a null one, makes the
 * conversion return null.
 */
using System;
using System.Text;

namespace BrabeRen.DetectorClasses
{
    public class DetectorInfo
    {
        public string Version { get; set; }
        public ushort ThresholdChannel1 { get; set; }
        public ushort ThresholdChannel2 { get; set; }
        public byte Status { get; set; }
        public Int16 Temperature { get; set; }

        public static explicit operator DetectorInfo(byte[] arrData)
        {
            DetectorInfo detInfo = null;

            byte[] verArr = new byte[32];
            try
            {
                Array.Copy(arrData, verArr, 32);
                string version = Encoding.ASCII.GetString(verArr);
                ushort threshChnl1 = BitConverter.ToUInt16(arrData, 32); //32
                byte stateDetector = arrData[34];
                sbyte temperatureDet = (sbyte)arrData[35];

                detInfo = new DetectorInfo { ThresholdChannel1 = threshChnl1, Status = stateDetector, Temperature = temperatureDet, Version = version };
            }
            catch (Exception)
            {
                return null;
            }

            return detInfo;
        }
    }
}
