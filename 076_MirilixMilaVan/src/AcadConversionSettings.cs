/*
 * Loads and saves the AutoCAD plugin's conversion settings, keeping them in the base class's
 * settings store and persisting them to the registry. Reload, which the constructor calls, reads
 * general values from a per-user plugin key, then conversion values from the per-user key named by
 * the BrewRegPath setting, then copies the job options into the store. Update runs the same path
 * in reverse and finishes by saving the job options. The shared regKey field holds whichever key
 * is open, so LoadSetting and SaveSetting only work between its opening and its Close.
 * ConvertFileDWF is registered with a PubDoc to produce one file from one or more source files,
 * either by copying or by running an external tool.
 */
#region Using directives...

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

using Mirilix.Core.Utilities.Plugin;

using SelviDex;
using Microsoft.Win32;
using Mirilix.Core.Utilities;
using System.IO;
using System.Diagnostics;

using Mirilix.Core.Utilities.Dependencies;

#endregion

namespace Mirilix.MilaVan
{
    public abstract class AcadConversionSettings : AConversionSettings
    {
        #region Private Constants...

        const string CLASS_NAME = "MilaVan.AcadConversionSettings.";

        /// <summary>
        /// Defaults are strings because LoadSetting casts every registry value to string; they
        /// apply only when the per-user key has no value of that name or the read throws.
        /// </summary>
        const string DEFAULT_XFER_HLINK = "0";
        const string DEFAULT_XFER_BLOCK_ATTR = "0";
        const string DEFAULT_XFER_CUSTPROPS = "0";
        const string DEFAULT_XFER_SHX_FONTS = "0";
        const string DEFAULT_LAYOUT_AS_PAGE_LABEL = "1";
        const string DEFAULT_WHAT_TO_PLOT = "0";
        const string DEFAULT_JOB_OPTIONS = "AutoCAD";
        const string DEFAULT_USE_LAST_PDF_FOLDER = "0";
        const string DEFAULT_LAST_PDF_FOLDER = "";
        const string DEFAULT_INCLUDE_MODEL = "0";
        const string DEFAULT_APPEND_LAYOUT_NAME = "0";
        const string DEFAULT_PLOT_IN_ALHABETICAL_ORDER = "0";

        /// <summary>
        /// Built once, when the type is first used; the same relative path is opened under
        /// HKEY_CURRENT_USER for per-user settings and under HKEY_LOCAL_MACHINE for the global
        /// ones.
        /// </summary>
        private static readonly string PLUGINS_ACAD_SETTINGS_KEY = @"Software\Mirilix Software\" +
            UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";

        /// <summary>
        /// Each name is both the key in the settings store and the registry value name, so renaming
        /// one changes where existing saved values are looked up.
        /// </summary>
        public const string TRANS_HLINKS = "TransferHyperLinks";
        public const string TRANS_ATTRIBUTES = "TransferAttributes";
        public const string TRANS_CUSTPROPS = "TransferCustProps";
        public const string TRANS_SHX_FONTS = "TransferSHXFonts";
        public const string LAYOUT_AS_PAGE_LABEL = "LayoutAsPageLabel";
        public const string USE_LAST_PDF_FOLDER = "UseLastPDFFolder";
        public const string LAST_PDF_FOLDER = "LastPDFFolder";
        public const string INCLUDE_MODEL = "IncludeModel";
        public const string APPEND_LAYOUT_NAME = "AppendLayoutName";
        public const string PLOT_IN_ALPHABETICAL_ORDER = "AlphabeticalOrder";
        public const string VERSION = "Version";

        #endregion

        #region Private Fields...

        /// <summary>
        /// Key currently open for LoadSetting and SaveSetting; Reload and Update assign it the
        /// general key and then the conversion key, closing each before the next is opened.
        /// </summary>
        private Microsoft.Win32.RegistryKey regKey;

        #endregion

        #region Abstract Properties

        /// <summary>
        /// Read by Reload, and so during construction, before any derived constructor body has run;
        /// an override must not rely on state that body sets.
        /// </summary>
        internal abstract int PluginVersion
        {
            get;
        }

        #endregion
        #region Constructor...

        /// <summary>
        /// Loads everything at once, so a new instance already reflects the registry and the job
        /// options.
        /// </summary>
        public AcadConversionSettings()
        {
            Reload();
        }

