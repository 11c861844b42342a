using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Mirilix.Interop.swpublished;
using Mirilix.Interop.sldworks;
using Microsoft.Win32;
using SelviDex;
using Mirilix.Core.Utilities.Dependencies;
using System.Collections.Generic;
using Mirilix.AltaTia;
using Mirilix.Core.Analytics;
using System.Windows.Forms;

namespace Mirilix.AltaTia
{
    /// <summary>
    /// COM-visible so SolidWorks can create it through ISwAddin and call the callback methods named
    /// as strings below. Those strings must match the public method names exactly. Renaming a
    /// method silently breaks its menu, toolbar or Save As entry.
    /// </summary>
    [ComVisible(true)]
    public class PushbuttonPlusBase : ISwAddin
    {
        /// <summary>
        /// The SolidWorks application handle.
        /// </summary>
        protected ISldWorks m_oSwApp;

        /// <summary>
        /// The CommandManager for the SW addin 
        /// </summary>
        private ICommandManager m_oCmdMgr;

        /// <summary>
        /// The addin's ID.
        /// </summary>
        private int addinID;

        /// <summary>
        /// The toolbar's ID.
        /// </summary>
        private int toolbarID;

        /// <summary>
        /// Used both to create and to remove the command group, so the two calls must pass the same
        /// ID.
        /// </summary>
        const int m_iMainCmdGroupID = 7;

        
        /// <summary>
        /// The Revu Window.
        /// </summary>
        protected IntPtr m_iHwnd;

        /// <summary>
        /// The BitmapHandler instance managing the toolbar images.
        /// </summary>
        private BitmapHandler bmp;

        /// <summary>
        /// PushbuttonPlus property page class that is dynamically loaded
        /// </summary>
        private UserPMPage ppage;

        /// <summary>
        /// The name of the native SolidWorks product.
        /// </summary>
        protected string _nativeApp = "SolidWorks";
        
        /// <summary>
        /// The PushbuttonPub static instance used for our own public API 
        /// </summary>
        protected PushbuttonPub m_oPushbuttonPub;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PushbuttonPlusBase()
        {
            // Done in the constructor so the resolver is hooked before ConnectToSW first touches
            // types from the suite's shared libraries.
            AssemblyResolver.Connect();

            m_oCmdMgr = null;
        }

        /// <summary>
        /// Called when SolidWorks loads the addin.
        /// </summary>
        /// <param name="ThisSW"></param>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public bool ConnectToSW(object ThisSW, int cookie)
        {
            m_oSwApp = (ISldWorks)ThisSW;
            addinID = cookie;

            //Get the window handle
            IFrame frame = (IFrame)m_oSwApp.Frame();
            // Window handle used as the owner for every dialog the callbacks open.
            m_iHwnd = new IntPtr(frame.GetHWnd());

            //Setup callbacks
            m_oSwApp.SetAddinCallbackInfo(0, this, addinID);

            try
            {
                // RevisionNumber looks like "29.1.0". Only the text before the first dot is
                // parsed, giving 29.
                double version = Double.Parse(m_oSwApp.RevisionNumber().Split('.')[0]);
                if (version < 12)
                {
                    MessageBox.Show(Mirilix.AltaTia.Properties.Resources.MsgSolidworks2004Required);
                    return false;
                }
            }
            catch (Exception)
            {
                // An unparsable revision makes the add-in refuse to load, just as a too-old one
                // does. No UI has been added at this point.
                return false;
            }

            // Must exist before AddToolbar, which writes the toolbar images through it.
            bmp = new BitmapHandler();

            //Setup the UI
            AddMenus();
            AddToolbar(cookie);
            AddPMP();

            // this mimcs Revu and its geometry support
            // SolidWorks natively supports: 2004
            m_oPushbuttonPub = new PushbuttonPub();
            // Created after the UI, so until this line the callbacks see a null instance and do
            // nothing.
            m_oPushbuttonPub.SetNativeApp(_nativeApp, UtilitiesFactory.Worker.GetBrand().SubProductSWPlugin, m_oSwApp);
            m_oPushbuttonPub.Plugin.Hwnd = m_iHwnd;

            return true;
        }
        
