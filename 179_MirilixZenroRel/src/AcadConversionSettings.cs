/*
 * Moves AutoCAD plug-in settings between a settings store and the current user's registry, and
 * hooks a custom conversion into the publishing pipeline. Reload fills the store from two registry
 * keys and the job-options object, and Update writes the store back to the same places.
 * LoadSetting and SaveSetting both act on the shared regKey field, so a caller must open that key
 * before using them and close it afterwards. ConvertFileDWF is registered for file type 12; it
 * merges several intermediate PDFs into one target through an external tool, or copies a single
 * one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

using Mirilix.ZenroRel.Properties;
using SelviDex;

namespace Mirilix.ZenroRel
{
	public class AcadConversionSettings : AConversionSettings
	{
		/// <summary>
		/// Prefix for the method names passed to the log's Begin calls.
		/// </summary>
		const string CLASS_NAME = "ZenroRel.AcadConversionSettings.";

		/// <summary>
		/// Per-user key, opened under HKEY_CURRENT_USER, for the AutoCAD-only settings; the static
		/// global helpers open the same path under HKEY_LOCAL_MACHINE.
		/// </summary>
		const string PBPDF_ACAD_SETTINGS_KEY = @"Software\Mirilix Software\Pushbutton PDF\AutoCAD";
		const string DEFAULT_XFER_HLINK = "0";
		const string DEFAULT_XFER_BLOCK_ATTR = "0";
		const string DEFAULT_XFER_CUSTPROPS = "0";
		const string DEFAULT_LAYOUT_AS_PAGE_LABEL = "1";
		const string DEFAULT_WHAT_TO_PLOT = "0";
		const string DEFAULT_JOB_OPTIONS = "AutoCAD";
		const string DEFAULT_USE_LAST_PDF_FOLDER = "0";
		const string DEFAULT_LAST_PDF_FOLDER = "";
		const string DEFAULT_INCLUDE_MODEL = "0";
		const string DEFAULT_APPEND_LAYOUT_NAME = "0";
		const string DEFAULT_PLOT_IN_ALHABETICAL_ORDER = "0";

		/// <summary>
		/// Each of these names serves both as a registry value name and as the key in the settings
		/// store, so renaming one breaks reading of values already saved under the old name.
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
		public const string PLOT_IN_ALPHABETICAL_ORDER = "AlphabeticalOrder";
		public const string VERSION = "Version";

		/// <summary>
		/// Shared by LoadSetting and SaveSetting; it points at whichever key Reload or Update
		/// opened most recently.
		/// </summary>
		RegistryKey regKey = null;

		public AcadConversionSettings()
		{
			Reload();
		}

		/// <summary>
		/// Reads a value from regKey as a string and stores it. If the value is missing, the
		/// registry returns pDefaultValue. If the read or the string cast fails, for example on a
		/// DWORD value, the default is used instead, and a null result leaves the store unchanged.
		/// </summary>
		private void LoadSetting(string pKey, object pDefaultValue)
		{
			string sVal = null;
			try
			{
				sVal = (string)regKey.GetValue(pKey, pDefaultValue);
			}
			catch (Exception)
			{
				sVal = (string)pDefaultValue;
			}

			if (sVal != null)
				Set(pKey, sVal);
		}

		/// <summary>
		/// Writes a setting to regKey only when the store holds a non-null string for it; write
		/// failures are ignored, so one bad value does not stop the rest of the save.
		/// </summary>
		private void SaveSetting(string pKey)
		{
			string sVal = GetString(pKey);
			if (sVal != null)
			{
				try
				{
					regKey.SetValue(pKey, sVal);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Returns 0 on success and -1 if anything throws; the error is logged and not rethrown.
		/// </summary>
		public override int Update()
		{
			int rc = 0;
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "Update()");

				// Committing pending edits into the store comes first, so the values written below
				// are the current ones.
				UpdateSettings();

				// save our settings first in our accepted hkcu settings
				regKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);

				if (regKey != null)
				{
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
					SaveSetting(PLOT_IN_ALPHABETICAL_ORDER);

					regKey.Close();
				}

				// now our engine, which is brewpubENV . . . use the registry path from the settings
				string brewPath = GetString("BrewRegPath");

				regKey = Registry.CurrentUser.CreateSubKey(brewPath);

				if (regKey != null)
				{
					SaveSetting(OPEN_IN_VIEWER);
					SaveSetting("LineQuality");
					SaveSetting(PROMPT_FILENAME);
					SaveSetting(DELETE_PS);
					SaveSetting("DefaultFileType");
					SaveSetting("ColorDepth");

					regKey.Close();
				}

				// Copies the store values back into the job-options object before saving it,
				// mirroring the copy made at the end of Reload.
				m_oJobOpts.ImageCompression		= GetInt("ImageCompType");
				m_oJobOpts.JpegQuality			= GetInt("ImageJpegQuality");
				m_oJobOpts.ImageResolution		= GetInt("ImageResDPI");
				m_oJobOpts.ImageAliasingText	= GetInt("ImageAliasText");
				m_oJobOpts.ImageAliasingGraphics = GetInt("ImageAliadGraphics");

				m_oJobOpts.LineMergeOn			= GetBool("LineMergeOn");
				m_oJobOpts.BlendMode			= GetInt("LineMergeBlendMode");
				m_oJobOpts.BlendAlpha			= GetDouble("LineMergeAlpha");

				m_oJobOpts.PDFPostProcess		= GetBool("PDFPostProcess");
				m_oJobOpts.PDFVersion			= GetInt("PDFVersion");
				m_oJobOpts.PDFProcessMasks		= GetBool("PDFProcessMask");
				m_oJobOpts.PDFFixStripedImageTransparency = GetBool("PDFFixStripedImageTransparency");
				m_oJobOpts.PDFCombineAdjacentImages		  = GetBool("PDFCombineAdjacentImages");
				m_oJobOpts.PDFOptimizeSolidColorImages	  = GetBool("PDFOptimizeSolidImages");
				m_oJobOpts.PDFRemoveTextClipping		  = GetBool("PDFTextClippingRemove");

				m_oJobOpts.Save();
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(null, null, e);
				rc = -1;
			}
			finally
			{
				PushbuttonPub.log.End(rc.ToString());
			}

			return rc;
		}

		/// <summary>
		/// Errors from RestoreSettings are logged and swallowed, so callers get no signal of
		/// failure.
		/// </summary>
		public override void Restore()
		{
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "Restore()");
				RestoreSettings();
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(null, null, e);
			}
			finally
			{
				PushbuttonPub.log.End(null);
			}
		}

		/// <summary>
		/// Order matters: Initialize and DoReload run before BrewRegPath is read, and the job
		/// options are copied in before the final UpdateSettings.
		/// </summary>
		public override void Reload()
		{
			Initialize("AutoCAD.plugin");

			// common settings
			Set(VERSION, 16);
			DoReload();

			// -------------- Load properties that are not coming from BrewpubENV  ---------------
			regKey = Registry.CurrentUser.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);
			
			// CreateSubKey creates the key if it is absent, so on a first run every LoadSetting
			// below falls back to its default.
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
				LoadSetting("ProjectsFolder", AConversionSettings.DEFAULT_PROJECTS_FOLDER);
				LoadSetting(INCLUDE_MODEL, DEFAULT_INCLUDE_MODEL);
				LoadSetting(APPEND_LAYOUT_NAME, DEFAULT_APPEND_LAYOUT_NAME);
				LoadSetting(PLOT_IN_ALPHABETICAL_ORDER, DEFAULT_PLOT_IN_ALHABETICAL_ORDER);


				regKey.Close();
			}

			// now our engine, which is brewpubENV . . . use the registry path from the settings
			string brewPath = GetString("BrewRegPath");

			regKey = Registry.CurrentUser.CreateSubKey(brewPath);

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

			// These settings have no registry value of their own; they mirror the job-options
			// object so the store can edit them, and Update copies them back.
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

			UpdateSettings();
		}

		/// <summary>
		/// Returns true only for a successful copy or a zero exit code from the tool. A null source
		/// list, a missing tool key or any exception returns false.
		/// </summary>
		internal bool ConvertFileDWF(IWin32Window pOwner, int pFileType, List<string> pSource, string pTarget, int pColorDepth, bool pSilent)
		{
			try
			{
				PushbuttonPub.log.Begin(CLASS_NAME + "ConvertFileDWF()");
				if (pSource != null)
				{
					// first delete the destination file since we are going to replace it anyway
					try
					{
						// Failing to delete is ignored here; a file that remains makes the Copy or
						// the tool fail later, and that is caught below.
						if (File.Exists(pTarget))
							File.Delete(pTarget);
					}
					catch(Exception) {}

					// With one source no merge is needed. The finally block still runs after this
					// return and deletes that source, which is safe because it has already been
					// copied.
					if (pSource.Count == 1)
					{
						// simple case.... copy
						File.Copy(pSource[0], pTarget);
						return true;
					}

					RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\DWF");
					if (key != null)
					{
						string bbDwfPath = (string)key.GetValue("BBDWF");
						key.Close();

						// build the command line arguments
						StringBuilder args = new StringBuilder();
						// The target comes first and each path is quoted. For example, target
						// out.pdf with sources a.pdf and b.pdf gives "out.pdf" "a.pdf" "b.pdf".
						args.Append('"');
						args.Append(pTarget);
						args.Append('"');

						foreach (string src in pSource)
						{
							args.Append(" \"");
							args.Append(src);
							args.Append('"');
						}

						// execute dwf pdf
						ProcessStartInfo startupInfo = new ProcessStartInfo(bbDwfPath, args.ToString());
						startupInfo.CreateNoWindow = true;
						startupInfo.UseShellExecute = false;
						using (Process p = Process.Start(startupInfo))
						{
							// Wait for the process to exit
							p.WaitForExit(30 * 1000);	// 30 seconds
							if (!p.HasExited)
							{
								p.Kill();
								p.WaitForExit();
							}

							return p.ExitCode == 0;
						}
					}
				}
			}
			catch (Exception e)
			{
				PushbuttonPub.log.Err(null, null, e);
			}
			finally
			{
				PushbuttonPub.log.End(null);
				
				// delete our created pdfs
				if (pSource != null)
				{
					foreach (string src in pSource)
					{
						try
						{
							File.Delete(src);
						}
						catch (Exception) {}
					}
				}
			}

			return false;
		}

		protected override void OverrideSupportedFileTypes(PubDoc pPubDoc)
		{
			// Routes file type 12 to ConvertFileDWF instead of the default handling.
			pPubDoc.OverrideSupportedFileType(12, new ConvertFileEvent(ConvertFileDWF));
		}

		/// <summary>
		/// Reads from the machine-wide copy of the AutoCAD key. When that key does not exist, the
		/// result is an empty string, not pDefault.
		/// </summary>
		public static string GetGlobalSetting(string pKey, string pDefault)
		{
			string val = "";
			RegistryKey key = Registry.LocalMachine.OpenSubKey(PBPDF_ACAD_SETTINGS_KEY);
			if (key != null)
			{
				val = (string)key.GetValue(pKey, pDefault);
				key.Close();
			}
			
			return val;
		}

		/// <summary>
		/// Writes to HKEY_LOCAL_MACHINE, so this needs rights to write to that hive. Unlike
		/// SaveSetting, it does not catch exceptions.
		/// </summary>
		public static void SetGlobalSetting(string pKey, string pValue)
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(PBPDF_ACAD_SETTINGS_KEY);
			if (key != null)
			{
				key.SetValue(pKey, pValue);
				key.Close();
			}
		}
	}
}
