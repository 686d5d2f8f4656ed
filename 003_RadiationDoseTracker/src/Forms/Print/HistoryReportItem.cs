using System;
using System.Collections.Generic;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms.Thresholds;
using RadiationDoseTracker.Properties;
using RDTShared;
using RDTShared.Utils;

namespace RadiationDoseTracker.Forms.Print
{
    /// <summary>
    /// One printed history record, with its event, value and channel as the history grids show them.
    /// </summary>
    public class HistoryReportItem
    {
        public DateTime DateTime { get; set; }

        public string Device { get; set; }

        public string Event { get; set; }

        public string Value { get; set; }

        public string Channel { get; set; }

        /// <summary>
        /// The records of the table in time order; none for a table not read yet.
        /// </summary>
        internal static List<HistoryReportItem> LIST(RDTDataSet.HistoryDataTable table)
        {
            var items = new List<HistoryReportItem>();
            if (table == null) return items;

            foreach (RDTDataSet.HistoryRow row in table.Select(null, table.dateTimeColumn.ColumnName))
            {
                string eventName;
                if (!Program.DATA_SOURCE.HistoryRecordTypes.TryGetValue(row.type, out eventName))
                    eventName = row.type.ToString();

                // Converted into the units of the options as HistoryViewer does; a value that cannot
                // be converted is left blank.
                string value = string.Empty;
                if (!row.IsvalueNull())
                {
                    if (row.IsvalueUnitsNull())
                        value = row.value.ToString();
                    else
                        try
                        {
                            IDeviceClass module = ModuleLoader.FIND_MODULE(row.linkedDeviceClass);
                            UnitValue stored = module != null
                                                   ? new UnitValue(row.value, (UnitCode) row.valueUnits, module.DoseAccuracy)
                                                   : new UnitValue(row.value, (UnitCode) row.valueUnits);
                            // A dose rate in the rate unit of that dose unit, as the day grid shows it.
                            UnitCode unit = (UnitCode) Settings.Default.DimensionUnits;
                            if (row.type == HistoryRecordType_Base.DOSE_RATE) unit = Converter.GET_UNIT_PAIR(unit);
                            value = Converter.CONVERT(stored, unit, true).ToString();
                        }
                        catch (Exception)
                        {
                        }
                }

                items.Add(new HistoryReportItem
                              {
                                  DateTime = row.dateTime,
                                  Device = SharedDataSource.GET_FULL_DEVICE_STRING(row),
                                  Event = eventName,
                                  Value = value,
                                  Channel = row.IschannelNull() || row.channel == 0 ? string.Empty : ThresholdsList.CHANNEL_LABEL(row.channel)
                              });
            }
            return items;
        }
    }
}
