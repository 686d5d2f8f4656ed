// Stand-in for the maker's unit library (Galraro.DimUnits / Polimaster.DimUnits): a value with its
// unit.
using System;
using System.Globalization;

#if POLIMASTER
namespace Polimaster.DimUnits
#else
namespace Galraro.DimUnits
#endif
{
    public class UnitValue
    {
        private const byte DEFAULT_ACCURACY = 3;

        public double Value { get; private set; }
        public UnitCode Code { get; private set; }

        /// <summary>Decimal places of the text.</summary>
        public byte Accuracy { get; private set; }

        /// <summary>When set, the text takes the prefix (μ, m or none) that keeps the number at 1 or more.</summary>
        public bool AutoScale { get; private set; }

        public UnitValue(double value, UnitCode code) : this(value, code, DEFAULT_ACCURACY, false) { }

        public UnitValue(double value, UnitCode code, byte accuracy) : this(value, code, accuracy, false) { }

        public UnitValue(double value, UnitCode code, bool autoScale) : this(value, code, DEFAULT_ACCURACY, autoScale) { }

        internal UnitValue(double value, UnitCode code, byte accuracy, bool autoScale)
        {
            Value = value;
            Code = code;
            Accuracy = accuracy;
            AutoScale = autoScale;
        }

        public UnitValue Convert(UnitCode target)
        {
            return Converter.CONVERT(this, target);
        }

        public UnitValue Convert(UnitCode target, bool autoScale)
        {
            return Converter.CONVERT(this, target, autoScale);
        }

        public override string ToString()
        {
            return ToString(Accuracy);
        }

        public string ToString(int digits)
        {
            Unit unit = Converter.UNITS[Code];
            double value = Value;
            string ext = unit.Ext;
            if (AutoScale && unit.FamilyScale != 0)
            {
                double inFamily = Value * unit.Prefix;
                double abs = Math.Abs(inFamily);
                double prefix = abs >= 1 || abs == 0 ? 1 : abs >= 1e-3 ? 1e-3 : 1e-6;
                value = inFamily / prefix;
                ext = new Unit(unit.Family, prefix, unit.FamilyScale).Ext;
            }
            return Math.Round(value, digits).ToString("0." + new string('#', digits), CultureInfo.CurrentCulture) + " " + ext;
        }
    }
}
