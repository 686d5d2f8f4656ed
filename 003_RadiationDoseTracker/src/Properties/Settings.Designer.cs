#region

using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;

#endregion

namespace RadiationDoseTracker.Properties
{
    [CompilerGenerated, GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed partial class Settings : ApplicationSettingsBase
    {
        #region Private fields

        private static Settings defaultInstance = ((Settings) (Synchronized(new Settings())));

        #endregion

        #region Public properties

        public static Settings Default => defaultInstance;


        [DebuggerNonUserCode, DefaultSettingValue("True")]
        [UserScopedSetting]
        public bool toolButtonHelpVisible
        {
            get { return ((bool) (this["toolButtonHelpVisible"])); }
            set { this["toolButtonHelpVisible"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("True")]
        public bool toolButtonAddGroupVisible
        {
            get { return ((bool) (this["toolButtonAddGroupVisible"])); }
            set { this["toolButtonAddGroupVisible"] = value; }
        }

        [DefaultSettingValue("True"), DebuggerNonUserCode, UserScopedSetting]
        public bool toolButtonAddUserVisible
        {
            get { return ((bool) (this["toolButtonAddUserVisible"])); }
            set { this["toolButtonAddUserVisible"] = value; }
        }

        [DefaultSettingValue("164"), UserScopedSetting, DebuggerNonUserCode]
        public int mainWindowSplitterPosition
        {
            get { return ((int) (this["mainWindowSplitterPosition"])); }
            set { this["mainWindowSplitterPosition"] = value; }
        }

        [DefaultSettingValue("51"), DebuggerNonUserCode, UserScopedSetting]
        public int groupSplitterPosition
        {
            get { return ((int) (this["groupSplitterPosition"])); }
            set { this["groupSplitterPosition"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False"), DebuggerNonUserCode]
        public bool SynchronizeDeviceDateTime
        {
            get { return ((bool) (this["SynchronizeDeviceDateTime"])); }
            set { this["SynchronizeDeviceDateTime"] = value; }
        }

        [DefaultSettingValue("False"), UserScopedSetting, DebuggerNonUserCode]
        public bool DeleteHistoryFromDevice
        {
            get { return ((bool) (this["DeleteHistoryFromDevice"])); }
            set { this["DeleteHistoryFromDevice"] = value; }
        }

        [DefaultSettingValue("7"), DebuggerNonUserCode, UserScopedSetting]
        public decimal AssigmentHistoryPeriodDefaultInterval
        {
            get { return ((decimal) (this["AssigmentHistoryPeriodDefaultInterval"])); }
            set { this["AssigmentHistoryPeriodDefaultInterval"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("128, 128, 255")]
        public Color ColorCumulativeDoseAlpha
        {
            get { return ((Color) (this["ColorCumulativeDoseAlpha"])); }
            set { this["ColorCumulativeDoseAlpha"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("128, 255, 128")]
        public Color ColorCumulativeDoseBeta
        {
            get { return ((Color) (this["ColorCumulativeDoseBeta"])); }
            set { this["ColorCumulativeDoseBeta"] = value; }
        }

        [DebuggerNonUserCode, UserScopedSetting, DefaultSettingValue("255, 128, 0")]
        public Color ColorCumulativeDoseGamma
        {
            get { return ((Color) (this["ColorCumulativeDoseGamma"])); }
            set { this["ColorCumulativeDoseGamma"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Blue"), DebuggerNonUserCode]
        public Color ColorDoseRateAlpha
        {
            get { return ((Color) (this["ColorDoseRateAlpha"])); }
            set { this["ColorDoseRateAlpha"] = value; }
        }

        [DefaultSettingValue("0, 192, 0"), DebuggerNonUserCode, UserScopedSetting]
        public Color ColorDoseRateBeta
        {
            get { return ((Color) (this["ColorDoseRateBeta"])); }
            set { this["ColorDoseRateBeta"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("192, 64, 0")]
        public Color ColorDoseRateGamma
        {
            get { return ((Color) (this["ColorDoseRateGamma"])); }
            set { this["ColorDoseRateGamma"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("5"), DebuggerNonUserCode]
        public byte DimensionUnits
        {
            get { return ((byte) (this["DimensionUnits"])); }
            set { this["DimensionUnits"] = value; }
        }

        [DebuggerNonUserCode, DefaultSettingValue("4"), UserScopedSetting]
        public byte STDDoseAccuracy
        {
            get { return ((byte) (this["STDDoseAccuracy"])); }
            set { this["STDDoseAccuracy"] = value; }
        }

        [DebuggerNonUserCode, DefaultSettingValue("71"), UserScopedSetting]
        public int UserComponentImageHeightSplitter
        {
            get { return ((int) (this["UserComponentImageHeightSplitter"])); }
            set { this["UserComponentImageHeightSplitter"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue(
            "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />"
            )]
        public StringCollection RemoteConnectionsList
        {
            get { return ((StringCollection) (this["RemoteConnectionsList"])); }
            set { this["RemoteConnectionsList"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True"), DebuggerNonUserCode]
        public bool IsDataSourceLocal
        {
            get { return ((bool) (this["IsDataSourceLocal"])); }
            set { this["IsDataSourceLocal"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("")]
        public string RemoteConnection
        {
            get { return ((string) (this["RemoteConnection"])); }
            set { this["RemoteConnection"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue(""), DebuggerNonUserCode]
        public string LastDevice
        {
            get { return ((string) (this["LastDevice"])); }
            set { this["LastDevice"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("root"), DebuggerNonUserCode]
        public string MySQLUserName
        {
            get { return ((string) (this["MySQLUserName"])); }
            set { this["MySQLUserName"] = value; }
        }

        [DefaultSettingValue("YOUR_MYSQL_PASSWORD"), UserScopedSetting, DebuggerNonUserCode]
        public string MySQLUserPassword
        {
            get { return ((string) (this["MySQLUserPassword"])); }
            set { this["MySQLUserPassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue(""), DebuggerNonUserCode]
        public string MySQLServer
        {
            get { return ((string) (this["MySQLServer"])); }
            set { this["MySQLServer"] = value; }
        }

        [DefaultSettingValue("rdt"), UserScopedSetting, DebuggerNonUserCode]
        public string MySQLDatabase
        {
            get { return ((string) (this["MySQLDatabase"])); }
            set { this["MySQLDatabase"] = value; }
        }

        [DefaultSettingValue("3306"), UserScopedSetting, DebuggerNonUserCode]
        public decimal MySQLPort
        {
            get { return ((decimal) (this["MySQLPort"])); }
            set { this["MySQLPort"] = value; }
        }

        [DefaultSettingValue("False"), DebuggerNonUserCode, UserScopedSetting]
        public bool TurnOffDevice
        {
            get { return ((bool) (this["TurnOffDevice"])); }
            set { this["TurnOffDevice"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False"), DebuggerNonUserCode]
        public bool DetachInstrument
        {
            get { return ((bool) (this["DetachInstrument"])); }
            set { this["DetachInstrument"] = value; }
        }

        [UserScopedSetting, DebuggerNonUserCode, DefaultSettingValue("en")]
        public CultureInfo Language
        {
            get { return ((CultureInfo) (this["Language"])); }
            set { this["Language"] = value; }
        }

        [ApplicationScopedSetting, DebuggerNonUserCode,
         global::System.Configuration.SpecialSettingAttribute( global::System.Configuration.SpecialSetting.ConnectionString )
        ]
        public string RDTConnectionString => ((string) (this["RDTConnectionString"]));


        [UserScopedSetting, DebuggerNonUserCode]
        public DateTime LastDate
        {
            get { return ((DateTime) (this["LastDate"])); }
            set { this["LastDate"] = value; }
        }

        [DebuggerNonUserCode, UserScopedSetting]
        public DateTime Setting
        {
            get { return ((DateTime) (this["Setting"])); }
            set { this["Setting"] = value; }
        }

        [DebuggerNonUserCode, DefaultSettingValue("True"), UserScopedSetting]
        public bool AutoUpdate
        {
            get { return ((bool) (this["AutoUpdate"])); }
            set { this["AutoUpdate"] = value; }
        }

        [DefaultSettingValue(""), DebuggerNonUserCode, UserScopedSetting]
        public string DefaultFolder
        {
            get { return ((string) (this["DefaultFolder"])); }
            set { this["DefaultFolder"] = value; }
        }

        #endregion
    }
}
