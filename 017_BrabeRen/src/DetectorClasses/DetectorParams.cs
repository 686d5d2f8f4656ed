#region Using directives

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#endregion

namespace BrabeRen.DetectorClasses
{
    /// <summary>
    ///     Параметры детектора
    /// </summary>
    public class DetectorParams
    {
        #region Fields

        #region Public
        /// <summary>
        ///     Калибровочный коэффициент DER. А/Вт
        /// </summary>
        [XmlElement("Coefficeient_DER")]
        public float CoeffDer { get; set; }

        /// <summary>
        /// Per-channel DER calibration coefficients; each has its own allowed range in
        /// DetectorParamRange.
        /// </summary>
        [XmlElement("Coefficeient_DER_channel1")]
        public float CoeffDerChan1 { get; set; }
        [XmlElement("Coefficeient_DER_channel2")]
        public float CoeffDerChan2 { get; set; }

        /// <summary>
        ///     Термокоррекция детектора
        /// </summary>
        [XmlElement("Thermometer_Correction")]
        public ushort ThermCorrection { get; set; }

        /// <summary>
        ///     Пороговое значение ROM. В/Вт
        /// </summary>
        [XmlElement("Threshold_ROM")]
        public ushort ThresholdRom { get; set; }

        #endregion

        /// <summary>
        /// Only the three DER coefficients have ranges here; ThermCorrection and ThresholdRom have
        /// no entry, so a lookup by their ids throws KeyNotFoundException. Hi is ten times Lo for
        /// CoeffDer and 1000 times Lo for each channel.
        /// </summary>
        private static Dictionary<ParameterId, DeviceParamRange> detectorParamRange =
          new Dictionary<ParameterId, DeviceParamRange>
        {
          {ParameterId.CoeffDer, new DeviceParamRange {Hi = 50E-9, Lo = 50E-10}},
          {ParameterId.CoeffDerChan1, new DeviceParamRange {Hi = 500E-6, Lo = 500E-9}},
          {ParameterId.CoeffDerChan2, new DeviceParamRange {Hi = 30E-3, Lo = 30E-6}},
        };
        #region Properties
        /// <summary>
        ///     Диапазоны значений калибровочного коэффициента DER детектора в А/Вт
        /// </summary>
        public static Dictionary<ParameterId, DeviceParamRange> DetectorParamRange
        {
          // Returns the shared static instance, so any change a caller makes to it affects every
          // user of the class.
          get { return detectorParamRange; }
        }
        #endregion

        #endregion

        /// <summary>
        ///     Представление структуры параметров детектора в виде словаря.
        /// </summary>
        /// <returns>Параметры детектора в виде словаря. Ключ - в качестве параметра enum</returns>
        public Dictionary<ParameterId, object> ToDictionary()
        {
          // Values are boxed as their own types (float, ushort), so a reader must convert, not
          // cast, if it expects another numeric type.
          return new Dictionary<ParameterId, object>
            {
                {ParameterId.CoeffDer, CoeffDer},
                {ParameterId.CoeffDerChan1, CoeffDerChan1},
                {ParameterId.CoeffDerChan2, CoeffDerChan2},
                {ParameterId.ThermCorrection, ThermCorrection},
                {ParameterId.ThresholdRom, ThresholdRom},
            };
        }

        /// <summary>
        ///     Заполнение структуры из словаря параметров
        /// </summary>
        /// <param name="dictionary">Словарь с параметрами для "распаковки" на основе Id. Ключ - в качестве параметра enum</param>
        public void ParseFromDictionary(Dictionary<ParameterId, object> dictionary)
        {
            // A missing key keeps the current value, so a partial dictionary updates only the
            // parameters it holds. A present value that cannot convert, or a ushort value outside
            // 0..65535, throws.
            CoeffDer = dictionary.ContainsKey(ParameterId.CoeffDer)
                ? Convert.ToSingle(dictionary[ParameterId.CoeffDer])
                : CoeffDer;
            CoeffDerChan1 = dictionary.ContainsKey(ParameterId.CoeffDerChan1)
                ? Convert.ToSingle(dictionary[ParameterId.CoeffDerChan1])
                : CoeffDerChan1;
            CoeffDerChan2 = dictionary.ContainsKey(ParameterId.CoeffDerChan2)
                ? Convert.ToSingle(dictionary[ParameterId.CoeffDerChan2])
                : CoeffDerChan2;

            // Convert.ToUInt16 rounds a fractional value to the nearest integer, with ties going
            // to the even one, so 2.5 becomes 2.
            ThermCorrection = dictionary.ContainsKey(ParameterId.ThermCorrection)
                ? Convert.ToUInt16(dictionary[ParameterId.ThermCorrection])
                : ThermCorrection;
            ThresholdRom = dictionary.ContainsKey(ParameterId.ThresholdRom)
                ? Convert.ToUInt16(dictionary[ParameterId.ThresholdRom])
                : ThresholdRom;
        }

        /// <summary>
        ///     Десериализует структуру данных из массива байт
        /// </summary>
        /// <param name="arrData">Массив байт с данными</param>
        public static explicit operator DetectorParams(byte[] arrData)
        {
            // The layout is ushort at 0 and 2 and float at 16, 20 and 24, in machine byte order.
            // Bytes 4..15 are not read.
            DetectorParams det = null;
            // A null or too short array (fewer than 28 bytes) makes BitConverter throw, and the
            // catch turns that into a null result.
            try
            {
                det = new DetectorParams
                {
                    ThermCorrection = BitConverter.ToUInt16(arrData, 0),
                    ThresholdRom = BitConverter.ToUInt16(arrData, 2),
                    CoeffDer = BitConverter.ToSingle(arrData, 16),
                    CoeffDerChan1 = BitConverter.ToSingle(arrData, 20),
                    CoeffDerChan2 = BitConverter.ToSingle(arrData, 24)
                };
            }
            catch (Exception)
            {
                return null;
            }
            return det;
        }

        /// <summary>
        ///     Сериализует структуру данных в массив байт
        /// </summary>
        /// <param name="pcPs">Структура параметров детектора для сериализации</param>
        /// <param name="arrData">Приемник для сериализации</param>
        public static byte[] operator |(DetectorParams pcPs, byte[] arrData)
        {
            // The offsets must match the reading layout in the explicit operator. arrData must
            // hold at least 28 bytes, and bytes outside the written fields are left unchanged.
            Array.Copy(BitConverter.GetBytes(pcPs.ThermCorrection), 0, arrData, 0, 2);
            Array.Copy(BitConverter.GetBytes(pcPs.ThresholdRom), 0, arrData, 2, 2);
            Array.Copy(BitConverter.GetBytes(pcPs.CoeffDer), 0, arrData, 16, 4);
            Array.Copy(BitConverter.GetBytes(pcPs.CoeffDerChan1), 0, arrData, 20, 4);
            Array.Copy(BitConverter.GetBytes(pcPs.CoeffDerChan2), 0, arrData, 24, 4);
            // The array passed in is filled in place and returned, not copied.
            return arrData;
        }
    }
}