        #endregion
        #region Overrided Methods...

        /// <summary>
        /// Reads one value from regKey into the store. It falls back to pDefaultValue when the
        /// value is absent or the read throws, for example when the stored value is not a string
        /// and the cast fails. A null result, possible only with a null default, leaves the store
        /// untouched.
        /// </summary>
        private void LoadSetting(string pKey, object pDefaultValue)
        {
            string sValue;

            // attempt to grab the setting from the registry.
            // only used the default if it doesn't exist.
            try
            {
                sValue = (string)this.regKey.GetValue(pKey, pDefaultValue);
            }
            catch (Exception /* swallow */)
            {
                sValue = (string)pDefaultValue;
            }

            if (sValue != null)
                this.Set(pKey, sValue);
        }

        /// <summary>
        /// Writes one store value to regKey. Keys with no value in the store are skipped, and write
        /// errors are swallowed, so Update is never told that a single write failed.
        /// </summary>
        private void SaveSetting(string pKey)
        {
            string value = GetString(pKey);

            if (value != null)
            {
                try
                {
                    this.regKey.SetValue(pKey, value);
                }
                catch (Exception /* swallow */) { }
            }
        }
        /// <summary>
        /// Pushes the store back out in this order: base settings, the general key, the conversion
        /// key, then the job options, which are saved last. Returns 0 on success and -1 if any step
        /// throws; values written before the exception stay written.
        /// </summary>
        public override int Update()
        {
            int result = 0;

            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadConversionSettings.Update()");

                // perform update on base-class data
                UpdateSettings();

                // set general settings...
                this.regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_ACAD_SETTINGS_KEY);
                // CreateSubKey opens the key with write access, creating it when missing, which
                // SaveSetting needs.
                if (this.regKey != null)
                {
                    // bring values back from dialog.
                    SaveSetting(TRANS_HLINKS);
                    SaveSetting(TRANS_ATTRIBUTES);
                    SaveSetting(TRANS_CUSTPROPS);
                    SaveSetting(TRANS_SHX_FONTS);
                    SaveSetting(LAYOUT_AS_PAGE_LABEL);
                    SaveSetting("WhatToPlot");

                    SaveSetting("EnableBookmarks");
                    SaveSetting("OpenReaderWithBookmarks");
                    SaveSetting("DeprdGenerateSPPDFBookmarks");

                    SaveSetting("UseDrawingAndLayout");
                    SaveSetting("UseLayout");
                    SaveSetting("UseDrawingDashLayout");
                    
                    SaveSetting("DeprCustFileProperties");
                    SaveSetting("DeprBlockAttributes");
                    SaveSetting("DeprHyperlinks");
                    SaveSetting("DeprGeneralAnnotations");
                    SaveSetting("IncludePageNumbers");

                    SaveSetting("UseDrawingOnly");
                    SaveSetting("UseDynamic");
                    SaveSetting("DyanamicText");
                    SaveSetting("IncludeFileExtension");

                    SaveSetting(USE_LAST_PDF_FOLDER);
                    SaveSetting(LAST_PDF_FOLDER);
                    SaveSetting("ProjectsFolder");

                    // Use the following to determine if we include the model and append layout name
                    SaveSetting(INCLUDE_MODEL);
                    SaveSetting(APPEND_LAYOUT_NAME);
                    SaveSetting(PLOT_IN_ALPHABETICAL_ORDER);

                    SaveSetting("Delimiter");
                    SaveSetting("LayoutNameOnly");
                    this.regKey.Close();
                }

                // set conversion settings...
                String drivers = GetString("BrewRegPath");
                // The conversion key path is itself a setting, so it is read from the store on
                // each call.
                this.regKey = Registry.CurrentUser.CreateSubKey(drivers);
                if (this.regKey != null)
                {
                    SaveSetting("OpenInViewer");
                    SaveSetting("LineQuality");
                    SaveSetting("PromptForFileName");
                    SaveSetting("DeleteTargetPs");
                    SaveSetting("DefaultFileType");
                    SaveSetting("ColorDepth");
                    this.regKey.Close();
                }

                //Declare new ufrJobOpts   
                m_oJobOpts.ImageCompression = GetInt("ImageCompType");
                // Each key string here must match the one Reload uses to copy the same job option
                // into the store, or changes to that option are lost.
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

