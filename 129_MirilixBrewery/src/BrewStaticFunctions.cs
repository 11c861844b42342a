/*
 * Instance wrapper whose methods each forward to one static call on JobOptions, PageSizeConfig or
 * Utilities and return its result unchanged. No state is kept between calls.
 */
using System.Windows.Forms;
using Mirilix.Brewery.Printer;

namespace Mirilix.Brewery
{
    public class BrewStaticFunctions
    {
        public JobOptions LoadJobOptions(string pFullPathFileName)
        {
            return JobOptions.Load(pFullPathFileName);
        }

        /// <summary>
        /// Loads job options by application name and job-options name, rather than by full path.
        /// </summary>
        public JobOptions LoadJobOptions(string pAppName, string pJobOptions)
        {
            return JobOptions.Load(pAppName, pJobOptions);
        }

        public JobOptions FindBestJobOptions(string pAppName, string pExeName)
        {
            return JobOptions.FindBest(pAppName, pExeName);
        }

        public long GetPrinterSyncronizeTime()
        {
            return PageSizeConfig.GetSyncronizeTime();
        }

        public bool IsFileLocked(string pFile)
        {
            // Always passes false as the second argument of Utilities.IsFileLocked.
            return Utilities.IsFileLocked(pFile, false);
        }

        public string GetTempFile()
        {
            return Utilities.GetTempFile();
        }

        public void PageSizeConfigSynchronize()
        {
            PageSizeConfig.Synchronize();
        }

        public string[] DoGetResolutions()
        {
            // Copies the collection from Utilities.GetResolutions into a new array.
            return Utilities.GetResolutions().ToArray();
        }
    }
}
