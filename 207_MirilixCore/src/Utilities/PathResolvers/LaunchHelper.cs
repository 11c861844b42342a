/*
 * Starts external programs on a file through the file-source factory from UtilitiesFactory.Worker.
 * LaunchRevu opens an existing file with the first executable found among a debug build, a release
 * build and an installed copy. LaunchRevuLoginPrompt runs the installed executable with login
 * switches and waits for its exit code. LaunchCompetitor opens an existing file in every
 * executable found in a fixed list of install paths, and both file launches wrap the name in
 * quotes so a path with spaces passes as one argument.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.PathResolvers
{
	public static class LaunchHelper
	{
		/// <summary>
		/// Launches Revu
		/// </summary>
		/// <param name="pFilename">The filename of hte file to open.</param>
		public static void LaunchRevu(string pFilename)
		{
			// Every existence check and process start below goes through IFileSource objects made
			// by this factory.
			IFileSourceFactory factory = UtilitiesFactory.Worker.CreateFileSourceFactory();

			IFileSource oSourceFile = factory.Create(pFilename);
			// Nothing is launched when the file to open does not exist.
			if (oSourceFile.FileExists())
			{
				System.Text.StringBuilder fileBuilder = new System.Text.StringBuilder();
				fileBuilder.Append('\"');
				fileBuilder.Append(pFilename);
				fileBuilder.Append('\"');
				pFilename = fileBuilder.ToString();

				// Debug Path
				IFileSource oRevuPathDebug = factory.Create(
					DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Mirilix Revu\\bin\\Debug\\Revu.exe"));

				// Release Path
				IFileSource oRevuPathNormal = factory.Create(
					DefaultPathResolver.GetSourceRootDirectory("Source\\Mirilix Software.NET\\Applications\\Mirilix Revu\\bin\\Release\\Revu.exe"));

				// Installed Path
				IFileSource oRevuPathInstalled = factory.Create(string.Format("C:\\Program Files\\Mirilix Software\\Mirilix Revu\\{0}\\Revu\\Revu.exe", UtilitiesFactory.Worker.GetBrand().ProductYear));

				// Only the first existing candidate is started, so a local debug build wins over a
				// release build, which wins over the installed copy.
				if (oRevuPathDebug.FileExists())
				{
					oRevuPathDebug.ProcessStart(pFilename);
				}
				else if (oRevuPathNormal.FileExists())
				{
					oRevuPathNormal.ProcessStart(pFilename);
				}
				else if (oRevuPathInstalled.FileExists())
				{
					oRevuPathInstalled.ProcessStart(pFilename);
				}

			}
		}

		/// <summary>
		/// Launches Revu with Login Pronpt.
		/// </summary>
		/// <param name="pHwnd">The handle of the window.</param>
		/// <param name="pForcePrompt">This will prompt the user for login if they are logged in.</param>
		/// <returns>the exit code of the login dialog</returns>
		public static int LaunchRevuLoginPrompt(IntPtr pHwnd, bool pForcePrompt)
		{
			IFileSourceFactory factory = UtilitiesFactory.Worker.CreateFileSourceFactory();

			string loginCommand = "/login " + pHwnd.ToString();
			// Example: a handle of 1234 with pForcePrompt true gives the arguments "/login 1234
			// /prompt".
			if (pForcePrompt)
			{
				loginCommand += " /prompt";
			}

			IFileSource revuPath = null;

			// Installed Path
			revuPath = factory.Create(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Mirilix Software\\Mirilix Revu\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Revu\\Revu.exe");

			// Check the registry if this is a redirected install like SPLA
			using (Microsoft.Win32.RegistryKey oRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Revu"))
			if (oRegistryKey != null)
			{
				// When the registry key has a RevuLauncherFolder value, the executable in that
				// folder replaces the Program Files path built above.
				String oRevuLauncherFolder = oRegistryKey.GetValue("RevuLauncherFolder") as string;
				if (oRevuLauncherFolder != null)
				{
					String oRevuInstallDir = System.IO.Path.Combine(oRevuLauncherFolder, "Revu.exe");
					revuPath = factory.Create(oRevuInstallDir);
				}
			}

			ProcessStartInfo processInfo;
			processInfo = null;

			processInfo = new ProcessStartInfo(revuPath.FilePath, loginCommand);
			if (processInfo != null)
			{
				processInfo.UseShellExecute = true;
				processInfo.CreateNoWindow = false;
				using (Process oProcess = Process.Start(processInfo))
				{
					// Polls every 25 ms and pumps the Windows Forms message queue between polls,
					// so the calling UI keeps repainting while the login dialog is open.
					while (!oProcess.WaitForExit(25))
					{
						System.Windows.Forms.Application.DoEvents();
					}

					// The child's exit code is handed back to the caller as the login result.
					return oProcess.ExitCode;
				}
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Opens the file in every installed Acrobat or Reader version found.
		/// </summary>
		/// <param name="pFilename">The filename of hte file to open.</param>
		public static void LaunchCompetitor(string pFilename)
		{
			IFileSourceFactory factory = UtilitiesFactory.Worker.CreateFileSourceFactory();

			IFileSource oSourceFile = factory.Create(pFilename);
			if (oSourceFile.FileExists())
			{
				System.Text.StringBuilder fileBuilder = new System.Text.StringBuilder();
				fileBuilder.Append('\"');
				fileBuilder.Append(pFilename);
				fileBuilder.Append('\"');
				pFilename = fileBuilder.ToString();

				// Candidate executables are checked in this fixed order, and none of them is
				// required to exist.
				List<string> paths = new List<string>();
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 2015\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat DC\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 11.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 10.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 9.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 8.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 7.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Acrobat 6.0\\Acrobat\\Acrobat.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Reader 10.0\\Reader\\AcroRd32.exe");
				paths.Add("C:\\Program Files (x86)\\Adobe\\Reader 9.0\\Reader\\AcroRd32.exe");
				// Unlike LaunchRevu, every existing path in the list is started, so the file can
				// open in several programs at once.
				foreach (string p in paths)
				{
					IFileSource oRevuPath = factory.Create(p);
					if (oRevuPath.FileExists())
					{
						oRevuPath.ProcessStart(pFilename);
					}
				}
			}
		}
	}
}
