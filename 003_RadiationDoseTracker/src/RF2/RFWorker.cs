/*
 * Polls an RF reader on a background worker and turns the results into state notifications. Each
 * pass opens the reader and reads the serial, RFID, rate and dose into shared fields. Reader and
 * device on/off are reported only when the state changes. A full reading reports DATAREADED, whose
 * handler writes the values for each user linked to that serial and RF class and opens an info
 * window. When the loop ends, it restarts unless cancellation was requested.
 */
#region

using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using RadiationDoseTracker.Properties;

#endregion

namespace RadiationDoseTracker.RF2
{
    internal class RFWorker
    {
        #region Private states field

        private bool _readerState;

        private bool _deviceState;

        private double _dose;

        private double _rate;

        #endregion

        #region Private fields

        /// <summary>
        /// Started from the constructor, so polling begins as soon as an instance exists; enum
        /// states travel as the progress percentage.
        /// </summary>
        private BackgroundWorker bkg = new BackgroundWorker();

        /// <summary>
        /// Filled by GetDeviceData on the worker thread and read in the progress handler to get the
        /// serial.
        /// </summary>
        private readonly StringBuilder _deviceSerial = new StringBuilder();

        private readonly StringBuilder _deviceRFID = new StringBuilder();

        #endregion

        #region .ctor

        public RFWorker()
        {
            bkg.WorkerReportsProgress = true;
            bkg.WorkerSupportsCancellation = true;
            bkg.DoWork += bkg_DoWork;
            bkg.ProgressChanged += bkg_ProgressChanged;
            bkg.RunWorkerCompleted += bkg_RunWorkerCompleted;
            bkg.RunWorkerAsync();
        }

        #endregion

        #region Private methods

        private void bkg_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (!bkg.CancellationPending)
                {
                    Thread.Sleep(500);

                    // A result of zero or less means the reader could not be opened: READEROFF is
                    // reported once, then the loop waits five seconds before retrying.
                    if (RFReader.OpenDevice() <= 0)
                    {
                        if (_readerState) bkg.ReportProgress((int) State.READEROFF);
                        _readerState = false;
                        Thread.Sleep(5000);
                        RFReader.CloseDevice();
                        continue;
                    }

                    if (!_readerState) bkg.ReportProgress((int) State.READERON);
                    _readerState = true;

                    // A failed read, an empty RFID, or a negative rate or dose counts as no device
                    // present; DEVICEOFF is reported only on the transition.
                    if (RFReader.GetDeviceData(_deviceSerial, _deviceRFID, out _rate, out _dose) <= 0 ||
                        _deviceRFID.ToString() == "" || _rate < 0 || _dose < 0)
                    {
                        if (_deviceState) bkg.ReportProgress((int) State.DEVICEOFF);
                        _deviceState = false;
                        continue;
                    }

                    if (!_deviceState) bkg.ReportProgress((int) State.DEVICEON);
                    _deviceState = true;

                    // An empty serial keeps the device marked as present but produces no data
                    // report.
                    if (_deviceSerial.ToString() == "" || _dose < 0 || _rate < 0) continue;

                    bkg.ReportProgress((int) State.DATAREADED);
                    // The extra second after a reading means a device in range is read about every
                    // 1.5 seconds.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception)
            {
                // Any exception ends the loop; the reader is closed and ERROR is reported, after
                // which RunWorkerCompleted starts a new run.
                RFReader.CloseDevice();
                bkg.ReportProgress((int) State.ERROR);
            }
        }

        #endregion

        #region Events fields

        private enum State
        {
            READEROFF,
            READERON,
            DEVICEOFF,
            DEVICEON,
            DATAREADED,
            ERROR,
            UNDEFINED
        } ;

        #endregion

        #region Events handling

        private void bkg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ERROR and UNDEFINED fall to the default case; the four on/off states are accepted
            // but change nothing.
            switch ((State) e.ProgressPercentage)
            {
                    case State.READEROFF:
                        break;

                    case State.READERON:
                        break;

                    case State.DEVICEOFF:
                        break;

                    case State.DEVICEON:
                        break;

                    // The serial must be a decimal integer string, since Convert.ToInt32 throws on
                    // anything else.
                    case State.DATAREADED:
                        // The reading goes to the user who holds this PM1610, as MainForm finds the holder of a device.
                        int serial = Convert.ToInt32(_deviceSerial.ToString());
                        // Every matching user receives the reading and a window, so two users
                        // linked to the same serial both get it.
                        foreach (Database.RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
                            if (!user.IslinkedDeviceSNNull() && user.linkedDeviceSN == serial && user.linkedDeviceClass == RF.RfDetector.GUID)
                            {
                                RF.RfDetector.writeRF(user, _rate, _dose, RF.RfDetector.GUID, serial);
                                new Forms.Device.InfoReadDevice(user, _rate, _dose, RF.RfDetector.GUID, serial).Show();
                            }
                        break;

                    default:
                        return;
            }
        }

        private void bkg_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (bkg.CancellationPending) return;
            bkg.RunWorkerAsync();
        }

        #endregion
    }
}
