/*
 * Keeps the Word conversion options in the current user's registry and mirrors them into the
 * inherited settings store. Reload calls Initialize with "Word.plugin" and then DoReload. It then
 * overlays two registry sections on hard-coded defaults: a fixed plugin key, and a key whose path
 * is read from the "BrewRegPath" setting. Last, it seeds the image and PDF values from m_oJobOpts
 * before calling UpdateSettings. Update takes the reverse path, writing the same keys back to both
 * sections and copying the store's values into m_oJobOpts before saving it. The static helpers
 * read or write one value under the plugin key without a full load.
 */
using System;

using SelviDex;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.MireVia
{
	public class WordConversionSettings : AConversionSettings
	{
		// Section keys
		//
		private const String CLASS_NAME = "PbWord.WordConversionSettings.";
		/// <summary>
		/// Defaults are strings because LoadSetting casts both registry values and defaults to
		/// String; a non-string default would fail that cast.
		/// </summary>
		private const String DEFAULT_TRANSFER_HYPERLINKS = "1";
		private const String DEFAULT_TRANSFER_FORM_FIELDS = "0";
		private const String DEFAULT_TRANSFER_FILE_PROPERTIES = "1";
		private const String DEFAULT_TRANSFER_BOOKMARKS = "1";
		private const String DEFAULT_TRANSFER_WORD_HEADINGS = "1";
		private const String DEFAULT_TRANSFER_WORD_BOOKMARKS = "0";
		/// <summary>
		/// The default depth is 2 for both bookmarks and headings.
		/// </summary>
		private const String DEFAULT_BOOKMARKS_HEADING = "2";
		private const String DEFAULT_WHAT_TO_PLOT = "1";
		private const String DEFAULT_PRINT_MARKUP = "0";

		private const String DEFAULT_USE_LAST_FOLDER = "1";		// MRU folder
		private const String DEFAULT_LAST_FOLDER = "";
		
		private const String DEFAULT_PLOT_PAGES = "1";			// Plot All

		private const String DEFAULT_USE_ABSOLUTE_PAGES = "0";	// 0, Use WD Page numbers

		// Keys for use when saving/restoring
		//
		private readonly static String PLUGINS_WORD_SETTINGS_KEY
			= "Software\\Mirilix Software\\"
			+ UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\Office\\Word";

		/// <summary>
		/// These are public so callers can use the same value name and default when they go through
		/// GetGlobalSetting or SetGlobalSetting.
		/// </summary>
		public const String DUMMY_INCLUDE_MODEL_SPACE = "IncludeModel";
		public const String DEFAULT_DUMMY_INCLUDE_MODEL_SPACE = "1";

		public const String USE_ABSOLUTE_PAGES = "UseAbsolutePages";

		/// <summary>
		/// This field is shared by LoadSetting and SaveSetting. It is reassigned when each section
		/// opens, so those helpers always act on the key opened most recently, and they must not be
		/// called before it is set.
		/// </summary>
		private RegistryKey regKey;

		// Constructor
		//
		public WordConversionSettings()
		{
			// A new instance therefore holds the plugin-file values, any registry overrides, and
			// defaults for everything else.
			Reload();
		}

		// Update (overrided)
		//
		public override int Update()
		{
			try
			{
				UpdateSettings();

				// Write out Plugin section
				//
				regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_WORD_SETTINGS_KEY);
				// CreateSubKey opens the key or creates it if it is missing. When it returns null,
				// the whole section is skipped.
				if (regKey != null)
				{
					SaveSetting("TransferHyperlinks");		// Bookmark "Transfer Hyperlinks"
					SaveSetting("TransferFormFields");		// Bookmark "Transfer Form Fields"
					SaveSetting("TransferFileProperties");	// Bookmark "Transfer Document Properties"
					SaveSetting("TransferBookmarks");		// Bookmark "Transfer Bookmarks"
					SaveSetting("TransferWordBookmarks");	// Bookmark "Transfer Word Bookmarks"
					SaveSetting("TransferWordHeadings");	// Bookmark "Transfer Word Headings"
					SaveSetting("BookmarksHeading");		// Depth level for Bookmarks and Headings
					SaveSetting("WhatToPlot");				// Batch Conversion of ALL or CURRENT
					SaveSetting("PrintMarkup");
					SaveSetting("EnableBookmarks");
					SaveSetting(DUMMY_INCLUDE_MODEL_SPACE);
					SaveSetting("UseLastFolder");
					SaveSetting("LastFolder");
					SaveSetting("ProjectsFolder");
					SaveSetting("PlotPages");
					SaveSetting(USE_ABSOLUTE_PAGES);
					regKey.Close();
				}

				// Write out Brewery section under "BrewRegPath"
				//
				String pReg = GetString("BrewRegPath");
				// The section path is itself a setting. If GetString returns null, CreateSubKey
				// throws, and the catch returns -1 before m_oJobOpts is saved.
				regKey = Registry.CurrentUser.CreateSubKey(pReg);
				if (regKey != null)
				{
					SaveSetting("OpenInViewer");			// Open in Viewer
					SaveSetting("LineQuality");				// Line Quality Settings
					SaveSetting("PromptForFileName");		// Prompt for file name
					SaveSetting("FormatHiddenParagraphs");
					SaveSetting("DeleteTargetPs");
					SaveSetting("DefaultFileType");
                    SaveSetting("ColorDepth");
					regKey.Close();
				}

				// These names must match the Set calls in Reload exactly, including
				// "ImageAliadGraphics". If one side is renamed, the value stops round-tripping.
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

				// Save runs only if every earlier step succeeded, because any exception jumps to
				// the catch first.
				m_oJobOpts.Save();
			}
			catch (Exception e)
			{
				// The return value is -1 on any failure and 0 on success.
				PushbuttonPub.log.Err(CLASS_NAME + "Update()", null, e);
				return -1;
			}

			return 0;
		}

		// Restore (overrided)
		//
		public override void Restore()
		{
			try
			{
				RestoreSettings();
			}
			catch (Exception e)
			{
				// Failures are only logged; the caller gets no status back.
				PushbuttonPub.log.Err(CLASS_NAME + "Restore()", null, e);
			}
		}

		// Reload (overrided)
		//
		public override void Reload()
		{
			// Reload Conversion variables from plugin file
			//
			Initialize("Word.plugin", null);
			// The plugin file is read first, so any registry value found below overrides it.
			DoReload();

			// Now reload "Plugins" section
			//
			regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_WORD_SETTINGS_KEY);
			if (regKey != null)
			{
				LoadSetting("TransferHyperlinks", DEFAULT_TRANSFER_HYPERLINKS);
				LoadSetting("TransferFormFields", DEFAULT_TRANSFER_FORM_FIELDS);
				LoadSetting("TransferFileProperties", DEFAULT_TRANSFER_FILE_PROPERTIES);
				LoadSetting("TransferBookmarks", DEFAULT_TRANSFER_BOOKMARKS);
				LoadSetting("TransferWordHeadings", DEFAULT_TRANSFER_WORD_HEADINGS);
				LoadSetting("TransferWordBookmarks", DEFAULT_TRANSFER_WORD_BOOKMARKS);
				LoadSetting("BookmarksHeading", DEFAULT_BOOKMARKS_HEADING);
				// This is the only plugin-section default given inline rather than as a constant.
				LoadSetting("EnableBookmarks", "1");
				LoadSetting("WhatToPlot", DEFAULT_WHAT_TO_PLOT);
				LoadSetting("PrintMarkup", DEFAULT_PRINT_MARKUP);
				LoadSetting(DUMMY_INCLUDE_MODEL_SPACE, DEFAULT_DUMMY_INCLUDE_MODEL_SPACE);
				LoadSetting("UseLastFolder", DEFAULT_USE_LAST_FOLDER);
				LoadSetting("LastFolder", DEFAULT_LAST_FOLDER);
				LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);
				LoadSetting("PlotPages", DEFAULT_PLOT_PAGES);
				LoadSetting(USE_ABSOLUTE_PAGES, DEFAULT_USE_ABSOLUTE_PAGES);

				regKey.Close();
			}

			// Now reload the Brewery section
			//
			String pReg = GetString("BrewRegPath");
			regKey = Registry.CurrentUser.CreateSubKey(pReg);
			if (regKey != null)
			{
				LoadSetting("OpenInViewer", "1");
				LoadSetting("LineQuality", "0");
				LoadSetting("PromptForFileName", "1");
				LoadSetting("DeleteTargetPs", "1");
				LoadSetting("FormatHiddenParagraphs", "1");
				// The default file type includes the leading dot.
				LoadSetting("DefaultFileType", ".pdf");
				LoadSetting("ColorDepth", "4");

				regKey.Close();
			}

			// Jump start JobOpts with constructor defaults
			//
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

			// Now initialize the settings hash
			//
			UpdateSettings();
		}

		// Load a specific setting from RegistryKey storage, falling back to the default
		//
		private void LoadSetting(String pKey, Object pDefaultValue)
		{
			String pValue = null;
			try
			{
				// GetValue returns the default when the name is absent. A stored non-string value,
				// such as a DWORD of 1 under "PlotPages", makes the cast throw, and the default
				// "1" is used instead.
				pValue = (String)regKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception)
			{
				pValue = (String)pDefaultValue;
			}

			// A null result leaves whatever value Initialize or DoReload already placed in the
			// store.
			if (pValue != null)
				Set(pKey, pValue);
		}

		// Save a specific setting, and store value in RegistryKey storage
		//
		private void SaveSetting(String pKey)
		{
			// A key with no string value is skipped, so its registry entry is left as it was. A
			// failed write is ignored, and the remaining keys are still written.
			String pValue = GetString(pKey);
			if (pValue != null)
			{
				try
				{
					regKey.SetValue(pKey, pValue);
				}
				catch (Exception)
				{}
			}
		}

		// Static method to read a setting without having to do a full load
		//
		public static String GetGlobalSetting(String pKey, String pDefault)
		{
			// Returns pDefault when the key or the value does not exist.
			String value = pDefault;

			// OpenSubKey opens the key read-only and never creates it. A missing key leaves
			// pDefault, and GetValue also returns pDefault for a missing value.
			RegistryKey regKey1 = Registry.CurrentUser.OpenSubKey(PLUGINS_WORD_SETTINGS_KEY);
			if (regKey1 != null)
			{
				value = (String)regKey1.GetValue(pKey, pDefault);
				regKey1.Close();
			}

			return value;
		}

		// Static method to set settings without a full load, (just a mini save).
		//
		public static void SetGlobalSetting(String pKey, String pValue)
		{
			// Unlike GetGlobalSetting, this creates the plugin key if it does not exist. The value
			// is written at once, without going through the settings store.
			RegistryKey regKey1 = Registry.CurrentUser.CreateSubKey(PLUGINS_WORD_SETTINGS_KEY);
			if (regKey1 != null)
			{
				regKey1.SetValue(pKey, pValue);
				regKey1.Close();
			}
		}

	}
}
