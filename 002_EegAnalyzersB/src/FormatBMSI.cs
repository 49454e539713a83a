#region Using Directives

using System;
using System.IO.Ports;

#endregion

namespace EegAnalyzersB
{
    /// <summary>
    /// This class delegates methods to the EegDataInfoBMSI class
    /// to determine if the file is a viable data file
    /// and if so to return the eeg data file 
    /// information to the callers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormatBMSI
    {
        /// <summary>
        /// This method uses the EegDataInfoBMSI class
        /// to determine if the indicated
        /// file is a viable data file.
        /// This method does not throw an exception but
        /// checks if data file information could be obtained
        /// and if not it returns false.
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static bool IsBMSIFile(string inputPath)
        {
            Exception ex = null;
            // The exception is discarded here; only whether information could be obtained decides
            // the result.
            EegDataInfoBMSI eegDataInfo = GetEegDataInfo(inputPath, ref ex);
            if (eegDataInfo != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// This method uses the EegDataInfoBMSI class
        /// to determine if the indicated file is a viable
        /// data file and if so it returns the eeg data file 
        /// information.
        /// </summary>
        /// <param name="inputFilePath"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static EegDataInfoBMSI GetEegDataInfo(string inputFilePath, ref Exception ex)
        {
            // The constructor is given 0ul, null and true; what those arguments mean is decided
            // inside EegDataInfoBMSI, so check that class before changing them.
            EegDataInfoBMSI timingInfo = new EegDataInfoBMSI(inputFilePath, 0ul, null, true);
            if (timingInfo.Valid)
            {
                // Clear ex on success so a value the caller passed in is never mistaken for a
                // failure.
                ex = null;
                return timingInfo;
            }
            else
            {
                // On failure the caller gets null and the exception recorded by EegDataInfoBMSI,
                // so the reason is handed back instead of thrown.
                ex = timingInfo.Exception;
                return null;
            }
        }

    }
}
