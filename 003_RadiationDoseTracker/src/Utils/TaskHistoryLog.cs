/*
 * Builds a per-timestamp view of device history rows and writes it to a file the user chooses.
 * History keys a dictionary by row timestamp, so all rows that share a time merge into one
 * HistoryRec. That entry keeps the largest dose, rate, device dose and row number and collects
 * every type it has seen. GetHistory expands each merged entry into output rows sorted by date,
 * and ExportHistory formats those rows with unit conversion through the resource format strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using Galraro.DimUnits;
using System.Linq;
using RDTShared;
using RDTShared.Utils;

namespace RadiationDoseTracker.Utils
{
    /// <summary>
    /// Holds one merged history entry. LType gathers every row type seen at its timestamp, while
    /// Type is set only later by History.GetHistory to choose which of those types a given output
    /// row shows.
    /// </summary>
    class HistoryRec : IComparable<HistoryRec>
    {
        public const byte RECORD_DOSE = 3;
        public const byte RECORD_RATE = 4;

        public DateTime Date { get; set; }
        public List<byte> LType { get; set; }
        public byte Type { get; set; }
        public int DeviceSN { get; set; }
        public double Dose { get; set; }
        public double Rate { get; set; }
        public double DeviceDose { get; set; }
        public Guid UserID { get; set; }
        public IDeviceClass DeviceClass { get; set; }
        public string DeviceName { get; set; }
        public long Number { get; set; }

        /// <summary>
        /// Starts the entry from a single row. Dose or Rate takes the row value only when the type
        /// is RECORD_DOSE or RECORD_RATE, so a row of any other type leaves both at zero.
        /// </summary>
        public HistoryRec(RDTDataSet.HistoryRow rec)
        {
            Date = rec.dateTime;
            LType = new List<byte>() { rec.type };
            DeviceSN = rec.linkedDeviceSN;
            DeviceClass = ModuleLoader.FIND_MODULE(rec.linkedDeviceClass);
            DeviceName = SharedDataSource.GET_FULL_DEVICE_STRING(rec);
            Number = rec.nId;
            switch (rec.type)
            {
                case RECORD_DOSE: Dose = rec.value; break;
                case RECORD_RATE: Rate = rec.value; break;
            }
            DeviceDose = rec.deviceDose;
            UserID = rec.user;    
        }

        /// <summary>
        /// Merges another row into this entry and returns false, with no changes, when the
        /// timestamp differs. Each numeric field keeps the largest value seen: dose rows valued
        /// 2.0, then 5.0, then 3.0 leave Dose at 5.0, and Number ends at the highest nId.
        /// </summary>
        public bool AddRec(RDTDataSet.HistoryRow rec)
        {
            if (Date != rec.dateTime)
                return false;
            if (!(LType.Contains(rec.type)))
                LType.Add(rec.type);
            
            if (Number < rec.nId) Number = rec.nId;
            
            switch (rec.type)
            {
                case RECORD_DOSE: 
                    if (Dose < rec.value)
                        Dose = rec.value; 
                    break;
                case RECORD_RATE: 
                    if (Rate < rec.value)
                        Rate = rec.value; 
                    break;
            }
            if (DeviceDose <= rec.deviceDose)
                DeviceDose = rec.deviceDose;
            return true;
        }

        /// <summary>
        /// A copy of the entry whose Type can be set apart from this one.
        /// </summary>
        public HistoryRec Copy()
        {
            // MemberwiseClone is shallow, so every copy shares this entry's LType list; only value
            // fields such as Type can differ between copies.
            return (HistoryRec)MemberwiseClone();
        }

        /// <summary>
        /// Orders by Number and uses Date only when the numbers are equal; GetHistory sorts by Date
        /// alone and does not use this method.
        /// </summary>
        public int CompareTo(HistoryRec other)
        {
           if (Number != other.Number)
                return Number.CompareTo(other.Number);
            return Date.CompareTo(other.Date);
        }
     }

    class History
    {
        List<HistoryRec> lHistory = new List<HistoryRec>();
        Dictionary<DateTime, HistoryRec> dHistory = new Dictionary<DateTime, HistoryRec>();

        public void Clear()
        {
            lHistory.Clear();
            dHistory.Clear();
        }

        public bool AddRec(RDTDataSet.HistoryRow rec)
        {
            if (dHistory.ContainsKey(rec.dateTime))
            {
                // The dictionary key equals the entry's own Date, so this merge succeeds here; the
                // false result only arises when HistoryRec.AddRec is called directly with a
                // different time.
                if (!dHistory[rec.dateTime].AddRec(rec))
                    return false;
            }
            else
                dHistory[rec.dateTime] = new HistoryRec(rec);
            return true;
        }
        public List<HistoryRec> GetHistory()
        {
            List<HistoryRec> lResult = new List<HistoryRec>();
            HistoryRec history;
            bool coveredByOtherTypes;
            foreach (var h in dHistory)
            {
                history = h.Value;
                coveredByOtherTypes = false;
                // Each type other than dose or rate adds its own copy of the entry carrying that
                // type.
                foreach (var type in history.LType)
                {
                    if ((type != HistoryRec.RECORD_DOSE) && (type != HistoryRec.RECORD_RATE))
                    {
                        HistoryRec copy = history.Copy();
                        copy.Type = type;
                        lResult.Add(copy);
                        coveredByOtherTypes = true;
                    }
                }
                // Entries that hold only dose and rate types become one row typed RECORD_RATE that
                // carries both values. For example, types {3, 4} give one row of type 4, while
                // types {1, 3} give one copy of type 1 and no rate row. The stored entry is
                // reused, and its Type is overwritten in place.
                if (!coveredByOtherTypes)
                {
                    history.Type = HistoryRec.RECORD_RATE;
                    lResult.Add(history);
                }
            }
            // Sorts by Date only, and List.Sort is not stable, so the copies made from one
            // timestamp may come out in any order relative to each other.
            lResult.Sort(delegate(HistoryRec x, HistoryRec y) { return DateTime.Compare(x.Date, y.Date); });
            return lResult;
        }

        #region history export
        public void ExportHistory(string name)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Excel files|*.xls|CSV files|*.csv|Text files|*.txt|All files|*.*";
            sfd.DefaultExt = "csv";
            sfd.OverwritePrompt = true;
            sfd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal)+System.IO.Path.DirectorySeparatorChar+"PersonalDoseTracker";
            sfd.FileName = name;
            sfd.Title = Properties.Resources.SelectFileToExport;

            if (sfd.ShowDialog() != DialogResult.OK) { return; }

            System.IO.TextWriter tw = null;

            try
            {
                tw = new System.IO.StreamWriter(sfd.OpenFile(), System.Text.Encoding.UTF8);
                // Rate values are converted to the unit paired with the configured dose unit,
                // while dose and device dose are converted to the configured unit directly.
                UnitCode doseUnit = Converter.GET_UNIT_PAIR((UnitCode)Properties.Settings.Default.DimensionUnits);

                tw.WriteLine(Properties.Resources.Export_Titles);
                var lHistory = GetHistory();

                string strResult;
                foreach (HistoryRec history in lHistory)
                {
                    // Rows of type 1 or 2 are written with four empty value columns, so only the
                    // date, device, type name and number are filled.
                    if ((history.Type == 1) || (history.Type == 2))
                    {
                        strResult = string.Format(
                            Properties.Resources.Export_Records,
                            history.Date, history.DeviceName, Program.DATA_SOURCE.HistoryRecordTypes[history.Type],
                            "", "",
                            "", "",
                            history.Number);
                    }
                    else
                    {
                        // When DeviceClass is set, its DoseAccuracy goes into each UnitValue; the
                        // else branch builds the same row without it. Both branches replace the
                        // micro sign with u in every converted value.
                        if (history.DeviceClass != null)
                        {
                            strResult = string.Format(
                            Properties.Resources.Export_Records,
                            history.Date, history.DeviceName, Program.DATA_SOURCE.HistoryRecordTypes[history.Type],
                            Converter.CONVERT(new UnitValue(history.Rate, UnitCode.SIEVERT_HOUR, history.DeviceClass.DoseAccuracy), doseUnit).ToString().Replace("μ", "u"),
                            Converter.CONVERT(new UnitValue(history.Dose, UnitCode.SIEVERT, history.DeviceClass.DoseAccuracy), (UnitCode)Properties.Settings.Default.DimensionUnits).ToString().Replace("μ", "u"),
                            Converter.CONVERT(new UnitValue(history.DeviceDose, UnitCode.SIEVERT, history.DeviceClass.DoseAccuracy), (UnitCode)Properties.Settings.Default.DimensionUnits).ToString().Replace("μ", "u"), 
                            Channels.DICTIONARY[ChannelCode.IMPULSE], 
                            history.Number);
                        }
                        else
                        {
                            strResult = string.Format(
                            Properties.Resources.Export_Records,
                            history.Date, history.DeviceName, Program.DATA_SOURCE.HistoryRecordTypes[history.Type],
                            Converter.CONVERT(new UnitValue(history.Rate, UnitCode.SIEVERT_HOUR), doseUnit).ToString().Replace("μ", "u"),
                            Converter.CONVERT(new UnitValue(history.Dose, UnitCode.SIEVERT), (UnitCode)Properties.Settings.Default.DimensionUnits).ToString().Replace("μ", "u"),
                            Converter.CONVERT(new UnitValue(history.DeviceDose, UnitCode.SIEVERT), (UnitCode)Properties.Settings.Default.DimensionUnits).ToString().Replace("μ", "u"), 
                            Channels.DICTIONARY[ChannelCode.IMPULSE], 
                            history.Number);
                        }
                    }
                    tw.WriteLine(strResult);
                }

                MessageBox.Show(Properties.Resources.ExportSuccess);
            }
            catch (Exception e)
            {
                // Any failure while opening, converting or writing shows the exception message
                // instead of the success message; rows already written stay in the file.
                MessageBox.Show(e.Message);
            }
            finally
            {
                // tw is still null if OpenFile or the writer constructor threw, so this check
                // skips closing a writer that was never created.
                if (tw != null)
                {
                    tw.Close();
                }
            }
        }
        #endregion
    }
}
