// Stand-in for the maker's unit library (Galraro.DimUnits / Polimaster.DimUnits), which is not
// available: the unit codes the program and the device modules use. One source serves both
// namespaces (Polimaster.DimUnits is built with POLIMASTER defined).
// Stored codes: history rows keep 2 (μSv, a dose) and 8 (μSv/h, a dose rate); the program's display
// unit (Settings.DimensionUnits) defaults to 5 (mSv); module 001 uses 10 (μR/h) and 4 (cps).
// Many members are the same unit under the name a caller gives it; they share the value.
#if POLIMASTER
namespace Polimaster.DimUnits
#else
namespace Galraro.DimUnits
#endif
{
    public enum UnitCode : byte
    {
        Sieverts = 1,
        MICROSIEVERT = 2,
        MICROROENTGEN = 3,
        CPS = 4,
        MILLISIEVERT = 5,
        MILLIROENTGEN = 6,
        ROENTGEN = 7,
        MICROSIEVERT_PER_HOUR = 8,
        MILLISIEVERT_PER_HOUR = 9,
        MICRO_ROENTGEN_PER_HOUR = 10,
        MILLIROENTGEN_PER_HOUR = 11,
        ROENTGEN_PER_HOUR = 12,
        SIEVERT_PER_HOUR = 13,
        // Their names are also resource keys (ToString): no other member may share these values.
        MROENTGEN_PER_HOUR = 14,
        MSIEVERT_PER_HOUR = 15,
        MICROREM = 16,
        RAD = 17,

        // The program's names: the stored dose unit and its rate.
        SIEVERT = MICROSIEVERT,
        SIEVERT_HOUR = MICROSIEVERT_PER_HOUR,
        Sv = Sieverts,
        mSv = MILLISIEVERT,
        mkR = MICROROENTGEN,
        mkR_h = MICRO_ROENTGEN_PER_HOUR,
        cps = CPS,
        Cps = CPS,
        mikroREM = MICROREM,
        uR_h = MICRO_ROENTGEN_PER_HOUR,
        uR_H = MICRO_ROENTGEN_PER_HOUR,
        R_per_h = ROENTGEN_PER_HOUR,
        mR_per_h = MILLIROENTGEN_PER_HOUR,
        mRh = MILLIROENTGEN_PER_HOUR,
        mSv_per_h = MILLISIEVERT_PER_HOUR,
        // Module 001: the display scale flag chooses roentgen or sievert.
        UR_UNIT_RH = MICRO_ROENTGEN_PER_HOUR,
        UR_UNIT_MU_RH = MICROSIEVERT_PER_HOUR,
        // Module 010: tells the two unit modes of its configuration screen apart.
        MICRO_SIEVERT_PER_HOUR = MICROSIEVERT_PER_HOUR,
        // Modules 011 and 018: the threshold units of their configuration screens.
        RH = MILLIROENTGEN_PER_HOUR,
        rh = MILLIROENTGEN_PER_HOUR,
        SV = MILLISIEVERT_PER_HOUR,
        sv = MILLISIEVERT_PER_HOUR,

        // Device units (left) and the program's units the modules convert them to (right).
        i_Sv = Sieverts,
        u_Sv = MICROSIEVERT,
        i_SvPerSecond = SIEVERT_PER_HOUR,
        u_SvPerSecond = MICROSIEVERT_PER_HOUR,
        C_bq_h = MICROSIEVERT,
        C_uSv_h = MICROSIEVERT,
        C_bq_m2__s = MICROSIEVERT_PER_HOUR,
        C_imp_cm2__s = MICROSIEVERT_PER_HOUR,
        koef_urem_in_uzv = MICROREM,
        micro_zivert = MICROSIEVERT,
        dose_uS = MICROSIEVERT,
        dose_uR = MICROROENTGEN
    }
}