                // Reached only when every earlier step succeeded, so a failed registry step also
                // leaves the job options unsaved.
                m_oJobOpts.Save();
            }
            catch (Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
                result = -1;
            }
            finally
            {
                PushbuttonPub.log.End(result.ToString());
            }

            return result;
        }

        /// <summary>
        /// Leaves the reset to the base class; exceptions are logged and not rethrown, so callers
        /// get no failure signal.
        /// </summary>
        public override void Restore()
        {
            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadConversionSettings.Restore()");

                RestoreSettings();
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
        /// BrewRegPath is not loaded by this class, so the base load in DoReload must put it in the
        /// store before the conversion key is opened. UpdateSettings runs last so the base class
        /// sees the final values.
        /// </summary>
        public override void Reload()
        {
            Initialize("AutoCAD.plugin", null);

            // set the plugin version in the settings
            Set(VERSION, this.PluginVersion);

            // load base settings
            DoReload();

            // read general Acad settings
            this.regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_ACAD_SETTINGS_KEY);
            if (this.regKey != null)
            {
                LoadSetting(TRANS_HLINKS, DEFAULT_XFER_HLINK);
                LoadSetting(TRANS_ATTRIBUTES, DEFAULT_XFER_BLOCK_ATTR);
                LoadSetting(TRANS_CUSTPROPS, DEFAULT_XFER_CUSTPROPS);
                LoadSetting(TRANS_SHX_FONTS, DEFAULT_XFER_SHX_FONTS);
                LoadSetting(LAYOUT_AS_PAGE_LABEL, DEFAULT_LAYOUT_AS_PAGE_LABEL);

                LoadSetting("EnableBookmarks", "1");
                LoadSetting("OpenReaderWithBookmarks", "1");
                LoadSetting("DeprdGenerateSPPDFBookmarks", "1");

                LoadSetting("UseDrawingAndLayout", "1");
                LoadSetting("UseLayout", "0");
                LoadSetting("UseDrawingDashLayout", "0");
                
                LoadSetting("DeprCustFileProperties", "1");
                LoadSetting("DeprBlockAttributes", "1");
                LoadSetting("DeprHyperlinks", "1");
                LoadSetting("DeprGeneralAnnotations", "1");
                LoadSetting("IncludePageNumbers", "0");

                LoadSetting("UseDrawingOnly", "0");
                LoadSetting("UseDynamic", "0");
                LoadSetting("DyanamicText", "");
                LoadSetting("IncludeFileExtension", "0");

                LoadSetting("WhatToPlot", DEFAULT_WHAT_TO_PLOT);

                LoadSetting(USE_LAST_PDF_FOLDER, DEFAULT_USE_LAST_PDF_FOLDER);
                LoadSetting(LAST_PDF_FOLDER, DEFAULT_LAST_PDF_FOLDER);
                LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);
                LoadSetting(INCLUDE_MODEL, DEFAULT_INCLUDE_MODEL);
                LoadSetting(APPEND_LAYOUT_NAME, DEFAULT_APPEND_LAYOUT_NAME);
                LoadSetting(PLOT_IN_ALPHABETICAL_ORDER, DEFAULT_PLOT_IN_ALHABETICAL_ORDER);
                LoadSetting("Delimiter", "-");
                LoadSetting("LayoutNameOnly", "0");
                regKey.Close();
            }

            // read conversion settings...
            String drivers = GetString("BrewRegPath");
            // If BrewRegPath is absent from the store, CreateSubKey receives null and throws, and
            // Reload does not catch the exception.
            this.regKey = Registry.CurrentUser.CreateSubKey(drivers);
            if (this.regKey != null)
            {
                LoadSetting("OpenInViewer", "1");
                LoadSetting("LineQuality", "0");
                LoadSetting("PromptForFileName", "1");
                LoadSetting("DeleteTargetPs", "1");
                LoadSetting("DefaultFileType", ".pdf");
                LoadSetting("ColorDepth", "4");
                this.regKey.Close();
            }

            // Copies the job options into the store in the opposite direction to Update, so they
            // sit beside the registry values and Update can copy them back.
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

            //  Update the settings...
            UpdateSettings();
        }

        /// <summary>
        /// Produces pTarget from the files in pSource: one file is copied, and several are passed
        /// to an external tool. Returns true only when the copy succeeds or the tool exits with
        /// code 0. Every source file is deleted afterwards, whatever the outcome, so the caller
        /// hands them over.
        /// </summary>
        internal bool ConvertFileDWF(IWin32Window pOwner, int pFileType, List<String> pSource, string pTarget,
            int pColorDepth, bool pSilent)
        {
            bool result = false;

            try
            {
                PushbuttonPub.log.Begin("MilaVan.AcadConversionSettings.ConvertFileDWF()");
                if (pSource != null)
                {
                    try
                    {
                        // Clears any old target first; File.Copy below does not overwrite, so if
                        // this delete fails the copy throws and the method returns false.
                        if (File.Exists(pTarget))
                            File.Delete(pTarget);
                    }
                    catch (Exception /* swallow */) { }

                    // A count of zero also takes the tool branch, which then receives only the
                    // target.
                    if (pSource.Count == 1)
                    {
                        File.Copy(pSource[0], pTarget);
                        result = true;
                    }
                    else
                    {
                        // The tool path is read from HKEY_LOCAL_MACHINE; without that key no
                        // process starts and the result stays false.
                        RegistryKey brewScriptKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\" +
                            UtilitiesFactory.Worker.GetBrand().ProductYear +  @"\Plugins\AutoCAD\DWF");
                        if (brewScriptKey != null)
                        {
                            String strCommand = (String)brewScriptKey.GetValue("BBDWF");
                            brewScriptKey.Close();

                            // Every path is quoted so that spaces survive; for target C:\out.dwf
                            // and sources a.dwf and b.dwf the arguments are "C:\out.dwf" "a.dwf"
                            // "b.dwf".
                            StringBuilder sbArgs = new StringBuilder();
                            sbArgs.Append('\"');
                            sbArgs.Append(pTarget);
                            sbArgs.Append('\"');
                            foreach (String strCombWork in pSource)
                            {
                                sbArgs.Append(" \"");
                                sbArgs.Append(strCombWork);
                                sbArgs.Append('\"');
                            }

                            ProcessStartInfo si = new ProcessStartInfo(strCommand, sbArgs.ToString());
                            si.CreateNoWindow = true;
                            si.UseShellExecute = false;
                            using (Process p = Process.Start(si))
                            {
                                // Waits up to 30 seconds; a tool still running then is killed and
                                // waited for, so that ExitCode can be read below.
                                p.WaitForExit(30000);
                                if (!p.HasExited)
                                {
                                    p.Kill();
                                    p.WaitForExit();
                                }

                                result = (p.ExitCode == 0);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                PushbuttonPub.log.Err(null, null, ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);
                // Runs even after an exception, so the sources are always removed; each delete's
                // failure is swallowed so the remaining files are still tried.
                if (pSource != null)
                {
                    foreach (String strDelWork in pSource)
                    {
                        try
                        {
                            File.Delete(strDelWork);
                        }
                        catch (Exception /* swallow */) { }
                    }
                }

            }

            return result;
        }

        protected override void OverrideSupportedFileTypes(PubDoc pPubDoc)
        {
            // Registers ConvertFileDWF as the handler the PubDoc uses for file type 12.
            pPubDoc.OverrideSupportedFileType(12, ConvertFileDWF);
        }
        #endregion

        #region static methods

        /// <summary>
        /// Reads the machine-wide key, read-only. Returns pDefault when the key exists but lacks
        /// the value, and an empty string when the key itself is missing; a non-string value makes
        /// the cast throw to the caller.
        /// </summary>
        public static string GetGlobalSetting(string pKey, string pDefault)
        {
            string value = "";
            RegistryKey globalSettings = Registry.LocalMachine.OpenSubKey(PLUGINS_ACAD_SETTINGS_KEY);
            if (globalSettings != null)
            {
                value = (string)globalSettings.GetValue(pKey, pDefault);
                globalSettings.Close();
            }
            return value;
        }

        public static void SetGlobalSetting(string pKey, string pValue)
        {
            // CreateSubKey under HKEY_LOCAL_MACHINE needs write access there; without it the
            // exception reaches the caller and nothing is written.
            RegistryKey globalSettings = Registry.LocalMachine.CreateSubKey(PLUGINS_ACAD_SETTINGS_KEY);
            if (globalSettings != null)
            {
                globalSettings.SetValue(pKey, pValue);
                globalSettings.Close();
            }
        }
    #endregion

    }
}
