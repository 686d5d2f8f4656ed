/*
 * Module overview page: a read-only grid of loaded device classes, each with the count of users
 * whose linked device belongs to it, sits in a split container above a DevicesList of all assigned
 * devices. The grid is rebuilt each time the control becomes visible, and Refill also rebuilds the
 * lower list. Counts come from the Users rows already loaded in Program.DATA_SOURCE, not from a
 * new query. Events of the inner list are re-raised as this control's own, so a host subscribes
 * only here.
 */
using System;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RDTShared;
using RDTShared.Utils;

namespace RadiationDoseTracker.Forms.Components
{
    /// <summary>
    /// The loaded device modules with the number of their devices assigned to users, above the list
    /// of all assigned devices. A double click on a module opens it, on a device its holder.
    /// </summary>
    public class DevClassList : UserControl
    {
        public event DeviceClassInfoRequested DeviceClassInfoRequested;
        public event UserInfoRequested UserInfoRequested;
        public event StartReadingData StartReadingData;
        public event EndReadingData EndReadingData;

        private readonly DataGridView _grid = new DataGridView();
        private readonly DevicesList _devicesList = new DevicesList();

        public DevClassList()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.BackgroundColor = System.Drawing.SystemColors.Window;
            _grid.Columns.Add("name", "Device class");
            _grid.Columns.Add("description", "Description");
            _grid.Columns.Add("version", "Version");
            _grid.Columns.Add("assigned", "Assigned devices");
            _grid.CellDoubleClick += GridCellDoubleClick;

            // The devices list reads the doses; its events are handed on as this list's own.
            _devicesList.Dock = DockStyle.Fill;
            // The user event is passed on with this control, not the inner list, as sender.
            _devicesList.UserInfoRequested += (sender, user) =>
                                                  {
                                                      if (UserInfoRequested != null) UserInfoRequested(this, user);
                                                  };
            // The inner list raises its reading start from its BackgroundWorker's DoWork, so these
            // forwarded StartReadingData handlers run on that worker thread, not the UI thread.
            _devicesList.StartReadingData += () =>
                                                 {
                                                     if (StartReadingData != null) StartReadingData();
                                                 };
            _devicesList.EndReadingData += () =>
                                               {
                                                   if (EndReadingData != null) EndReadingData();
                                               };

            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(_grid);
            split.Panel2.Controls.Add(_devicesList);
            Controls.Add(split);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && !DesignMode) Fill();
        }

        /// <summary>
        /// Fills the module list and the devices list again.
        /// </summary>
        internal void Refill()
        {
            Fill();
            _devicesList.Fill();
        }

        private void Fill()
        {
            // Before a data source exists the grid keeps its rows untouched.
            if (Program.DATA_SOURCE == null) return;
            _grid.Rows.Clear();
            foreach (IDeviceClass deviceClass in ModuleLoader.MODULES)
            {
                int assigned = 0;
                // A user counts only with both a device serial and a device class set and a class
                // equal to the module's Guid; e.g. two users linked to the module plus one with a
                // class but no serial give 2.
                foreach (RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
                    if (!user.IslinkedDeviceSNNull() && !user.IslinkedDeviceClassNull() && user.linkedDeviceClass == deviceClass.Guid)
                        assigned++;

                int index = _grid.Rows.Add(deviceClass.DeviceClassName, deviceClass.Description, deviceClass.Version, assigned);
                // The Tag carries the module to GridCellDoubleClick.
                _grid.Rows[index].Tag = deviceClass;
            }
        }

        private void GridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells give row index -1 and are ignored, as are clicks with no subscriber.
            if (e.RowIndex < 0 || DeviceClassInfoRequested == null) return;
            DeviceClassInfoRequested(this, (IDeviceClass) _grid.Rows[e.RowIndex].Tag);
        }
    }
}
