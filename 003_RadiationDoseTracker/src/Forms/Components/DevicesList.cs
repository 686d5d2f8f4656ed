using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using RadiationDoseTracker.Properties;
using RDTShared;

namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// Devices assigned to users: of one device class, or of every class while DeviceClass is null.
    /// The dose of the current month of each holder is read from the database in the background;
    /// a double click opens the holder.
    /// </summary>
    public class DevicesList : UserControl
    {
        public event UserInfoRequested UserInfoRequested;
        public event StartReadingData StartReadingData;
        public event EndReadingData EndReadingData;

        private readonly DataGridView _grid = new DataGridView();
        private readonly DataGridViewTextBoxColumn _doseColumn = new DataGridViewTextBoxColumn();
        private readonly BackgroundWorker _doseReader = new BackgroundWorker();
        // Own adapter, so its connection is never shared with the readers of the other views.
        private readonly CumulativeDoseMonthsTableAdapter _monthsAdapter = new CumulativeDoseMonthsTableAdapter();
        private readonly List<Guid> _users = new List<Guid>();
        private readonly Dictionary<Guid, string> _doses = new Dictionary<Guid, string>();
        private IDeviceClass _deviceClass;
        private bool _fillAgain;

        public DevicesList()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.BackgroundColor = System.Drawing.SystemColors.Window;
            _grid.Columns.Add("device", "Device");
            _grid.Columns.Add("user", "User");
            _grid.Columns.Add("linked", "Assigned");
            _grid.Columns.Add("note", "Note");
            _doseColumn.HeaderText = Resources.LC_MonthDose;
            _grid.Columns.Add(_doseColumn);
            _grid.CellDoubleClick += GridCellDoubleClick;
            Controls.Add(_grid);

            _doseReader.DoWork += DoseReaderDoWork;
            _doseReader.RunWorkerCompleted += DoseReaderRunWorkerCompleted;
        }

        /// <summary>
        /// Device class whose devices are listed; null lists the devices of every class.
        /// </summary>
        public IDeviceClass DeviceClass
        {
            get { return _deviceClass; }
            set
            {
                _deviceClass = value;
                if (Visible) Fill();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && !DesignMode) Fill();
        }

        /// <summary>
        /// Dose of the user's current-month gamma channel (the channel the dose charts show), in
        /// the display units.
        /// </summary>
        internal static string MONTH_DOSE(CumulativeDoseMonthsTableAdapter adapter, Guid user, DateTime month)
        {
            var units = (UnitCode) Settings.Default.DimensionUnits;
            double dose = 0;
            RDTDataSet.CumulativeDoseMonthsDataTable table = adapter.GetDataMonth(user, (short) month.Year, (byte) month.Month,
                                                                                  (byte) RdtReading.ColumnIndex.Channel2);
            foreach (RDTDataSet.CumulativeDoseMonthsRow row in table.Rows)
                dose += new UnitValue(row.value, (UnitCode) row.valueUnits).Convert(units).Value;
            return new UnitValue(dose, units).ToString();
        }

        /// <summary>
        /// Lists the assigned devices from the loaded users, then reads their doses.
        /// </summary>
        internal void Fill()
        {
            if (Program.DATA_SOURCE == null) return;
            // A read in progress finishes first; its completion fills the list again.
            if (_doseReader.IsBusy)
            {
                _fillAgain = true;
                return;
            }

            _grid.Rows.Clear();
            _users.Clear();
            foreach (RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
            {
                if (user.IslinkedDeviceSNNull() || user.IslinkedDeviceClassNull()) continue;
                if (_deviceClass != null && user.linkedDeviceClass != _deviceClass.Guid) continue;

                int index = _grid.Rows.Add(SharedDataSource.GET_FULL_DEVICE_STRING(user),
                                           SharedDataSource.GET_FULL_USER_STRING(user),
                                           user.IsLinkedDeviceDTNull() ? string.Empty : user.LinkedDeviceDT.ToString("g"),
                                           user.IslinkedDeviceNoteNull() ? string.Empty : user.linkedDeviceNote,
                                           string.Empty);
                _grid.Rows[index].Tag = user;
                _users.Add(user.id);
            }

            _monthsAdapter.Connection.ConnectionString = Program.DATA_SOURCE.cumulativeDoseMonthsTableAdapter.Connection.ConnectionString;
            _doseReader.RunWorkerAsync(DateTime.Now);
        }

        private void DoseReaderDoWork(object sender, DoWorkEventArgs e)
        {
            if (StartReadingData != null)
                StartReadingData.Invoke();
            _doses.Clear();
            foreach (Guid user in _users)
                _doses[user] = MONTH_DOSE(_monthsAdapter, user, (DateTime) e.Argument);
        }

        private void DoseReaderRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                MessageBox.Show(Resources.UnableToRetriveDataFromDataSource, Resources._Error, MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            else
                // Grid rows and _users were filled together, so they share their indexes.
                for (int i = 0; i < _users.Count; i++)
                    _grid.Rows[i].Cells[_doseColumn.Index].Value = _doses[_users[i]];

            if (EndReadingData != null)
                EndReadingData.Invoke();

            if (_fillAgain)
            {
                _fillAgain = false;
                Fill();
            }
        }

        private void GridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || UserInfoRequested == null) return;
            UserInfoRequested(this, (RDTDataSet.UsersRow) _grid.Rows[e.RowIndex].Tag);
        }
    }
}
