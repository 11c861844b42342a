/*
 * Exposes job-option loading, printer page-size synchronization and a few file utilities as
 * instance methods. Each method passes its arguments straight through to a static call and returns
 * that result.
 */
using System.Drawing.Printing;

using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.SharedUtilities.LogSystem;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Brewery
{
	/// <summary>
	/// Summary description for BrewStaticFunctions.
	/// </summary>
	public class BrewStaticFunctions
	{
		/// <summary>
		/// One overload loads from a full path; the other loads by application name and job-options
		/// name.
		/// </summary>
		public JobOptions LoadJobOptions(string pFullPathFileName)
		{
			return JobOptions.Load(pFullPathFileName);
		}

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
			return Printer.PageSizeConfig.GetSyncronizeTime();
		}

        public bool IsFileLocked(string pFile)
        {
            return Utilities.IsFileLocked(pFile, false);
        }

        public string GetTempFile()
        {
            return Utilities.GetTempFile();
        }

        /// <summary>
        /// GetPrinterSyncronizeTime only reads a time from the page-size config; this method runs
        /// the synchronization itself.
        /// </summary>
        public void PageSizeConfigSynchronize()
        {
            Printer.PageSizeConfig.Synchronize();
        }

        public string[] DoGetResolutions()
        {
            // The resolutions from Utilities.GetResolutions are copied into a new array.
            return Utilities.GetResolutions().ToArray();
        }
	}
}
