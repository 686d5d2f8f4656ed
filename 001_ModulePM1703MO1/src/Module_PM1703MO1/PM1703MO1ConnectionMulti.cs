/*
 * Adapts a PM1703MO1Work worker to the shared multi-device connection base class. Discovery runs
 * first: GetDeviceNames builds an index-to-name map, and FindSelectedDevice then stores the chosen
 * index, connects and returns the worker's DevInfo. Connect reuses that stored index. Every other
 * operation delegates to the worker, raises a base-class error event on failure and then rethrows.
 * The exception is RSD_CS137, whose get and set failures are absorbed.
 */
using RDTShared;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Module_PM1703MO1
{
    /// <summary>
    /// Implementation of connection to PM1703MO1 device.
    /// </summary>
    public class PM1703MO1ConnectionMulti : ADeviceConnectionMulti
    {
        #region Constant fields

        /// <summary>
        /// One worker is built in the constructor and serves every call, so the connection state
        /// lives in it across Connect, Disconnect and ResetConnectionContext.
        /// </summary>
        private readonly PM1703MO1Work _Dw;

        #endregion Constant fields

        #region Private fields

        /// <summary>
        /// Rebuilt by GetDeviceNames. FindSelectedDevice reads it, so discovery must run first; if
        /// it has not, the null dereference is caught there and reported as a connection error.
        /// </summary>
        private Dictionary<byte, string> _DeviceList;
        private DeviceInfo _SelectedDevice;

        #endregion Private fields

        #region Constructor

        public PM1703MO1ConnectionMulti(CultureInfo _Culture)
        {
            Culture = _Culture;
            // The same culture is stored for the localized error texts and passed to the worker.
            _Dw = new PM1703MO1Work(_Culture);
        }

        #endregion Constructor

        #region AConnection implementation

        /// <summary>
        /// Connect to looking device. You must call FindDevices first
        /// </summary>
        public override void Connect()
        {
            Exception ex;
            // Short-circuit evaluation keeps a null index away from the cast. A failure is
            // reported only through the event and is not thrown.
            if (ConnectedDeviceIndex == null || !_Dw.Connect((int) ConnectedDeviceIndex))
            {
                ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized",
                    Culture));
                InvokeConnectionError(ex);
            }
            else
            {
                InvokeConnected(null);
            }
        }

        /// <summary>
        /// Disconnect from device
        /// </summary>
        public override void Disconnect()
        {
            _Dw.Disconnect();
            InvokeDisonnected(null);
        }

        /// <summary>
        /// Retrieve history from device
        /// </summary>
        /// <returns>Records array</returns>
        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate,
            DateTime? endDate)
        {
            // A null end date means no upper bound. Both bounds are inclusive.
            endDate = endDate ?? DateTime.MaxValue;
            var history = GetHistory(deviceInfo);
            var doseHistory = new List<HistoryRecord>();

            // The whole history is read from the device and filtered here, keeping only records
            // whose Type is 3 or 4.
            foreach (var record in history)
            {
                if ((record.Type == 3 || record.Type == 4) &&
                    record.DateTime >= startDate && record.DateTime <= endDate)
                {
                    doseHistory.Add(record);
                }
            }

            return doseHistory;
        }

        /// <summary>
        /// Retrieve history from device
        /// </summary>
        /// <returns>Records array</returns>
        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            // Only GetHistory and SetDateTime call CheckDevice before touching the worker. Other
            // methods ignore their deviceInfo argument.
            CheckDevice(deviceInfo);
            try
            {
                var result = _Dw.GetHistory();
                return result;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                // A bare throw keeps the original stack trace after the event, so both subscribers
                // and the caller see the failure.
                throw;
            }
        }

        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            try
            {
                _Dw.ClearHistory();
            }
            catch (Exception ex)
            {
                // Clearing history reports its failure as a connection error, not a writing error.
                InvokeConnectionError(ex);
                throw;
            }
        }

        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            try
            {
                // The byte is cast straight to ConfigureParams without a range check.
                _Dw.SetDeviceParam((ConfigureParams) parameter, parameterValue);
            }
            catch (Exception ex)
            {
                // An RSD_CS137 failure is swallowed entirely: no event is raised and nothing is
                // thrown.
                if (parameter == (int) ConfigureParams.RSD_CS137)
                    return;
                InvokeDataWritingError(ex);
                throw;
            }
        }

        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            try
            {
                _Dw.SetDeviceParams(parameters);
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }
        }

        public override object GetDeviceParameter(byte parameter)
        {
            try
            {
                return _Dw.GetDeviceParam((ConfigureParams) parameter);
            }
            catch (Exception ex)
            {
                // An RSD_CS137 read failure yields a boxed double 0.0 in place of an error.
                if (parameter == (int) ConfigureParams.RSD_CS137)
                    return (double) 0.0;
                InvokeDataReadingError(ex);
                throw;
            }
        }


        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            try
            {
                // Because the caller's dictionary is passed by ref, the worker may replace the
                // reference the caller holds.
                _Dw.GetDeviceParams(ref parameters);
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime)
        {
            CheckDevice(deviceInfo);
            try
            {
                // Assigning the worker's DeviceTime property performs the write, so its failures
                // surface here as writing errors.
                _Dw.DeviceTime = dateTime;
            }
            catch (Exception ex)
            {
                InvokeDataWritingError(ex);
                throw;
            }
        }

        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            try
            {
                return _Dw.DeviceTime;
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        /// <summary>
        /// Provides dose value from device
        /// </summary>
        public override double GetDose(DeviceInfo deviceInfo)
        {
            try
            {
                return _Dw.GetDose();
            }
            catch (Exception ex)
            {
                InvokeDataReadingError(ex);
                throw;
            }
        }

        public override void ResetDose(DeviceInfo deviceInfo)
        {
            try
            {
                // A dose reset failure is reported as a connection error.
                _Dw.ClearDose();
            }
            catch (Exception ex)
            {
                InvokeConnectionError(ex);
                throw;
            }
        }

        #endregion AConnection implementation

        #region Methods

        public override void ResetConnectionContext()
        {
            // The worker is disconnected before the base class resets its own state.
            _Dw.Disconnect();
            base.ResetConnectionContext();
        }

        #endregion Methods

        #region protected methods

        protected override Dictionary<byte, string> GetDeviceNames()
        {
            try
            {
                // Any failure while listing devices is reported as a find timeout and then
                // rethrown.
                var deviceList = _Dw.DeviceList;

                // The map is replaced on each call. Keys are list positions, so three names
                // produce keys 0, 1 and 2.
                _DeviceList = new Dictionary<byte, string>(deviceList.Count);

                for (var i = 0; i < deviceList.Count; i++)
                {
                    _DeviceList.Add((byte) i, deviceList[i]);
                }
                return _DeviceList;
            }
            catch (Exception)
            {
                InvokeFindTimeout(null);
                throw;
            }
        }

        protected override DeviceInfo FindSelectedDevice(byte? selectedIndex)
        {
            Exception ex;
            try
            {
                if (_DeviceList.Count == 0)
                {
                    ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected",
                        Culture));
                    throw ex;
                }

                // A null index is rejected here. The index is compared against the list count
                // before any connection is attempted.
                if (selectedIndex == null || selectedIndex > _DeviceList.Count)
                {
                    ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected",
                        Culture));
                    throw ex;
                }

                // Storing the index before connecting lets a later Connect() reuse it, even if
                // this attempt fails.
                ConnectedDeviceIndex = selectedIndex;
                // The IR communication flag is cleared before every connection made from
                // discovery.
                _Dw.IsIrComm = false;
                if (!_Dw.Connect((int) ConnectedDeviceIndex))
                {
                    ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort",
                        Culture));
                    throw ex;
                }
                // DevInfo is read only after a successful Connect.
                _SelectedDevice = _Dw.DevInfo;

                return _SelectedDevice;
            }
            catch (Exception exception)
            {
                InvokeConnectionError(exception);
                throw;
            }
        }

        #endregion protected methods
    }
}
