using System;
using System.Diagnostics;

using System.Windows.Forms;

using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Locates help files through HKLM and opens them. All Show methods swallow failures, so help
	/// just does not open.
	/// </summary>
	public static class HelpUtil
	{
		private const string HELP_KEY = "HelpFile";

		/// <summary>
		/// These initializers run once, when the type is first used. UtilitiesFactory.Worker must
		/// be usable by then, or every later access to HelpUtil fails with
		/// TypeInitializationException.
		/// </summary>
		private static readonly string REVU_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu";
		private static readonly string SCRIPTING_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu\Scripting";
		private static readonly string FORM_HELP_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu\Forms";
		private static readonly string STAMP_EDITOR_HELP_PATH = @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\StampEditor";
		private static string m_sRevuHelpPath;
		private static string m_sRevuExtremeScriptHelpPath;
		private static string m_sRevuExtremeFormsHelpPath;

		/// <summary>
		/// The folder of the help path (e.g. {Program Files}\Mirilix Software\Revu\Help)
		/// </summary>
		public static string RevuHelpFolder
		{
			get
			{
				try
				{
					// GetDirectoryName returns null for a null path. An invalid path throws and
					// gives "".
					return System.IO.Path.GetDirectoryName(RevuHelpPath);
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The path to the Revu Help file.
		/// </summary>
		public static string RevuHelpPath
		{
			get
			{
				// Only a non-empty result is cached. A missing key or value is looked up again on
				// every access.
				if (string.IsNullOrEmpty(m_sRevuHelpPath))
				{
					m_sRevuHelpPath = null;
					using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REVU_HELP_PATH))
					{
						if (regKey != null)
						{
							m_sRevuHelpPath = (string) regKey.GetValue(HELP_KEY);
						}
					}

					if (!string.IsNullOrEmpty(m_sRevuHelpPath))
					{
						// Prefers the localized file next to the registered one. E.g. registered
						// "C:\Help\a.chm" with localized name "b.chm" becomes "C:\Help\b.chm", but
						// only if that file exists. Otherwise the registered path stays.
						var helpPath =
							System.IO.Path.Combine(System.IO.Path.GetDirectoryName(m_sRevuHelpPath),
								Localization.CoreLoc.Regional.StrRevuHelpFilename);
						if (System.IO.File.Exists(helpPath))
						{
							m_sRevuHelpPath = helpPath;
						}
					}
				}

				return m_sRevuHelpPath;
			}
		}

		/// <summary>
		/// Opens the help file for Revu.
		/// </summary>
		public static void ShowRevuHelp(Control pParent)
		{
			try
			{
				if ((RevuHelpPath != null) && System.IO.File.Exists(RevuHelpPath))
				{
					// UseShellExecute must be true so the file opens in its associated viewer.
					// Without it, .NET tries to run the help file as an executable.
					Process.Start(new ProcessStartInfo()
					{
						FileName = RevuHelpPath,
						UseShellExecute = true
					});
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The path to the Revu Scripting API help file.
		/// </summary>
		private static string RevuExtremeScriptHelpPath
		{
			get
			{
				// Same caching rule as RevuHelpPath, but with no localized file lookup.
				if (string.IsNullOrEmpty(m_sRevuExtremeScriptHelpPath))
				{
					m_sRevuExtremeScriptHelpPath = null;
					using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SCRIPTING_HELP_PATH))
					{
						if (regKey != null)
						{
							m_sRevuExtremeScriptHelpPath = (string) regKey.GetValue(HELP_KEY);
						}
					}
				}

				return m_sRevuExtremeScriptHelpPath;
			}
		}

		/// <summary>    
		/// Opens the help file for Revu Scripting API.
		/// </summary>
		public static void ShowRevuExtremeScriptHelp(Control pParent)
		{
			try
			{
				if ((RevuExtremeScriptHelpPath != null) && System.IO.File.Exists(RevuExtremeScriptHelpPath))
				{
					Process.Start(new ProcessStartInfo()
					{
						FileName = RevuExtremeScriptHelpPath,
						UseShellExecute = true
					});
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The path to the Revu Extreme Forms content help file.
		/// </summary>
		private static string RevuExtremeFormsHelpPath
		{
			get
			{
				if (string.IsNullOrEmpty(m_sRevuExtremeFormsHelpPath))
				{
					m_sRevuExtremeFormsHelpPath = null;
					using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(FORM_HELP_PATH))
					{
						if (regKey != null)
						{
							m_sRevuExtremeFormsHelpPath = (string) regKey.GetValue(HELP_KEY);
						}
					}
				}

				return m_sRevuExtremeFormsHelpPath;
			}
		}

		/// <summary>
		/// Opens the help file for Revu Extreme Forms.
		/// </summary>
		public static void ShowRevuExtremeFormsHelp(Control pParent)
		{
			try
			{
				if ((RevuExtremeFormsHelpPath != null) && System.IO.File.Exists(RevuExtremeFormsHelpPath))
				{
					Process.Start(new ProcessStartInfo()
					{
						FileName = RevuExtremeFormsHelpPath,
						UseShellExecute = true
					});
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Opens the help file for the stamp editor.
		/// </summary>
		public static void ShowStampHelp(Control pParent)
		{
			try
			{
				string helpFilePath = null;
				// Not cached, so the registry is read on every call.
				using (var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(STAMP_EDITOR_HELP_PATH))
				{
					if (regKey != null)
					{
						helpFilePath = (string) regKey.GetValue(HELP_KEY);
					}
				}

				if ((helpFilePath != null) && System.IO.File.Exists(helpFilePath))
				{
					// Opens the file at topic ID 1, with no owner window.
					Help.ShowHelp(null, helpFilePath, HelpNavigator.TopicId, "1");
				}
			}
			catch
			{
			}
		}
	}
}
