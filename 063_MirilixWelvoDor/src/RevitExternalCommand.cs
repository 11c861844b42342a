/*
 * Provides Revit external commands for help, about, batch PDF, 3D settings, 3D PDF export, U3D
 * export and clipboard copy, all sharing one base class that holds static state for a
 * PushbuttonPub component. Each command's Execute first calls Initialize, which builds that
 * component once, while the static flag stays set, and stores the UIApplication and the Revit main
 * window handle for later calls from any command class. The 3D commands then call
 * CheckRegistration before their work and ReleaseLicense in a finally block, while help, about and
 * batch PDF skip both license steps. Action methods catch and log their own exceptions and return
 * a bool, which Execute maps to Result.Succeeded or Result.Failed, filling message only for
 * initialization failures and exceptions.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.IO;

using Mirilix.WelvoDor.U3D;
using Mirilix.WelvoDor.Properties;

using System.Windows.Forms;
using System.Diagnostics;


namespace Mirilix.WelvoDor
{
    // PushbuttonPub Initialization
    public class RevitExternalCommand
    {
        /// <summary>
        /// Static, so one instance is shared by every command class deriving from this base;
        /// Initialize creates it and the action methods read it directly, assuming Initialize
        /// succeeded.
        /// </summary>
        protected static SelviDex.PushbuttonPub m_oPushbuttonPub = null;
        /// <summary>
        /// Set to true only at the end of a successful Initialize; while it is false, each
        /// Initialize call builds a new PushbuttonPub, so a failed setup is retried on the next
        /// command.
        /// </summary>
        protected static bool m_bPushbuttonPub = false;
        /// <summary>
        /// Assigned in Initialize before SetNativeApp runs, so it holds the latest UIApplication
        /// even when setup then fails; CheckRegistration and the 3D conversions read it.
        /// </summary>
        protected static Autodesk.Revit.UI.UIApplication m_oApplication = null;

        /// <summary>
        /// Array with all products registered for this addin.
        /// </summary>
        private static int[] ProductCodes { get { return new int[]{ 370, 
                                                                   505, 
                                                                   400}; } }

        /// <summary>
        /// Check this computer and process for appropriate licenses.
        /// </summary>
        protected bool CheckRegistration()
        {
            // CheckRegistration reads m_oApplication, so it may only run after Initialize has
            // stored it; the current process's main window supplies the handle passed to
            // ShowRegister.
            Process prs = Process.GetCurrentProcess();
            IntPtr myHWnd = prs.MainWindowHandle;

            // The product string joins SubProductRevitPlugin and the Revit version name with a
            // hyphen, the same string Initialize passes to SetNativeApp; the bool result decides
            // whether the calling command goes on.
            return SDK.PushbuttonPub.ShowRegister(myHWnd,
                ProductCodes,
                false,
                Utilities.Brand.BrandManager.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName);
        }

        /// <summary>
        /// Releases the license used by this add-in.
        /// </summary>
        protected void ReleaseLicense()
        {
            // Called from the finally blocks of the 3D commands, so it runs after the action
            // whether that returned true, returned false or threw; it is not reached when
            // CheckRegistration fails, because those commands return before entering their try.
            SDK.PushbuttonPub.ReleaseLicense();
        }

        /// <summary>
        /// Reports the shared static flag, so once any command has initialized, every other command
        /// class sees setup as done.
        /// </summary>
        protected bool IsInitialized() 
        {
            return m_bPushbuttonPub;
        }

        /// <summary>
        /// Returns success at once when already initialized; otherwise it builds the PushbuttonPub,
        /// binds it to the application through SetNativeApp and records the main window handle. Any
        /// non-success code from SetNativeApp is returned unchanged and leaves the flag false.
        /// Exceptions are not caught here, because each Execute wraps this call in its own try.
        /// </summary>
        protected SelviDex.pbResult Initialize(Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            SelviDex.pbResult result = SelviDex.pbResult.BB_PB_SUCCESS;

            if (this.IsInitialized()) 
            {
                return result;
            }

            m_oApplication = commandData.Application;
            // A new instance replaces any instance left over from an earlier failed attempt.
            m_oPushbuttonPub = new SelviDex.PushbuttonPub();

            // The product code list matches ProductCodes, and the second argument is the same
            // product name that CheckRegistration sends.
            result = m_oPushbuttonPub.SetNativeApp
                (                
                "Revit2011", 
                Utilities.Brand.BrandManager.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName,
                m_oApplication, 
                new int[]
                    { 
                        370, 
                        505, 
                        400 
                    }
                );

            if (result != SelviDex.pbResult.BB_PB_SUCCESS) 
            {
                return result;
            }

            //& Get the Process associated with the main-module of the a process.
            Process process = Process.GetCurrentProcess();
            //& The main window's handle.
            IntPtr myHWnd = process.MainWindowHandle;

            // Stored on the Plugin so that the about and batch commands can pass it to their
            // dialogs without querying the process again.
            m_oPushbuttonPub.Plugin.Hwnd = myHWnd;
            
            // Set only after every earlier step succeeded, so a partial setup is never reported as
            // initialized.
            m_bPushbuttonPub = true;

            return result;
        }

        /// <summary>
        /// Maps a failed pbResult to the text that Execute puts in message. Only three codes have
        /// their own wording; any other value, success included, falls to the default. For example,
        /// BB_PB_INVALID_NATIVEAPP_TYPE gives "Native application type unknown."
        /// </summary>
        protected string GetErrorMessageString(SelviDex.pbResult result) 
        {
            string str = string.Empty;

            switch (result) 
            {
                case SelviDex.pbResult.BB_PB_CREATE_NATIVEAPP_FAILED:
                    str = "Create native application failed.";
                    break;

                case SelviDex.pbResult.BB_PB_FAILED_CREATE_PLUGIN:
                    str = "Could not create Mirilix Plugin for Revit.";
                    break;

                case SelviDex.pbResult.BB_PB_INVALID_NATIVEAPP_TYPE:
                    str = "Native application type unknown.";
                    break;

                default:
                    str = "Undefined error.";
                    break;
            }

            return str;
        }
    }

    //& Help Command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class HelpCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Two separate try blocks keep initialization errors and command errors apart in message.
        /// When ShowHelp returns false, the command fails without setting message, since ShowHelp
        /// has already logged the exception. No license check or release happens for help.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS) 
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                // The bare catch discards the specific cause, so only this fixed text reaches
                // Revit.
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            bool bResult;
            try
            {
                bResult = ShowHelp();
                if (!bResult) 
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Walks the document's PrintSettings and returns the first setting whose Name equals
        /// printSettingsName by exact, case-sensitive comparison. The break keeps the first match
        /// when names repeat, and the method returns null when nothing matches or the collection is
        /// empty.
        /// </summary>
        private Autodesk.Revit.DB.PrintSetting GetPrintSettings(string printSettingsName, Autodesk.Revit.DB.Document revitDoc)
        {
            PrintSetting printSetting = null;

            foreach (Element element in revitDoc.PrintSettings)
            {
                PrintSetting setting = element as PrintSetting;
                if (setting.Name == printSettingsName)
                {
                    printSetting = setting;
                    break;
                }
            }

            return printSetting;
        }

        /// <summary>
        /// Any exception from the GUI call is logged under "HelpCommand.ShowHelp" and turned into
        /// false, so Execute's outer catch only sees exceptions raised outside this method. It
        /// relies on the shared m_oPushbuttonPub that Initialize set.
        /// </summary>
        private bool ShowHelp()
        {
            bool bRet = true;

            try
            {
                IntPtr hwnd = RevitExternalCommand.m_oPushbuttonPub.Plugin.Hwnd;

                m_oPushbuttonPub.GUI.ShowHelp();
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("HelpCommand.ShowHelp", null, ex);

                bRet = false;
            }
            return bRet;
        }

        #endregion
    }

    //& About Command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class AboutCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Same flow as HelpCommand: initialize, then show the about window, with no license step.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS) 
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            bool bResult;
            try
            {
                bResult = ShowAboutWindow();
                if (!bResult) { return Autodesk.Revit.UI.Result.Failed; }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Passes the main window handle stored by Initialize to ShowAbout; exceptions are logged
        /// under the method's name and reported as false.
        /// </summary>
        private bool ShowAboutWindow()
        {
            bool bRet = true;
            try
            {
                IntPtr hwnd = RevitExternalCommand.m_oPushbuttonPub.Plugin.Hwnd;

                RevitExternalCommand.m_oPushbuttonPub.GUI.ShowAbout(hwnd);
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("AboutCommand.ShowAboutWindow", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }

    //& Change 3D Settings command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ThreeDSettingsCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Adds licensing around the action. CheckRegistration must pass before Show3DSettings
        /// runs, and the finally releases the license on every exit from the second try, including
        /// the early Failed return and the catch. A failed registration returns Failed and leaves
        /// message as the caller passed it.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS) 
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (!this.CheckRegistration()) 
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                if (!Show3DSettings())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                this.ReleaseLicense();
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Builds a fresh Revit3DConversion around the stored UIApplication on each call and
        /// returns its Set3DSettings result directly; exceptions become false after logging.
        /// </summary>
        private bool Show3DSettings()
        {
            bool bRet = true;
            try
            {
                Revit3DConversion converter = new Revit3DConversion(m_oApplication);
                bRet = converter.Set3DSettings();
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("ThreeDSettingsCommand.Show3DSettings", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }

    //& BatchPDF Command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class BatchPDFCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Batch PDF needs only initialization and calls neither CheckRegistration nor
        /// ReleaseLicense.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }


            bool bResult;
            try
            {
                bResult = BatchPDF();
                if (!bResult) { return Autodesk.Revit.UI.Result.Failed; }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        private bool BatchPDF()
        {
            bool bRet = true;
            try
            {
                // Batch.Show receives the stored main window handle, and its bool result becomes
                // the command result; exceptions are logged and give false.
                IntPtr hwnd = RevitExternalCommand.m_oPushbuttonPub.Plugin.Hwnd;
                //& Show PDF convert
                bRet = RevitExternalCommand.m_oPushbuttonPub.Batch.Show(hwnd);
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("BatchPDFCommand.BatchPDF", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }

    //& Create PDF form 3D Settings command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ThreeD2PDFCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Runs Initialize, CheckRegistration, GeneratePDFFile and ReleaseLicense in that order;
        /// the finally releases the license whatever GeneratePDFFile returns.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS) 
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (!this.CheckRegistration())
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                if (!GeneratePDFFile())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                this.ReleaseLicense();
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Exports the active 3D view to a PDF file the user picks. A missing active document
        /// throws into the local catch, so it is logged and returns false. A view that is not a
        /// View3D shows an error box and returns false without logging.
        /// </summary>
        private bool GeneratePDFFile()
        {
            bool bRet = true;
            try
            {
                UIDocument uiDoc = m_oApplication.ActiveUIDocument;
                if (uiDoc == null) { throw new Exception("ActiveUIDocument is null."); }
                // The as cast yields null for plans, sections, sheets and any other view that is
                // not a View3D, and the check below catches that.
                View3D curView = uiDoc.Document.ActiveView as View3D;
                {
                    if (curView == null) 
                    {
                        System.Windows.Forms.MessageBox.Show(Resources.MSG_ERR_NOTA3DView,
                        Resources.MSG_ERR_3DError,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                //& Save to File
                SaveFileDialog sfd = new SaveFileDialog();
                // The filter text and the default file name both come from resources.
                sfd.Filter = Resources.StrPDFFilter;
                string filename = Resources.StrDefaultPDFFileName;
                string docTitle = uiDoc.Document.Title;
                // The resource default name is kept only when the title is empty; otherwise the
                // title's extension is replaced, so "Tower.rvt" gives "Tower.pdf" and "Tower" also
                // gives "Tower.pdf".
                if (docTitle != string.Empty)
                {
                    filename = Path.GetFileNameWithoutExtension(docTitle) + ".pdf";
                }
                sfd.FileName = filename;
                sfd.FilterIndex = 0;
                // RestoreDirectory makes the dialog restore the process current directory after it
                // closes, so browsing in the dialog does not change relative paths for the rest of
                // Revit.
                sfd.RestoreDirectory = true;

                // If the user cancels, bRet stays true and no file is written, so Execute reports
                // Succeeded.
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string filePath = sfd.FileName;
                    // The conversion gets its own Revit3DConversion bound to the stored
                    // UIApplication, and its bool result is returned as is.
                    Revit3DConversion converter = new Revit3DConversion(m_oApplication);
                    bRet = converter.ConvertTo3DPDF(filePath);
                }
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("ThreeD2PDFCommand.GeneratePDFFile", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }

    //& Create U3D form 3D Settings command
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ThreeD2U3DCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Same order as the PDF command: initialize, check registration, generate the file, then
        /// release the license in finally.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (!this.CheckRegistration())
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                if (!GenerateU3DFile())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                this.ReleaseLicense();
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Mirrors GeneratePDFFile with the U3D filter, default name and .u3d extension, so the
        /// title "Tower.rvt" gives "Tower.u3d". Cancelling the dialog here also leaves bRet true.
        /// </summary>
        private bool GenerateU3DFile()
        {
            bool bRet = true;

            try
            {
                UIDocument uiDoc = m_oApplication.ActiveUIDocument;
                // Throwing here sends control to the local catch, so a missing document is logged
                // and yields false instead of reaching Execute's catch.
                if (uiDoc == null) { throw new Exception("ActiveUIDocument is null."); }
                View3D curView = uiDoc.Document.ActiveView as View3D;
                if (curView == null) 
                {
                    System.Windows.Forms.MessageBox.Show(Resources.MSG_ERR_NOTA3DView,
                        Resources.MSG_ERR_3DError,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false; 
                }

                //& Save to File
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = Resources.StrU3DFilter;
                string filename = Resources.StrDefaultU3DFileName;
                string docTitle = uiDoc.Document.Title;
                if (docTitle != string.Empty)
                {
                    filename = Path.GetFileNameWithoutExtension(docTitle) + ".u3d";
                }
                sfd.FileName = filename;
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string filePath = sfd.FileName;
                    Revit3DConversion converter = new Revit3DConversion(m_oApplication);
                    bRet = converter.ConvertToU3D(filePath);
                }
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("ThreeD2U3DCommand.GenerateU3DFile", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }

    //& Copy Current 3D View to Clipboard as U3D
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ThreeD2ClipboardCommand : RevitExternalCommand, Autodesk.Revit.UI.IExternalCommand
    {
        #region IExternalCommand Members

        /// <summary>
        /// Same licensing order as the other 3D commands, so the license is released after the
        /// clipboard copy finishes, fails or throws.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            try
            {
                SelviDex.pbResult result = Initialize(commandData);
                if (result != SelviDex.pbResult.BB_PB_SUCCESS)
                {
                    message = GetErrorMessageString(result);
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while initializing component.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            if (!this.CheckRegistration())
            {
                return Autodesk.Revit.UI.Result.Failed;
            }

            try
            {
                if (!Copy3DToClipboard())
                {
                    return Autodesk.Revit.UI.Result.Failed;
                }
            }
            catch
            {
                message = "Unknown exception while executing command.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                this.ReleaseLicense();
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Checks for an active document and a 3D active view like the export commands, but needs
        /// no file name. Revit3DConversion.Copy3DToClipboard does the copy, and its result is
        /// returned.
        /// </summary>
        private bool Copy3DToClipboard()
        {
            bool bRet = true;
            try
            {
                UIDocument uiDoc = m_oApplication.ActiveUIDocument;
                // As in the export commands, a null ActiveUIDocument is thrown into the local
                // catch and ends up logged and returned as false.
                if (uiDoc == null) { throw new Exception("ActiveUIDocument is null."); }
                View3D curView = uiDoc.Document.ActiveView as View3D;
                if (curView == null) 
                {
                    System.Windows.Forms.MessageBox.Show(Resources.MSG_ERR_NOTA3DView,
                        Resources.MSG_ERR_3DError,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false; 
                }

                Revit3DConversion converter = new Revit3DConversion(m_oApplication);
                bRet = converter.Copy3DToClipboard();
            }
            catch (Exception ex)
            {
                SDK.PushbuttonPub.log.Err("ThreeD2ClipboardCommand.Copy3DToClipboard", null, ex);

                bRet = false;
            }

            return bRet;
        }

        #endregion
    }
}
