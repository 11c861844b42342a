/*
 * Starts an external viewer with a quoted file argument, or runs its login prompt and waits for
 * its exit code. Candidate executables come from build output under the source root found by
 * DefaultPathResolver and from install folders named with the brand's ProductYear. Each candidate
 * is checked through an IFileSource before it is started.
 */
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;
using System.Text;

namespace Mirilix.Core.Utilities.PathResolvers
{
    public static class LaunchHelper
    {
        public static void LaunchRevu(string pFilename)
        {
            // The input file must exist according to the file source factory; otherwise no launch
            // is tried.
            IFileSourceFactory fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            IFileSource fileSource = fileFactory.Create(pFilename);
            if (fileSource.FileExists())
            {
                StringBuilder arguments = new StringBuilder();
                // Double quotes keep a path that contains spaces as a single command-line
                // argument.
                arguments.Append(@"""");
                arguments.Append(pFilename);
                arguments.Append(@"""");

                string argumentstr = arguments.ToString();

                // The suffix begins with Source because the resolver's root is the folder that
                // contains Source.
                IFileSource localBinSource = fileFactory.Create(DefaultPathResolver.GetSourceRootDirectory(@"Source\Mirilix Software.NET\Applications\Mirilix Revu\bin\Debug\net48\Revu.exe"));
                IFileSource releaseBinSource = fileFactory.Create(DefaultPathResolver.GetSourceRootDirectory(@"Source\Mirilix Software.NET\Applications\Mirilix Revu\bin\Release\net48\Revu.exe"));

                IFileSource installedBinSource = fileFactory.Create(string.Format(@"C:\Program Files\Mirilix Software\Mirilix Revu\{0}\Revu\Revu.exe", UtilitiesFactory.Worker.GetBrand().ProductYear));

                // Preference order is the Debug build, then the Release build, then the Program
                // Files install; only the first one found is started, and if none exists nothing
                // happens.
                if (localBinSource.FileExists())
                {
                    localBinSource.ProcessStart(argumentstr);
                }
                else if (releaseBinSource.FileExists())
                {
                    releaseBinSource.ProcessStart(argumentstr);
                }
                else if (installedBinSource.FileExists())
                {
                    installedBinSource.ProcessStart(argumentstr);
                }
            }
        }

        public static int LaunchRevuLoginPrompt(System.IntPtr pHwnd, bool pForcePrompt)
        {
            IFileSourceFactory fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            // The owner window handle is passed as a number after /login, with /prompt added when
            // pForcePrompt is set, for example "/login 1234 /prompt".
            string arguments = @"/login " + pHwnd.ToString() + (pForcePrompt ? " /prompt" : "");
            IFileSource installedBinSource;
            installedBinSource = fileFactory.Create(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) +
                                                    @"\Mirilix Software\Mirilix Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu\Revu.exe");

            // A RevuLauncherFolder value under the product-year key in HKLM replaces the default
            // Program Files path; if the key or the value is missing, the default is kept.
            using (RegistryKey LMkey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu"))
            if (null != LMkey)
            {
                string launcherFolder = LMkey.GetValue("RevuLauncherFolder") as string;
                if (null != launcherFolder)
                {
                    string strPath = System.IO.Path.Combine(launcherFolder, "Revu.exe");

                    installedBinSource = fileFactory.Create(strPath);
                }
            }

            System.Diagnostics.ProcessStartInfo psProcessStartInfo = null;
            psProcessStartInfo = new System.Diagnostics.ProcessStartInfo(installedBinSource.FilePath, arguments);
            if (psProcessStartInfo != null)
            {
                psProcessStartInfo.UseShellExecute = true;
                psProcessStartInfo.CreateNoWindow = false;
                using (Process proc = Process.Start(psProcessStartInfo))
                {
                    // The loop polls every 25 ms and pumps Windows Forms messages in between, so
                    // the calling UI keeps responding while the prompt is open; afterwards the
                    // process exit code becomes the result.
                    while (!proc.WaitForExit(25))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    return proc.ExitCode;
                }
            }
            return -1;
        }

        public static void LaunchCompetitor(string pFilename)
        {
            IFileSourceFactory fileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
            IFileSource fileSource = fileFactory.Create(pFilename);
            if (fileSource.FileExists())
            {
                StringBuilder arguments = new StringBuilder();
                arguments.Append(@"""");
                arguments.Append(pFilename);
                arguments.Append(@"""");

                string argumentstr = arguments.ToString();

                // The install paths are checked in this list order, and each one that exists is
                // started with the file.
                List<string> paths = new List<string>
                {
                    @"C:\Program Files (x86)\Adobe\Acrobat 2015\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat DC\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 11.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 10.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 9.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 8.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 7.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Acrobat 6.0\Acrobat\Acrobat.exe",
                    @"C:\Program Files (x86)\Adobe\Reader 10.0\Reader\AcroRd32.exe",
                    @"C:\Program Files (x86)\Adobe\Reader 9.0\Reader\AcroRd32.exe"
                };

                foreach (string elementpath in paths)
                {
                    IFileSource installedBinSource = fileFactory.Create(elementpath);
                    if (installedBinSource.FileExists())
                    {
                        installedBinSource.ProcessStart(argumentstr);
                    }
                }
            }
        }
    }
}
