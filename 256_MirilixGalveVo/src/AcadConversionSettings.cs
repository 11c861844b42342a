using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using SelviDex;

namespace Mirilix.GalveVo
{
    /// <summary>
    /// Summary description for ConversionSettings, a class containing parameters/settings for AcadPublisher.
    /// </summary>
    public class AcadConversionSettings : AConversionSettings {
        /// <summary>
        /// Prefix for log entries, so Begin calls name the class and method.
        /// </summary>
        private const string CLASS_NAME = "GalveVo.AcadConversionSettings.";

        /// <summary>
        /// Registry path for AutoCAD settings
        /// </summary>
        private const string PBPDF_ACAD_SETTINGS_KEY =
            "Software\\Mirilix Software\\Pushbutton PDF\\AutoCAD";

        /// <summary>
        /// Default settings
        /// </summary>
        private const string DEFAULT_XFER_HLINK = "0";
        private const string DEFAULT_XFER_BLOCK_ATTR = "0";
        private const string DEFAULT_XFER_CUSTPROPS = "0";
        private const string DEFAULT_LAYOUT_AS_PAGE_LABEL = "1";
        private const string DEFAULT_WHAT_TO_PLOT = "0";
        private const string DEFAULT_JOB_OPTIONS = "AutoCAD"; 
        private const string DEFAULT_USE_LAST_PDF_FOLDER = "0";
        private const string DEFAULT_LAST_PDF_FOLDER = "";
        private const string DEFAULT_INCLUDE_MODEL = "0";
        private const string DEFAULT_APPEND_LAYOUT_NAME= "0";
        /// <summary>
        /// Keys used to save data to registry
        /// </summary>
        public const string TRANS_HLINKS = "TransferHyperLinks";
        public const string TRANS_ATTRIBUTES = "TransferAttributes";
        public const string TRANS_CUSTPROPS = "TransferCustProps";
        public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";
        public const string OPEN_IN_VIEWER = "OpenInViewer";
        public const string WHAT_TO_PLOT = "WhatToPlot";
        public const string PROMPT_FILENAME = "PromptForFileName";
        public const string DELETE_PS = "DeleteTargetPs";
        public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
        public const string LAST_PDF_FOLDER = "LastPDFFolder";
        public const string INCLUDE_MODEL = "IncludeModel";
        public const string APPEND_LAYOUT_NAME = "AppendLayoutName";
        public const string VERSION = "Version";


        /// <summary>
        /// Registry key used for saving settings
        /// </summary>
        RegistryKey regKey = null;
        
        /// <summary>
        /// Construct a Conversion Settings object
        /// </summary>
        public AcadConversionSettings()
        {
            // Populates the settings object from the registry and job options, so a new instance
            // is immediately usable.
            Reload();
        }

        /// <summary>
        /// Load a given setting from the currently open registry key
        /// </summary>
        /// <param name="pKey">Name of the registry value to look for.</param>
        /// <param name="pDefaultValue">Default value to use if not found.</param>
        private void LoadSetting(string pKey, object pDefaultValue) 
        {
            // The cast to string throws when the stored value is not a string, such as a DWORD;
            // the catch then falls back to the default instead of failing the whole load.
            string sRetVal = null;
            try
            {
                // GetValue returns pDefaultValue only when the value name is absent, so a stored
                // empty string wins over the default.
                sRetVal = (string)regKey.GetValue(
                    pKey, pDefaultValue);
            }
            catch (Exception)
            {
                sRetVal = (string)pDefaultValue;
            }

            // A null default with no stored value leaves the setting untouched, so whatever
            // Initialize put there stays.
            if (sRetVal != null)
                this.Set(pKey, sRetVal);
        }

        /// <summary>
        /// Save a given setting 
        /// </summary>
        /// <param name="pKey">Name of key (in HKCU) to save</param>
        private void SaveSetting(string pKey) 
        {
            // Get value from the settings object and save it if present
            string sVal = GetString(pKey);

            // Keys with no value in the settings object are not written, so a previous registry
            // value for them survives.
            if (sVal != null)
            {
                try 
                {
                    // Write failures are swallowed per value, so one bad value does not stop the
                    // rest from being saved.
                    regKey.SetValue(pKey, sVal);
                }
                catch (Exception) {}
            }
        }
      
