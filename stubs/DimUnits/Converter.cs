// Stand-in for the maker's unit library (Galraro.DimUnits / Polimaster.DimUnits): the unit table
// and the conversions. Doses and dose rates convert by scale alone (as the callers convert rate
// thresholds through dose units): 1 Sv = 100 R = 100 rem = 100 rad (gamma).
// Counts per second are a kind of their own and convert only to themselves.
using System;
using System.Collections.Generic;
using System.Linq;

#if POLIMASTER
namespace Polimaster.DimUnits
#else
namespace Galraro.DimUnits
#endif
{
    public class Unit
    {
        /// <summary>The unit's text, e.g. "mSv/h".</summary>
        public string Ext { get; private set; }

        /// <summary>The unit without its prefix, e.g. "Sv/h".</summary>
        internal string Family { get; private set; }

        /// <summary>Size of the prefix: 1, 1e-3 (m) or 1e-6 (μ).</summary>
        internal double Prefix { get; private set; }

        /// <summary>μSv (or μSv/h) in one unit of the family; 0 for counts.</summary>
        internal double FamilyScale { get; private set; }

        internal Unit(string family, double prefix, double familyScale)
        {
            Family = family;
            Prefix = prefix;
            FamilyScale = familyScale;
            Ext = (prefix == 1e-3 ? "m" : prefix == 1e-6 ? "μ" : "") + family;
        }

        internal bool IsRate
        {
            get { return Family.EndsWith("/h"); }
        }

        internal double Scale
        {
            get { return Prefix * FamilyScale; }
        }
    }

    public static class Converter
    {
        public static readonly Dictionary<UnitCode, Unit> UNITS = new Dictionary<UnitCode, Unit>
            {
                {UnitCode.Sieverts, new Unit("Sv", 1, 1e6)},
                {UnitCode.MICROSIEVERT, new Unit("Sv", 1e-6, 1e6)},
                {UnitCode.MICROROENTGEN, new Unit("R", 1e-6, 1e4)},
                {UnitCode.CPS, new Unit("cps", 1, 0)},
                {UnitCode.MILLISIEVERT, new Unit("Sv", 1e-3, 1e6)},
                {UnitCode.MILLIROENTGEN, new Unit("R", 1e-3, 1e4)},
                {UnitCode.ROENTGEN, new Unit("R", 1, 1e4)},
                {UnitCode.MICROSIEVERT_PER_HOUR, new Unit("Sv/h", 1e-6, 1e6)},
                {UnitCode.MILLISIEVERT_PER_HOUR, new Unit("Sv/h", 1e-3, 1e6)},
                {UnitCode.MICRO_ROENTGEN_PER_HOUR, new Unit("R/h", 1e-6, 1e4)},
                {UnitCode.MILLIROENTGEN_PER_HOUR, new Unit("R/h", 1e-3, 1e4)},
                {UnitCode.ROENTGEN_PER_HOUR, new Unit("R/h", 1, 1e4)},
                {UnitCode.SIEVERT_PER_HOUR, new Unit("Sv/h", 1, 1e6)},
                {UnitCode.MROENTGEN_PER_HOUR, new Unit("R/h", 1e-3, 1e4)},
                {UnitCode.MSIEVERT_PER_HOUR, new Unit("Sv/h", 1e-3, 1e6)},
                {UnitCode.MICROREM, new Unit("rem", 1e-6, 1e4)},
                {UnitCode.RAD, new Unit("rad", 1, 1e4)}
            };

        public static UnitValue CONVERT(UnitValue value, UnitCode target)
        {
            return CONVERT(value, target, false);
        }

        /// <summary>
        /// Converts a value to another unit; with autoScale its text takes the prefix that suits
        /// the number (see UnitValue.ToString).
        /// </summary>
        public static UnitValue CONVERT(UnitValue value, UnitCode target, bool autoScale)
        {
            Unit from = UNITS[value.Code], to = UNITS[target];
            if ((from.FamilyScale == 0) != (to.FamilyScale == 0))
                throw new ArgumentException(string.Format("Can't convert {0} to {1}", from.Ext, to.Ext));
            // A dose rate stays a rate, a dose a dose: the value is the same, the unit its pair.
            if (from.FamilyScale != 0 && from.IsRate != to.IsRate)
                to = UNITS[target = GET_UNIT_PAIR(target)];
            double result = from.FamilyScale == 0 ? value.Value : value.Value * from.Scale / to.Scale;
            return new UnitValue(result, target, value.Accuracy, autoScale);
        }

        /// <summary>The dose rate unit of a dose unit, or the dose unit of a dose rate unit.</summary>
        public static UnitCode GET_UNIT_PAIR(UnitCode code)
        {
            Unit unit = UNITS[code];
            if (unit.FamilyScale == 0) return code;
            string family = unit.IsRate ? unit.Family.Substring(0, unit.Family.Length - 2) : unit.Family + "/h";
            return UNITS.First(u => u.Value.Family == family && u.Value.Prefix == unit.Prefix).Key;
        }
    }
}
