using System;
using BrabeRen.DetectorClasses.SpectrFolder;

namespace BrabeRen.DetectorClasses
{
    /// <summary>
    /// Unknow is kept as spelled; renaming it would break callers that reference it.
    /// </summary>
    public enum DetectorType
    {
        GammaDetector, Unknow
    }

    /// <summary>
    /// Detector calls go through the dosimeter's serial number; the detector is reached through
    /// that device, not addressed on its own.
    /// </summary>
    public interface IDetectorExchange
    {
        String GetDetectorVersion(String serial);
        DetectorInfo GetDetectorInfo(String serial);
        /// <summary>
        /// Reads detector params and returns ready-to-use DetectorParams structure
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        DetectorParams GetDetectorParams(String serial);
        /// <summary>
        /// SYNC function which sets detector params
        /// after read and modify normal to read structure
        /// </summary>
        /// <param name="serial">Device serial number</param>
        /// <param name="paramsScToSet">New modified params that you need to store for PM13XX device and associated detector</param>
        void SetDetectorParams(String serial, DetectorParams paramsScToSet); 
    }
}