        /// <summary>
        /// Update the values in the registry
        /// </summary>
        /// <returns>0 if successful, -1 otherwise</returns>
        public override int Update() 
        {
            int iRet = 0;
            try
            {
                // Begin is paired with End in the finally, which logs the return code even on
                // failure.
                PushbuttonPub.log.Begin(CLASS_NAME + "Update()");
                // Update settings object
                base.UpdateSettings();

                // Open the settings key
                regKey = Registry.CurrentUser.CreateSubKey(
                    PBPDF_ACAD_SETTINGS_KEY);
                // SaveSetting writes through the regKey field, so each group must be saved while
                // its key is the open one.
                if (regKey != null)
                {
                    // Update reg with values
                    SaveSetting(TRANS_HLINKS);
                    SaveSetting(TRANS_ATTRIBUTES);
                    SaveSetting(TRANS_CUSTPROPS);
                    SaveSetting(LAYOUT_AS_PAGE_LABEL);
                    SaveSetting(WHAT_TO_PLOT);
                    SaveSetting("EnableBookmarks");
                    SaveSetting(USE_LAST_PDF_FOLDER);
                    SaveSetting(LAST_PDF_FOLDER);
                    SaveSetting("ProjectsFolder");
                    SaveSetting(INCLUDE_MODEL);
                    SaveSetting(APPEND_LAYOUT_NAME);
                    regKey.Close();
                }

                // Get BREW RegPath value 
                string sBrewRegPath = GetString("BrewRegPath");

                // Update BREW settings
                regKey = Registry.CurrentUser.CreateSubKey(sBrewRegPath);
                if (regKey != null)
                {
                    // Update reg with values
                    SaveSetting(OPEN_IN_VIEWER);
                    SaveSetting("LineQuality");
                    SaveSetting(PROMPT_FILENAME);
                    SaveSetting(DELETE_PS);
                    SaveSetting("DefaultFileType");
                    SaveSetting("ColorDepth");
                    regKey.Close();
                }

                // Update job options from the settings object
                m_oJobOpts.ImageCompression = GetInt("ImageCompType");
                m_oJobOpts.JpegQuality = GetInt("ImageJpegQuality");
                m_oJobOpts.ImageResolution = GetInt("ImageResDPI");
                m_oJobOpts.ImageAliasingText = GetInt("ImageAliasText");
                // The "ImageAliadGraphics" spelling must match the name used in Reload, or the
                // value will not round-trip.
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
                m_oJobOpts.Save();
            } 
            catch (Exception ex)
            {
                // Any exception makes Update return -1; registry values already written before it
                // stay written.
                PushbuttonPub.log.Err(null, null, ex);
                iRet = -1;
            }
            finally
            {
                PushbuttonPub.log.End(iRet.ToString());
            }
            return iRet;
        }

         /// <summary>
        /// Restore original settings for this client
        /// </summary>
        public override void Restore() 
        {
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Restore()");
                // Errors are logged and not rethrown, so callers cannot tell whether the restore
                // worked.
                base.RestoreSettings();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// Reload/refresh values from the registry
        /// </summary>
        public override void Reload()
        {
            // Initialize comes first, because later Set calls and loaded values would otherwise be
            // overwritten by it.
            base.Initialize("AutoCAD.plugin");
            base.Set(VERSION, 18);

            // Open the settings key
            regKey = Registry.CurrentUser.CreateSubKey(
                PBPDF_ACAD_SETTINGS_KEY);
            if (regKey != null)
            {
                LoadSetting(TRANS_HLINKS, DEFAULT_XFER_HLINK);
                LoadSetting(TRANS_ATTRIBUTES, DEFAULT_XFER_BLOCK_ATTR);
                LoadSetting(TRANS_CUSTPROPS, DEFAULT_XFER_CUSTPROPS);
                LoadSetting(LAYOUT_AS_PAGE_LABEL, DEFAULT_LAYOUT_AS_PAGE_LABEL);
                LoadSetting("EnableBookmarks", "1");
                LoadSetting(WHAT_TO_PLOT, DEFAULT_WHAT_TO_PLOT);
                LoadSetting(USE_LAST_PDF_FOLDER, DEFAULT_USE_LAST_PDF_FOLDER);
                LoadSetting(LAST_PDF_FOLDER, DEFAULT_LAST_PDF_FOLDER);
                // DEFAULT_PROJECTS_FOLDER is not declared here and comes from the base class.
                LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);
                LoadSetting(INCLUDE_MODEL, DEFAULT_INCLUDE_MODEL);
                LoadSetting(APPEND_LAYOUT_NAME, DEFAULT_APPEND_LAYOUT_NAME);
                regKey.Close();
            }

            // Get BREW RegPath 
            string sBrewRegPath = GetString("BrewRegPath");
            
            // Open the brew settings key
            regKey = Registry.CurrentUser.CreateSubKey(sBrewRegPath);
            if (regKey != null)
            {
                LoadSetting(OPEN_IN_VIEWER, "1");
                LoadSetting("LineQuality", "0");
                LoadSetting(PROMPT_FILENAME, "1");
                LoadSetting(DELETE_PS, "1");
                LoadSetting("DefaultFileType", ".pdf");
                LoadSetting("ColorDepth", "4");
                regKey.Close();
            }

            // Reload image compression settings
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

            // Commits the freshly loaded values as the baseline in the base class.
            base.UpdateSettings();
        }

