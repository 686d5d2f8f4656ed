/*
 * Adapts the shared multi-device connection base to one PM1621Work instance, which performs every
 * exchange with the device. Each public operation checks the device, delegates to that worker, and
 * on failure raises the matching base error event before rethrowing. GetDeviceNames fills
 * _DeviceList with zero-based indexes. FindSelectedDevice then stores the chosen index in
 * ConnectedDeviceIndex and connects, so Connect only succeeds after a device has been selected.
 * Bulk parameter reads and writes run their per-parameter calls inside a status-query bracket on
 * the worker, and single reads or writes of the Rate parameter swallow their failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RDTShared;
using Module_PM1621.Properties;
using System.Globalization;

namespace Module_PM1621
{
    public class PM1621ConnectionMulti : ADeviceConnectionMulti
    {
        #region private fields
        /// <summary>
        /// The single worker shared by every method here; it is built with the same culture as the
        /// connection.
        /// </summary>
        readonly PM1621Work _Dw;
        /// <summary>
        /// Index-to-name map rebuilt by GetDeviceNames; FindSelectedDevice reads its Count, so it
        /// must be built first.
        /// </summary>
        Dictionary<byte, String> _DeviceList;
        /// <summary>
        /// Set from the worker's DevInfo only after a successful connect in FindSelectedDevice.
        /// </summary>
        DeviceInfo _SelectedDevice;
        #endregion

        public PM1621ConnectionMulti(CultureInfo _Culture)
        {
            // Culture selects the language of the resource messages used in the exceptions raised
            // below.
            Culture = _Culture;
            _Dw = new PM1621Work(_Culture);
        }

        #region IDeviceConnection Members

        public override void Connect()
        {
            // With no selected index the worker is not called at all; both failure cases raise a
            // connection error and return instead of throwing.
            if (ConnectedDeviceIndex == null || !_Dw.Connect(ConnectedDeviceIndex.Value))
            {
                Exception ex = new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("ConnectionIsNotInitialized", Culture));
                base.InvokeConnectionError(ex);
                return;
            }
            // The connected event fires only after the worker reported a successful connect.
            base.InvokeConnected(null);
        }

        public override void Disconnect()
        {
            _Dw.Disconnect();
            base.InvokeDisonnected(null);
        }

        public override List<HistoryRecord> GetDoseHistory(DeviceInfo deviceInfo, DateTime startDate, DateTime? endDate)
        {
            // A null endDate removes the upper bound, so every record at or after startDate can
            // pass.
            endDate = endDate ?? DateTime.MaxValue;
            // The full history is read from the device on each call and filtered in memory.
            List<HistoryRecord> fullHist = GetHistory(deviceInfo);
            List<HistoryRecord> hist = new List<HistoryRecord>();
            foreach (HistoryRecord hr in fullHist)
            {
                // Only records whose Type is 3 or 4 and whose time lies in the inclusive range
                // from startDate to endDate are kept.
                if ((hr.Type == 3 || hr.Type == 4) && hr.DateTime >= startDate && hr.DateTime <= endDate.Value)
                    hist.Add(hr);
            }
            return hist;
        }

        public override List<HistoryRecord> GetHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                List<HistoryRecord> hist = _Dw.GetHistory();
                return hist;
            }
            catch (Exception ex)
            {
                // The reading event is raised first, then throw; rethrows the same exception with
                // its original stack.
                base.InvokeDataReadingError(ex);
                throw;
            }
        }

        public override void ClearHistory(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                _Dw.ClearHistory();
            }
            catch (Exception ex)
            {
                // A failed clear is reported as a connection error, not as a writing error.
                base.InvokeConnectionError(ex);
                throw;
            }
        }

        public override void SetDeviceParameter(byte parameter, object parameterValue)
        {
            try
            {
                // The byte is cast straight to ConfigureParams, so its value must match one of
                // that enum's numbers.
                _Dw.SetDeviceParam((ConfigureParams)parameter, parameterValue);
            }
            catch (Exception ex)
            {
                // A failed write of Rate is dropped with no event and no exception; any other
                // parameter raises a writing error and rethrows.
                if (parameter != (byte)ConfigureParams.Rate)
                {
                    base.InvokeDataWritingError(ex);
                    throw;
                }
            }
        }

        public override void SetDeviceParameters(DeviceInfo deviceInfo, Dictionary<byte, object> parameters)
        {
            try
            {
                CheckDevice(deviceInfo);
                // The bracket must be opened before the writes and closed after them, even when
                // a write throws.
                _Dw.StatusQueryMode = true;
                _Dw.StartBitQuery(151);
                _Dw.StartBitQuery(153);
                _Dw.StartBitQuery(167);
                _Dw.StartBitQuery(168);
                _Dw.StartBitQuery(169);
                try
                {
                    // Each entry goes through SetDeviceParameter, so the Rate rule applies per
                    // entry; the first other failure stops the loop and later entries are not
                    // written.
                    foreach (byte key in parameters.Keys)
                        this.SetDeviceParameter(key, parameters[key]);
                }
                finally
                {
                    _Dw.StatusQueryMode = false;
                    _Dw.EndBitQuery(151);
                    _Dw.EndBitQuery(153);
                    _Dw.EndBitQuery(167);
                    _Dw.EndBitQuery(168);
                    _Dw.EndBitQuery(169);
                }
            }
            catch (Exception ex)
            {
                base.InvokeDataWritingError(ex);
                throw;
            }
        }

        public override object GetDeviceParameter(byte parameter)
        {
            try
            {
                return _Dw.GetDeviceParam((ConfigureParams)parameter);
            }
            catch (Exception ex)
            {
                if (parameter != (byte)ConfigureParams.Rate)
                {
                    base.InvokeDataReadingError(ex);
                    throw;
                }
            }
            // Reached only when a Rate read failed; the caller gets 0d instead of an exception.
            return 0d;
        }

        public override void GetDeviceParameters(DeviceInfo deviceInfo, ref Dictionary<byte, object> parameters)
        {
            // CheckDevice runs outside the try, so its exception propagates without raising a
            // reading event.
            CheckDevice(deviceInfo);
            try
            {
                _Dw.StatusQueryMode = true;
                _Dw.StartBitQuery(151);
                _Dw.StartBitQuery(153);
                _Dw.StartBitQuery(167);
                _Dw.StartBitQuery(168);
                _Dw.StartBitQuery(169);
                try
                {
                    // The keys are copied first because assigning parameters[key] while
                    // enumerating the dictionary would make the enumerator throw
                    // InvalidOperationException.
                    List<byte> keys = new List<byte>();
                    foreach (var item in parameters)
                        keys.Add(item.Key);
                    foreach (byte key in keys)
                        parameters[key] = GetDeviceParameter(key);
                }
                finally
                {
                    _Dw.StatusQueryMode = false;
                    _Dw.EndBitQuery(151);
                    _Dw.EndBitQuery(153);
                    _Dw.EndBitQuery(167);
                    _Dw.EndBitQuery(168);
                    _Dw.EndBitQuery(169);
                }
            }
            catch (Exception ex)
            {
                base.InvokeDataReadingError(ex);
                throw;
            }
        }

        public override void SetDateTime(DeviceInfo deviceInfo, DateTime dateTime)
        {
            CheckDevice(deviceInfo);
            try
            {
                // The new time is written through the worker's DeviceTime setter.
                _Dw.DeviceTime = dateTime;
            }
            catch (Exception ex)
            {
                base.InvokeDataWritingError(ex);
                throw;
            }
        }

        public override DateTime? GetDateTime(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            try
            {
                // The time is read as the DateTime parameter; if the returned object is not a
                // DateTime, the cast throws InvalidCastException, which is reported and rethrown
                // below.
                var date = GetDeviceParameter((byte)ConfigureParams.DateTime);
                return (DateTime)date;
            }
            catch (Exception ex)
            {
                base.InvokeDataReadingError(ex);
                throw;
            }
        }

        public override double GetDose(DeviceInfo deviceInfo)
        {
            CheckDevice(deviceInfo);
            try
            {
                return _Dw.GetDose();
            }
            catch (Exception ex)
            {
                base.InvokeDataReadingError(ex);
                throw;
            }
        }

        public override void ResetDose(DeviceInfo deviceInfo)
        {
            try
            {
                CheckDevice(deviceInfo);
                _Dw.ClearDose();
            }
            catch (Exception ex)
            {
                // Like ClearHistory, a failed dose reset is reported as a connection error.
                base.InvokeConnectionError(ex);
                throw;
            }
        }
        #endregion

        public override void ResetConnectionContext()
        {
            // The worker is disconnected before the base context is reset; unlike Disconnect, no
            // disconnected event is raised.
            _Dw.Disconnect();
            base.ResetConnectionContext();
        }

        #region Protected methods
        protected override Dictionary<byte, string> GetDeviceNames()
        {
            try
            {
                // Each name's position in the worker's list becomes its byte key, so a list of two
                // names yields keys 0 and 1.
                var devNames = _Dw.DeviceList;
                _DeviceList = new Dictionary<byte, string>(devNames.Count);
                for (int i = 0; i < devNames.Count; i++)
                {
                    _DeviceList.Add((byte)i, devNames[i]);
                }

                return _DeviceList;
            }
            catch (Exception)
            {
                // Any enumeration failure raises the find-timeout event with no exception
                // attached, then rethrows.
                base.InvokeFindTimeout(null);
                throw;
            }
        }

        protected override DeviceInfo FindSelectedDevice(byte? selectedIndex)
        {
            try
            {
                if (_DeviceList.Count == 0)
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                if (selectedIndex == null || selectedIndex > _DeviceList.Count || selectedIndex == null)
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("DeviceToProcessIsNotSelected", Culture));
                // The index is stored before connecting, so later Connect calls reuse it even if
                // this connect fails.
                ConnectedDeviceIndex = (byte)selectedIndex;
                // IsIrComm is cleared on the worker before the connect call below.
                _Dw.IsIrComm = false;
                if (!_Dw.Connect(ConnectedDeviceIndex.Value))
                    throw new Exception(RDTShared.Properties.Resources.ResourceManager.GetString("CantIntializePort", Culture));
                _SelectedDevice = _Dw.DevInfo;
                return _SelectedDevice;
            }
            catch (Exception ex)
            {
                base.InvokeConnectionError(ex);
                throw;
            }
        }

        #endregion
    }
}
