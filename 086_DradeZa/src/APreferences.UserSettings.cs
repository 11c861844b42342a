namespace DradeZa
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Xml.Linq;
	using System.Linq;
	using System.Xml;

	using Mirilix.Core;
	using Mirilix.Core.Graphics;
	using Mirilix.Core.Utilities;
	using Mirilix.Fonts;
	using DradeZa.Annotations;
	using DradeZa.Security;
	using DradeZa.Util;

	using Newtonsoft.Json;
	using Mirilix.Core.Utilities.Dependencies;
	using Mirilix.Core.Utilities.Eventing.Weak;
	using Mirilix.Types.Core.Enums;
	using Mirilix.Types.Core.Interfaces;

	public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings,
	                            IAnnotationSettings, System.ComponentModel.INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings,
								IStudioSettings, ILastUsedScaleSettings
	{
		protected virtual void InitializeCache()
		{
			{
				UnitsEnu unitsEnu;
				if (Enum.TryParse<UnitsEnu>(Get(KEY_UNITS, DEFAULT_UNITS.ToString()), out unitsEnu))
				{
					this.ApplicationUnits = unitsEnu;
				}
				else
				{
					this.ApplicationUnits = StringToUnitsEnum(Get(KEY_UNITS, DEFAULT_UNITS.ToString()));
				}
			}
			s_bShowGrid = Get(KEY_SHOWGRID, false);
			s_bSnapToGrid = Get(KEY_SNAPTOGRID, false);
			// Grid spacing defaults to 0.25.
			s_fGridSpacing = Get(KEY_GRIDSPACING, 0.25f);
			this.SnapToContent = Get(KEY_SNAP_TO_CONTENT, false);
			s_bSnapToContentAlignment = Get(KEY_SNAP_TO_CONTENT_ALIGNMENT, true);
			s_bSnapToMarkup = Get(KEY_SNAP_TO_MARKUP, false);
			s_bSnapToForm = Get(KEY_SNAP_TO_FORM, true);
			s_bSnapToLines = Get(KEY_SNAP_TO_LINES, true);
			s_bSnapToMidPoints = Get(KEY_SNAP_TO_MIDPOINTS, true);
			s_bSnapToEndPoints = Get(KEY_SNAP_TO_ENDPOINTS, true);
			s_bSnapToCurves = Get(KEY_SNAP_TO_CURVES, true);
			s_bSnapToPageBoundary = Get(KEY_SNAP_TO_PAGE_BOUNDARY, true);
			s_bSnapToIntersections = Get(KEY_SNAP_TO_INTERSECTIONS, true);
			s_bSnapIgnoreTinyLineSegments = Get(KEY_SNAP_IGNORE_TINY_LINE_SEGMENTS, true);
			s_iSnapSensitivity = Get(KEY_SNAP_SENSITIVITY, 10);
			s_oSnapColor = BBColor.FromArgb(Get(KEY_SNAP_COLOR, DEFAULT_SNAP_COLOR));

			s_bReuseMeasurementProperties = Get(KEY_REUSE_MEASUREMENT_PROPERTIES, false);
			s_bMarkupAlwaysShowReplyIndicator = Get(KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR, true);

			// A stored percentage becomes a fraction, so 30 becomes 0.3.
			s_fMarkupDimFraction = this.MarkupDimPercent / 100.0f;
			s_iApplyBooleanOperation = Get(KEY_APPLY_BOOLEAN_OPERATION, 1);

			// versioned bool for default render engine
			if (Get(KEY_FORCE_DEFAULT_RENDER_ENGINE, true))
			{
				// reset the forcing of the default render engine
				this.RenderEngine = RenderingEngine2D.SkiaGpu;
				Set(KEY_FORCE_DEFAULT_RENDER_ENGINE, false);
			}
			else
				s_iRenderEngine = (RenderingEngine2D)Get(KEY_RENDER_ENGINE, 2);
			// Stored as a float and truncated to long, so the default is 1,800,000.
			_pageMangerTimeout = (long)Get(KEY_PAGE_MANAGER_TIMEOUT, 1.8E+06f);
			s_bMeasurementDisplayCollapsed = Get(KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED, false);
			s_bEnableAngleBracketColumnNameSyntax = Get(KEY_ENABLE_ANGLE_BRACKET_COLUMN_NAME_SYNTAX, true);

			s_iRenderStyle = Get(KEY_RENDER_STYLE, 1);
			// Values above 1 are clamped to 1. Lower values are kept as they are.
			if (s_iRenderStyle > 1)
				s_iRenderStyle = 1;

			s_bEnableRenderPreviewWhenPanning = Get(KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING, true);
			s_bBlendModes = Get(KEY_BLENDMODES, true);
			s_bFillAntialias = Get(KEY_FILLANTIALIAS, true);
			s_bEnhanceThinLines = Get(KEY_ENHANCE_THIN_LINES, true);
			s_bCMYKColorCalibration = Get(KEY_CMYK_COLOR_CALIBRATION, true);

			s_fPageDimFraction = this.PageDimPercent / 100.0f;
			// Scales the fraction to 0-255 and truncates. At 50% the result is 0.5 * 255 = 127.5,
			// which becomes 127.
			s_iPageDimByte = (byte)(s_fPageDimFraction * 0xff);
			s_iPrintingDPI = Get(KEY_PRINTING_DPI, 300);
			s_fResolution = Get(KEY_RESOLUTION, 0f);
			s_bRenderLineWeightsOn = Get(KEY_RENDER_LINE_WEIGHTS_ON, true);
			s_bRenderInvertColors = Get(KEY_RENDER_INVERT_COLORS, false);
			s_bRenderInvertBackgroundColor = Get(KEY_RENDER_INVERT_BACKGROUND_COLOR, DEFAULT_RENDER_INVERT_BACKGROUND_COLOR);
			s_bRenderInvertPhotographs = Get(KEY_RENDER_INVERT_PHOTOGRAPHS, false);


			s_bAnnotation3DShowOrientationAxis = Get(KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS, true);
			s_bAnnotation3DDoubleSidedRendering = Get(KEY_ANNOTATION3D_DOUBLESIDED_RENDERING, false);
			s_bAnnotation3DBackfaceLighting = Get(KEY_ANNOTATION3D_BACKFACE_LIGHTING, false);
			s_bAnnotation3DShowRotationCenter = Get(KEY_ANNOTATION3D_SHOW_ROTATION_CENTER, true);
			s_bAnnotation3DAutohideOcclusions = Get(KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS, true);
			s_bAnnotation3DZoomOnSelection = Get(KEY_ANNOTATION3D_ZOOM_ON_SELECTION, true);
			s_oAnnotation3DSelectionColor = BBColor.FromArgb(Get(KEY_ANNOTATION3D_SELECTION_COLOR, DEFAULT_ANNOTATION3D_SELECTION_COLOR));
			s_oAnnotation3DBBoxColor = BBColor.FromArgb(Get(KEY_ANNOTATION3D_BBOX_COLOR, DEFAULT_ANNOTATION3D_BBOX_COLOR));

			s_fMaximumZoom = Get(KEY_MAXIMUM_ZOOM, DEFAULT_MAXIMUM_ZOOM);

			// The lambda reads the dictionary on every call, so later changes to the proxy setting
			// take effect without rebuilding the cache.
			WebUtil.OnProxyRequiredCheck =  () => Get(KEY_STUDIO_FORCE_PROXY_USE, false);

            // Enum.Parse throws when the stored name is not a CameraToolResolutionEnu member.
            m_eCameraResolution = (CameraToolResolutionEnu)Enum.Parse(typeof(CameraToolResolutionEnu), Get(KEY_TABLET_CAMERA_RESOLUTION, DEFAULT_TABLET_CAMERA_RESOLUTION.ToString()));
            m_eVideoResolution = (CameraToolResolutionEnu)Enum.Parse(typeof(CameraToolResolutionEnu), Get(KEY_TABLET_VIDEO_RESOLUTION, DEFAULT_TABLET_VIDEO_RESOLUTION.ToString()));
			m_eImageResolution = (CameraToolResolutionEnu)Enum.Parse(typeof(CameraToolResolutionEnu), Get(KEY_CAPTURE_IMAGE_RESOLUTION, DEFAULT_CAPTURE_IMAGE_RESOLUTION.ToString()));
		}

		public void DoPreferencesUpdated()
		{
			if (OnPreferencesUpdated != null)
			{
				OnPreferencesUpdated();
			}
		}

		public bool Loaded
		{
			get { return s_bLoaded; }
		}

		public void LoadUserSettings(XElement pXElement, bool pForImport)
		{
			LoadUserSettings(pXElement, pForImport, false);
		}

		/// <summary>
		/// With pForImport and pMerge both true, the loaded entries overlay the existing
		/// dictionary. In every other case the dictionary is cleared first, so keys missing from
		/// pXElement fall back to their defaults.
		/// </summary>
		public void LoadUserSettings(XElement pXElement, bool pForImport, bool pMerge)
		{
			try
			{
				String recentFileDataBaseVersion = null;
				if (pForImport)
				{
					// Read before the dictionary is cleared so that an import keeps the local
					// value. Export never writes this key, so an imported file would otherwise
					// leave it empty.
					recentFileDataBaseVersion = this.RecentFileDataBaseVersion;
				}
				try
				{
					// Import passes the flag from the file's merge attribute. A plain load never
					// merges.
					if (!pForImport || !pMerge)
						s_oDictionary.Clear();

					StringBuilder oBuilder = new StringBuilder();
					int iIndex;

					// Each child of the root is a section and each grandchild an entry, stored
					// under "Section.Entry". An element named Units inside General gives the key
					// "General.Units". Only these two levels are read.
					foreach (XElement oSection in pXElement.Elements().ToList())
					{
						oBuilder.Clear();
						oBuilder.Append(oSection.Name);
						oBuilder.Append('.');
						iIndex = oBuilder.Length;

						foreach (XElement oEntry in oSection.Elements().ToList())
						{
							oBuilder.Append(oEntry.Name);
							s_oDictionary[oBuilder.ToString()] = oEntry.Value;
							// Cuts the builder back to "Section." so the next entry reuses the
							// prefix.
							oBuilder.Length = iIndex;
						}
					}
				}
				finally
				{
					// Runs in the finally block so the database version and the transition
					// conversion are applied even when parsing throws partway.
					if (!string.IsNullOrEmpty(recentFileDataBaseVersion))
					{
						this.RecentFileDataBaseVersion = recentFileDataBaseVersion;
					}

					if (TransitionDirectionConversionNeeded)
					{
						String stResult = String.Empty;
						String stName = String.Empty;
						String stDirection = String.Empty;

						if (s_oDictionary.TryGetValue(KEY_PRESENTATION_PAGE_TRANSITION, out stName) &&
							s_oDictionary.TryGetValue(KEY_PRESENTATION_DIRECTION, out stDirection))
						{
							stResult = ConvertTransitionDirection(stName, stDirection);
						}

						// Also runs when only one of the two keys exists, because stResult is then
						// empty. The direction key is then set to an empty string.
						if (stDirection != stResult)
						{
							s_oDictionary[KEY_PRESENTATION_DIRECTION] = stResult;
						}
					}
				}

				// Moves stored DMS item passwords and the session password from plain text to
				// protected form. After that the storage-mode version is raised so that a later
				// load does not convert them again.
				if (this.DMSDesiredStorageModeGet() == DMSPasswordStorageMode.ProtectedData && DMSStorageModeVersionGet() == DMSPasswordStorageMode.PlainText)
				{
					foreach (var key in s_oDictionary.Keys.Where(x => x.StartsWith(KEY_DMS_ITEM_PASSWORD) || x == KEY_SESSION_USER_PASSWORD).ToList())
					{
						s_oDictionary[key] = EncryptPassword(DecodePassword(s_oDictionary[key]));
					}
					DMSStorageModeVersionSet(DMSPasswordStorageMode.ProtectedData);
				}

				// The cache must be rebuilt after the dictionary is filled, because the cached
				// fields are read from it.
				InitializeCache();

				s_bLoaded = true;

				DoPreferencesUpdated();

				if (OnUserSettingsLoaded != null)
				{
					OnUserSettingsLoaded();
				}
			}
			finally
			{
				// Loaded becomes true even when loading throws, so callers never wait on a load
				// that failed.
				s_bLoaded = true;
			}
		}

		private void UpdateDMSStorageModeVersion()
		{
			DMSStorageModeVersionSet(this.DMSDesiredStorageModeGet());
		}

		public void SaveUserSettings(XmlWriter pXmlTextWriter)
		{
			SaveUserSettings(pXmlTextWriter, false);
		}

		private void SaveUserSettings(XmlWriter pXmlTextWriter, bool pExport)
		{
			// The saved storage-mode version has to match the desired mode before keys are
			// written. Otherwise the next load would convert passwords again.
			this.UpdateDMSStorageModeVersion();

			var listKeys = new List<string>(s_oDictionary.Keys);
			if (pExport)
			{
				var arrBlockedKeys = new HashSet<string>
				{
					KEY_USERNAME,
					KEY_INITIAL_CREATE_DIRRECTORY,
					KEY_INITIAL_OPEN_DIRECTORY,
					KEY_TIFF_DIR,

					KEY_SIGN_APPEARANCE,
					KEY_SIGN_DIGITALID,
					KEY_SIGN_CONTACTINFO,
					KEY_SIGN_LOCATION,

					KEY_SESSION_USER_EMAIL,
					KEY_SESSION_USER_NAME,
					KEY_SESSION_USER_PASSWORD,

					KEY_RECENT_FILE_DATABASE_VERSION,
				};

				// The signature paths are left out only while they equal their defaults. A custom
				// path is still exported.
				if (SignatureDigitalIDsPath == SignatureDigitalIDsPath_Default)
				{
					arrBlockedKeys.Add(KEY_SIGNATURE_DIGITAL_IDS_PATH);
				}
				if (SignatureTrustedIdentitiesPath == SignatureTrustedIdentitiesPath_Default)
				{
					arrBlockedKeys.Add(KEY_SIGNATURE_TRUSTED_IDENTITIES_PATH);
				}

				// Strip keys that are in array above and also with prefixes.
				for (int i = listKeys.Count - 1; i >= 0; --i)
				{
					String stKey = listKeys[i];

					if (arrBlockedKeys.Contains(stKey))
						listKeys.RemoveAt(i);
					else if (stKey.StartsWith(KEY_STARTUP_GETTING_STARTED) ||
							 stKey.StartsWith(KEY_DMS_ITEM_LOGINNAME) ||
							 stKey.StartsWith(KEY_DMS_ITEM_PASSWORD) ||
							 stKey.StartsWith(KEY_DMS_STORAGE_MODE_VERSION))
					{
						listKeys.RemoveAt(i);
					}
				}
			}
			// Sorting puts all keys of one section next to each other, so each section element is
			// opened and closed only once.
			listKeys.Sort();

			String stSection = null;

			foreach (string stKey in listKeys)
			{
				int iIndex = stKey.IndexOf('.');

				// Keys without a '.' have no section and are never written.
				if (iIndex >= 0)
				{
					string stCurrentSection = stKey.Substring(0, iIndex);
					string stItem = stKey.Substring(iIndex + 1);

					if (stCurrentSection != stSection)
					{
						if (stSection != null)
							pXmlTextWriter.WriteEndElement();
						pXmlTextWriter.WriteStartElement(stCurrentSection);
						stSection = stCurrentSection;
					}

					pXmlTextWriter.WriteStartElement(stItem);

					// If stripping the studio cache throws, the entry element is still written,
					// but with no content.
					if (pExport && stKey.Equals(KEY_STUDIO_CACHE))
					{
						try
						{
							var strippedValue = StripServerCacheData(s_oDictionary[stKey]);
							pXmlTextWriter.WriteString(strippedValue);
						}
                        catch 
						{
						}
					}
					else
					{
						pXmlTextWriter.WriteString(s_oDictionary[stKey]);
                    }

					pXmlTextWriter.WriteEndElement();
				}
			}

			if (stSection != null)
				pXmlTextWriter.WriteEndElement();
		}

#if REPEATED_DECLARATION // repeats M Import(string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public PreferenceImportResultEnu Import(string pFileName)
		{
			try
			{
				XElement oRootElement = XDocument.Load(pFileName).Elements(EXPORT_KEY_HEADER).FirstOrDefault();

				if (oRootElement == null)
					return PreferenceImportResultEnu.ErrorException;

				// A file without a version attribute counts as -1, so it is treated as an old file
				// and gets the transition conversion.
				double dVersion = (oRootElement.Attribute(EXPORT_KEY_VERSION) != null) ? double.Parse(oRootElement.Attribute(EXPORT_KEY_VERSION).Value) : -1;

				// Export writes version 2, so 2.0 is the highest version accepted.
				if (dVersion > 2.0)
					return PreferenceImportResultEnu.ErrorNewVersion;

				if (dVersion <= 1.0)
					TransitionDirectionConversionNeeded = true;

				var bMerge = (oRootElement.Attribute(EXPORT_KEY_MERGE) != null) ? bool.Parse(oRootElement.Attribute(EXPORT_KEY_MERGE).Value) : false;

				// Server Cache contains sensitive Login Information that should not be offered to be shared here so that we don't save it.

				String[] arrStudioCacheElements = KEY_STUDIO_CACHE.Split('.');
				XElement rootStudioCacheElement = oRootElement.Element(arrStudioCacheElements[0]);
				if (rootStudioCacheElement != null)
				{
					XElement studioCacheElement = rootStudioCacheElement.Element(arrStudioCacheElements[1]);
					if (studioCacheElement != null)
					{
						try
						{
							// Credentials are removed from the XML before it reaches
							// LoadUserSettings. If the cache cannot be parsed, the whole element
							// is dropped instead.
							studioCacheElement.Value = StripServerCacheData(studioCacheElement.Value);
						}
                        catch
						{
							studioCacheElement.Remove();
						}
					}
				}

				// Same thing for the DocManSys credentials.
				var rootDocManSysCacheElements = oRootElement.Element("DocManSys")?.Elements();
				if (rootDocManSysCacheElements is not null)
				{
					for (int i = rootDocManSysCacheElements.Count() - 1; i >= 0; --i)
					{
						XElement rootDocManSysCacheEntry = rootDocManSysCacheElements.ElementAt(i);

						// Element names are matched against the part of the DMS key after its
						// section prefix, because these are children of the DocManSys section.
						if (rootDocManSysCacheEntry.Name.ToString().StartsWith(KEY_DMS_ITEM_LOGINNAME.Split('.')[1]) || rootDocManSysCacheEntry.Name.ToString().StartsWith(KEY_DMS_ITEM_PASSWORD.Split('.')[1]))
						{
							rootDocManSysCacheEntry.Remove();
						}
					}
				}

				LoadUserSettings(oRootElement, true, bMerge);

				return PreferenceImportResultEnu.Success;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
				return PreferenceImportResultEnu.ErrorException;
			}
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Every occurrence of each server's email, password and user name is replaced in the raw
		/// text, not just in its own field. Empty values are skipped because string.Replace throws
		/// on an empty search string. A parse failure propagates to the caller.
		/// </summary>
#if REPEATED_DECLARATION // repeats M StripServerCacheData(string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		private string StripServerCacheData(string studioServerCacheData)
		{
			var cachedJObj = JSONObject.ParseJSON(studioServerCacheData);
			if (cachedJObj["Servers"] is JSONArray servers)
			{
				for (int i = 0; i < servers.Count; i++)
				{
					var server = servers[i] as JSONObject;

					if (server["ServerEmail"] is JSONString serverEmail && !string.IsNullOrEmpty(serverEmail.Value))
					{
						studioServerCacheData = studioServerCacheData.Replace(serverEmail.Value, "");
					}

					if (server["ServerPassword"] is JSONString serverPassword && !string.IsNullOrEmpty(serverPassword.Value))
					{
						studioServerCacheData = studioServerCacheData.Replace(serverPassword.Value, "");
					}

					if (server["ServerUserName"] is JSONString serverUserName && !string.IsNullOrEmpty(serverUserName.Value))
					{
						studioServerCacheData = studioServerCacheData.Replace(serverUserName.Value, "");
					}
				}
			}

			return studioServerCacheData;
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Exports the current preferences to the given file
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns>true on success</returns>
#if REPEATED_DECLARATION // repeats M Export(string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public bool Export(string pFileName)
		{
			try
			{
				var fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);

				var dir = fileSource.GetDirectorySource();

				if (!dir.Exists())
					dir.CreateDirectory();

				using (Stream oFileStream = fileSource.OpenFile(Mirilix.Core.Utilities.IO.BBFileMode.Create, Mirilix.Core.Utilities.IO.BBFileAccess.ReadWrite, Mirilix.Core.Utilities.IO.BBFileShare.Read))
				{
					XmlWriterSettings oSettings = new XmlWriterSettings();

					oSettings.Encoding = Encoding.UTF8;
					oSettings.Indent = true;
					oSettings.CloseOutput = true;

					using (XmlWriter oWriter = XmlWriter.Create(oFileStream, oSettings))
					{
						oWriter.WriteStartDocument();
						oWriter.WriteStartElement(EXPORT_KEY_HEADER);
						// Must stay within the version ceiling that Import checks.
						oWriter.WriteAttributeString(EXPORT_KEY_VERSION, 2d.ToString(PDFUtil.NFI));
						this.SaveUserSettings(oWriter, true);
						oWriter.WriteEndElement();
						oWriter.WriteEndDocument();
					}
				}

				return true;
			}
			catch (Exception toss)
			{
				PDFUtil.Report.Err(toss);
				return false;
			}
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Contains(string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected bool Contains(string pKey)
		{
			return s_oDictionary.ContainsKey(pKey);
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Remove(string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected bool Remove(string pKey)
		{
			return s_oDictionary.Remove(pKey);
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Set(string,string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected void Set(string pKey, string pValue)
		{
			s_oDictionary[pKey] = pValue;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Set(string,int) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected void Set(string pKey, int pValue)
		{
			s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
		}
#endif // REPEATED_DECLARATION

		protected void Set(string pKey, bool pValue)
		{
			// Writes "True" or "False", which bool.TryParse reads back.
			s_oDictionary[pKey] = pValue.ToString();
		}

#if REPEATED_DECLARATION // repeats M Set(string,float) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected void Set(string pKey, float pValue)
		{
			s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Get(string,string) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected string Get(string pKey, string pDefault)
		{
			string stValue;
			return s_oDictionary.TryGetValue(pKey, out stValue) ? stValue : pDefault;
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// A missing or unparseable value returns the default and never throws.
		/// </summary>
#if REPEATED_DECLARATION // repeats M Get(string,int) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected int Get(string pKey, int pDefault)
		{
			string stValue;
			int iValue;
			return s_oDictionary.TryGetValue(pKey, out stValue) && int.TryParse(stValue, out iValue) ? iValue : pDefault;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M GetNullable(string,int?) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected int? GetNullable(string pKey, int? pDefault)
		{
			string stValue;
			int iValue;
			return s_oDictionary.TryGetValue(pKey, out stValue) && int.TryParse(stValue, out iValue) ? iValue : pDefault;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Get(string,short) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected short Get(string pKey, short pDefault)
		{
			string stValue;
			short iValue;
			return s_oDictionary.TryGetValue(pKey, out stValue) && short.TryParse(stValue, out iValue) ? iValue : pDefault;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Get(string,bool) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected bool Get(string pKey, bool pDefault)
		{
			string stValue;
			bool bValue;
			return s_oDictionary.TryGetValue(pKey, out stValue) && bool.TryParse(stValue, out bValue) ? bValue : pDefault;
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M Get(string,float) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected float Get(string pKey, float pDefault)
		{
			string stValue;
			float fValue;
			// Floats are parsed with PDFUtil.NFI, the same format Set writes them with.
			return s_oDictionary.TryGetValue(pKey, out stValue) && float.TryParse(stValue, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out fValue) ? fValue : pDefault;
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Only the upper bound is checked. A value above pMax gives pDefault, and any value at or
		/// below it passes unchanged.
		/// </summary>
#if REPEATED_DECLARATION // repeats M Limit(int,int,int) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		protected int Limit(int pVal, int pMax, int pDefault)
		{
			return (pVal <= pMax) ? pVal : pDefault;
		}
#endif // REPEATED_DECLARATION
	}
}
