namespace PM1211
{
    /// <summary>
    /// Parameter numbers of DeviceConnection.Set/GetDeviceParameter: the ConfigureParams bytes that
    /// ConfigureDevice passes in.
    /// </summary>
    enum DeviceParameter : byte
    {
        MeasUnits = (byte)ConfigureParams.MU_SV,
        HistoryStep = (byte)ConfigureParams.OVERLAY_STEP,
        DERThreshOffOn = (byte)ConfigureParams.DOSE_RATE_TH1_ENABLED,
        DERThreshSecondOffOn = (byte)ConfigureParams.DOSE_RATE_TH2_ENABLED,
        DEThreshOffOn = (byte)ConfigureParams.DOSE_TH1_ENABLED,
        DEThreshSecondOffOn = (byte)ConfigureParams.DOSE_TH2_ENABLED,
        DERThreshFirst = (byte)ConfigureParams.DOSE_RATE_TH1,
        DERThreshSecond = (byte)ConfigureParams.DOSE_RATE_TH2,
        DEThreshFirst = (byte)ConfigureParams.DOSE_TH1,
        DEThreshSecond = (byte)ConfigureParams.DOSE_TH2,
        HistoryMode = (byte)ConfigureParams.OVERLAY_MODE,
        // The four lock bits of the device, in the order of the screen's lock parameters.
        LockOffOn = (byte)ConfigureParams.BLOCK_DOSETH_CHANGE,
        LockMemView = (byte)ConfigureParams.BLOCK_DOSERATE_CHANGE,
        LockMemEvent = (byte)ConfigureParams.BLOCK_OVERLAY,
        LockReset = (byte)ConfigureParams.BLOCK_CLEAR
    }
}