        /// <summary>
        /// Called when SW unloads the add-in.
        /// </summary>
        /// <returns></returns>
        public bool DisconnectFromSW()
        {
            //Remove the UI
            RemoveMenus();
            // UI removal runs while m_oSwApp is still a live COM reference. It is released further
            // down.
            RemoveToolbar();
            RemovePMP();

            // Deleted only after the toolbar is removed, since the toolbar was built from these
            // image files.
            bmp.Dispose();

            if (m_oCmdMgr != null)
            {
                // Removed before the command manager itself is released below.
                m_oCmdMgr.RemoveCommandGroup(m_iMainCmdGroupID);
            }

            // this does some addtional clean up of settings cobbled together since Revu and SolidWorks keeps reseting the values in it SendToBack folder;
            m_oPushbuttonPub.Plugin.ReleaseApp();

            // release the commands and app 
            try
            {
                if (m_oCmdMgr != null)
                {
                    Marshal.ReleaseComObject(m_oCmdMgr);
                }

                Marshal.ReleaseComObject(m_oSwApp);
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }

            // release all SDK classes   
            m_oPushbuttonPub.ReleaseNativeApp();
            // Fields are cleared so late callbacks hit their null checks instead of released
            // objects.
            m_oPushbuttonPub = null;
            m_oCmdMgr = null;           
            m_oSwApp = null;           

            AssemblyResolver.Disconnect();

            // Forces finalization of remaining runtime callable wrappers so their COM references
            // are dropped during unload.
            GC.Collect();
            GC.WaitForPendingFinalizers(); 
            return true;
        }

