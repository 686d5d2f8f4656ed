using System;
using System.Globalization;

namespace BrabeRen.DetectorClasses.SpectrFolder
{
    /// <summary>
    /// Файл калибровки по энергии
    /// </summary>
    class CEnergyCalibration: IEnergyCalibration
    {
        public Decimal CfA { get; set; }
        public Decimal CfB { get; set; }
        public Decimal CfC { get; set; }

        /// <summary>
        /// Конструктор файла калибровки по энергии
        /// </summary>
        /// <param name="ca">Коэффициент А</param>
        /// <param name="cb">Коэффициент B</param>
        /// <param name="cc">Коэффициент C</param>
        public CEnergyCalibration(Decimal ca, Decimal cb, Decimal cc)
        {
            CfA = ca;
            CfB = cb;
            CfC = cc;
        }

        /// <summary>
        /// Two decimals only, so reading this back loses precision. Example: B=4.8 is written as
        /// "4.80".
        /// </summary>
        public override string ToString()
        {
            var nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };
            return string.Format(nfi, "{0:0.00} {1:0.00} {2:0.00}", CfA, CfB, CfC);
        }
    }
}
