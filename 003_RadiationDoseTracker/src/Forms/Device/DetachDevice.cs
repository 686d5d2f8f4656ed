/*
 * Detaches a user's linked dosimeter, first pulling its dose history into the database when the
 * device is reachable. On load the user row picks the mode: a positive currentDeviceDose means RF
 * mode with no device module, otherwise the device module is looked up by class. button1 starts
 * the background worker, which reads history, saves it, then runs the device actions chosen by the
 * checkboxes. Those checkboxes are bound to application settings, and the worker reads the
 * settings rather than the controls. When the worker finishes, the UI thread detaches the device
 * in the data source and closes the form.
 */
using System;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms.Device
{
    public partial class DetachDevice : Form
    {
        /// <summary>
        /// The user row whose linked device is being detached; it supplies the serial number,
        /// class, attach date and dose baselines.
        /// </summary>
        private readonly Database.RDTDataSet.UsersRow _row;

        /// <summary>
        ///     For RD970
        /// </summary>
        public DetachDevice(Database.RDTDataSet.UsersRow row)
        {
            _row = row;
            InitializeComponent();
        }

        /// <summary>
        ///     для RF
        /// </summary>
        public DetachDevice(Database.RDTDataSet.UsersRow fuser, double dDoseRateValue, double dDoseValue, Guid guid, int devSn)
        {
            InitializeComponent();
            _row = fuser;
            _dDoseRateValue = dDoseRateValue;
            _dDoseValue = dDoseValue;
            _rfguid = guid;
            _rfdevSn = devSn;
            // Marks RF mode, so the worker skips all device input and output.
            _rfMode = true;
        }
        

        /// <summary>
        /// False until the first click; afterwards button1 cancels the running worker instead of
        /// starting another one.
        /// </summary>
        private bool _button1CancelMode;

        private void DetachDevice_Load(object sender, EventArgs e)
        {
            serialNumberValue.Text = _row.linkedDeviceSN.ToString();
            // A positive stored dose selects RF mode even when the first constructor was used;
            // _module then stays null, so later module calls are skipped.
            if (_row.currentDeviceDose > 0)
            {
                _rfMode = true;
                deviceClassValue.Text = "PM1610RF";
                button1.Text = Properties.Resources.Set;
                synchronizeTime.Visible = false;
                turnOffInstrument.Visible = false;
            }
            else
            {
                // The result is used directly, so a null module would throw on the next line.
                _module = RDTShared.Utils.ModuleLoader.FIND_MODULE(_row.linkedDeviceClass);
                deviceClassValue.Text = _module.DeviceClassName;
                note.Text = _row.linkedDeviceNote;
                turnOffInstrument.Visible = _module.DeviceConnection.IsTurnOffAvailable;
                button1.Text = Properties.Resources.ReadHistory;
                synchronizeTime.Visible = true;
                button1.Text = Properties.Resources.ReadHistory;
                synchronizeTime.Visible = true;
            }
            button1.Enabled = true;
            button2.Enabled = true;

            var device = new RDTShared.DeviceInfo {SerialNumber = _row.linkedDeviceSN};

            attachedDateValue.Text = _row.LinkedDeviceDT.ToString();

            // Stays false in RF mode because _module is null, which hides the delete-history
            // checkbox.
            _canClearHistory = _module != null && _module.DeviceConnection != null && _module.DeviceConnection.CanResetHistory(device);
            deleteHistoryFromDevice.Visible = _canClearHistory;
            // Blocks style is kept until the worker reports progress.
            progressBar1.Style = ProgressBarStyle.Blocks;

            var img = Database.SharedDataSource.GET_USER_IMAGE(_row);
            photo.Image = img ?? Properties.Resources.UserPhoto;
            name.Text = Database.SharedDataSource.GET_FULL_USER_STRING(_row);
        }

        #region RD970 mode

        private bool _canClearHistory = true;
        private RDTShared.IDeviceClass _module;

        /// <summary>
        /// Runs on a background thread and touches no controls; the UI is updated only through
        /// ReportProgress and the completion handler.
        /// </summary>
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            if (_rfMode)
            {
                // Reporting 100 disables both buttons; nothing is read, so _currentDose keeps its
                // default of 0.
                worker.ReportProgress(100);
                return;
            }
            if (_module == null)
            {
                return;
            }
            var device = new RDTShared.DeviceInfo
            {
                SerialNumber = _row.linkedDeviceSN
            };

            // Reads the records logged since the attach date.
            var newHistoryRows = _module.DeviceConnection.GetDoseHistory(device, _row.LinkedDeviceDT, null);
            // Cancellation is checked after the read, on each record and before saving, but not
            // once the connection opens.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            var _historyRows = new System.Collections.Generic.List<Database.RDTDataSet.HistoryRow>();
            // A double, so i / Count is fractional: with 4 records the reported values are 25, 50,
            // 75 and 100.
            double i = 1;
            var deviceDoseValue = _row.assignedDeviceDose;
            foreach (var newRow in newHistoryRows)
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                worker.ReportProgress(Convert.ToInt32(i / newHistoryRows.Count * 100));
                i++;
                var newHRow = Program.DATA_SOURCE.rDTDataSet.History.NewHistoryRow();
                newHRow.BeginEdit();
                newHRow.UsersRow = _row;
                newHRow.channel = newRow.Channel;
                newHRow.dateTime = newRow.DateTime;
                newHRow.linkedDeviceClass = _module.Guid;
                newHRow.linkedDeviceSN = device.SerialNumber;
                newHRow.type = newRow.Type;
                if (newRow.Type == RDTShared.HistoryRecord.ValueType.DeviceDose)
                {
                    // Device dose readings are cumulative, so each stored value is the increase
                    // over the running baseline, which starts at assignedDeviceDose. A negative
                    // baseline, or a reading below it, resets the baseline and skips the record.
                    // With baseline 10 and readings 12, 15, 3, 5, the stored values are 2, 3,
                    // (skipped), 2, and the baseline ends at 5.
                    if (deviceDoseValue < 0 || newRow.DeviceDose < deviceDoseValue)
                    {
                        deviceDoseValue = newRow.DeviceDose;
                        continue;
                    }
                    newHRow.value = newRow.DeviceDose - deviceDoseValue;
                    deviceDoseValue += newHRow.value;
                }
                else
                {
                    newHRow.value = newRow.Value;
                }

                newHRow.valueUnits = newRow.ValueUnits;
                newHRow.deviceDose = newRow.DeviceDose;
                newHRow.EndEdit();
                _historyRows.Add(newHRow);
            }
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            worker.ReportProgress(100);
            try
            {
                // If connecting or saving fails, the context is reset and the exception is
                // rethrown, so RunWorkerCompleted receives it in e.Error.
                _module.DeviceConnection.Connect();
                
                Program.DATA_SOURCE.AddHistory(_historyRows);
                
            }
            catch (Exception ex)
            {
                _module.DeviceConnection.ResetConnectionContext();
		        throw ex;
            }

	        // Device actions run only after the history has been saved; each one is gated by its
	        // bound setting.
	        if (_canClearHistory)
		        if (Properties.Settings.Default.DeleteHistoryFromDevice)
                {
                    _module.DeviceConnection.ClearHistory(device);
                }
	        if (Properties.Settings.Default.SynchronizeDeviceDateTime)
	        {
		        _module.DeviceConnection.SetDateTime(device, DateTime.Now);
	        }
	        if (_module.DeviceConnection.IsTurnOffAvailable)
                if (Properties.Settings.Default.TurnOffDevice)
                {
                    _module.DeviceConnection.TurnOff(device);
                }
	        if (Properties.Settings.Default.DetachInstrument)
            {
                // A detach records -1 as the current dose.
                _currentDose = -1;
                // Смена режима для ПМ1300
                if (_module.DeviceClassName == "PM1300")
                {
                    _module.DeviceConnection.SetDeviceParameter((byte)RDTShared.IDeviceConnection.DevicePArameterTypes.PM1300_measurementMode, "");
                }
            }
            else
            {
	            // For these classes the dose is the last cumulative reading from the history loop;
	            // other classes ask the device.
	            if (_module.DeviceClassName == "PM1605" || _module.DeviceClassName == "PM1703MO1")
	            {
		            _currentDose = deviceDoseValue;
	            }
	            else
	            {
		            _currentDose = _module.DeviceConnection.GetAttachDeviceDose(device);
	            }
            }
            // The connection context is reset before the short pause and before completion.
            _module.DeviceConnection.ResetConnectionContext();
            System.Threading.Thread.Sleep(500);
        }
        private bool _isDetach;

        /// <summary>
        /// The first click starts the worker and disables button2; a second click only requests
        /// cancellation.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (!_button1CancelMode) // not done yet, so start working!
            {
                _button1CancelMode = true;
                button1.Text = Properties.Resources.Cancel;

                button2.Enabled = false;
                
                progressBar1.Run();

                // Setting OwnerForm gives the device connection this form as its owner while the
                // worker runs.
                if (_module != null)
                    // remember last control form
                    _module.DeviceConnection.OwnerForm = this;
				

                worker.RunWorkerAsync();
            }
            else // the button was pressed during work - cancel processing
            {
                worker.CancelAsync();
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns, throws or is cancelled; the buttons are
        /// re-enabled first.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            button1.Enabled = true;
            button2.Enabled = true;
            progressBar1.Style = ProgressBarStyle.Blocks;
            if (e.Error != null)
            {
                progressBar1.Stop(0);
                System.Windows.Forms.MessageBox.Show(
                    Properties.Resources.ThereWasErrorWhileProcessingWithThisDevice + ": " + Environment.NewLine + Environment.NewLine + e.Error.Message +
                    Environment.NewLine + Environment.NewLine + Properties.Resources.HistoryWillNotBeCollectedProcessAnyway,
                    Properties.Resources._Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2);

                // With DetachInstrument off, this returns before the reset and Close below, so the
                // form stays open.
                if (!Properties.Settings.Default.DetachInstrument)
                    return;

                try
                {
                    // After an error, the detach goes ahead only if the admin login dialog returns
                    // OK; it uses whatever _currentDose held when the error occurred.
                    var frm = new AdminLogin();

                    var res = frm.ShowDialog();
                    if (res == DialogResult.OK)
                        Program.DATA_SOURCE.DetachDevice(_row, Properties.Settings.Default.DetachInstrument, _currentDose);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show(Properties.Resources.UnableToRetriveDataFromDataSource,
                        Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                
                // After a cancel nothing is written, and the form still closes.
                if (!e.Cancelled)
                {
                    try
                    {
                        Program.DATA_SOURCE.DetachDevice(_row, Properties.Settings.Default.DetachInstrument, _currentDose);
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.UnableToRetriveDataFromDataSource,
                            Properties.Resources._Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                progressBar1.Value = progressBar1.Minimum;
            }
            if (_module!=null)
                _module.DeviceConnection.ResetConnectionContext();

            Close();
        }

        private double _currentDose;

        /// <summary>
        /// Reaching 100 switches to Marquee and disables both buttons, so the saving and device
        /// phase can't be cancelled.
        /// </summary>
        private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.Value = e.ProgressPercentage;
            if (e.ProgressPercentage == 100)
            {
                progressBar1.Style = ProgressBarStyle.Marquee;
                button1.Enabled = false;
                button2.Enabled = false;
            }
        }

        #endregion

        // RF mode
        private readonly double _dDoseRateValue;
        private readonly double _dDoseValue;
        private readonly Guid _rfguid;
        private readonly int _rfdevSn;
        private bool _rfMode;
		
    }
}
