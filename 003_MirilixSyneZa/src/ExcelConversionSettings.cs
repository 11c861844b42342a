/*
 * Moves Excel conversion settings between the current user's registry, the base class's settings
 * store and the job options object m_oJobOpts. Reload reads a fixed set of plugin keys under a
 * product-year path, then a second set from the registry path held in the "BrewRegPath" setting,
 * falling back to a default for each key. It then copies job option values into the store and
 * calls UpdateSettings. Update does the reverse: it writes the same keys back to both paths, then
 * copies store values into the job options and saves them. LoadSetting and SaveSetting both act on
 * the shared regKey field, so each section opens that key before calling them and closes it
 * afterwards.
 */
using System;


using static SelviDex.PushbuttonPub; // its static field log (an alias cannot name a field)
using Microsoft.Win32;

using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.SyneZa
{
    public class ExcelConversionSettings : SelviDex.AConversionSettings
    {
        /// <summary>
        /// Built once when the type is initialised, from the brand's product year; a different year
        /// gives a separate set of stored settings.
        /// </summary>
        private static readonly string PLUGINS_EXCEL_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\Excel";

        /// <summary>
        /// Log prefix; each catch appends the method name, giving for example
        /// "PbExcel.ExcelConversionSettings.Reload()".
        /// </summary>
        private const string CLASS_NAME = "PbExcel.ExcelConversionSettings.";

        /// <summary>
        /// Defaults are strings because LoadSetting casts both the registry value and the default
        /// to string; flags use "1" for on and "0" for off.
        /// </summary>
        private const string DEFAULT_TRANSFER_HYPERLINKS = "1";
        private const string DEFAULT_TRANSFER_HYPERLINK_BOOKMARKS = "0";

        private const string DEFAULT_TRANSFER_FILE_PROPERTIES = "1";
        private const string DEFAULT_TRANSFER_BOOKMARKS = "1";
        private const string DEFAULT_WHAT_TO_PLOT = "0";
        private const string DEFAULT_USE_LAST_FOLDER = "1";
        private const string DEFAULT_LAST_FOLDER = "";


        /// <summary>
        /// Reassigned and closed for each registry section, so outside those sections it refers to
        /// a closed key and must not be used.
        /// </summary>
        private Microsoft.Win32.RegistryKey regKey;

        public ExcelConversionSettings() : base()
        {
            Reload();
        }

        public override bool Equals(object obj) { return base.Equals(obj); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override void Reload()
        {
            try
            {
                base.Initialize("Excel.plugin", null);  //This is required in AConversionSettings
                base.DoReload();  //Moved the wrapper filematch function to AConvsettings
                // CreateSubKey opens the key for writing and creates it if absent, so on first use
                // it is empty and every LoadSetting below falls back to its default.
                regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_EXCEL_SETTINGS_KEY);

                if (regKey != null)
                {
                    LoadSetting("TransferHyperlinks", DEFAULT_TRANSFER_HYPERLINKS);
                    LoadSetting("TransferHyperlinkBookmarks", DEFAULT_TRANSFER_HYPERLINK_BOOKMARKS);

                    LoadSetting("TransferFileProperties", DEFAULT_TRANSFER_FILE_PROPERTIES);
                    LoadSetting("TransferBookmarks", DEFAULT_TRANSFER_BOOKMARKS);
                    // EnableBookmarks has no default of its own and shares the TransferBookmarks
                    // default.
                    LoadSetting("EnableBookmarks", DEFAULT_TRANSFER_BOOKMARKS);
                    LoadSetting("WhatToPlot", DEFAULT_WHAT_TO_PLOT);

                    LoadSetting("UseLastFolder", DEFAULT_USE_LAST_FOLDER);
                    LoadSetting("LastFolder", DEFAULT_LAST_FOLDER);
                    LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);

                    regKey.Close();  //We are assuming that this is open for read/write automatically (no special open required)
                }

                // The second registry path is a setting value. If it is null, CreateSubKey throws,
                // the catch logs the error, and the job-option copy and UpdateSettings below do
                // not run.
                string brewDataPath = GetString("BrewRegPath");  
                regKey = Registry.CurrentUser.CreateSubKey(brewDataPath);
                if (regKey != null)
                {
                    LoadSetting("OpenInViewer", "1");
                    LoadSetting("LineQuality", "0");
                    LoadSetting("PromptForFileName", "1");
                    LoadSetting("DeleteTargetPs", "1");
                    LoadSetting("DefaultFileType", ".pdf");
                    LoadSetting("ColorDepth", "4");

                    regKey.Close();
                }

                // Each key here must match, spelling included, the key Update reads into the same
                // job option; otherwise that option is not carried across.
                Set("ImageCompType", m_oJobOpts.ImageCompression);
                Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
                Set("ImageResDPI", m_oJobOpts.ImageResolution);
                Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
                Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
                Set("LineMergeOn", m_oJobOpts.LineMergeOn);
                Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
                Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);
                Set("PDFPostProcess", m_oJobOpts.PDFPostProcess);
                Set("PDFVersion", m_oJobOpts.PDFVersion);
                Set("PDFProcessMask", m_oJobOpts.PDFProcessMasks);
                Set("PDFFixStripedImageTransparency", m_oJobOpts.PDFFixStripedImageTransparency);
                Set("PDFCombineAdjacentImages", m_oJobOpts.PDFCombineAdjacentImages);
                Set("PDFOptimizeSolidImages", m_oJobOpts.PDFOptimizeSolidColorImages);
                Set("PDFTextClippingRemove", m_oJobOpts.PDFRemoveTextClipping);
                Set("PDFSimplifyClippingPaths", m_oJobOpts.PDFSimplifyClippingPaths);
                // Runs only after every Set above, so it sees the registry values and the job
                // options together.
                UpdateSettings();
            }
            catch (Exception oEx)
            {
                log.Err(CLASS_NAME + "Reload()", null, oEx);
            }
        }
        /**
        * Restores the settings to defaults
        */
        public override void Restore()
        {
            try
            {
                // Failures are logged and not rethrown, so callers get no sign that the restore
                // failed.
                RestoreSettings();
            }
            catch (Exception oEx)
            {
                log.Err(CLASS_NAME + "Restore()", null, oEx);
            }
        }
        public override string ToString()
        {
            return base.ToString();
        }
        /**
         * Updates setting
         * @return an int of 0 indicating success, or -1 indiciating failure
         */
        public override int Update()
        {
            try
            {
                UpdateSettings();
                regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_EXCEL_SETTINGS_KEY);

                if (regKey != null)
                {
                    // This list has to mirror the first section of Reload; a key loaded there but
                    // not saved here is never written back to the registry.
                    SaveSetting("TransferHyperlinks");
                    SaveSetting("TransferHyperlinkBookmarks");

                    SaveSetting("TransferFileProperties");
                    SaveSetting("TransferBookmarks");
                    SaveSetting("WhatToPlot");
                    SaveSetting("EnableBookmarks"); 
                    SaveSetting("UseLastFolder");
                    SaveSetting("LastFolder");
                    SaveSetting("ProjectsFolder");

                    regKey.Close();
                }

                string brewDataPath = GetString("BrewRegPath");
                regKey = Registry.CurrentUser.CreateSubKey(brewDataPath);
                if (regKey != null)
                {
                    SaveSetting("OpenInViewer");
                    SaveSetting("LineQuality");
                    SaveSetting("PromptForFileName");
                    SaveSetting("DeleteTargetPs");
                    SaveSetting("DefaultFileType");
                    SaveSetting("ColorDepth");

                    regKey.Close();                    
                }

                // Store values go back into the job options, and Save then persists them. An
                // exception at any step jumps to the catch, skips the remaining steps including
                // Save, and makes the method return -1.
                m_oJobOpts.ImageCompression = GetInt("ImageCompType");
                m_oJobOpts.JpegQuality = GetInt("ImageJpegQuality");
                m_oJobOpts.ImageResolution = GetInt("ImageResDPI");
                m_oJobOpts.ImageAliasingText = GetInt("ImageAliasText");
                m_oJobOpts.ImageAliasingGraphics = GetInt("ImageAliadGraphics");
                m_oJobOpts.LineMergeOn = GetBool("LineMergeOn");
                m_oJobOpts.BlendMode = GetInt("LineMergeBlendMode");
                m_oJobOpts.BlendAlpha = GetDouble("LineMergeAlpha");
                m_oJobOpts.PDFPostProcess = GetBool("PDFPostProcess");
                m_oJobOpts.PDFVersion = GetInt("PDFVersion");
                m_oJobOpts.PDFProcessMasks = GetBool("PDFProcessMask");
                m_oJobOpts.PDFFixStripedImageTransparency = GetBool("PDFFixStripedImageTransparency");
                m_oJobOpts.PDFCombineAdjacentImages = GetBool("PDFCombineAdjacentImages");
                m_oJobOpts.PDFOptimizeSolidColorImages = GetBool("PDFOptimizeSolidImages");
                m_oJobOpts.PDFRemoveTextClipping = GetBool("PDFTextClippingRemove");
                m_oJobOpts.PDFSimplifyClippingPaths = GetBool("PDFSimplifyClippingPaths");
                m_oJobOpts.Save();
            }
            catch (Exception oEx)
            {
                log.Err(CLASS_NAME + "Update()", null, oEx);
                return -1;
            }
            
            return 0;
        }


        /// <summary>
        /// GetValue returns the default when the value is missing. If the key is closed or the
        /// stored value is not a string, the cast fails and the catch uses the default instead. For
        /// example, a numeric "WhatToPlot" entry yields "0". Set is skipped only when the resulting
        /// value is null, which leaves the existing setting unchanged.
        /// </summary>
        private void LoadSetting(string pKey, object pDefaultValue)
        {
            string value = null;            

            //reg key may not exist
            try
            {
                value = (string)regKey.GetValue(pKey, pDefaultValue);
            }
            catch (Exception)
            {
                value = (string)pDefaultValue;
            }
            
            if(value != null)
            {
                Set(pKey, value);
            }
        }

        /// <summary>
        /// A null setting is not written, so its registry entry keeps its old value. The value is
        /// written as a string, and an exception is swallowed so that one failed key does not stop
        /// the rest of the section.
        /// </summary>
        private void SaveSetting(string pKey)
        {
            string value = GetString(pKey);

            if(value != null)
            {
                try
                {
                    regKey.SetValue(pKey, value);
                }
                catch (Exception)
                {
                    //Possibly invalid argument type
                }
            }
        }
    }
}
