/*
 * Serves the PM1605 module's strings from the assembly's "PM1605.Properties.Resources" resources
 * through one shared ResourceManager, which is created on first use. Each string property looks up
 * the key that matches its own name in whatever Culture holds at the moment of the read. A change
 * to Culture therefore affects only later reads, and strings that callers already hold keep their
 * old language.
 */
using System.Globalization;
using System.Resources;

namespace PM1605.Properties
{
    /// <summary>
    /// The module's strings, from Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Starts as null and is filled by the first read of ResourceManager, then reused by every
        /// string property below.
        /// </summary>
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            // The ?? builds the manager only when the field is still null and stores it in the
            // same expression, so later reads return the cached instance.
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("PM1605.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>
        /// The culture the strings are read in; null for the thread's own.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The description that PM1605's device class reports. Like every property here, it calls
        /// GetString with the current Culture, and a null Culture makes ResourceManager use the
        /// thread's UI culture.
        /// </summary>
        internal static string ModuleDescription
        {
            get { return ResourceManager.GetString("ModuleDescription", Culture); }
        }

        /// <summary>
        /// The Lang* properties give the display names of the languages, each looked up under a key
        /// equal to the property name.
        /// </summary>
        internal static string LangEnglish
        {
            get { return ResourceManager.GetString("LangEnglish", Culture); }
        }

        internal static string LangRussian
        {
            get { return ResourceManager.GetString("LangRussian", Culture); }
        }

        internal static string LangGerman
        {
            get { return ResourceManager.GetString("LangGerman", Culture); }
        }

        internal static string LangJapan
        {
            get { return ResourceManager.GetString("LangJapan", Culture); }
        }

        internal static string LangTurkish
        {
            get { return ResourceManager.GetString("LangTurkish", Culture); }
        }

        /// <summary>
        /// The remaining properties are labels for device settings and history events, such as
        /// alarm thresholds, overloads, low voltage and dose reset.
        /// </summary>
        internal static string SetVibroAlarm
        {
            get { return ResourceManager.GetString("SetVibroAlarm", Culture); }
        }

        internal static string Background
        {
            get { return ResourceManager.GetString("Background", Culture); }
        }

        /// <summary>
        /// DoseAlarm1/2_Excess and RateAlarm1/2_Excess are separate keys, so the dose and rate
        /// alarm labels can be translated independently.
        /// </summary>
        internal static string DoseAlarm1_Excess
        {
            get { return ResourceManager.GetString("DoseAlarm1_Excess", Culture); }
        }

        internal static string DoseAlarm2_Excess
        {
            get { return ResourceManager.GetString("DoseAlarm2_Excess", Culture); }
        }

        internal static string SetSoundAlarm
        {
            get { return ResourceManager.GetString("SetSoundAlarm", Culture); }
        }

        internal static string LowVoltage
        {
            get { return ResourceManager.GetString("LowVoltage", Culture); }
        }

        internal static string OverloadRate
        {
            get { return ResourceManager.GetString("OverloadRate", Culture); }
        }

        internal static string OverloadDose
        {
            get { return ResourceManager.GetString("OverloadDose", Culture); }
        }

        internal static string RateAlarm1_Excess
        {
            get { return ResourceManager.GetString("RateAlarm1_Excess", Culture); }
        }

        internal static string RateAlarm2_Excess
        {
            get { return ResourceManager.GetString("RateAlarm2_Excess", Culture); }
        }

        internal static string ResetDose
        {
            get { return ResourceManager.GetString("ResetDose", Culture); }
        }
    }
}
