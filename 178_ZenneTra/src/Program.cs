using System;
using Microsoft.Win32;
using ZenneTra;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;

namespace ZenneTra
{
	static class Program
	{
		/// <summary>
		/// 0 on success, 1 when the user cancels, -1 on failure; Main returns it.
		/// </summary>
		public static int ExitCode = 0;
		static string _year = "";

		/// <summary>
		/// Punto de entrada principal de la aplicación.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			// Fewer than two arguments, or a non-numeric handle, throws here, outside RunProcess's
			// try.
			Tuple<string, string, IntPtr, bool> arg = ParseArguments(args);
			_year = arg.Item1;

			string xmlFile = String.Empty;
			if (!string.IsNullOrEmpty(arg.Item2))
			{
				xmlFile = arg.Item2;
			}

			IntPtr hwnd = arg.Item3;
			bool isSilent = arg.Item4;

			// Hooked before RunProcess runs, so assemblies needed there can already be found in
			// the launcher folder.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

			// the build's UtilitiesFactory has no worker until a start sets one (the localization it reads first needs it)
			Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
			return RunProcess(xmlFile, hwnd, isSilent);
		}

		private static int RunProcess(String xmlFile, IntPtr hwnd, bool isSilent)
		{
			try
			{
				CultureInfo culture;
				if (LocalizationUtil.TryProcessLanguage(out culture))
				{
					CultureInfo.DefaultThreadCurrentUICulture = culture;
				}

				OCRModuleConfiguration ocrModuleConfiguration = new OCRModuleConfiguration();
				if (!String.IsNullOrEmpty(xmlFile))
				{
					ocrModuleConfiguration.LoadFromXMLFile(xmlFile);
				}

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				MainForm mainForm = new MainForm(ocrModuleConfiguration);
				mainForm.Visible = false;
				mainForm.ShowInTaskbar = false;
				if (hwnd != IntPtr.Zero)
				{
					mainForm.StartPosition = FormStartPosition.Manual;

					User32.RECT r = new User32.RECT();
					User32.GetWindowRect(hwnd, ref r);
					// Centres the dialog on the parent. A parent spanning 100 to 900 horizontally
					// and a 400-wide form give Location.X = 500 - 200 = 300.
					int xParentWindow = (r.Left + r.Right) / 2;
					int yParentWindow = (r.Top + r.Bottom) / 2;
					mainForm.Location = new System.Drawing.Point(xParentWindow - mainForm.Width / 2, yParentWindow - mainForm.Height / 2);
				}
				if (!isSilent)
				{
					Application.Run(mainForm);
				}
				else
				{
					// Silent mode runs on this thread, with no message loop and no progress
					// display.
					mainForm.RunOcrProcess(true);
				}
			}
			catch
			{
				Program.ExitCode = -1;
			}
			finally
			{
				Console.Out.WriteLine("end");
			}
			return Program.ExitCode;
		}

		//Adding this due to the launcher dll being in AssemblyFolder
		//rather than the .exe folder, probably not the best way
		//Should have a better solution to this but works
		static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			AssemblyName an = new AssemblyName(args.Name);
			// Looks only in the launcher folder recorded under this year's key. Returning null
			// lets the load fail in the normal way.
			var key = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + _year + @"\Revu");
			if (key != null)
			{
				var path = (String)key.GetValue("RevuLauncherFolder");
				key.Close();

				if (!String.IsNullOrWhiteSpace(path))
				{
					string dll = System.IO.Path.Combine(path, an.Name + ".dll");
					if (File.Exists(dll))
					{
						return Assembly.LoadFile(dll);
					}
				}
			}
			return null;
		}

		//>
		//> OCR.exe [year] "XMLFile" handle [silent]
		//> handle is the [optional] parent window handle
		//> the handle will have the dialog centered to that parent's window
		//> examples:
		//> OCR.exe 19 "%TEMP%\OCR_5973F644722E4B11A4B71D0F55BBC8A2.xml"
		//> OCR.exe 19 "%TEMP%\OCR_5973F644722E4B11A4B71D0F55BBC8A2.xml" 263486

		private static Tuple<string, string, IntPtr, bool> ParseArguments(string[] argsArray)
		{
			string year = "20";
			IntPtr hwnd = IntPtr.Zero;
			string file = "";

			// "silent" is matched exactly and may appear in any position. For example, 19 job.xml
			// silent 263486 gives year 19, handle 263486 and silent true.
			List<string> args = argsArray.Where(arg => arg != "silent").ToList();

			bool isSilent = args.Count < argsArray.Length;

			if (args.Count < 2)
			{
				throw new ArgumentException();
			}
			year = args[0];
			file = args[1];
			if (args.Count > 2)
			{
				hwnd = new IntPtr(long.Parse(args[2]));
			}


			return new Tuple<string, string, IntPtr, bool>(year, file, hwnd, isSilent);
		}
	}
}
