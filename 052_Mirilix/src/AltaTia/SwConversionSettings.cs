/*
 * Loads and saves per-user conversion settings for the plugin, moving them between two
 * HKEY_CURRENT_USER registry keys, a key-value settings store in the base class, and the job
 * options object. Reload runs base setup, reads plugin values with hard-coded defaults from the
 * plugin key, reads conversion values from the path held under BrewRegPath, then copies job option
 * values into the store. Update walks the same path in reverse and ends by saving the job options.
 * Both use the shared regKey field through LoadSetting and SaveSetting, so it must be open before
 * those helpers run. Two static helpers read and write the same plugin key under
 * HKEY_LOCAL_MACHINE.
 */
using System;
using System.Text;
using SelviDex;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.AltaTia
{
    public class SwConversionSettings : AConversionSettings
	{
		/// <summary>
		/// Defaults are strings because LoadSetting casts every registry value to string and
		/// SaveSetting writes values back as REG_SZ strings.
		/// </summary>
		private const string DEFAULT_TRANSFER_HYPERLINKS = "1";
		private const string DEFAULT_TRANSFER_HYPERLINKS_RELATIVE = "0";
		private const string DEFAULT_TRANSFER_FILE_PROPERTIES = "1";
		private const string DEFAULT_TRANSFER_SHEET_AS_PAGE_LABEL = "1";
		private const string DEFAULT_WHAT_TO_PLOT = "1";
		private const string DEFAULT_USE_LAST_FOLDER = "1";
		private const string DEFAULT_LAST_FOLDER = "";
		private const string DEFAULT_CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY = "0";
		/// <summary>
		/// The path is built once, when the class is first used; if ProductYear were 2019 it would
		/// read Software\Mirilix Software\2019\Plugins\SolidWorks, and it is used under both HKCU
		/// and HKLM.
		/// </summary>
		private static readonly string PLUGINS_SW_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\SolidWorks";

        public const string TRANSFER_SHEET_AS_PAGE_LABEL = "TransferSheetAsPageLabel";
		public const string DUMMY_INCLUDE_MODEL_SPACE = "IncludeModel";
		public const string DEFAULT_DUMMY_INCLUDE_MODEL_SPACE = "1";
		public const string CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY = "ConvertDrawingViewsToHighQuality";

		private const string CLASS_NAME = "AltaTia.SwConversionSettings";

		/// <summary>
		/// Each caller opens this key with CreateSubKey, runs the helpers, then closes it, so
		/// between those steps the field refers to a closed key.
		/// </summary>
		private RegistryKey regKey;
		public SwConversionSettings() : base()
		{
			// Settings are loaded at construction; Reload has no exception handling, so a failure
			// there escapes the constructor.
			this.Reload();
		}

		/// <summary>
		/// Returns 0 on success and -1 if any step throws; the exception is logged and later steps
		/// are skipped, so a failure partway through leaves some values saved and others not.
		/// </summary>
		public override int Update()
		{
			try
			{
				this.UpdateSettings();

				// Save the SolidWorks specific settings to the registry.
				this.regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_SW_SETTINGS_KEY);
				if (this.regKey != null)
				{
					this.SaveSetting("TransferHyperlinks");
					this.SaveSetting("TransferHyperlinksRelative");
					this.SaveSetting("TransferFileProperties");
					this.SaveSetting(TRANSFER_SHEET_AS_PAGE_LABEL);
					this.SaveSetting(CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY);
					this.SaveSetting("WhatToPlot");
					this.SaveSetting("EnableBookmarks");
					this.SaveSetting(DUMMY_INCLUDE_MODEL_SPACE);
					this.SaveSetting("UseLastFolder");
					this.SaveSetting("LastFolder");
					this.SaveSetting("ProjectsFolder");

					this.regKey.Close();
				}

				// Save the conversion settings to the registry.
				string sRegPath = this.GetString("BrewRegPath");
				this.regKey = Registry.CurrentUser.CreateSubKey(sRegPath);
				if (this.regKey != null)
				{
					this.SaveSetting("OpenInViewer");
					this.SaveSetting("LineQuality");
					this.SaveSetting("PromptForFileName");
					this.SaveSetting("DeleteTargetPs");
					this.SaveSetting("DefaultFileType");
					this.SaveSetting("ColorDepth");

					this.regKey.Close();
				}

                // Update the job options.
                this.m_oJobOpts.ImageCompression = this.GetInt("ImageCompType");
                this.m_oJobOpts.JpegQuality = this.GetInt("ImageJpegQuality");
                this.m_oJobOpts.ImageResolution = this.GetInt("ImageResDPI");
                this.m_oJobOpts.ImageAliasingText = this.GetInt("ImageAliasText");
                this.m_oJobOpts.ImageAliasingGraphics = this.GetInt("ImageAliadGraphics");
                this.m_oJobOpts.LineMergeOn = this.GetBool("LineMergeOn");
                this.m_oJobOpts.BlendMode = this.GetInt("LineMergeBlendMode");
                this.m_oJobOpts.BlendAlpha = this.GetDouble("LineMergeAlpha");
                this.m_oJobOpts.PDFPostProcess = this.GetBool("PDFPostProcess");
                this.m_oJobOpts.PDFVersion = this.GetInt("PDFVersion");
                this.m_oJobOpts.PDFProcessMasks = this.GetBool("PDFProcessMask");
                this.m_oJobOpts.PDFFixStripedImageTransparency = this.GetBool("PDFFixStripedImageTransparency");
                this.m_oJobOpts.PDFCombineAdjacentImages = this.GetBool("PDFCombineAdjacentImages");
                this.m_oJobOpts.PDFOptimizeSolidColorImages = this.GetBool("PDFOptimizeSolidImages");
                this.m_oJobOpts.PDFRemoveTextClipping = this.GetBool("PDFTextClippingRemove");
                this.m_oJobOpts.PDFSimplifyClippingPaths = this.GetBool("PDFSimplifyClippingPaths");
                this.m_oJobOpts.Save();
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "Update()", null, e);
				return -1;
			}
			return 0;
		}

		public override void Restore()
		{
			// Any exception from RestoreSettings is logged and swallowed, so callers get no sign
			// of failure.
			try
			{
				this.RestoreSettings();
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(CLASS_NAME + "Restore()", null, e);
			}
		}

		public override void Reload()
		{
			// Base setup runs before any registry read; the later BrewRegPath lookup depends on
			// the store already holding that entry.
			base.Initialize("SolidWorks.plugin", null);
			base.DoReload();

			// Load the SolidWorks specific properties.
			this.regKey = Registry.CurrentUser.CreateSubKey(PLUGINS_SW_SETTINGS_KEY);
			if (this.regKey != null)
			{
				this.LoadSetting("TransferHyperlinks", DEFAULT_TRANSFER_HYPERLINKS);
				this.LoadSetting("TransferHyperlinksRelative", DEFAULT_TRANSFER_HYPERLINKS_RELATIVE);
				this.LoadSetting("TransferFileProperties", DEFAULT_TRANSFER_FILE_PROPERTIES);
				this.LoadSetting(TRANSFER_SHEET_AS_PAGE_LABEL, DEFAULT_TRANSFER_SHEET_AS_PAGE_LABEL);
				this.LoadSetting(CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY, DEFAULT_CONVERT_DRAWING_VIEWS_TO_HIGH_QUALITY);
				this.LoadSetting("EnableBookmarks", "1");
				this.LoadSetting("WhatToPlot", DEFAULT_WHAT_TO_PLOT);
				this.LoadSetting(DUMMY_INCLUDE_MODEL_SPACE, DEFAULT_DUMMY_INCLUDE_MODEL_SPACE);
				this.LoadSetting("UseLastFolder", DEFAULT_USE_LAST_FOLDER);
				this.LoadSetting("LastFolder", DEFAULT_LAST_FOLDER);
				this.LoadSetting("ProjectsFolder", DEFAULT_PROJECTS_FOLDER);

				this.regKey.Close();
			}

			// Load the conversion settings.
			string sRegPath = this.GetString("BrewRegPath");
			this.regKey = Registry.CurrentUser.CreateSubKey(sRegPath);
			if (this.regKey != null)
			{
				this.LoadSetting("OpenInViewer", "1");
				this.LoadSetting("LineQuality", "0");
				this.LoadSetting("PromptForFileName", "1");
				this.LoadSetting("DeleteTargetPs", "1");
				this.LoadSetting("DefaultFileType", ".pdf");
				this.LoadSetting("ColorDepth", "4");

				this.regKey.Close();
			}

            // Copy remaining defaults to the settings hash table.
            this.Set("ImageCompType", this.m_oJobOpts.ImageCompression);
            this.Set("ImageJpegQuality", this.m_oJobOpts.JpegQuality);
            this.Set("ImageResDPI", this.m_oJobOpts.ImageResolution);
            this.Set("ImageAliasText", this.m_oJobOpts.ImageAliasingText);
            this.Set("ImageAliadGraphics", this.m_oJobOpts.ImageAliasingGraphics);
            this.Set("LineMergeOn", this.m_oJobOpts.LineMergeOn);
            this.Set("LineMergeBlendMode", this.m_oJobOpts.BlendMode);
            this.Set("LineMergeAlpha", this.m_oJobOpts.BlendAlpha);
            this.Set("PDFPostProcess", this.m_oJobOpts.PDFPostProcess);
            this.Set("PDFVersion", this.m_oJobOpts.PDFVersion);
            this.Set("PDFProcessMask", this.m_oJobOpts.PDFProcessMasks);
            this.Set("PDFFixStripedImageTransparency", this.m_oJobOpts.PDFFixStripedImageTransparency);
            this.Set("PDFCombineAdjacentImages", this.m_oJobOpts.PDFCombineAdjacentImages);
            this.Set("PDFOptimizeSolidImages", this.m_oJobOpts.PDFOptimizeSolidColorImages);
            this.Set("PDFTextClippingRemove", this.m_oJobOpts.PDFRemoveTextClipping);
            this.Set("PDFSimplifyClippingPaths", this.m_oJobOpts.PDFSimplifyClippingPaths);

            // UpdateSettings is also the first step of Update.
            this.UpdateSettings();
		}

		/// <summary>
		/// Reads one value from the open regKey into the store, falling back to pDefaultValue when
		/// the name is missing; a stored non-string value such as a DWORD makes the cast throw, and
		/// the catch then falls back to the default too.
		/// </summary>
		private void LoadSetting(string pKey, object pDefaultValue)
		{
			string sValue = null;
			try
			{
				sValue = (string) this.regKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception)
			{
				// This is an error that occurs the first time that Revu is run.
				// The registry entries aren't defined yet so Revu uses the default values supplied in this code.
				sValue = (string) pDefaultValue;
			}

			// A null default with a missing value leaves the store entry untouched.
			if (sValue != null)
			{
				this.Set(pKey, sValue);
			}
		}

		/// <summary>
		/// Writes one store entry to the open regKey as a string; null entries are skipped so the
		/// registry keeps its previous value, and a failed write is logged without stopping the
		/// remaining saves.
		/// </summary>
		private void SaveSetting(string pKey)
		{
			string sValue = this.GetString(pKey);
			if (sValue != null)
			{
				try
				{
					this.regKey.SetValue(pKey, sValue);
				}
				catch (Exception e)
				{
					PushbuttonPub.log.Err("", "", e);
				}
			}
		}

		/// <summary>
		/// Reads a machine-wide value from HKLM without write access; pDefault is returned only
		/// when the key exists but lacks the value, and the initial empty string when the key
		/// itself is missing. A non-string value makes the cast throw to the caller.
		/// </summary>
		public static string GetGlobalSetting(string pKey, string pDefault)
		{
			string sValue = "";

			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(PLUGINS_SW_SETTINGS_KEY);
			if (regKey != null)
			{
				sValue = (string) regKey.GetValue(pKey, pDefault);
				regKey.Close();
			}

			return sValue;
		}

		/// <summary>
		/// Writes a machine-wide value under HKLM, creating the key if needed; exceptions such as
		/// missing write permission are not caught here.
		/// </summary>
		public static void SetGlobalSetting(string pKey, string pValue)
		{
			RegistryKey regKey = Registry.LocalMachine.CreateSubKey(PLUGINS_SW_SETTINGS_KEY);
			if (regKey != null)
			{
				regKey.SetValue(pKey, pValue);
				regKey.Close();
			}
		}
	}
}
