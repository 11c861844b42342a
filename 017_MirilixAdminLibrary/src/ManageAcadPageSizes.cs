using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex), as in ManagePrinter.cs and Media.cs
////
// ManageAcadPageSizes.cs
// AdminManager news it and loads/saves it with its siblings (ManagePrinter, ManageNetConfig), ManageNetConfig sets
// its PC3Path, and 143's admin console (FormPbMngr, the "Page Sizes" tab) reads and drives the members below.
// What it stores follows its readers: the AutoCAD add-in's page setup (179/256 AcadPageSetup.BuildMediaList) reads
// the printer type from the "PrinterType" value of the Media\AutoCAD key ("Heidi" for AutoCAD's own PostScript
// driver, anything else for the Mirilix printer) and the cached page sizes from Media\AutoCAD\Printer or
// Media\AutoCAD\Heidi, one subkey a size (017's Media reads and writes those, with their Display flag); with no cached
// list the add-in reads the sizes from the PC3 file again. The PC3 folder is AutoCADPlugin's per-user "PC3Path" value.
////
using System;
using System.Collections.Generic;
using Mirilix.Admin.Library.Plugin;
using Mirilix.Plugin.Localization;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// This class manages the AutoCAD page sizes (the media list the AutoCAD add-in offers, the printer type and the PC3 folder).
    /// </summary>
    public class ManageAcadPageSizes
    {
        #region Private Constants
        private const string CLASS_NAME = "ManageAcadPageSizes.";
        private const string MEDIA_ACAD_KEY = "AutoCAD";
        private const string MEDIA_PRINTER = "AutoCAD\\Printer";
        private const string MEDIA_HEIDI = "AutoCAD\\Heidi";
        private const string PRINTER_TYPE_VALUE = "PrinterType";
        public const string PRINTER_TYPE_PRINTER = "Printer";
        public const string PRINTER_TYPE_HEIDI = "Heidi";
        private const string PC3_PATH_VALUE = "PC3Path";
        #endregion

        #region Private Fields
        private AdminManager m_oAdminManager = null;
        private List<Media> m_oMedia;
        private bool m_bRefreshMedia;
        private bool m_bFilterOff;
        private bool m_bPrintTypePS;
        private string m_sPC3Path;
        private IBBRegistry _registry;
        #endregion

        /// <summary>
        /// This class' constructor.
        /// </summary>
        /// <param name="pAdminManager">Admin manager.</param>
        internal ManageAcadPageSizes(AdminManager pAdminManager)
        {
            this._registry = BBRegistryFactory.GetRegistry();
            this.m_oAdminManager = pAdminManager;
            m_oMedia = new List<Media>();
            m_bRefreshMedia = false;
            m_bFilterOff = false;
            m_bPrintTypePS = true;
            m_sPC3Path = "";
        }

        #region Public Properties
        /// <summary>
        /// The folder of the Mirilix PC3 files.
        /// </summary>
        public string PC3Path
        {
            get { return m_sPC3Path; }
            set { m_sPC3Path = value; }
        }

        /// <summary>
        /// True when the page sizes come from the Mirilix PostScript printer, false for AutoCAD's Heidi driver.
        /// </summary>
        public bool PrintTypePS
        {
            get { return m_bPrintTypePS; }
        }

        /// <summary>
        /// Should the page size list be refreshed.
        /// </summary>
        public bool RefreshMedia
        {
            get { return m_bRefreshMedia; }
            set { m_bRefreshMedia = value; }
        }

        /// <summary>
        /// While on, PageSizeFilter does nothing (the console sets it while it sets the family check boxes itself).
        /// </summary>
        public bool FilterOff
        {
            get { return m_bFilterOff; }
            set { m_bFilterOff = value; }
        }

        /// <summary>
        /// The page sizes of the current printer type.
        /// </summary>
        public List<Media> Media
        {
            get { return m_oMedia; }
        }
        #endregion

        private string MediaAppName
        {
            get { return m_bPrintTypePS ? MEDIA_PRINTER : MEDIA_HEIDI; }
        }

        /// <summary>
        /// Loads the printer type, the PC3 folder and the page sizes from the current user's registry.
        /// </summary>
        public bool Load()
        {
            try
            {
                AdminManager.log.Begin(CLASS_NAME + "Load");
                IBBRegistryKey acadKey = this._registry.CurrentUser.OpenSubKey(Library.Media.REG_KEY_MEDIA + MEDIA_ACAD_KEY);
                if (acadKey != null)
                {
                    m_bPrintTypePS = (string)acadKey.GetValue(PRINTER_TYPE_VALUE) != PRINTER_TYPE_HEIDI;
                    acadKey.Close();
                }
                m_sPC3Path = AutoCADPlugin.GetPC3Folder(false);
                MediaRefresh();
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return true;
        }

        /// <summary>
        /// Saves the printer type, the PC3 folder (none stored when it is the default one) and each page size's display flag.
        /// </summary>
        public bool Save()
        {
            try
            {
                AdminManager.log.Begin(CLASS_NAME + "Save");
                IBBRegistryKey acadKey = this._registry.CurrentUser.CreateSubKey(Library.Media.REG_KEY_MEDIA + MEDIA_ACAD_KEY);
                acadKey.SetValue(PRINTER_TYPE_VALUE, m_bPrintTypePS ? PRINTER_TYPE_PRINTER : PRINTER_TYPE_HEIDI);
                acadKey.Close();

                IBBRegistryKey appKey = this._registry.CurrentUser.CreateSubKey(AutoCADPlugin.REG_KEY_ACAD_APP);
                if (string.IsNullOrEmpty(m_sPC3Path) || string.Equals(m_sPC3Path, AutoCADPlugin.GetPC3Folder(true), StringComparison.OrdinalIgnoreCase))
                {
                    appKey.DeleteValue(PC3_PATH_VALUE, false);
                }
                else
                {
                    appKey.SetValue(PC3_PATH_VALUE, m_sPC3Path);
                }
                appKey.Close();

                foreach (Media media in m_oMedia)
                {
                    media.Save();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return true;
        }

        /// <summary>
        /// Shows (pOn true) or hides every page size of one family ("ANSI", "ISO", "ARCH": Media.FormType).
        /// </summary>
        public void PageSizeFilter(string pFormType, bool pOn)
        {
            if (m_bFilterOff)
            {
                return;
            }
            foreach (Media media in m_oMedia)
            {
                if (media.FormType == pFormType)
                {
                    media.Display = pOn;
                }
            }
            m_bRefreshMedia = true;
        }

        /// <summary>
        /// Sets the printer type from the console's list text: its first item (the printer) or "Printer" gives the
        /// Mirilix PostScript printer, any other the Heidi driver. The page sizes of that type are read again.
        /// </summary>
        public void SetPrinterType(string pPrinterType)
        {
            bool bPrintTypePS = (pPrinterType == PRINTER_TYPE_PRINTER) || (pPrinterType == CoreLoc.Translated.TabPagePrinter);
            if (bPrintTypePS != m_bPrintTypePS)
            {
                m_bPrintTypePS = bPrintTypePS;
                MediaRefresh();
            }
        }

        /// <summary>
        /// Reads the page sizes of the current printer type from the registry again (unsaved display flags are lost).
        /// </summary>
        public void MediaRefresh()
        {
            try
            {
                List<Media> list = new List<Media>();
                IBBRegistryKey mediaKey = this._registry.CurrentUser.OpenSubKey(Library.Media.REG_KEY_MEDIA + MediaAppName);
                if (mediaKey != null)
                {
                    foreach (string sMediaName in mediaKey.GetSubKeyNames())
                    {
                        Media media = new Media(MediaAppName, sMediaName);
                        // an entry that could not be read has no form name (see Media's registry constructor)
                        if (media.FormName != null)
                        {
                            list.Add(media);
                        }
                    }
                    mediaKey.Close();
                }
                list.Sort();
                m_oMedia = list;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "MediaRefresh", null, e);
            }
            m_bRefreshMedia = true;
        }

        /// <summary>
        /// Deletes the stored page sizes of the current printer type: the AutoCAD add-in reads them from the PC3 file again.
        /// </summary>
        public void MediaClear()
        {
            IBBRegistryKey mediaKey = this._registry.CurrentUser.OpenSubKey(Library.Media.REG_KEY_MEDIA + MEDIA_ACAD_KEY, true);
            if (mediaKey != null)
            {
                try
                {
                    mediaKey.DeleteSubKeyTree(MediaAppName.Substring(MEDIA_ACAD_KEY.Length + 1), false);
                }
                finally
                {
                    mediaKey.Close();
                }
            }
            m_oMedia = new List<Media>();
            m_bRefreshMedia = true;
        }

        /// <summary>
        /// Synchronizes the Mirilix printer's page sizes with its page-size file, then clears the stored list so the
        /// AutoCAD add-in builds it anew from the printer's sizes.
        /// </summary>
        public void MediaRebuild()
        {
            if (m_bPrintTypePS)
            {
                Mirilix.Brewery.Printer.PageSizeConfig.Synchronize();
            }
            MediaClear();
        }
    }
}