        /// <summary>
        /// Adds menu items to all the CAD native menus.
        /// </summary>
        /// <returns></returns>
        public bool AddMenus()
        {
            int menuPositionIndex = -1;

            string brandCompanyShort = UtilitiesFactory.Worker.GetBrand().CompanyNameShort;
            // "Item@Parent" places the item under the menu named after the @. "...@" adds an
            // ellipsis to the item text.
            string menuCreatePDF = Properties.Resources.MenuCreatePDF + "@" + brandCompanyShort;
            string menuChangeSettings = Properties.Resources.MenuChangeSettings + "...@" + brandCompanyShort;
            string menuBatchPDF = Properties.Resources.MenuBatchPDF + "...@" + brandCompanyShort;
            // An item with no text before the @ and callback "None" acts as a separator.
            string submenuSeparator = "@" + brandCompanyShort;
            string menuShowLog = Properties.Resources.MenuShowLog + "@" + brandCompanyShort;
            string menuHelp = Properties.Resources.MenuHelp + "@" + brandCompanyShort;
            string menuAbout = Properties.Resources.MenuAbout + "@" + brandCompanyShort;
            int menuItemType = 3;
            menuPositionIndex = 0;
            m_oSwApp.AddMenu(menuPositionIndex, brandCompanyShort, menuItemType);
            // Items are added with position -1, so they appear in call order. Position 0 gets
            // neither Create PDF nor settings. Positions 1 to 3 get the full set.
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuBatchPDF, -1, "MirilixBatchCallback", "", Properties.Resources.MenuBatchPDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, submenuSeparator, -1, "None", "", "");
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuShowLog, -1, "LogFileCallback", "", Properties.Resources.MenuShowLog);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuHelp, -1, "HelpCallback", "", Properties.Resources.MenuHelp);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuAbout, -1, "AboutCallback", "", Properties.Resources.MenuAbout);

            // Positions 1 to 3 share this item type.
            menuItemType = 5;
            menuPositionIndex = 1;
            m_oSwApp.AddMenu(menuPositionIndex, brandCompanyShort, menuItemType);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuCreatePDF, -1, "PushbuttonPlusCallback", "", Properties.Resources.MenuCreatePDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuChangeSettings, -1, "ConversionSettingsCallback", "", Properties.Resources.MenuChangeSettings);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuBatchPDF, -1, "MirilixBatchCallback", "", Properties.Resources.MenuBatchPDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, submenuSeparator, -1, "None", "", "");
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuShowLog, -1, "LogFileCallback", "", Properties.Resources.MenuShowLog);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuHelp, -1, "HelpCallback", "", Properties.Resources.MenuHelp);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuAbout, -1, "AboutCallback", "", Properties.Resources.MenuAbout);

            menuPositionIndex = 3;
            m_oSwApp.AddMenu(menuPositionIndex, brandCompanyShort, menuItemType);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuCreatePDF, -1, "PushbuttonPlusCallback", "", Properties.Resources.MenuCreatePDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuChangeSettings, -1, "ConversionSettingsCallback", "", Properties.Resources.MenuChangeSettings);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuBatchPDF, -1, "MirilixBatchCallback", "", Properties.Resources.MenuBatchPDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, submenuSeparator, -1, "None", "", "");
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuShowLog, -1, "LogFileCallback", "", Properties.Resources.MenuShowLog);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuHelp, -1, "HelpCallback", "", Properties.Resources.MenuHelp);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuAbout, -1, "AboutCallback", "", Properties.Resources.MenuAbout);

            menuPositionIndex = 2;
            m_oSwApp.AddMenu(menuPositionIndex, brandCompanyShort, menuItemType);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuCreatePDF, -1, "PushbuttonPlusCallback", "", Properties.Resources.MenuCreatePDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuChangeSettings, -1, "ConversionSettingsCallback", "", Properties.Resources.MenuChangeSettings);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuBatchPDF, -1, "MirilixBatchCallback", "", Properties.Resources.MenuBatchPDF);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, submenuSeparator, -1, "None", "", "");
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuShowLog, -1, "LogFileCallback", "", Properties.Resources.MenuShowLog);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuHelp, -1, "HelpCallback", "", Properties.Resources.MenuHelp);
            m_oSwApp.AddMenuItem2(menuPositionIndex, addinID, menuAbout, -1, "AboutCallback", "", Properties.Resources.MenuAbout);

            //Also Add save as to menu
            string exportTypeString = brandCompanyShort + " PDF (*.pdf)";
            // One entry per document type. RemoveMenus must pass identical arguments to remove
            // each one.
            m_oSwApp.AddFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocDRAWING);
            m_oSwApp.AddFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocPART);
            m_oSwApp.AddFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocASSEMBLY);


            return true;
        }

        /// <summary>
        /// Deletes the menu items we added.
        /// </summary>
        /// <returns></returns>
        public bool RemoveMenus()
        {
            int menuPositionIndex = -1;

            string brandCompanyShort = UtilitiesFactory.Worker.GetBrand().CompanyNameShort;

            menuPositionIndex = 0;
            // Menus are removed by name, so the brand name must match the one used in AddMenus.
            m_oSwApp.RemoveMenu(menuPositionIndex, brandCompanyShort, "");
            
            menuPositionIndex = 1;
            m_oSwApp.RemoveMenu(menuPositionIndex, brandCompanyShort, "");
                        
            menuPositionIndex = 2;
            m_oSwApp.RemoveMenu(menuPositionIndex, brandCompanyShort, "");
                        
            menuPositionIndex = 3;
            m_oSwApp.RemoveMenu(menuPositionIndex, brandCompanyShort, "");

            //Also remove save as to menu
            string exportTypeString = brandCompanyShort + " PDF (*.pdf)";
            m_oSwApp.RemoveFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocDRAWING);
            m_oSwApp.RemoveFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocPART);
            m_oSwApp.RemoveFileSaveAsItem2(addinID, "SaveAsPDFCallback", exportTypeString, "pdfx", (int)swDocumentTypes_e.swDocASSEMBLY);

            return true;
        }

        /// <summary>
        /// Indicates whether a SW bugfix is needed.
        /// </summary>
        /// <param name="pSolidWorks"></param>
        /// <returns>Returns true if the SW needs a bugfix.</returns>
        private bool Is2008Rev16OrHigher(ISldWorks pSolidWorks)
        {
            bool bIs2008Rev16OrHigher = false;

            //Compare the revision numbers.
            int iMajorRevision = Int32.Parse(pSolidWorks.RevisionNumber().Split('.')[0]);

            // A major revision of 16 or above takes the command manager path.
            if (iMajorRevision >= 16)
            {
                bIs2008Rev16OrHigher = true;
            }

            return bIs2008Rev16OrHigher;
        }

        /// <summary>
        /// Adds a toolbar to the UI
        /// </summary>
        /// <param name="pCookie">The add. pCookie.</param>
        /// <returns></returns>
        public bool AddToolbar(int pCookie)
        {
            // Images are written before choosing a path because both paths use them. A missing
            // resource yields an empty path.
            bool returnResult = true;
            //Load the toolbar images from the resources and write them to temporary files.
            string smallImagePath = bmp.CreateFileFromResourceBitmap("Mirilix.AltaTia.PushbuttonPlusToolBarSmall (8-bit).bmp");
            string largeImagePath = bmp.CreateFileFromResourceBitmap("Mirilix.AltaTia.PushbuttonPlusToolBarLarge (8-bit).bmp");

            //Is this version of SolidWorks is 2008 Rev16 or higher? Then use SolidWorks comand manager to add the toolbar and ribbon UI in SW version 2008 Rev16 or higher
            if (Is2008Rev16OrHigher(m_oSwApp))
            {
                // Get the CommandManagers based on cookie.
                AddCommandMgr(pCookie, smallImagePath, largeImagePath);
            }
            else
            {
                returnResult = AddToolbar2007Rev15OrLower(smallImagePath, largeImagePath);
            }

            // Only the older toolbar path can influence this result. The command manager path
            // always reports true.
            return returnResult;
        }

        private void AddCommandMgr(int pCookie, string pSmallImagePath, string pLargeImagePath)
        {
            //Get the command manager , grop and command indexes.
            m_oCmdMgr = m_oSwApp.GetCommandManager(pCookie);
            // The title is also used to look up the ribbon tabs in AddCmdTabBox, so both must use
            // the same resource.
            ICommandGroup pICmdGroup = m_oCmdMgr.CreateCommandGroup(m_iMainCmdGroupID, Mirilix.AltaTia.Properties.Resources.CommandGroupTitle, "", "", -1);

            //https://help.solidworks.com/2019/English/api/sldworksapi/SOLIDWORKS.Interop.sldworks~SOLIDWORKS.Interop.sldworks.ICommandGroup~SetIconList.html
            pICmdGroup.LargeIconList = pLargeImagePath;
            pICmdGroup.SmallIconList = pSmallImagePath;
 
            int cmdCreate3DPDFIndex;
            int cmdConversionSettingsIndex;
            // The indexes returned by AddCommandItem2 are mapped to command IDs after Activate.
            // Image indexes 0, 1 and 2 refer to positions in the toolbar bitmap strip, so the
            // command order must match the bitmap.
            int cmdBatchIndex;

            //INTERNALLIZATION
            int ignorePreviousCheckBoxValue = 2; //Show ALL toolbar commands all the time as there is limited space in SW.

            //The image list ID will equal the zero-index of the toolbar bmp image that is displayed for this command.
            cmdCreate3DPDFIndex = pICmdGroup.AddCommandItem2(Mirilix.AltaTia.Properties.Resources.MenuCreatePDF, -1, Mirilix.AltaTia.Properties.Resources.ToolbarCreatePDFToolTip,
                                                             Mirilix.AltaTia.Properties.Resources.MenuCreatePDF, 0,
                                                             "PushbuttonPlusCallback", "", 0, ignorePreviousCheckBoxValue);
            //INTERNALLIZATION
            cmdConversionSettingsIndex = pICmdGroup.AddCommandItem2(Mirilix.AltaTia.Properties.Resources.MenuChangeSettings, -1, Mirilix.AltaTia.Properties.Resources.ToolbarChangeSettingsToolTip,
                                                     Mirilix.AltaTia.Properties.Resources.MenuChangeSettings, 1,
                                                    "ConversionSettingsCallback", "", (int)swCommandItemType_e.swMenuItem, ignorePreviousCheckBoxValue);

            //INTERNALLIZATION
            cmdBatchIndex = pICmdGroup.AddCommandItem2(Mirilix.AltaTia.Properties.Resources.MenuBatchPDF, -1, Mirilix.AltaTia.Properties.Resources.ToolbarBatchPDFToolTip,
                                                       Mirilix.AltaTia.Properties.Resources.MenuBatchPDF, 2,
                                                       "MirilixBatchCallback", "", (int)swCommandItemType_e.swMenuItem, ignorePreviousCheckBoxValue);

            // Toolbar only. Turning the menu on would duplicate the items already added by
            // AddMenus.
            pICmdGroup.HasToolbar = true;
            pICmdGroup.HasMenu = false; //Set to false. We are handling the menus separately above using the old menu API. 

                                        //Activate the CommandGroup.
            pICmdGroup.Activate();

            //Add Ribbon UI for CommandGroup


            AddCmdTabBox(pICmdGroup, cmdCreate3DPDFIndex, cmdConversionSettingsIndex, cmdBatchIndex);
        }

        /// <summary>
        /// Must be called after Activate, because command IDs are only assigned once the group is
        /// activated.
        /// </summary>
        private void AddCmdTabBox(ICommandGroup pICmdGroup, int pCmdIndex0, int pCmdIndex1, int pCmdIndex2)
        {
            int[] docTypes = { (int)swDocumentTypes_e.swDocDRAWING, (int)swDocumentTypes_e.swDocPART, (int)swDocumentTypes_e.swDocASSEMBLY };

            int[] cmdTab2007UserTabRibbonTextDisplayStyle = { (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextBelow, (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextBelow, (int)swCommandTabButtonTextDisplayStyle_e.swCommandTabButton_TextBelow };

            foreach (int docType in docTypes)
            {
                ICommandTab cmdTab = m_oCmdMgr.GetCommandTab(docType, Mirilix.AltaTia.Properties.Resources.CommandGroupTitle);

                // An existing tab with this title for the document type is left as it is, and no
                // commands are added to it.
                if (cmdTab == null)
                {
                    cmdTab = m_oCmdMgr.AddCommandTab(docType, Mirilix.AltaTia.Properties.Resources.CommandGroupTitle);

                    CommandTabBox cmdBox = cmdTab.AddCommandTabBox();

                    // Must have the same length as the text style array, one style per command.
                    int[] cmdIDs = new int[3];
                    int[] TextDisplayStyles = cmdTab2007UserTabRibbonTextDisplayStyle;

                    cmdIDs[0] = pICmdGroup.get_CommandID(pCmdIndex0);
                    cmdIDs[1] = pICmdGroup.get_CommandID(pCmdIndex1);
                    cmdIDs[2] = pICmdGroup.get_CommandID(pCmdIndex2);

                    cmdBox.AddCommands(cmdIDs, TextDisplayStyles);
                }
            }
        }

        private bool AddToolbar2007Rev15OrLower(string pSmallImagePath, string pLargeImagePath)
        {
            //The toolbar is shown for parts, assemblies and drawings.
            int docTemplateTypes = (int)(swDocTemplateTypes_e.swDocTemplateTypePART | swDocTemplateTypes_e.swDocTemplateTypeASSEMBLY | swDocTemplateTypes_e.swDocTemplateTypeDRAWING);

            // Image indexes 0 to 2 in the calls below refer to positions in the same bitmap strip
            // used by the command manager path.
            toolbarID = m_oSwApp.AddToolbar4(addinID, UtilitiesFactory.Worker.GetBrand().SolidWorksToolbarTag, pSmallImagePath, pLargeImagePath, 0, docTemplateTypes);
            m_oSwApp.AddToolbarCommand2(addinID, toolbarID, 0, "PushbuttonPlusCallback", "", Mirilix.AltaTia.Properties.Resources.MenuCreatePDF,
                                        Mirilix.AltaTia.Properties.Resources.ToolbarCreatePDFToolTip);
            m_oSwApp.AddToolbarCommand2(addinID, toolbarID, 1, "ConversionSettingsCallback", "", Mirilix.AltaTia.Properties.Resources.MenuChangeSettings,
                                        Mirilix.AltaTia.Properties.Resources.ToolbarChangeSettingsToolTip);
            m_oSwApp.AddToolbarCommand2(addinID, toolbarID, 2, "MirilixBatchCallback", "", Mirilix.AltaTia.Properties.Resources.MenuBatchPDF,
                                        Mirilix.AltaTia.Properties.Resources.ToolbarBatchPDFToolTip);

            return true;
        }

        /// <summary>
        /// Deletes the toolbar created.
        /// </summary>
        /// <returns></returns>
        public bool RemoveToolbar()
        {
            // toolbarID is only set on the older toolbar path. On the command manager path it
            // keeps its default of 0.
            m_oSwApp.RemoveToolbar2(addinID, toolbarID);
            return true;
        }

        /// <summary>
        /// Creates and shows the property pages.
        /// </summary>
        /// <returns></returns>
        public bool AddPMP()
        {
            ppage = new UserPMPage(this);

            return true;
        }

        /// <summary>
        /// Removes the property page.
        /// </summary>
        /// <returns></returns>
        public bool RemovePMP()
        {
            // Only the reference is dropped here. Nothing else is torn down.
            ppage = null;
            return true;
        }

        /// <summary>
        /// Gets the SW application.
        /// </summary>
        /// <returns></returns>
        public object GetSldWorks()
        {
            return m_oSwApp;
        }

        /// <summary>
        /// Creates a PDF from the File->"Save As..." context menu
        /// </summary>
        /// <param name="pBuffer"></param>
        /// <returns>Return zero if the save operation should proceed normally and a nonzero number if the 
		///          entire save operation should be abandoned.
        /// </returns>
        public int SaveAsPDFCallback(string pBuffer)
        {
            try
            {
                if (m_oPushbuttonPub != null)
                {
                    // The chosen extension is discarded and the PDF is written beside it. For
                    // example, C:\Work\bracket.pdfx becomes C:\Work\bracket.PDF.
                    string fileName = System.IO.Path.GetFileNameWithoutExtension(pBuffer);
                    fileName += ".PDF";
                    m_oPushbuttonPub.Plugin.ConvertToPDF(m_iHwnd, (XmlTextWriter)null, Path.GetDirectoryName(pBuffer), fileName, false);
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
            // Always 0, so SolidWorks continues its save even when conversion threw and the error
            // was only logged.
            return 0;
        }

        /// <summary>
        /// Single click model command
        /// </summary>
        public void PushbuttonPlusCallback()  
        {
            try
            {
                // Does nothing before ConnectToSW has finished and after DisconnectFromSW. The
                // other callbacks follow the same rule.
                if (m_oPushbuttonPub != null)
                {
                    m_oPushbuttonPub.Plugin.ConvertToPDF(m_iHwnd);
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }

        /// <summary>
        /// Shows PDF settings dialog
        /// </summary>
        public void ConversionSettingsCallback()  
        {
            try
            {
                if (m_oPushbuttonPub != null)
                {
                    //Bring the current document to w/ PDF settings
                    m_oPushbuttonPub.GUI.ShowAllTabs(m_iHwnd);
                }
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }

        /// <summary>
        /// Brings up the Parallel Processing dialog
        /// </summary>
        public void MirilixBatchCallback()  
        {
            if (m_oPushbuttonPub == null)
            {
                return;
            }
            try
            {
                // If either the worker or the analytics object is null, tracking is skipped and
                // the batch dialog still opens.
                UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Converting, "BatchPDF");
                m_oPushbuttonPub.Batch.Show(m_iHwnd);
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }

        /// <summary>
        /// Shows the log file.
        /// </summary>
        public void LogFileCallback()
        {
            if (m_oPushbuttonPub == null)
            {
                return;
            }
            try
            {
                PushbuttonPub.ShowLog();
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }
        
        /// <summary>
        /// Shows the help file
        /// </summary>
        public void HelpCallback()
        {
            if (m_oPushbuttonPub == null)
            {
                return;
            }
            try
            {
                m_oPushbuttonPub.GUI.ShowHelp();
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }

        /// <summary>
        /// Shows the about
        /// </summary>
        public void AboutCallback()
        {
            if (m_oPushbuttonPub == null)
            {
                return;
            }
            try
            {
                m_oPushbuttonPub.GUI.ShowAbout(m_iHwnd);
            }
            catch (Exception err)
            {
                PushbuttonPub.log.Err("", "", err);
            }
        }    
    }
}
