/*
 * Moves PowerPoint plugin settings between three places: the current user's registry, the base
 * settings store, and the job options object m_oJobOpts. Reload sets up the base store, loads
 * plugin values and driver values from two registry keys, copies the job options into the store,
 * and commits it. Update runs the other way: it commits the store, writes the same registry values
 * back, then copies the store into the job options and saves them. LoadSetting and SaveSetting
 * work on whichever key is currently held in the shared regKey field, so each batch of calls is
 * wrapped in an open and a close of that key.
 */
using System;
using System.Text;
using Microsoft.Win32;
using SelviDex;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.BelnoTia
{
	public class PPTConversionSettings : AConversionSettings
	{
		private const string CLASS_NAME = ("BelnoTia.PPTConversionSettings");

        /// <summary>
        /// Built once when the type is initialized, using the brand's product year, so every
        /// instance and both static helpers use the same key path for the whole process.
        /// </summary>
        private static readonly string PLUGINS_PPT_SETTINGS_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office\PowerPoint";
        /// <summary>
        /// The defaults are strings because LoadSetting casts the registry result to string; the
        /// empty last-folder default is still stored, since only null is skipped.
        /// </summary>
        const string DEFAULT_TRANSFER_HYPERLINKS = "1";
		const string DEFAULT_TRANSFER_FILE_PROPERTIES = "1";
		const string DEFAULT_TRANSFER_BOOKMARKS = "1";
		const string DEFAULT_WHAT_TO_PLOT = "1";
		const string DEFAULT_USE_LAST_FOLDER = "1";
		const string DEFAULT_LAST_FOLDER = "";

		/// <summary>
		/// Not owned across calls: each batch reopens it with CreateSubKey and closes it
		/// afterwards, so the helpers that use it act on whichever key was opened last.
		/// </summary>
		private RegistryKey regKey;

		/// <summary>
		/// Calls Reload right away, so a new instance already holds the registry and job-option
		/// values.
		/// </summary>
		public PPTConversionSettings() : base()		{ 
			Reload();		
		}

		#region Implement interface methods 

		/// <summary>
		/// Returns 0 on success and -1 if any step throws; the exception is logged, later steps are
		/// skipped, and steps already done are not undone.
		/// </summary>
		public override int Update() 
		{
			try
			{
				base.UpdateSettings();

				// ---- Save plugin settings ----
				regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_PPT_SETTINGS_KEY);
				// CreateSubKey opens the key or creates it if it is missing; if it returns null,
				// the writes are skipped instead of failing.
				if(regKey != null)
				{
					this.SaveSetting(AConversionSettings.SETTING_KEY_TransferHyperlinks);
					this.SaveSetting(AConversionSettings.SETTING_KEY_TransferFileProperties);
					this.SaveSetting(AConversionSettings.SETTING_KEY_TransferBookmarks);
					this.SaveSetting(AConversionSettings.SETTING_KEY_WhatToPlot);
					this.SaveSetting(AConversionSettings.SETTING_KEY_UseLastFolder);
					this.SaveSetting(AConversionSettings.SETTING_KEY_LastFolder);
					this.SaveSetting(AConversionSettings.SETTING_KEY_ProjectsFolder);

					regKey.Close();
				}

				// ---- Save driver settings ---
				string brewKeyName = base.GetString( AConversionSettings.SETTING_KEY_BrewRegPath );
				// The driver key path is a setting value, so driver values are written wherever
				// SETTING_KEY_BrewRegPath points, which is the same path Reload reads from; a null
				// path makes CreateSubKey throw, and that ends in the -1 return.
				regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(brewKeyName);
				if(regKey != null) 
				{
					this.SaveSetting(AConversionSettings.SETTING_KEY_OpenInViewer);
					this.SaveSetting(AConversionSettings.SETTING_KEY_LineQuality);
					this.SaveSetting(AConversionSettings.SETTING_KEY_PromptForFileName);
					this.SaveSetting(AConversionSettings.SETTING_KEY_DeleteTargetPs);
					this.SaveSetting(AConversionSettings.SETTING_KEY_DefaultFileType);
					this.SaveSetting(AConversionSettings.SETTING_KEY_ColorDepth);

					this.regKey.Close();
				}

				// Reverses the base.Set block in Reload, so a key added to one block must also be
				// added to the other, or its value will not round-trip.
				m_oJobOpts.ImageCompression =		base.GetInt  (AConversionSettings.SETTING_KEY_ImageCompType    );
				m_oJobOpts.JpegQuality =			base.GetInt (AConversionSettings.SETTING_KEY_ImageJpegQuality );
				m_oJobOpts.ImageResolution =		base.GetInt  (AConversionSettings.SETTING_KEY_ImageResDPI      );
				m_oJobOpts.ImageAliasingText =		base.GetInt  (AConversionSettings.SETTING_KEY_ImageAliasText   );
				m_oJobOpts.ImageAliasingGraphics =	base.GetInt  (AConversionSettings.SETTING_KEY_ImageAliadGraphics);
				m_oJobOpts.LineMergeOn =			base.GetBool (AConversionSettings.SETTING_KEY_LineMergeOn      );
				m_oJobOpts.BlendMode =				base.GetInt  (AConversionSettings.SETTING_KEY_LineMergeBlendMode );
				m_oJobOpts.BlendAlpha =				base.GetDouble( AConversionSettings.SETTING_KEY_LineMergeAlpha );
				m_oJobOpts.PDFPostProcess =			base.GetBool (AConversionSettings.SETTING_KEY_PDFPostProcess   );
				m_oJobOpts.PDFVersion =				base.GetInt  (AConversionSettings.SETTING_KEY_PDFVersion       );
				m_oJobOpts.PDFProcessMasks =		base.GetBool( AConversionSettings.SETTING_KEY_PDFProcessMask );
				m_oJobOpts.PDFFixStripedImageTransparency =		base.GetBool( AConversionSettings.SETTING_KEY_PDFFixStripedImageTransparency );
				m_oJobOpts.PDFCombineAdjacentImages =			base.GetBool( AConversionSettings.SETTING_KEY_PDFCombineAdjacentImages );
				m_oJobOpts.PDFOptimizeSolidColorImages =		base.GetBool( AConversionSettings.SETTING_KEY_PDFOptimizeSolidImages );
				m_oJobOpts.PDFRemoveTextClipping =				base.GetBool( AConversionSettings.SETTING_KEY_PDFTextClippingRemove );
				m_oJobOpts.PDFSimplifyClippingPaths =			base.GetBool( AConversionSettings.SETTING_KEY_PDFSimplifyClippingPaths );                

				// Called only after every field above has been assigned, so the saved options
				// match the store.
				m_oJobOpts.Save();

			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("BelnoTia.PPTConversionSettingsUpdate()", null, e);
				return -1;
			}

			return 0;
		}
		
		/// <summary>
		/// Errors are logged and swallowed, so the caller gets no signal that the restore failed.
		/// </summary>
		public override void Restore() 
		{
			try
			{
				base.RestoreSettings();

			}
			catch(Exception e)
			{
				PushbuttonPub.log.Err("BelnoTia.PPTConversionSettingsRestore()", null, e);
			}
		}

		public override void Reload()
		{
			// The base store must be initialized and reloaded before registry values are placed on
			// top of it.
			base.Initialize("PowerPoint.plugin", null); 
			
			base.DoReload();

			// --- Load plugin settings ---
			this.regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PLUGINS_PPT_SETTINGS_KEY);
			// Because the key is opened with CreateSubKey, the first run creates an empty plugin
			// key, and every setting then falls back to its default.
			if(this.regKey != null) 
			{    
				this.LoadSetting(AConversionSettings.SETTING_KEY_TransferHyperlinks,	DEFAULT_TRANSFER_HYPERLINKS);
				this.LoadSetting(AConversionSettings.SETTING_KEY_TransferFileProperties, 	DEFAULT_TRANSFER_FILE_PROPERTIES);
				this.LoadSetting(AConversionSettings.SETTING_KEY_TransferBookmarks, 		DEFAULT_TRANSFER_BOOKMARKS);
				this.LoadSetting(AConversionSettings.SETTING_KEY_WhatToPlot, 				DEFAULT_WHAT_TO_PLOT);
				this.LoadSetting(AConversionSettings.SETTING_KEY_UseLastFolder, 			DEFAULT_USE_LAST_FOLDER);
				this.LoadSetting(AConversionSettings.SETTING_KEY_LastFolder, 				DEFAULT_LAST_FOLDER);
				this.LoadSetting(AConversionSettings.SETTING_KEY_ProjectsFolder, 			AConversionSettings.DEFAULT_PROJECTS_FOLDER);

				this.regKey.Close();
			}

			// ---- Read driver settings ---
			string brewRegPath = base.GetString( AConversionSettings.SETTING_KEY_BrewRegPath );
			// The path comes from the base store loaded above; this method has no catch, so a
			// failure here reaches the caller, including the constructor.
			this.regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey( brewRegPath );
			if(this.regKey != null) 
			{                
				// Driver defaults are given inline; for example, with no stored value the default
				// file type loads as ".pdf".
				this.LoadSetting(AConversionSettings.SETTING_KEY_OpenInViewer, 				"1");
				this.LoadSetting(AConversionSettings.SETTING_KEY_LineQuality, 				"0");
				this.LoadSetting(AConversionSettings.SETTING_KEY_PromptForFileName, 		"1");
				this.LoadSetting(AConversionSettings.SETTING_KEY_DeleteTargetPs, 			"1");
				this.LoadSetting(AConversionSettings.SETTING_KEY_DefaultFileType, 			".pdf");
				this.LoadSetting(AConversionSettings.SETTING_KEY_ColorDepth, 				"4");

				this.regKey.Close();
            }


			// Job option values replace whatever the store loaded for these keys; UpdateSettings
			// then commits the combined set.
			base.Set( AConversionSettings.SETTING_KEY_ImageCompType, 		m_oJobOpts.ImageCompression );
			base.Set( AConversionSettings.SETTING_KEY_ImageJpegQuality, 	m_oJobOpts.JpegQuality );
			base.Set( AConversionSettings.SETTING_KEY_ImageResDPI, 			m_oJobOpts.ImageResolution );
			base.Set( AConversionSettings.SETTING_KEY_ImageAliasText, 		m_oJobOpts.ImageAliasingText );
			base.Set( AConversionSettings.SETTING_KEY_ImageAliadGraphics,	m_oJobOpts.ImageAliasingGraphics );
			base.Set( AConversionSettings.SETTING_KEY_LineMergeOn, 			m_oJobOpts.LineMergeOn );
			base.Set( AConversionSettings.SETTING_KEY_LineMergeBlendMode, 	m_oJobOpts.BlendMode );
			base.Set( AConversionSettings.SETTING_KEY_LineMergeAlpha, 		m_oJobOpts.BlendAlpha );
			base.Set( AConversionSettings.SETTING_KEY_PDFPostProcess, 		m_oJobOpts.PDFPostProcess );
			base.Set( AConversionSettings.SETTING_KEY_PDFVersion, 			m_oJobOpts.PDFVersion );
			base.Set( AConversionSettings.SETTING_KEY_PDFProcessMask, 		m_oJobOpts.PDFProcessMasks );
			base.Set( AConversionSettings.SETTING_KEY_PDFFixStripedImageTransparency, m_oJobOpts.PDFFixStripedImageTransparency );
			base.Set( AConversionSettings.SETTING_KEY_PDFCombineAdjacentImages, 	  m_oJobOpts.PDFCombineAdjacentImages );
			base.Set( AConversionSettings.SETTING_KEY_PDFOptimizeSolidImages, 	  m_oJobOpts.PDFOptimizeSolidColorImages );
			base.Set( AConversionSettings.SETTING_KEY_PDFTextClippingRemove, 	  m_oJobOpts.PDFRemoveTextClipping );
			base.Set( AConversionSettings.SETTING_KEY_PDFSimplifyClippingPaths, 	  m_oJobOpts.PDFSimplifyClippingPaths );

			base.UpdateSettings();
		}


		#endregion


		#region Local static methods

		/// <summary>
		/// Get a value from an application-specific setting
		/// </summary>
		/// <param name="pKey"></param>
		/// <param name="pDefaultValue"></param>
		private void LoadSetting(string pKey, object pDefaultValue) 
		{
			string stringValue = null;
        

			try
			{         
				// GetValue returns pDefaultValue when the name is absent; a non-string stored
				// value, such as a DWORD, makes the cast throw, and the catch also falls back to
				// the default.
				stringValue = (string)this.regKey.GetValue(pKey, pDefaultValue);
			}
			catch(Exception)
			{
				stringValue = (string) pDefaultValue;
			}
			// When neither a value nor a default is available, whatever the base store already
			// holds for this key is kept.
			if( stringValue != null )
			{
				base.Set( pKey, stringValue );
			}
        
		}    

		/// <summary>
		/// Save a value for a named setting for this application
		/// </summary>
		/// <param name="pKey"></param>
		private void SaveSetting(string pKey)
		{
			// Null values are never written, and a failed write is ignored, so the previous
			// registry value stays in place.
			string stringValue = base.GetString( pKey );
			
			if( stringValue != null )
			{
				try
				{ 
					this.regKey.SetValue(pKey, stringValue);
				}
				catch(Exception)
				{
				} 
			}
			
		}

		/// <summary>
		/// Get a value of a named setting of the PowerPoint plugin
		/// </summary>
		/// <param name="pKey"></param>
		/// <returns></returns>
		public static string GetGlobalSetting( string pKey, string pDefault )
		{
			// Returns pDefault when the plugin key does not exist yet.
			string stringValue = pDefault;
			// Reads the registry directly without an instance, so it sees only what Update or
			// SetGlobalSetting last wrote, not unsaved values held in a settings object; a
			// non-string value makes the cast throw to the caller.
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(PPTConversionSettings.PLUGINS_PPT_SETTINGS_KEY);
			if(key != null) 
			{  
				stringValue = (string)key.GetValue(pKey, pDefault);
				key.Close();
			}
			return stringValue;
		}
		
		/// <summary>
		/// Set a value of a named setting of the PowerPoint plugin
		/// </summary>
		/// <param name="pKey"></param>
		/// <param name="pValue"></param>
		public static void SetGlobalSetting( string pKey, string pValue )
		{
			// Writes straight to the key and creates it if needed; a later Reload picks the value
			// up, and a later Update overwrites it if it is one of the seven plugin keys.
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(PPTConversionSettings.PLUGINS_PPT_SETTINGS_KEY);
			if(key != null) 
			{  
				key.SetValue(pKey, pValue);
				key.Close();	
			}
		}

		#endregion		
	}
}
