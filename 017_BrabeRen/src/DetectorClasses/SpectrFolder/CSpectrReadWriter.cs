/*
 * Writes and reads spectra in two line-based text formats: an SPE layout where each "$NAME:" or
 * "Name:" header line is followed by its value lines, and a bare TXT layout of one number per
 * line. The savers create a missing target folder and overwrite any existing file. The loaders
 * return null when the file is missing or its channel block cannot be found or read. They restore
 * only the file name, the channel list and a time value, so all other SpectrSpe properties keep
 * their constructor defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;


namespace BrabeRen.DetectorClasses.SpectrFolder
{
    public static class CSpectrReadWriter
    {
        /// <summary>
        /// Channel count of the SPE "$DATA:" block: the range line always reads "0 1023", and
        /// shorter spectra are padded to this length.
        /// </summary>
        private const uint MaxSpectrSize = 1024;

        public static void SaveToSpeFile(string SaveFileName, SpectrSpe spec)
        {
            string dir = new System.IO.FileInfo(SaveFileName).DirectoryName;
            if (dir != null && !System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            // Declared outside the try so the finally can flush it; if the writer cannot be
            // created it stays null and only the using block disposes the stream.
            StreamWriter fs = null;
            using (FileStream fStream = File.Open(SaveFileName, FileMode.Create, FileAccess.Write))
            {
                try
                {
                    fs = new StreamWriter(fStream, System.Text.Encoding.UTF8);

                    fs.WriteLine("$MCA_166_ID:");
                    fs.WriteLine(spec.SpectrDeviceNumber);

                    fs.WriteLine("$SPEC_REM:");
                    fs.WriteLine("");
                    fs.WriteLine("$DATE_MEA:");
                    fs.WriteLine(DateTime.Now.ToLongDateString());

                    // LiveTime is written twice on one line; LoadFromSpeFile reads the first value
                    // back into RealTime.
                    fs.WriteLine("$MEAS_TIM:");
                    fs.Write(spec.LiveTime.ToString(CultureInfo.InvariantCulture));
                    fs.Write(" ");
                    fs.WriteLine(spec.LiveTime.ToString(CultureInfo.InvariantCulture));

                    fs.WriteLine("$TEMP:");
                    fs.WriteLine((int)spec.Temperature);

                    // With a null SpectrData the "$DATA:" section is left out, so LoadFromSpeFile
                    // returns null for the file.
                    if (spec.SpectrData != null)
                    {
                        fs.WriteLine("$DATA:");
                        fs.WriteLine("0 " + (MaxSpectrSize - 1).ToString(CultureInfo.InvariantCulture));
                        // Every entry is written, even past 1024; the padding loop runs only for
                        // shorter lists.
                        foreach (var item in spec.SpectrData)
                        {
                            fs.WriteLine((int)item);
                        }

                        // дополняем нулями до 1024
                        for (var i = spec.SpectrData.Count; i < MaxSpectrSize; i++)
                        {
                            fs.WriteLine("0");
                        }
                    }

                    fs.WriteLine("$IDENTIFY_PARAMETER:");
                    fs.WriteLine("\"output\"");

                    fs.WriteLine("Peaksuchempfindlichkeit:");
                    fs.WriteLine("3.1");

                    fs.WriteLine("Peaksuchaufloesung:");
                    fs.WriteLine("1.0");

                    fs.WriteLine("Temperaturschwankungen:");
                    fs.WriteLine("1.0");

                    fs.WriteLine("FWHM_FWHM1:");
                    fs.WriteLine(spec.FWHM1.ToString(CultureInfo.InvariantCulture));

                    fs.WriteLine("FWHM_FWHM2:");
                    fs.WriteLine(spec.FWHM2.ToString(CultureInfo.InvariantCulture));

                    fs.WriteLine("FWHM_EXP1:");
                    fs.WriteLine("0");

                    fs.WriteLine("FWHM_EXP2:");
                    fs.WriteLine("0");

                    fs.WriteLine("FWHM_Energie1:");
                    fs.WriteLine(spec.ENER1.ToString(CultureInfo.InvariantCulture));

                    fs.WriteLine("FWHM_Energie2:");
                    fs.WriteLine(spec.ENER2.ToString(CultureInfo.InvariantCulture));

                    // CEnergyCalibration
                    fs.WriteLine("$ENER_FIT:");
                    // CEnergyCalibration.ToString gives the three coefficients with two decimals
                    // and a '.' separator, e.g. "0.00 4.80 0.00" for the default calibration.
                    fs.WriteLine(spec.EnergyCalibration.ToString());

                    // calc channel numbers 1408 and 344.28
                    fs.WriteLine("$ENER_DATA:");
                    fs.WriteLine("2");

                    var nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };
                    // The channel for an energy is (E - CfA) / CfB, using only the linear terms.
                    // With the default CfA 0 and CfB 4.8, 1408 gives "293.333 1408" and 344.28
                    // gives "71.725 344.28". A zero CfB gives a double infinity, not an exception.
                    fs.WriteLine(string.Format(nfi, "{0:0.00#} 1408", (1408 - (double)spec.EnergyCalibration.CfA) / (double)spec.EnergyCalibration.CfB));
                    fs.WriteLine(string.Format(nfi, "{0:0.00#} 344.28", (344.28 - (double)spec.EnergyCalibration.CfA) / (double)spec.EnergyCalibration.CfB));
                }
                // Write errors are passed on to the caller, because the file may have been
                // left partial.
                finally
                {
                    if (fs != null)
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
        }

        public static ISpectr LoadFromSpeFile(string fileName)
        {
            var s = new SpectrSpe();

            if (!File.Exists(fileName))
            {
                return null;
            }

            var res = new List<string>(File.ReadLines(fileName));

            s.SpectrFileName = fileName;

            try
            {
                // The first space-separated token after the first "$MEAS_TIM:" header, matched
                // case-insensitively, is used. If the header, that line or a numeric token is
                // missing, the catch sets 0.
                s.RealTime = Convert.ToUInt32(
                    res.SkipWhile(x => string.Compare("$MEAS_TIM:", x, StringComparison.OrdinalIgnoreCase) != 0)
                        .Skip(1).First().Split(' ')[0].Trim());
            }
            catch (Exception)
            {
                s.RealTime = 0;
            }

            Int16 count = 0;
            // получить количество элеметов с этой строки 
            var beginIdx = res.IndexOf("$DATA:");
            // Unlike "$MEAS_TIM:", "$DATA:" must match exactly, case included.
            if (beginIdx < 0)
            {
                return null;
            }
            // начало 
            beginIdx += 1;
            if (beginIdx >= res.Count)
            {
                return null;
            }
            var str = res[beginIdx];
            // The first positive Int16 token becomes count, the last channel index: for "0 1023",
            // "0" is skipped and 1023 is taken. If no token qualifies, count keeps the value the
            // last TryParse left, which is 0 on a failure.
            foreach (var i in str.Split(' '))
            {
                if (!Int16.TryParse(i, out count) || count <= 0) continue;
                // ok found end
                break;
            }

            beginIdx += 1;

            // count+1 data lines must follow the range line. For example, with "$DATA:" at index
            // 10, "0 1023" needs more than 1035 lines.
            if (beginIdx + count >= res.Count)
                return null;

            try
            {
                ushort res1;
                // Lines that do not parse as a ushort become 65535. The Where keeps every value,
                // so the list holds exactly count+1 entries. A negative count makes GetRange
                // throw, and the method returns null.
                s.SpectrData =
                    new List<ushort>(res.GetRange(beginIdx, count + 1).Select(x => x != null && ushort.TryParse(x, out res1) ? res1 : ushort.MaxValue).Where(y => y <= ushort.MaxValue));
            }
            catch (Exception)
            {
                return null;
            }

            return s;
        }

        /// <summary>
        /// Сохранение спектра в TXT-файл
        /// </summary>
        /// <param name="SaveFileName">Имя файла для сохранения спектра</param>
        /// <param name="spec">спектр</param>
        public static void SaveToTxtFile(string SaveFileName, SpectrSpe spec)
        {
            string dir = new System.IO.FileInfo(SaveFileName).DirectoryName;
            if (dir != null && !System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            StreamWriter fs = null;
            using (FileStream fStream = File.Open(SaveFileName, FileMode.Create, FileAccess.Write))
            {
                try
                {

                    fs = new StreamWriter(fStream, System.Text.Encoding.UTF8);
                    // The caller's own list is changed: channel 0 is replaced by RealTime, cut to
                    // 16 bits. A null or empty SpectrData throws here.
                    spec.SpectrData[0] = (ushort)spec.RealTime;
                    foreach (var item in spec.SpectrData)
                    {
                        fs.WriteLine((int)item);
                    }
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Flush();
                        fs.Close();
                    }
                }
            }
        }

        public static ISpectr LoadFromTxtFile(string fileName)
        {
            var s = new SpectrSpe();

            if (!File.Exists(fileName))
            {
                return null;
            }

            var res = new List<string>(File.ReadLines(fileName));

            if (res.Count < 100) return null;
			
            s.SpectrFileName = fileName;
            s.RealTime = 0;

            // Every line counts as a channel. The Int16 cast wraps counts above 32767; for
            // example, 40000 becomes -25536, GetRange throws and the method returns null.
            Int16 count = (Int16)res.Count;
            // получить количество элеметов с этой строки 
            var beginIdx = 0;
            
            // начало 
            try
            {
                ushort res1;
                s.SpectrData =
                    new List<ushort>(res.GetRange(beginIdx, count).Select(x => x != null && ushort.TryParse(x, out res1) ? res1 : ushort.MaxValue).Where(y => y <= ushort.MaxValue));
            }
            catch (Exception)
            {
                return null;
            }

            // Channel 0 holds the time written by SaveToTxtFile and also stays in SpectrData.
            s.RealTime = s.SpectrData[0];
            return s;
        }}
}
