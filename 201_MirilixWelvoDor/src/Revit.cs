/*
 * Keeps the plugin's conversion settings in the inherited key/value store and moves them between
 * two registry keys under the current user and the job-options object `m_oJobOpts`. `Reload`,
 * which the constructor calls, initializes the store and reads each value from the plugin key. It
 * then reads from the key whose path is the "BrewRegPath" setting, using the listed defaults where
 * needed. Last, it copies the job options into the store. `Update` runs the other way: it writes
 * store values back to both keys, then copies store values into the job options and saves them.
 * The shared `regKey` field holds whichever key a step has open, and `LoadSetting`/`SaveSetting`
 * act on it. Two XML-serializable classes for keyed string lists follow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Win32;

using SelviDex;
using Mirilix.Plugin.Localization;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.WelvoDor
{
    /// <summary>
    /// Conversion settings of the plugin, loaded from and saved to the registry.
    /// </summary>
    public class RevitConversionSettings : AConversionSettings
    {
		#region Constants

		/// <summary>
		/// Prefix for log scope names, e.g. "WelvoDor.RevitConversionSettings.Update()".
		/// </summary>
		private const string CLASS_NAME = "WelvoDor.RevitConversionSettings.";

        public const string VERSION                           = "Version";
		/// <summary>
		/// Defaults are strings because `LoadSetting` casts what the registry returns to `String`;
		/// flags use "0" for off and "1" for on.
		/// </summary>
		private const string DEFAULT_TRANSFER_HYPERLINKS      = "0";  // off by default
		private const string DEFAULT_TRANSFER_HYPERLINKS_RELATIVE = "0";  // off by default
		private const string DEFAULT_TRANSFER_FILE_PROPERTIES = "1";  // on by default
		private const string DEFAULT_INCLUDE_ROOM_AREA_MEASUREMENT = "0"; // off by default
		private const string DEFAULT_SUBTRACT_OPENINGS        = "0";  // off by default
		private const string DEFAULT_EXPORT_ROOMS_TO_SPACES   = "0";  // off by default
        private const string DEFAULT_LAYOUT_AS_PAGE_LABEL = "1"; // on by default
        private const string DEFAULT_WHAT_TO_PLOT = "0"; // (sheet=0) by default
        private const string DEFAULT_EXPORT_SHEET_PROPERTIES_AS_TAGS = "1";  // on by default
        private const string DEFAULT_USE_LAST_PDF_FOLDER = "1";
        private const string DEFAULT_LAST_PDF_FOLDER = "";  // no default
        private const string DEFAULT_ADD_VIEWS_FOR_SHEETS     = "0";  // off by default
        private const string DEFAULT_ADD_CHILD_VIEWS          = "0";  // off by default
        private const string DEFAULT_INCLUDE_MODEL = "1";  // on by default
        private const string DEFAULT_ONE_PDF_PER_PAGE         = "0";  // off by default
        private const string DEFAULT_PDFPERPAGE_PAGE_SUFFIX = "0";    // off by default
        private const string DEFAULT_PDFPERPAGE_USE_FILENAME         = "0";  // off by default
        private const string DEFAULT_PDFPERPAGE_SHEET_NUMBER_ONLY         = "0";  // off by default
        private const string DEFAULT_PDFPERPAGE_REMOVE_SHEET_PREFIX = "0";    // off by default
        private const string DEFAULT_REDUCE_3DCONTENT         = "1";  // on by default
        private const string DEFAULT_REDUCE_3DCONTENT_DPI     = "96";  // 96 by default
        private const string DEFAULT_PRINT_DPI                = "600";  // 600 by default
        private const string DEFAULT_DRAFT_DPI                = "300";  // 300 by default

		/// <summary>
		/// Each name serves both as the registry value name and as the key in the settings store,
		/// because `LoadSetting` and `SaveSetting` pass the same string to both.
		/// </summary>
		public const string EXPORT_ROOMS_TO_SPACES            = "TransferRoomsToSpaces";
		public const string INCLUDE_ROOM_AREA_MEASUREMENT     = "TransferIncludeRoomArea";
		public const string SUBTRACT_OPENINGS                 = "TransferSubtractOpenings";
        public const string LAYOUT_AS_PAGE_LABEL              = "LayoutAsPageLabel";
        public const string EXPORT_SHEET_PROPERTIES_AS_TAGS   = "PropertiesAsTags";
        public const string USE_LAST_PDF_FOLDER               = "UseLastPDFFolder";
        public const string LAST_PDF_FOLDER                   = "LastPDFFolder";
        public const string ONE_PDF_PER_PAGE                  = "OnePDFPerPage";
        public const string PDFPERPAGE_PAGE_SUFFIX            = "PDFPerPagePageSuffix";
        public const string PDFPERPAGE_USE_FILENAME = "PDFPerPageUseFilename";
        public const string PDFPERPAGE_SHEET_NUMBER_ONLY = "PDFPerPageSheetNumberOnly";
        public const string PDFPERPAGE_REMOVE_SHEET_PREFIX = "PDFPerPageRemoveSheetPrefix";
        public const string ADD_VIEWS_FOR_SHEETS              = "AddViewsForSheets";
        public const string ADD_CHILD_VIEWS                   = "AddChildViews";
        public const string INCLUDE_MODEL                     = "IncludeModel";
        public const string REDUCE_3DCONTENT                  = "Reduce3DContent";
        public const string REDUCE_3DCONTENT_DPI              = "Reduce3DContentDPI";
        public const string PRINT_DPI                         = "PrintDPI";
        public const string DRAFT_DPI                = "DraftDPI";

        public const string VIEWSET_LIST                      = "ViewSetList";
        public const string ACTIVE_VIEWSET                    = "ActiveViewSet";

        public const string CUSTOM_EXTENSION = ".bvl";

        /// <summary>
        /// Built once, when the type is first used, from the brand's product year, so each product
        /// year reads and writes its own key under `HKEY_CURRENT_USER`.
        /// </summary>
        private static readonly string PLUGINS_REVIT_SETTINGS_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Revit";

        #endregion

        /// <summary>
        /// Shared by `Update`, `Reload`, `LoadSetting` and `SaveSetting`; it refers to a closed key
        /// after each block, so the helpers must only run between a `CreateSubKey` and its `Close`.
        /// </summary>
        private RegistryKey regKey;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RevitConversionSettings()
        {
            // Loading here means a new instance already holds the registry values, or the defaults
            // where values are missing.
            Reload();
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Update the current settings stored.
        /// </summary>
        public override int Update()
        {
            // Result code: 0 when every step finished, -1 once any step threw.
            int iResult = 0;

            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Update()");

                // Runs before any value is read back with `GetString` for writing.
                UpdateSettings();

                // First, update the plugin settings in the registry under the current user

                regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);

                // `CreateSubKey` opens the key or creates it if missing; a null result skips
                // writing this group.
                if (regKey != null)
                {
                    // Names without constants here must match the literals in `Reload`, or a value
                    // would be saved under one name and loaded under another.
                    SaveSetting("TransferHyperlinks");
					SaveSetting("TransferHyperlinksRelative");
                    SaveSetting("TransferFileProperties");
                    SaveSetting(EXPORT_ROOMS_TO_SPACES);
					SaveSetting(INCLUDE_ROOM_AREA_MEASUREMENT);
					SaveSetting(SUBTRACT_OPENINGS);
                    SaveSetting(LAYOUT_AS_PAGE_LABEL);
                    SaveSetting(EXPORT_SHEET_PROPERTIES_AS_TAGS);
                    SaveSetting("EnableBookmarks");
                    SaveSetting("WhatToPlot");
                    SaveSetting(ADD_VIEWS_FOR_SHEETS);
                    SaveSetting(ADD_CHILD_VIEWS);
                    SaveSetting(INCLUDE_MODEL);
                    SaveSetting(REDUCE_3DCONTENT);
                    SaveSetting(REDUCE_3DCONTENT_DPI);
                    SaveSetting(PRINT_DPI);
                    SaveSetting(DRAFT_DPI);
                    SaveSetting(USE_LAST_PDF_FOLDER);
                    SaveSetting(LAST_PDF_FOLDER);
                    SaveSetting("ProjectsFolder");

                    regKey.Close();
                }

                // Second, update the BrewRegPath

                string strCustomKey = GetString("BrewRegPath");
                // The second key's path comes from the store, so "BrewRegPath" must hold a path; a
                // null path makes `CreateSubKey` throw, and this method then returns -1 with the
                // job options not saved.
                regKey = Registry.CurrentUser.CreateSubKey(strCustomKey);

                if (regKey != null)
                {
                    SaveSetting("OpenInViewer");
                    SaveSetting("LineQuality");
                    SaveSetting("PromptForFileName");
                    SaveSetting("DeleteTargetPs");
                    SaveSetting(ONE_PDF_PER_PAGE);
                    SaveSetting(PDFPERPAGE_PAGE_SUFFIX);
                    SaveSetting(PDFPERPAGE_SHEET_NUMBER_ONLY);
                    SaveSetting(PDFPERPAGE_REMOVE_SHEET_PREFIX);
                    SaveSetting(PDFPERPAGE_USE_FILENAME);
                    SaveSetting("DefaultFileType");
                    SaveSetting("ColorDepth");
                    regKey.Close();
                }

                // Third, update the Job Options

                m_oJobOpts.ImageCompression = GetInt("ImageCompType");
                // Store names such as "ImageAliadGraphics" must match those used in `Reload`
                // exactly, or the job options would be set from values that `Reload` never filled.
                m_oJobOpts.JpegQuality = GetInt("ImageJpegQuality");
                m_oJobOpts.ImageResolution = GetInt("ImageResDPI");
                m_oJobOpts.ImageAliasingText = GetInt("ImageAliasText");
                m_oJobOpts.ImageAliasingGraphics = GetInt("ImageAliadGraphics");

                // `GetBool` and `GetDouble` read the same store values that `Reload` filled from
                // the matching job-option fields.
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

                // Reached only if no earlier step threw; registry writes made before a failure are
                // kept even though the job options are then not saved.
                m_oJobOpts.Save();
            }
            catch (Exception Ex)
            {
                // Any exception stops the remaining steps instead of propagating to the caller.
                PushbuttonPub.log.Err(null, null, Ex);
                iResult = -1;
            }
            finally
			{
                // Logs the result code "0" or "-1" as the scope's end value.
                PushbuttonPub.log.End(iResult.ToString());
			}
            return iResult;
        }

        /// <summary>
        /// Restore the settings to factory defaults.
        /// </summary>
        public override void Restore()
        {
            // Exceptions are logged and swallowed, so callers get no sign that restoring failed.
            try
            {
                PushbuttonPub.log.Begin(CLASS_NAME + "Restore()");
                RestoreSettings();
            }
            catch (Exception Ex)
            {
                PushbuttonPub.log.Err(null, null, Ex);
            }
            finally
            {
                PushbuttonPub.log.End(null);
            }
        }

        /// <summary>
        /// Read the settings from the registry.
        /// </summary>
        public override void Reload()
        {
			// Called first, ahead of every `Set` below and before "BrewRegPath" is read from the
			// store.
			Initialize("Revit.plugin", null);

            // On a first run `CreateSubKey` makes an empty key, so every `LoadSetting` call in
            // this block falls back to its default.
            regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_REVIT_SETTINGS_KEY);

            if (regKey != null)
            {
                LoadSetting("TransferHyperlinks",  DEFAULT_TRANSFER_HYPERLINKS);
                LoadSetting("TransferHyperlinksRelative",  DEFAULT_TRANSFER_HYPERLINKS_RELATIVE);
                LoadSetting("TransferFileProperties", DEFAULT_TRANSFER_FILE_PROPERTIES);
                LoadSetting(EXPORT_ROOMS_TO_SPACES, DEFAULT_EXPORT_ROOMS_TO_SPACES);
				LoadSetting(INCLUDE_ROOM_AREA_MEASUREMENT, DEFAULT_INCLUDE_ROOM_AREA_MEASUREMENT);
				LoadSetting(SUBTRACT_OPENINGS, DEFAULT_SUBTRACT_OPENINGS);
                LoadSetting(LAYOUT_AS_PAGE_LABEL, DEFAULT_LAYOUT_AS_PAGE_LABEL);
                LoadSetting(EXPORT_SHEET_PROPERTIES_AS_TAGS, DEFAULT_EXPORT_SHEET_PROPERTIES_AS_TAGS);
                // Some defaults are inline literals instead of constants; changing one means
                // editing the literal here.
                LoadSetting("EnableBookmarks", "1");
                LoadSetting("WhatToPlot", DEFAULT_WHAT_TO_PLOT);
                LoadSetting(ADD_VIEWS_FOR_SHEETS, DEFAULT_ADD_VIEWS_FOR_SHEETS);
                LoadSetting(ADD_CHILD_VIEWS, DEFAULT_ADD_CHILD_VIEWS);
                LoadSetting(REDUCE_3DCONTENT,      DEFAULT_REDUCE_3DCONTENT);
                LoadSetting(REDUCE_3DCONTENT_DPI,  DEFAULT_REDUCE_3DCONTENT_DPI);
                LoadSetting(PRINT_DPI,             DEFAULT_PRINT_DPI);
                LoadSetting(DRAFT_DPI,             DEFAULT_DRAFT_DPI);
                LoadSetting(USE_LAST_PDF_FOLDER, DEFAULT_USE_LAST_PDF_FOLDER);
                LoadSetting(LAST_PDF_FOLDER, DEFAULT_LAST_PDF_FOLDER);
                LoadSetting("ProjectsFolder", AConversionSettings.DEFAULT_PROJECTS_FOLDER);
                LoadSetting(INCLUDE_MODEL,  DEFAULT_INCLUDE_MODEL);
                // Order differs from `Update`, which does not matter because each value is read
                // and written by name.
                regKey.Close();
            }

            // Unlike `Update`, nothing catches here, so a null path makes `CreateSubKey` throw out
            // of `Reload` and, through it, out of the constructor.
            string strCustomKey = GetString("BrewRegPath");
            regKey = Registry.CurrentUser.CreateSubKey(strCustomKey);

            if (regKey != null)
            {
                LoadSetting("OpenInViewer", "1");
                LoadSetting("LineQuality", "0");
                LoadSetting("PromptForFileName", "1");
                LoadSetting("DeleteTargetPs", "1");
                LoadSetting(ONE_PDF_PER_PAGE, DEFAULT_ONE_PDF_PER_PAGE);
                LoadSetting(PDFPERPAGE_PAGE_SUFFIX, DEFAULT_PDFPERPAGE_PAGE_SUFFIX);
                LoadSetting(PDFPERPAGE_USE_FILENAME, DEFAULT_PDFPERPAGE_USE_FILENAME);
                LoadSetting(PDFPERPAGE_SHEET_NUMBER_ONLY, DEFAULT_PDFPERPAGE_SHEET_NUMBER_ONLY);
                LoadSetting(PDFPERPAGE_REMOVE_SHEET_PREFIX, DEFAULT_PDFPERPAGE_REMOVE_SHEET_PREFIX);
                LoadSetting("DefaultFileType", ".pdf");
                LoadSetting("ColorDepth", "4");
                regKey.Close();
            }

            // Third, set up the "runtime" Job Options variables we base
            // our conversions on.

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
            Set("PDFCombineAdjacentImages",  m_oJobOpts.PDFCombineAdjacentImages);
            Set("PDFOptimizeSolidImages", m_oJobOpts.PDFOptimizeSolidColorImages);
            Set("PDFTextClippingRemove",  m_oJobOpts.PDFRemoveTextClipping);
            Set("PDFSimplifyClippingPaths", m_oJobOpts.PDFSimplifyClippingPaths);
            UpdateSettings();
        }

		/// <summary>
		/// `GetValue` returns the default when the value is missing; a value of another registry
		/// type, e.g. a DWORD 600 under "PrintDPI", fails the `String` cast and the default "600"
		/// is used instead. `Set` is skipped only when the result is null, which leaves the store's
		/// previous value in place.
		/// </summary>
		private void LoadSetting(String pKey, Object pDefaultValue)
		{
			String lValue = null;
			try
			{
				lValue = (String)regKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception)
			{
				lValue = (String)pDefaultValue;
			}
			if (lValue != null)
			{
				Set(pKey, lValue);
			}
		}

		/// <summary>
		/// A null store value leaves the existing registry value untouched, and write failures are
		/// ignored, so `Update` can report 0 even if some values were not saved; values are written
		/// as strings.
		/// </summary>
		private void SaveSetting(String pKey)
		{
			String lValue = GetString(pKey);
			if (lValue != null)
			{
				try
				{
					regKey.SetValue(pKey, lValue);
				}
                catch (Exception)
				{
				}
			}
		}


        #endregion
    }

    /// <summary>
    /// One named entry with a list of strings; `Data` stays null until it is assigned or filled by
    /// deserialization.
    /// </summary>
    public class BbParameter
    {
        private string _key = string.Empty;

        /// <summary>
        /// Serialized as the "key" attribute; it starts as an empty string rather than null.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        [System.Xml.Serialization.XmlArray]
        public List<string> Data { get; set; }

        /// <summary>
        /// The parameterless constructor is needed by `XmlSerializer` to create instances while
        /// deserializing.
        /// </summary>
        public BbParameter()
        {
        }

        public BbParameter(string key)
        {
            _key = key;
        }
    }

    /// <summary>
    /// Root element "BBParameters" holding the `Items` list.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("BBParameters")]
    public class BbParameters
    {        
        private List<BbParameter> _items;

        public BbParameters()
        {
            _items = new List<BbParameter>();
        }

        /// <summary>
        /// Returns the first item whose key equals `key` by ordinal comparison, so with duplicates
        /// the earliest wins; null if nothing matches or `Items` was set to null.
        /// </summary>
        public BbParameter GetParameter(string key)
        {
            if (_items == null)
            {
                return null;
            }

            return _items.FirstOrDefault(bbpar => bbpar.Key == key);
        }

        /// <summary>
        /// Gets and sets the parameters.
        /// </summary>
        [System.Xml.Serialization.XmlArray]
        public List<BbParameter> Items
        {
            get { return _items; }
            // Accepts null, which is why `GetParameter` checks for it.
            set { _items = value; }
        }
    }
}
