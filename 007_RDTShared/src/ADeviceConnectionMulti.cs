/*
 * Picks one device from several and hands its index to FindSelectedDevice. A remembered
 * ConnectedDeviceIndex is reused when it is set. Otherwise GetDeviceNames is asked for the
 * candidates: a single entry is taken directly, and several entries open a modal choice dialog on
 * OwnerForm. ResetConnectionContext clears the remembered index and the owner form, so the next
 * FindDevice call lists the devices again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RDTShared.Properties;

namespace RDTShared
{
    public abstract class ADeviceConnectionMulti : ADeviceConnection
    {
        protected byte? ConnectedDeviceIndex;
        protected int HistoryErrors;

        protected abstract Dictionary<byte, string> GetDeviceNames();
        protected abstract DeviceInfo FindSelectedDevice(byte? selectedIndex);

        public sealed override DeviceInfo FindDevice()
        {
            byte? selectedIndex = null;

            MethodInvoker mw;

            if (ConnectedDeviceIndex != null)
            {
                selectedIndex = ConnectedDeviceIndex;
            }
            else
            {
                try
                {
                    var devNames = GetDeviceNames();
                    // An empty device list returns null, while a missing choice throws at the
                    // check after the try block.
                    if (devNames.Count == 0) return null;
                    if (devNames.Count == 1)
                    {
                        foreach (KeyValuePair<byte, string> pair in devNames)
                        {
                            selectedIndex = pair.Key;
                            break;
                        }
                    }
                    else if (OwnerForm != null && !OwnerForm.IsDisposed)
                    {
                        // The dialog is built and shown inside Invoke so it runs on OwnerForm's UI
                        // thread. Invoke waits until the dialog closes, so selectedIndex is
                        // already set when the null check runs.
                        mw = delegate
                                 {
                                     SelectDeviceByIndex sddb = new SelectDeviceByIndex(devNames);
                                     sddb.Closing += (e, r) =>
                                     {
                                         if (sddb.DialogResult == DialogResult.OK)
                                             selectedIndex = sddb.SelectedIndex;
                                     };
                                     sddb.ShowDialog();
                                 };
                        OwnerForm.Invoke(mw);
                    }
                }
                catch (Exception)
                {
                    // Any exception from listing devices or from the dialog is replaced by this
                    // localized message, and the inner exception is not kept.
                    throw new Exception(Resources.CantFindDeviceOnAvailablePorts);
                }
            }
            // This throws when several devices exist but OwnerForm is null or disposed, or when
            // the dialog closes without OK.
            if (!selectedIndex.HasValue) throw new Exception(Resources.DeviceToProcessIsNotSelected);
            return FindSelectedDevice(selectedIndex);
        }

        public override int HistoryReadingErrors => HistoryErrors;

        public override void ResetConnectionContext()
        {
            ConnectedDeviceIndex = null;
            OwnerForm = null;
        }
    }
}
