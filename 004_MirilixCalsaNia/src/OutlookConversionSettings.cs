using System;
using System.Linq;
using System.Text;
using SelviDex;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.CalsaNia
{
    /// <summary>
    /// Public interface for managing the conversion settings for this plugin.
    /// This plugin should manage all the conversion settings that affect how the output Documents are created.
    /// </summary>
    class OutlookConversionSettings : AConversionSettings
    {
        #region Constructor

        //***************************************************************************
        /// <summary>
        /// Construct the Conversion Settings object, this allows
        /// saving, updating and restoring settings for the plugins.
        /// </summary>
        //***************************************************************************
        public OutlookConversionSettings()
        {
            // Settings are loaded as soon as the object is built, so a new instance always
            // reflects the registry and job options rather than empty values.
            Reload();
        }

        #endregion

        #region Properties

        //***************************************************************************
        /// <summary>
        /// The path where all configuration key values are stored.
        /// </summary>
        //***************************************************************************
        private static readonly string PLUGINS_OUTLOOK_SETTINGS_KEY = string.Format("Software\\Mirilix Software\\{0}\\Plugins\\Office\\Outlook", UtilitiesFactory.Worker.GetBrand().ProductYear);
        /// <summary>
        /// Prefix for log entries; the method name is appended, giving entries such as
        /// "PbOutlook.OutlookConversionSettings.Update()".
        /// </summary>
        private const string CLASS_NAME = "PbOutlook.OutlookConversionSettings.";

        /// <summary>
        /// Every default is a string because LoadSetting casts whatever the registry returns to
        /// string; a non-string default here would fail that cast.
        /// </summary>
        private const string DEFAULT_OUTLOOK_SORT_ORDER_INDEX = "0";
        private const string DEFAULT_OUTLOOK_SORT_DESCENDING = "1";
        private const string DEFAULT_SINGLE_DIGEST = "0";
        private const string DEFAULT_FAST_SAVE = "0";
        private const string DEFAULT_RELEASE_MAILITEMS = "0";
        private const string DEFAULT_OUTLOOK_GC_THRESHOLD = "0";

        private const string DEFAULT_USE_LAST_FOLDER = "1";
        /// <summary>
        /// An empty last folder is still stored, since LoadSetting skips only null values.
        /// </summary>
        private const string DEFAULT_LAST_FOLDER = "";

        /// <summary>
        /// The registry key that stores the settings for this plugin.
        /// </summary>
        private RegistryKey regKey = null;

        #endregion

        #region Public Methods

        //***************************************************************************
        /// <summary>
        /// Update the conversion settings.
        /// </summary>
        /// <returns>
        ///     0 - if successful
        ///     -1 - if failed
        /// </returns>
        //***************************************************************************
        public override int Update()
        {
            #region Update Plugin specific registry keys

            // Any failure while saving stops the remaining steps, is logged, and is reported as -1
            // rather than thrown.
            try
            {

                // First update any preset settings.
                UpdateSettings();

                // Save Plugin KEY VALUEs locally
                regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_OUTLOOK_SETTINGS_KEY);
                // CreateSubKey opens the key if it exists and creates it otherwise, so the values
                // land in the same place on first and later saves.
                if (regKey != null)
                {
                    // These names must match the ones read in Reload, or a saved value is never
                    // read back.
                    SaveSetting("UseLastFolder");
                    SaveSetting("LastFolder");
                    SaveSetting("ProjectsFolder");
                    SaveSetting("OutlookSortOrderIndex");
                    SaveSetting("OutlookSortDescending");
                    SaveSetting("SingleDigest");
                    SaveSetting("FastSave");
                    SaveSetting("ReleaseMailItems");
                    SaveSetting("GCThreshold");

                    //Close this key
                    regKey.Close();
                }

                // Save Plugin KEY VALUEs to Brew Key
                string brewRegPath = this.GetString("BrewRegPath");
                // This key path comes from a loaded setting, so Reload must have run first; the
                // constructor guarantees that.
                regKey = Registry.CurrentUser.CreateSubKey(brewRegPath);
                if (regKey != null)
                {
                    // These four values live under the shared path read from BrewRegPath, not
                    // under the plugin's own key.
                    SaveSetting("OpenInViewer");
                    SaveSetting("PromptForFileName");
                    SaveSetting("DeleteTargetPs");
                    SaveSetting("DefaultFileType");

                    // Close this key!
                    regKey.Close();
                }
                // Save JobOptions KeyValues to PDFMJobOptions subkey
                m_oJobOpts.ImageCompression = this.GetInt("ImageCompType");
                // The key names here, including "ImageAliadGraphics" and "PDFTextClippingRemove",
                // must stay identical to those in Reload, or values will not round-trip.
                m_oJobOpts.JpegQuality = this.GetInt("ImageJpegQuality");
                m_oJobOpts.ImageResolution = this.GetInt("ImageResDPI");
                m_oJobOpts.ImageAliasingText = this.GetInt("ImageAliasText");
                m_oJobOpts.ImageAliasingGraphics = this.GetInt("ImageAliadGraphics");
                m_oJobOpts.LineMergeOn = this.GetBool("LineMergeOn");
                m_oJobOpts.BlendMode = this.GetInt("LineMergeBlendMode");
                m_oJobOpts.BlendAlpha = this.GetDouble("LineMergeAlpha");
                m_oJobOpts.PDFPostProcess = this.GetBool("PDFPostProcess");
                m_oJobOpts.PDFVersion = this.GetInt("PDFVersion");
                m_oJobOpts.PDFProcessMasks = this.GetBool("PDFProcessMask");
                m_oJobOpts.PDFFixStripedImageTransparency = this.GetBool("PDFFixStripedImageTransparency");
                m_oJobOpts.PDFCombineAdjacentImages = this.GetBool("PDFCombineAdjacentImages");
                m_oJobOpts.PDFOptimizeSolidColorImages = this.GetBool("PDFOptimizeSolidImages");
                m_oJobOpts.PDFRemoveTextClipping = this.GetBool("PDFTextClippingRemove");
                m_oJobOpts.PDFSimplifyClippingPaths = this.GetBool("PDFSimplifyClippingPaths");

                // Save the PdfmJobOptions back to the registry
                m_oJobOpts.Save();

            }
            catch (Exception ex)
            {
                // The log gets the prefixed method name so entries can be traced to this class.
                PushbuttonPub.log.Err(CLASS_NAME + "Update()", null, ex);
                return -1;
            }

            #endregion

            // Success is reported only when every block above ran without throwing.
            return 0;
        }

        //***************************************************************************
        /// <summary>
        /// Reload the current conversion settings.
        /// </summary>
        //***************************************************************************
        public override void Reload()
        {
            #region Plugin specific registry keys

            // Base settings must be initialised and reloaded before the registry reads below,
            // because the shared path is taken from BrewRegPath.
            Initialize("Outlook.plugin", null);

            DoReload();

            //Get registry keys
            regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_OUTLOOK_SETTINGS_KEY);
            // Reload has no try block, so an exception from the registry calls reaches the caller,
            // unlike Update.
            if (regKey != null)
            {
                //Load Plugin KeyValues from Registry
                LoadSetting("UseLastFolder", DEFAULT_USE_LAST_FOLDER);
                LoadSetting("LastFolder", DEFAULT_LAST_FOLDER);
                LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);
                LoadSetting("OutlookSortOrderIndex", DEFAULT_OUTLOOK_SORT_ORDER_INDEX);
                LoadSetting("OutlookSortDescending", DEFAULT_OUTLOOK_SORT_DESCENDING);
                LoadSetting("SingleDigest", DEFAULT_SINGLE_DIGEST);
                LoadSetting("FastSave", DEFAULT_FAST_SAVE);
                LoadSetting("ReleaseMailItems", DEFAULT_RELEASE_MAILITEMS);
                LoadSetting("GCThreshold", DEFAULT_OUTLOOK_GC_THRESHOLD);

                //Close the key!
                regKey.Close();
            }

            // Load Plugin KeyValues from BREW Path
            string brewRegPath = this.GetString("BrewRegPath");
            // Reads from the same shared path that Update writes to, with defaults applied when a
            // value is absent.
            regKey = Registry.CurrentUser.CreateSubKey(brewRegPath);
            if (regKey != null)
            {
                LoadSetting("OpenInViewer", "1");
                LoadSetting("PromptForFileName", "1");
                LoadSetting("DeleteTargetPs", "1");
                LoadSetting("DefaultFileType", ".pdf");
                regKey.Close();
            }

            // Load Plugin PdfmJobOptions directly from the PdfmJobOptions object.
            this.Set("ImageCompType", m_oJobOpts.ImageCompression);
            this.Set("ImageJpegQuality", m_oJobOpts.JpegQuality);
            this.Set("ImageResDPI", m_oJobOpts.ImageResolution);
            this.Set("ImageAliasText", m_oJobOpts.ImageAliasingText);
            this.Set("ImageAliadGraphics", m_oJobOpts.ImageAliasingGraphics);
            this.Set("LineMergeOn", m_oJobOpts.LineMergeOn);
            this.Set("LineMergeBlendMode", m_oJobOpts.BlendMode);
            this.Set("LineMergeAlpha", m_oJobOpts.BlendAlpha);
            this.Set("PDFPostProcess", m_oJobOpts.PDFPostProcess);
            this.Set("PDFVersion", m_oJobOpts.PDFVersion);
            this.Set("PDFProcessMask", m_oJobOpts.PDFProcessMasks);
            this.Set("PDFFixStripedImageTransparency", m_oJobOpts.PDFFixStripedImageTransparency);
            this.Set("PDFCombineAdjacentImages", m_oJobOpts.PDFCombineAdjacentImages);
            this.Set("PDFOptimizeSolidImages", m_oJobOpts.PDFOptimizeSolidColorImages);
            this.Set("PDFTextClippingRemove", m_oJobOpts.PDFRemoveTextClipping);
            this.Set("PDFSimplifyClippingPaths", m_oJobOpts.PDFSimplifyClippingPaths);

            //Update settings
            UpdateSettings();

            #endregion
        }

        //***************************************************************************
        /// <summary>
        /// Restores registry settings from the backup registry location (HKCU).
        /// </summary>
        //***************************************************************************
        public override void Restore()
        {
            // A failed restore is logged and swallowed, so callers get no sign that it failed.
            try
            {
                RestoreSettings();
            }

            catch (Exception ex)
            {
                PushbuttonPub.log.Err(CLASS_NAME + "Restore()", null, ex);
            }
        }

        //***************************************************************************
        /// <summary>
        /// Attempt to load the indicated value, if not found use the default
        /// </summary>
        /// <param name="pKey">Key name</param>
        /// <param name="pDefaultValue">Default value to use if not found</param>
        //***************************************************************************
        private void LoadSetting(string pKey, object pDefaultValue)
        {
            // regKey must be open before this is called; both callers set it just before and close
            // it after.
            string value = null;

            try
            {
                // GetValue returns the default when the value name is absent; a stored non-string
                // value, such as a DWORD, makes the cast throw and falls back to the default.
                value = (string)regKey.GetValue(pKey, pDefaultValue);
            }
            catch (Exception) //If not found, use default value
            {
                value = (string)pDefaultValue;
            }

            // A null value would only come from a null default; then the setting is left as it
            // was.
            if (value != null)
            {
                this.Set(pKey, value);
            }
        }

        //***************************************************************************
        /// <summary>
        /// Save the indicated setting value to the registry.
        /// </summary>
        /// <param name="pKey">Key to save</param>
        //***************************************************************************
        private void SaveSetting(string pKey)
        {
            string value = this.GetString(pKey);

            // Settings that have no string value are skipped instead of being written as empty.
            if (value != null)
            {
                try
                {
                    // Write errors for one value are ignored so the remaining values are still
                    // saved.
                    regKey.SetValue(pKey, value);
                }
                catch (Exception) { } // ignore missing keys
            }
        }

        #endregion
    }
}
