/*
 * Windows defaults for the JavaScript host: almost every UI, mail, navigation and dialog call is a
 * virtual no-op that returns null, false, -1 or true, for a derived provider to override. Real
 * work is done only by the printer list, system beeps and the mapping of category and folder pairs
 * to local paths.
 */
using System;
using System.Collections.Generic;

using DradeZa.JavaScript;
using Mirilix.JavaScript;
using Mirilix.Core.Graphics;

using System.IO;
using System.Media;
using Mirilix.Core.Utilities.Redline;
using System.Drawing.Printing;

namespace DradeZa.Dependencies
{
    public class WinJSAppProviderBase: IJSAppProvider
    {
        /// <summary>
        /// Extenders are keyed by the type they extend. The dictionary starts empty.
        /// </summary>
        public virtual Dictionary<Type, Mirilix.JavaScript.IJSExtender> JSExtenders { get; } = new Dictionary<Type, Mirilix.JavaScript.IJSExtender>();
        public virtual bool DrawFocusRect { get { return false; } set { } }
        public string Platform => "WIN";

        /// <summary>
        /// Copies the installed printer names into a fresh array on every read, so later changes to
        /// the printer list are picked up.
        /// </summary>
        public string[] PrinterNames
        {
            get
            {
                var printerNameCollection = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
                var vNames = new string[printerNameCollection.Count];
                printerNameCollection.CopyTo(vNames, 0);
                return vNames;
            }
        }

        public virtual string VersionNumber { get { return "NA"; } }
        public virtual string DefaultDialogTitle => string.Empty;

        /// <summary>
        /// -1 is the default result when there is no alert UI.
        /// </summary>
        public virtual int PresentAlert(AlertData pData)
        {
            return -1;
        }

        /// <summary>
        /// Codes 0 to 4 map to Hand, Exclamation, Question, Asterisk and Beep. Any other code plays
        /// nothing.
        /// </summary>
        public void Beep(int pType)
        {
            switch (pType)
            {
                case 0: SystemSounds.Hand.Play(); break;
                case 1: SystemSounds.Exclamation.Play(); break;
                case 2: SystemSounds.Question.Play(); break;
                case 3: SystemSounds.Asterisk.Play(); break;
                case 4: SystemSounds.Beep.Play(); break;
            }
        }

        public virtual string ExecDialog(JSApp pApp, Microsoft.ClearScript.ScriptObject monitor, Microsoft.ClearScript.ScriptObject inheritDialog = null, Microsoft.ClearScript.ScriptObject parentDoc = null)
        {
            return null;
        }

        /// <summary>
        /// Reports every command as handled without running it.
        /// </summary>
        public virtual bool ExecuteCommand(AJavaScriptContext pContext, string pCommand)
        {
            return true;
        }

        public virtual bool Mail(bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg)
        {
            return false;
        }

        public virtual JSDoc Open(AJavaScriptContext pContext, Document pRelativeDoc, string pPath, bool pHidden, string pDestination)
        {
            return null;
        }

        public virtual string PopUpMenu(object[] args)
        {
            return null;
        }


        public virtual string PopupMenuEx(object[] args)
        {
            return null;
        }

        public virtual string PresentResponse(ResponseData pResponse)
        {
            return null;
        }

        public virtual void PreviousView()
        {
        }

        public virtual void NextView()
        {
        }

        public virtual void LaunchURL(AJavaScriptContext pContext, string pURL)
        {
        }

        /// <summary>
        /// Returns false with a null path for any unknown category or folder. Example: ("user",
        /// "documents") gives the Personal folder and true, while ("user", "temp") gives false.
        /// </summary>
        public virtual bool TryGetPath(string pCategory, string pFolder, out string pPath)
        {
            pPath = null;

            switch (pCategory)
            {
                case "app":
                    switch (pFolder)
                    {
                        case "javascript": //{Application Data}\Revu\JavaScript
                            // The folder is the JavaScript subfolder of the application data
                            // folder.
                            pPath = Path.Combine(Mirilix.Core.Utilities.IO.LocalDirectorySource.GetSpecialFolderPath(Mirilix.Core.Utilities.IO.BBFolders.ApplicationData), "JavaScript");
                            break;
                        case "stamps"://{User Preferences Folder}\Stamps
                            pPath = Util.StampUtil.GetStampFolder();
                            break;

                        default: return false;
                    }
                    break;
                case "user":
                    switch (pFolder)
                    {
                        case "root": //{User Preferences Folder}
                            pPath = Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH;
                            break;
                        case "documents": //{Personal Folder}
                            pPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            break;

                        default: return false;
                    }
                    break;

                default:
                    return false;
            }

            return true;
        }
    }
}
