/*
 * Supplies default Windows answers for a JavaScript host: fixed platform and version strings,
 * installed printer names, system sounds and well-known folder paths. Most other operations are
 * virtual stubs that report failure or do nothing, leaving real behaviour to subclasses.
 */
using System;
using System.Media;
using System.IO;
using System.Drawing.Printing;

using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Util;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Stamp;

namespace Mirilix.Windows.PDF.Dependencies
{
	public class WinJSAppProviderBase : IJSAppProvider
	{
		/// <summary>
		/// The setter discards the value, so this class reports false whatever is assigned.
		/// </summary>
		public virtual bool DrawFocusRect
		{
			get { return false; }
			set { }
		}

		public String Platform
		{
			get { return "WIN"; }
		}

		public String[] PrinterNames
		{
			get
			{
				// Copies the installed printer names into a new array sized to the collection's
				// count.
				var printerColl = PrinterSettings.InstalledPrinters;
				String[] ret = new String[printerColl.Count];
				printerColl.CopyTo(ret, 0);
				return ret;
			}
		}

		public virtual String VersionNumber
		{
			get { return "NA"; }
		}

		public virtual String DefaultDialogTitle
		{
			get { return String.Empty; }
		}

		public virtual int PresentAlert(AlertData pData)
		{
			return -1;
		}

		public void Beep(int pType)
		{
			// Types 0 to 4 each pick one system sound; any other value plays nothing.
			switch (pType)
			{
				case 0:
					SystemSounds.Hand.Play();
					break;
				case 1:
					SystemSounds.Exclamation.Play();
					break;
				case 2:
					SystemSounds.Question.Play();
					break;
				case 3:
					SystemSounds.Asterisk.Play();
					break;
				case 4:
					SystemSounds.Beep.Play();
					break;
			}
		}

		public virtual bool ExecDialog(JSApp pApp, IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			return false;
		}

		public virtual bool ExecuteCommand(JavaScriptContext pContext, IntPtr cx, string pCommand)
		{
			// Unlike the other stubs, this one reports success, so a command counts as handled
			// even though nothing runs.
			return true;
		}

		public virtual bool Mail(bool pUI, String pTo, String pCc, String pBcc, String pSubject, String pMsg)
		{
			return false;
		}

		public virtual bool Open(JavaScriptContext pContext, IntPtr cx, DradeZa.Document pRelativeDoc, String pPath, bool pHidden, String pDestination, ref IntPtr rval)
		{
			return false;
		}

		public virtual bool PopUpMenu(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			return false;
		}

		public virtual bool PopupMenuEx(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval)
		{
			return false;
		}

		public virtual String PresentResponse(ResponseData pResponse)
		{
			return null;
		}

		public virtual void PreviousView()
		{
		}

		public virtual void NextView()
		{
		}

		public virtual bool LaunchURL(JavaScriptContext pContext, IntPtr cx, string pURL)
		{
			return false;
		}

		/// <summary>
		/// Looks up a folder by category and then by folder name. "app" covers "javascript" and
		/// "stamps", and "user" covers "root" and "documents". Any other pair returns false with
		/// pPath left null, and a match returns true.
		/// </summary>
		public virtual bool TryGetPath(string pCategory, string pFolder, out string pPath)
		{
			pPath = null;
			switch (pCategory)
			{
				case "app":
					switch (pFolder)
					{
						case "javascript":
							pPath = Path.Combine(Factory.Worker.GetProgramDataFolder(), "JavaScript");
							break;
						case "stamps":
							pPath = StampUtil.GetStampFolder();
							break;
						default:
							return false;
					}
					break;
				case "user":
					switch (pFolder)
					{
						case "root":
							pPath = PreferenceCan.PREFERENCE_LOCATION_PATH;
							break;
						case "documents":
							pPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
							break;
						default:
							return false;
					}
					break;
				default:
					return false;
			}

			return true;
		}
	}
}
