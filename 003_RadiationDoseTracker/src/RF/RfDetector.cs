/*
 * Wraps a native reader library and records detector readings as History rows. Each instance
 * initializes the library, and its finalizer closes it. writeRF builds a dose row and a dose-rate
 * row for one user and adds them as one batch. It then stores the raw reading on the user row and
 * pushes the Users table to the database.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.RF
{
    /// <summary>
    /// Class describes a work with PM1610 detectors.
    /// </summary>
    class RfDetector
    {
        /// <summary>
        /// All three imports bind to entry points in this library by name, using the StdCall
        /// convention.
        /// </summary>
        const string _RFREADER_DLL = "RFReader.dll";

        /// <summary>
        /// GUID of the class describing PM1610 detectors.
        /// </summary>
        public static readonly Guid GUID = new Guid(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes("PM1610")));

        /// <summary>
        /// Static, so one flag is shared by every caller of CHECK.
        /// </summary>
        static bool _IS_PROCESSING;

        [DllImport(_RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        static extern void RFReader_InitLibrary();

        [DllImport(_RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        static extern void RFReader_CloseLibrary();

        /// <summary>
        /// Fills the structure through an out parameter. Without a MarshalAs attribute, the bool
        /// return is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(_RFREADER_DLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        static extern bool RFReader_GetDeviceData(out RfDeviceData lpDeviceData);

        /// <summary>
        /// Entry point for checking RF detectors; ignores reentrant calls.
        /// </summary>
        public static void CHECK()
        {
            if (_IS_PROCESSING)
                return;
            _IS_PROCESSING = true;
            _IS_PROCESSING = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public RfDetector()
        {
            // Each new instance initializes the library again.
            RFReader_InitLibrary();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~RfDetector()
        {
            // Runs only when the garbage collector finalizes the instance, so the close happens at
            // an unpredictable time.
            RFReader_CloseLibrary();
        }

        /// <summary>
        /// Writes tasks for record in database.
        /// </summary>
        /// <param name="_row">User for whom the tasks are written.</param>
        /// <param name="dDoseRateValue">Dose rate.</param>
        /// <param name="dDoseValue">Dose.</param>
        /// <param name="guid">Class describing PM1610 detectors.</param>
        /// <param name="devSn">Detector number.</param>
        public static void writeRF(RDTDataSet.UsersRow _row, double dDoseRateValue, double dDoseValue, Guid guid, int devSn)
        {
            // Both rows take their time from this one value, so they stay exactly one second
            // apart.
            DateTime currentTime = System.DateTime.Now;

            List<RDTDataSet.HistoryRow> batch = new List<RDTDataSet.HistoryRow>();
            RDTDataSet.HistoryRow newDoseRO = Program.DATA_SOURCE.rDTDataSet.History.NewHistoryRow();

            // currentDeviceDose keeps the raw, undivided reading, so the difference is in raw
            // units. Example: old 120 and new 150 give a delta of 30, which is stored as 3. A
            // first reading (old 0) or a drop below the old value records a delta of 0.
            double oldDoseValue = _row.currentDeviceDose;
            double deltaDose = dDoseValue - oldDoseValue;
            if (deltaDose < 0 || oldDoseValue == 0)
                deltaDose = 0;

            newDoseRO.BeginEdit();
            newDoseRO.UsersRow = _row;
            newDoseRO.channel = 2;
            // Dated one second before the rate row, so the two rows have distinct, ordered times.
            newDoseRO.dateTime = currentTime.AddSeconds(-1);
            newDoseRO.linkedDeviceClass = guid;
            newDoseRO.linkedDeviceSN = devSn;
            newDoseRO.type = 3;
            // Each stored value is the raw figure divided by 10, while the user row keeps the raw
            // reading.
            newDoseRO.value = deltaDose / 10;
            newDoseRO.valueUnits = 2;
            newDoseRO.deviceDose = dDoseValue / 10;
            newDoseRO.EndEdit();
            batch.Add(newDoseRO);

            RDTDataSet.HistoryRow newDoseRateRO = Program.DATA_SOURCE.rDTDataSet.History.NewHistoryRow();
            newDoseRateRO.BeginEdit();
            newDoseRateRO.UsersRow = _row;
            newDoseRateRO.channel = 2;
            newDoseRateRO.dateTime = currentTime;
            newDoseRateRO.linkedDeviceClass = guid;
            newDoseRateRO.linkedDeviceSN = devSn;
            newDoseRateRO.type = 4;
            newDoseRateRO.value = dDoseRateValue / 10;
            newDoseRateRO.valueUnits = 8;
            newDoseRateRO.deviceDose = dDoseValue / 10;
            newDoseRateRO.EndEdit();
            batch.Add(newDoseRateRO);

            // The history is added before the user row changes, so the new reading is saved only
            // after its rows are handed over.
            Program.DATA_SOURCE.AddHistory(batch);
            _row.BeginEdit();
            
                // Stored undivided to match the subtraction used for the next delta.
                _row.currentDeviceDose = dDoseValue;
            _row.EndEdit();
            // A table adapter Update sends every pending change in the Users table, not just this
            // row.
            Program.DATA_SOURCE.usersTableAdapter.Update(Program.DATA_SOURCE.rDTDataSet.Users);

        }

    }
 
}