        /// <summary>
        /// Take a list of DWF files and combine them into a single DWF file.
        /// </summary>
        /// <param name="pFileType">Type of the source files.</param>
        /// <param name="pSource">ArrayList of strings (containaing full paths of files to convert).</param>
        /// <param name="pTarget">Full path of file to create (including full filename and extension)</param>
        /// <param name="pColorDepth">desired target color depth</param>
        /// <returns>True if successful, false if opertion failed.</returns>
        internal bool ConvertFileDWF(
            IWin32Window pOwner, int pFileType, System.Collections.Generic.List<string> pSource, 
            string pTarget, int pColorDepth, bool pSilent
        ) {
            try {
                PushbuttonPub.log.Begin(CLASS_NAME + "ConvertFileDWF()");
                // Make sure we have something to convert
                if (pSource != null) {
                    // Delete any existing target
                    try
                    {
                        // File.Copy below does not overwrite, so an existing target would make the
                        // single-file case throw.
                        if (File.Exists(pTarget))
                            File.Delete(pTarget);
                    }
                    catch (Exception) {}

                    // Do we have only one file?
                    if (pSource.Count == 1) {
                        // With one source there is nothing to merge; the file is copied as is. The
                        // finally block still deletes the source.
                        File.Copy((string)pSource[0], pTarget);
                        return true;
                    }
                    else
                    {
                        // The helper's path is machine-wide; when the key is missing the method
                        // falls through and returns false.
                        RegistryKey regKey = Registry.LocalMachine.OpenSubKey(
                            "SOFTWARE\\Mirilix Software\\Pushbutton PDF\\AutoCAD\\DWF");
                        if (regKey != null)
                        {
                            // Get install path for BBDWF
                            String sPath = (string)regKey.GetValue("BBDWF");
                            regKey.Close();

                            // Build command line arguments
                            StringBuilder sb = new StringBuilder();
                            // Every path is quoted so spaces survive. The target comes first, then
                            // the sources in list order. For a target C:\a b.dwf and sources x, y,
                            // the arguments are "C:\a b.dwf" "x" "y".
                            sb.Append('"');
                            sb.Append(pTarget);
                            sb.Append('"');
                            foreach (string sFile in pSource)
                            {
                                sb.Append(" \"");
                                sb.Append(sFile);
                                sb.Append('"');
                            }

                            // Spawn process
                            ProcessStartInfo psi = new ProcessStartInfo(
                                sPath, sb.ToString());
                            psi.CreateNoWindow = true;
                            psi.UseShellExecute = false;
                            using (Process proc = Process.Start(psi))
                            {
                                // Wait for it to spawn and then terminate
                                proc.WaitForExit(30000);
                                if (!proc.HasExited)
                                {
                                    proc.Kill();
                                    proc.WaitForExit();
                                }

                                // Return status
                                return (proc.ExitCode == 0);
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);

                // Remove temp files
                if (pSource != null)
                {
                    foreach (string sFile in pSource)
                    {
                        try
                        {
                            // Deletion failures are ignored so that one locked file does not stop
                            // the others from being removed.
                            File.Delete(sFile);
                        }
                        catch (Exception) {}
                    }
                }
                    
            }
            return false;
        }

        /// <summary>
        /// Called by our base class to let us override any of our supported file types
        /// </summary>
        /// <param name="pPubDoc"></param>
        protected override void OverrideSupportedFileTypes(PubDoc pPubDoc)
        {
            // Routes this file type through ConvertFileDWF instead of the default conversion.
            pPubDoc.OverrideSupportedFileType(12,
                new ConvertFileEvent(ConvertFileDWF));
        }

        /// <summary>
        /// Get the specified global (ie: any user) setting.
        /// </summary>
        /// <param name="pKey">Name of key to find</param>
        /// <param name="pDefault">Default value if none found</param>
        /// <returns>Value for specified key or pDefault if not found</returns>
        public static string GetGlobalSetting(string pKey, string pDefault)
        {
            // When the key is missing, "" is returned and not pDefault. pDefault applies only when
            // the key exists but the value is absent.
            string sValue = "";
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(
                PBPDF_ACAD_SETTINGS_KEY);
            if (regKey != null)
            {
                // The cast throws if the value is not a string; the exception reaches the caller.
                sValue = (string)regKey.GetValue(pKey, pDefault);
                regKey.Close();
            }
            return sValue;
        }
        
        /// <summary>
        /// Set the specified global (ie: any user) setting.
        /// </summary>
        /// <param name="pKey">Name of key to set</param>
        /// <param name="pValue">Value to store</param>
        public static void SetGlobalSetting(string pKey, string pValue)
        {
            // Writing under LocalMachine needs administrative rights; failures are not caught
            // here.
            RegistryKey regKey = Registry.LocalMachine.CreateSubKey(
                PBPDF_ACAD_SETTINGS_KEY);
            if (regKey != null)
            {
                regKey.SetValue(pKey, pValue);
                regKey.Close();
            }
        }
    }
}
