/*
 * Declares shared delegate signatures for info requests and the start and end of data reading, an
 * enum of tree node kinds, and a plain record for one row of group history. That record holds a
 * date, user, instrument, the month dose as text, an operator flag and a note.
 */
#region

using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ImgLib;
using Microsoft.Reporting.WinForms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Properties;
using RDTShared;

#endregion

namespace RadiationDoseTracker.Forms
{
    public delegate void UserInfoRequested(object sender, RDTDataSet.UsersRow user);

    public delegate void GroupInfoRequested(object sender, RDTDataSet.UserGroupsRow group);

    public delegate void DeviceClassInfoRequested(object sender, IDeviceClass deviceClass);

    public delegate void StartReadingData();

    public delegate void EndReadingData();

    /// <summary>
    /// Node kinds for a tree: a root and item kind for groups, a root and item kind for device
    /// classes, and single users.
    /// </summary>
    public enum TreeNodeType
    {
        GROUPROOT,
        GROUP,
        USER,
        DEVICESROOT,
        DEVICECLASS
    }
}

namespace RadiationDoseTracker.Forms.Components
{
    internal class GroupHistoryRec
    {
        public long Number { get; set; }

        public DateTime Date { get; set; }

        public string UserName { get; set; }

        public string InstrumentName { get; set; }

        public string MonthDose { get; set; }

        public bool IsOperator { get; set; }

        public string Note { get; set; }
    }
}
