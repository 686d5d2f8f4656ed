#region

using System;
using System.Collections.Generic;

#endregion

namespace RadiationDoseTracker.Database
{
    /// <summary>
    ///     Parameters of the NewHistoryAdded event.
    /// </summary>
    [Serializable]
    public struct NewHistoryAddedArgs
    {
        public DateTime EndDate;
        public DateTime StartDate;
        public RDTDataSet.UsersRow User;
        public List< RDTDataSet.HistoryRow > Rows;
    }

    /// <summary>
    ///     This delegate covers all events which return history which a new device was assigned to the user or removed
    ///     from them.
    /// </summary>
    public delegate void NewHistoryAdded(object sender, NewHistoryAddedArgs args);
}

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    ///     The method that will handle the Threshold exceeded event.
    /// </summary>
    /// <param name="thresholdUserView">Group allowance threshold exceeded User Control.</param>
    public delegate void ThresholdGroupExceeded(ThresholdGroupView thresholdUserView);

    /// <summary>
    ///     The method that will handle the Threshold exceeded event.
    /// </summary>
    /// <param name="thresholdUserView">User allowance threshold exceeded User Control.</param>
    public delegate void ThresholdUserExceeded(ThresholdUserView thresholdUserView);
}
