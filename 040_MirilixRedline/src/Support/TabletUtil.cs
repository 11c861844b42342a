/*
 * Answers three platform questions about pen and handwriting support: whether the Tablet SDK can
 * be used on this OS and process, whether a handwriting recognizer for language 1033 is installed,
 * and whether the machine reports itself as a tablet. The recognizer probe runs once in the static
 * constructor and is cached in RECOGNIZER_EXISTS. The probe first consults SupportsTabletSDK, and
 * both probes report any exception through PDFUtil.Report.Err and answer false.
 */
using System;
using Mirilix.Utilities;
using Microsoft.Ink;
using DradeZa.Util;
using Mirilix.Utilities.Interop;

namespace Mirilix.Redline.Support
{
    public static class TabletUtil
    {
        static public bool RECOGNIZER_EXISTS;
        /// <summary>
        /// Runs before the first access to any static member, including IsTabletPC, so the
        /// recognizer probe happens once per process and its result stays fixed afterwards.
        /// </summary>
        static TabletUtil()
        {
            RECOGNIZER_EXISTS = RecognizerExists();
        }
        public static bool SupportsTabletSDK
        {
            // Non-X64 processes always qualify, and X64 qualifies only when the OS major version
            // is 6 or higher; for example, major version 5 on X64 gives false.
            get
            {
                //Recognizers are not available on XP.
                bool vistaOS = Environment.OSVersion.Version.Major >= 6;
                //MonkeyHook is not available on X64
                if (Win32Util.IsX64 == false)
                    return true;
                else
                    return vistaOS;
            }
        }

        private static bool RecognizerExists()
        {
            return RecognizerExists(1033);
        }

        private static bool RecognizerExists(short language)
        {
            if (SupportsTabletSDK)
            {
                try
                {
                    Recognizers recognizers = new Recognizers();
                    if (recognizers != null && recognizers.Count > 0)
                    {
                        //go through each recognizer to test to make sure the
                        //specified language is found supported on this os.
                        foreach (Recognizer r in recognizers)
                        {
                            // Only the first entry of each recognizer's language list is compared,
                            // so a recognizer that lists the language second does not count.
                            short[] languages = r.Languages;
                            if (languages != null && languages.Length > 0)//just makes sure the array is not null or empty
                                if (languages[0] == language)
                                    return true;
                        }
                        return false;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }
            else
                return false;
        }

        public static bool IsTabletPC
        {
            get
            {
                try
                {
                    // Any nonzero result for metric 86 counts as a tablet, and a failed call is
                    // reported and treated as not a tablet.
                    return User32.GetSystemMetrics(86) != 0;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }
        }
    }
}
