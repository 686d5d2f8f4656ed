/*
 * Holds one spectrum: channel counts, timing, temperature, device number, FWHM reference points
 * and an energy calibration that defaults to (0, 4.8, 0). DeepCopy returns an instance that shares
 * no list, calibration or string object with its source.
 */
using System;
using System.Collections.Generic;

namespace BrabeRen.DetectorClasses.SpectrFolder
{
    public class SpectrSpe : ISpectr
    {
        private CEnergyCalibration _energyCalibration = new CEnergyCalibration(0, 4.8m, 0);

        public SpectrSpe()
        {
            ENER1 = 122;
            ENER2 = 662;

            FWHM1 = 40;
            FWHM2 = 50;

            SpectrFileName = string.Empty;
            SpectrDeviceNumber = string.Empty;
        }

        public IEnergyCalibration EnergyCalibration
        {
            get { return _energyCalibration; }
            // Any implementation is stored as a CEnergyCalibration with the same coefficients.
            set { _energyCalibration = value == null ? null : new CEnergyCalibration(value.CfA, value.CfB, value.CfC); }
        }

        public Int16 Temperature { get; set; }

        public UInt16 CPS { get; set; }

        public List<UInt16> SpectrData { get; set; }

        public decimal ENER1 { get; set; }

        public decimal ENER2 { get; set; }

        public decimal FWHM1 { get; set; }

        public decimal FWHM2 { get; set; }

        public uint LiveTime { get; set; }

        public DateTime StartTime { get; set; }

        public uint RealTime { get; set; }

        public String SpectrFileName { get; set; }

        public string SpectrDeviceNumber { get; set; }

        public SpectrSpe DeepCopy()
        {
            // MemberwiseClone copies the value properties, and the calibration, list and strings
            // are then replaced by fresh copies. The calibration, SpectrData and both names must
            // be non-null, or these lines throw.
            var result = (SpectrSpe)MemberwiseClone();
            result.EnergyCalibration = new CEnergyCalibration(_energyCalibration.CfA, _energyCalibration.CfB, _energyCalibration.CfC);
            result.SpectrData = new List<ushort>(SpectrData);
            result.SpectrFileName = string.Copy(SpectrFileName);
            result.SpectrDeviceNumber = string.Copy(SpectrDeviceNumber);
            return result;
        }
    }

}
