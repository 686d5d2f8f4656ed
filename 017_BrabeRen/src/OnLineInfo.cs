/*
 * Gives typed access to a set of named text values. The constructor copies the given dictionary.
 * Each property looks up one upper-case key, returns null when the key is absent, and otherwise
 * parses the text on every read. The keys equal DeviceParameters.GetParameterAsText for DerVal,
 * DerPrc, DesVal, DesTime, DefVal, Charge and Error. Parse failures are not caught, so bad text
 * throws from the property getter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrabeRen
{
    public class OnLineInfo
    {
        /// <summary>
        /// Keys are matched case-sensitively by the default comparer, so they must arrive in this
        /// upper-case form.
        /// </summary>
        private const string DoseRate = "DER_VAL";
        private const string DoseRateAdd = "DER_PRC";
        private const string Dose = "DES_VAL";
        private const string DoseAdd = "DES_TIME";
        private const string FullDose = "DEF_VAL";
        private const string Battery = "CHARGE";
        private const string Error = "ERROR";

        private readonly Dictionary<string, string> _data;
        public OnLineInfo(Dictionary<string, string> value)
        {
            // The copy keeps later changes to the caller's dictionary from affecting this object;
            // a null argument throws here.
            _data = new Dictionary<string, string>();
            foreach (var i in value)
            {
                _data.Add(i.Key, i.Value);
            }
        }

        /// <summary>
        /// Returns null only for a missing key; a present but empty value throws instead of
        /// yielding null.
        /// </summary>
        public double? DoseRateValue
        {
            get
            {
                if (!_data.ContainsKey(DoseRate))
                    return null;

                // Both "." and "," become the current culture's decimal separator before parsing,
                // so "0.12" and "0,12" both read as 0.12.
                return
	                            // нужно правильно конвертировать в зависимости от культуры. может приходить и "." и ","
                        Double.Parse(_data[DoseRate].Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",",
                                                                                                                      CultureInfo.
                                                                                                                          CurrentCulture
                                                                                                                          .
                                                                                                                          NumberFormat
                                                                                                                          .
                                                                                                                          NumberDecimalSeparator));
            }
        }

        public uint? DoseRatePrc
        {
            get
            {
                if (!_data.ContainsKey(DoseRateAdd))
                    return null;

                // Plain unsigned integer text; a fractional or empty value throws FormatException.
                return UInt32.Parse(_data[DoseRateAdd]);
            }
        }

        public double? DoseValue
        {
            get
            {

                if (!_data.ContainsKey(Dose))
                    return null;

                // Same separator handling as DoseRateValue.
                return
                    Double.Parse(
                        // нужно правильно конвертировать в зависимости от культуры. может приходить и "." и ","
                        _data[Dose].Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(
                            ",",
                            CultureInfo.
                                CurrentCulture.
                                NumberFormat.
                                NumberDecimalSeparator));
            }
        }

        public uint? DoseTime
        {
            get
            {
                if (!_data.ContainsKey(DoseAdd))
                    return null;

                // Unsigned integer, parsed like DoseRatePrc.
                return UInt32.Parse(_data[DoseAdd]);
            }
        }

        public double? FullDoseValue
        {
            get
            {

                if (!_data.ContainsKey(FullDose))
                    return null;

                // Parsed the same way as DoseRateValue.
                return
                    Double.Parse(
                        _data[FullDose].Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(
                            ",",
                            CultureInfo.
                                CurrentCulture.
                                NumberFormat.
                                NumberDecimalSeparator));
            }
        }

        public uint? BatteryValue
        {
            get
            {
                if (!_data.ContainsKey(Battery))
                    return null;

                // Read as an unsigned integer like DoseRatePrc.
                return UInt32.Parse(_data[Battery]);
            }
        }

        public uint? ErrorValue
        {
            get
            {
                if (!_data.ContainsKey(Error))
                    return null;

                return UInt32.Parse(_data[Error]);
            }
        }
    }
}
