using System;
using System.Collections.Generic;

namespace BrabeRen.DetectorClasses.SpectrFolder
{    
    /// <summary>
    /// CfA, CfB and CfC are three coefficients of the channel-to-energy calibration; they are
    /// Decimal, so stored values keep their exact decimal digits.
    /// </summary>
    public interface IEnergyCalibration
    {
        /// <summary>    
        /// CfA - first channel coefficient in Energy calibration  
        /// </summary>        
        Decimal CfA { get; set; }
        /// <summary>    
        /// CfB - second channel coefficient in Energy calibration  
        /// </summary>    
        Decimal CfB { get; set; }
        /// <summary>    
        /// CfC - third channel coefficient in Energy calibration  
        /// </summary> 
        Decimal CfC { get; set; }
    }
    /// <summary>
    /// One spectrum with its measurement context: counts per channel, detector temperature and
    /// count rate from the last exchange, timing, and the energy calibration that gives the
    /// channels their energies.
    /// </summary>
    public interface ISpectr
    {
        /// <summary>    
        /// Temperature (last DetectorExchange)  
        /// </summary>        
        Int16 Temperature { get; set; }
        /// <summary>    
        /// CPS (last DetectorExchange)
        /// </summary>  
        UInt16 CPS { get; set; }
        /// <summary>    
        /// SpectrData
        /// </summary>  
        List<UInt16> SpectrData { get; set; }
        /// <summary>    
        /// ENER1
        /// </summary>   
        Decimal ENER1 { get; set; }
        /// <summary>    
        /// ENER2 
        /// </summary>    
        Decimal ENER2 { get; set; }
        /// <summary>    
        /// FWHM1    
        /// </summary>    
        Decimal FWHM1 { get; set; }
        /// <summary>    
        /// FWHM2
        /// </summary>    
        Decimal FWHM2 { get; set; }
        /// <summary>                                                 /// 
        /// LiveTime 
        /// </summary>                                                /// 
        UInt32 LiveTime { get; set; }
        /// <summary>                            /// 
        /// StartTime
        /// </summary>                                                /// 
        DateTime StartTime { get; set; }
        /// <summary>                                                 /// 
        /// RealTime
        /// </summary>                                                /// 
        UInt32 RealTime { get; set; }
        /// <summary>                                                 /// 
        /// SpectrFileName
        /// </summary>                                                /// 
        String SpectrFileName { get; set; }
        /// <summary>                                                 /// 
        /// EnergyCalibration                                               
        /// </summary>                                                /// 
        IEnergyCalibration EnergyCalibration { get; set; }
        /// <summary>                                                 /// 
        /// SpectrDeviceNumber                                            /// 
        /// </summary>                                                /// 
        String SpectrDeviceNumber { get; set; }    
    }
}
