/*
 * Registers an AutoCAD extension application whose commands drive an external publishing component
 * held in m_oBBPbPub. Initialize checks the registry for an install and, when one is found,
 * registers tasks and connects the component, which sets the m_bBBPbPub flag that every command
 * tests before doing anything; Terminate disconnects it. The 3D commands check the host version,
 * registration and model space, then set _command and _fileName. Export hands these to
 * DoProcessGenerateU3DFile under a progress form, and that callback writes the _isCancelled value
 * Export returns. The other commands pass the main window handle to the component and report any
 * result other than 1 on the command line.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using AcadMgd = Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Mirilix.AcadAddin;
using Mirilix.AcadAddin.Dialogs;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Interop;
using Mirilix.Interop.acad;
using Mirilix.Windows.Utilities.Redline;
using SDK = SelviDex;

[assembly:System.Reflection.AssemblyVersion("20.2.30.5")]
namespace Mirilix.Acad21Addin
{
	public class ACadAddin : AcadMgd::Runtime.IExtensionApplication
	{
		// Supported file type
		private static readonly String ADDIN_YEAR = UtilitiesFactory.Worker.GetBrand().ProductYear;

        /// <summary>
        /// Evaluated on every access and null when the worker or its analytics is null, which is
        /// why every call site uses ?. before tracking.
        /// </summary>
        protected static IAnalytics _analytics => UtilitiesFactory.Worker?.GetAnalytics();

		private const String FILE_TYPE = ".pdf";
		private const String FILE_TYPE_U3D = ".u3d";
		/// <summary>
		/// Shared connection created by ConnectToPlugin and released by DisconnectFromPlugin; the
		/// non-3D commands call it without a null check and rely on m_bBBPbPub being true.
		/// </summary>
		private static SDK.PushbuttonPub m_oBBPbPub = null;
		/// <summary>
		/// Filled from the component's static Version once connected and printed by bsiList.
		/// </summary>
		private static String m_sVersion = "";
		/// <summary>
		/// Written only by CheckPluginInstalled; Initialize connects the component only when it is
		/// true.
		/// </summary>
		private static bool m_bIsPluginInstalled = false;
		/// <summary>
		/// Becomes true only after AppConnect returns without throwing, so if loading failed, every
		/// command method silently does nothing.
		/// </summary>
		private static bool m_bBBPbPub = false;
		
		/// <summary>
		/// Written by DoProcessGenerateU3DFile from Exporter.Run and returned by Export; true means
		/// the user cancelled the export.
		/// </summary>
		bool _isCancelled = false;

		/// <summary>
		/// Export mode passed to the Exporter; each 3D command must set it before calling Export.
		/// </summary>
		Command _command;

		/// <summary>
		/// Target path read by DoProcessGenerateU3DFile, so it must hold the final path with its
		/// extension before Export runs.
		/// </summary>
		String _fileName = null;

		public ACadAddin()
		{
		}

		private void AddTasks(){
			AcadTasks.AcadTasks.AddTasks("21");
		}
				
		/// <summary>
		/// Called by AutoCAD when the assembly loads. CheckPluginInstalled must run first because
		/// it alone sets m_bIsPluginInstalled. Any exception is reported through
		/// ReportCriticalError and skips the remaining steps, including caching the version.
		/// </summary>
		public void Initialize() 
		{
			try
			{
				CheckPluginInstalled();
				AcadMgd::ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset += new AcadMgd::ApplicationServices.ProfileEventHandler(this.UserConfigurationManager_CurrentProfileReset);
				AcadMgd::ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged += new AcadMgd::ApplicationServices.ProfileEventHandler(this.UserConfigurationManager_CurrentProfileChanged);
				if(m_bIsPluginInstalled)
				{					
					this.AddTasks();
					ConnectToPlugin();
				}

				// Caches the host version only when nothing has been stored yet, so an earlier
				// value is kept.
				if (AutocadUtilities.AcadVersion == null)
				{
					AutocadUtilities.AcadVersion = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString();
				}
			}
			catch(System.Exception e)
			{
				ReportCriticalError(e.Message);
			}
		}

		/// <summary>
		/// Removing a freshly created delegate still unsubscribes, because delegate equality
		/// compares the target and the method.
		/// </summary>
		public void Terminate()
		{
			try
            {
				Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileReset -= new AcadMgd::ApplicationServices.ProfileEventHandler(this.UserConfigurationManager_CurrentProfileReset);
                Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.CurrentProfileChanged -= new AcadMgd::ApplicationServices.ProfileEventHandler(this.UserConfigurationManager_CurrentProfileChanged);

				if(m_bBBPbPub)
				{
					DisconnectFromPlugin();
				}
			}catch
			{
				// Passes null, so only the message box appears and nothing is written to the
				// command line.
				this.ReportCriticalError(null);
			}
			
		}

		/// <summary>
		/// The flag is set last, so if AppConnect throws it stays false and Initialize reports the
		/// error.
		/// </summary>
		private void ConnectToPlugin()
		{
			m_oBBPbPub = new SelviDex.PushbuttonPub();
			m_oBBPbPub.AppConnect("AutoCAD21", UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin + " 21", AcadMgd::ApplicationServices.Application.AcadApplication);
			m_sVersion = SelviDex.PushbuttonPub.Version;
			m_bBBPbPub = true;
		}

		/// <summary>
		/// Nulling the field makes a second call do nothing.
		/// </summary>
		private void DisconnectFromPlugin()
		{
			if(m_bBBPbPub)
			{
				if(m_oBBPbPub != null)
				{
					m_oBBPbPub.AppDisconnect();
					m_oBBPbPub = null;
				}
			}
		}

		/// <summary>
		/// Subscribed in Initialize and removed in Terminate; the handler body performs no work.
		/// </summary>
		private void UserConfigurationManager_CurrentProfileReset(object sender, AcadMgd::ApplicationServices.ProfileEventArgs e)
		{
		}
		
		private void UserConfigurationManager_CurrentProfileChanged(object sender, AcadMgd::ApplicationServices.ProfileEventArgs e)
		{
		}

		/// <summary>
		/// Rebuilt on every read from the main window handle; the component uses it as the owner
		/// window for its dialogs.
		/// </summary>
		private IntPtr AcadWinPtr
		{
			get
			{
				return new IntPtr(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle.ToInt64());
			}
		}
		#region "Interface Commands"

		/// <summary>
		/// Prints the version line and the fixed resource lines, each ending in a newline, then a
		/// "-" line; it prints nothing while not connected.
		/// </summary>
		[AcadMgd::Runtime.CommandMethod("bsiList", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIList()
		{
			if(m_bBBPbPub) 
			{
				CmdLineMessage(String.Format(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG1, m_sVersion) + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG2 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG3 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG11 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG4 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG6 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG7 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG8 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG9 + "\n");
				CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.STR_BSILIST_MSG10 + "\n");
				CmdLineMessage("-\n");
			}
		}

		/// <summary>
		/// Returns true if not in model space.
		/// </summary>
		bool Cancel3DIfLayout()
		{
			// TileMode is false while a paper-space layout tab is active, and 3D export is then
			// refused with a warning.
			Document doc = AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (!doc.Database.TileMode)
			{
				MessageBox.Show(Properties.Resources.STR_LAYOUT_3D_EXPORT_DISALLOWED, Properties.Resources.STR_MIRILIX_WARNING,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return true;
			}
			return false;
		}

		[AcadMgd::Runtime.CommandMethod("bsiPDF3D", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIPDF3D()
		{
			// Accepts a major version above 20, or 20 with any minor except 0: 21.0 and 20.1 pass,
			// while 20.0 and 19.5 fail.
			bool valid = AcadMgd::ApplicationServices.Core.Application.Version.Major >= 20 &&
				(AcadMgd::ApplicationServices.Core.Application.Version.Major != 20 || AcadMgd::ApplicationServices.Core.Application.Version.Minor != 0);
			if (m_bBBPbPub && valid)
			{
				BSIPDF3D_private();
			}
		}

		/// <summary>
		/// Steps in order: analytics, registration check, model-space check, save dialog, retry
		/// loop for a locked target, Export, then pdfCreator.Convert. Every early return skips the
		/// final GC.Collect.
		/// </summary>
		private void BSIPDF3D_private()
		{
			string fileNamePath = String.Empty;
			try
			{
				_analytics?.EventTrack(AnalyticsCategory.Feature, "Generate3DPDFFile");

				// ShowRegister receives this product set and a label built from the plugin name
				// and host version; a false result ends the command.
				HashSet<ProductCodeEnum> reqProds = new HashSet<ProductCodeEnum>()
				{
					ProductCodeEnum.PDF3D_2020,
					ProductCodeEnum.Revu20ProAddinPublic,
					ProductCodeEnum.RevuAutoCAD
				};

                if (!SDK.PushbuttonPub.ShowRegister(AcadWinPtr, reqProds, false, String.Concat(UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin, " ", AcadMgd::ApplicationServices.Core.Application.Version)))
                {
                    return;
                }

				if (Cancel3DIfLayout())
				{
					return;
				}

				_command = Command.Pdf3D;

				SaveFileDialog dlg = new SaveFileDialog();
				using (dlg)
				{
					// Proposes the drawing name without extension, and DefaultExt supplies ".pdf"
					// if the user types none.
					dlg.FileName = Path.GetFileNameWithoutExtension(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
					dlg.DefaultExt = FILE_TYPE;
					dlg.Filter = Properties.Resources.FILE_FILTER;
					if (dlg.ShowDialog() == DialogResult.Cancel)
					{
						return;
					}
					_fileName = dlg.FileName;
				}
				// Forces the PDF extension even if another one was typed, so "plan.dwg" becomes
				// "plan.pdf".
				_fileName = Path.ChangeExtension(_fileName, FILE_TYPE);

				PdfCreator pdfCreator = new PdfCreator(_fileName);
				bool fileIsOpen = pdfCreator.IsFileLocked(_fileName);
				// Retry checks the lock again and Cancel ends the command, so the loop exits only
				// once the file is free or the user gives up.
				while (fileIsOpen)
				{
					// The resource holds literal backslash-n sequences, and Replace turns them
					// into real line breaks.
					DialogResult res = MessageBox.Show(Properties.Resources.ERROR_MESSAGE_FILE_OPEN.Replace( "\\n", "\n"),
						Properties.Resources.SAVE_AS_DIALOG_TITLE,
						MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning); 
					if (res == DialogResult.Cancel) return;
					fileIsOpen = pdfCreator.IsFileLocked(_fileName);
				}
				// Export runs the Exporter in Pdf3D mode against _fileName and returns true when
				// the user cancelled; Convert runs only when it returns false.
				bool userCancelled = Export();
				bool success = false;
				dlg.Dispose();
				if (userCancelled == false)
				{
					success = pdfCreator.Convert();
				}
				else
				{
					// Cancellation leaves without converting and without an error message.
					pdfCreator = null;
					_fileName = null;
					return;
				}

				if (!success && !userCancelled)
				{
					MessageBox.Show(Mirilix.Acad21Addin.Properties.Resources.STR_CRITICAL_ERROR_MSG, Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE_EXP, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (System.Exception ex)
			{
				// Logs the exception with its source, then shows the command-line text and the
				// critical message box.
				SDK.PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIPDF3D_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
				this.ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
			}
			// Reached only after a conversion attempt or a caught exception.
			GC.Collect();
		}

			[AcadMgd::Runtime.CommandMethod("bsiU3D", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIU3D()
		{
			bool valid = AcadMgd::ApplicationServices.Core.Application.Version.Major >= 20 &&
				(AcadMgd::ApplicationServices.Core.Application.Version.Major != 20 || AcadMgd::ApplicationServices.Core.Application.Version.Minor != 0);
			if (m_bBBPbPub && valid)
			{
				this.BSIU3D_private();
			}
		}

		/// <summary>
		/// Uses the same gates as the PDF path but writes directly to a .u3d file, with no lock
		/// check and no conversion step.
		/// </summary>
		private void BSIU3D_private()
		{
			try
			{
				_analytics?.EventTrack(AnalyticsCategory.Feature, "GenerateU3DFile");

				HashSet<ProductCodeEnum> reqProds = new HashSet<ProductCodeEnum>()
				{
					ProductCodeEnum.PDF3D_2020,
					ProductCodeEnum.Revu20ProAddinPublic,
					ProductCodeEnum.RevuAutoCAD
				};

				if (!SDK.PushbuttonPub.ShowRegister(this.AcadWinPtr, reqProds, false, String.Concat(UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin, " ", AcadMgd::ApplicationServices.Core.Application.Version)))
				{
					return;
				}

				if (Cancel3DIfLayout())
				{
					return;
				}

				_command = Command.U3D;
				SaveFileDialog dlg = new SaveFileDialog();
				using (dlg)
				{
					// The proposed name already carries ".u3d"; ChangeExtension later normalises
					// whatever the user typed, for example "part.stp" becomes "part.u3d".
					dlg.FileName = Path.GetFileNameWithoutExtension(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE_U3D;
					dlg.DefaultExt = FILE_TYPE_U3D;
					dlg.Filter = Properties.Resources.FILE_FILTER_U3D;

					if (dlg.ShowDialog() == DialogResult.Cancel)
					{
						return;
					}
					_fileName = dlg.FileName;
				}
				_fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);
				_isCancelled = Export();
				dlg.Dispose();
			}
			catch (System.Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIU3D_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
				this.ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
			}
			GC.Collect();
		}

        [AcadMgd::Runtime.CommandMethod("bsiU3DClipboard", AcadMgd::Runtime.CommandFlags.Session)]
        public void BSIU3DClipboard()
        {
	        bool valid = AcadMgd::ApplicationServices.Core.Application.Version.Major >= 20 &&
				(AcadMgd::ApplicationServices.Core.Application.Version.Major != 20 || AcadMgd::ApplicationServices.Core.Application.Version.Minor != 0);
			if (m_bBBPbPub && valid)
            {
	            BSIU3DClipboard_private();
            }
        }

	    /// <summary>
	    /// Exports to the temp folder instead of asking for a path, then puts the result on the
	    /// clipboard.
	    /// </summary>
	    private void BSIU3DClipboard_private()
	    {
		    try
		    {
				_analytics?.EventTrack(AnalyticsCategory.Feature, "Copy3DToClipboard");

				HashSet<ProductCodeEnum> reqProds = new HashSet<ProductCodeEnum>()
				{
					ProductCodeEnum.PDF3D_2020,
					ProductCodeEnum.Revu20ProAddinPublic,
					ProductCodeEnum.RevuAutoCAD
				};

				if (!SDK.PushbuttonPub.ShowRegister(AcadWinPtr, reqProds, false, String.Concat(UtilitiesFactory.Worker.GetBrand().SubProductAcadPlugin, " ", AcadMgd::ApplicationServices.Core.Application.Version)))
			       return;

		       if (Cancel3DIfLayout())
				{
					return;
				}

				_command = Command.U3D;
				// For a drawing named "Bracket.dwg", Combine gives the temp folder plus "Bracket",
				// and the next line makes it "Bracket.u3d".
				_fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Path.GetFileNameWithoutExtension(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name));
				_fileName = Path.ChangeExtension(_fileName, FILE_TYPE_U3D);
				_isCancelled = Export();

				// Copies only when the export finished without cancellation.
				if (!_isCancelled)
				{
					U3DClipboardUtil.CopyToClipboard(_fileName);
				}
		    }
		    catch (System.Exception ex)
		    {
		        SDK.PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSIU3DCLIPBOARD_private()", Properties.Resources.ERR_STR_CREATING_FILE_EXP, ex);
				this.ReportCriticalError(Properties.Resources.ERR_STR_CREATING_FILE_EXP);
		    }
		    GC.Collect();
	    }

	    [AcadMgd::Runtime.CommandMethod("bsiSettings", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSISettings()
		{
			bool valid = AcadMgd::ApplicationServices.Core.Application.Version.Major >= 20 &&
				(AcadMgd::ApplicationServices.Core.Application.Version.Major != 20 || AcadMgd::ApplicationServices.Core.Application.Version.Minor != 0);
			if (m_bBBPbPub && valid)
			{
				this.BSISettings_private();
			}
		}

		/// <summary>
		/// Opens the 3D settings through SettingsManager; failures are logged and reported the same
		/// way as the export errors.
		/// </summary>
		private void BSISettings_private()
		{
			try
			{
				_analytics?.EventTrack(AnalyticsCategory.Feature, "Save3DSettings");
								   
				SettingsManager settingsMan = new SettingsManager();
				bool success = settingsMan.Set3DSettings();
			}
			catch (System.Exception ex)
			{
				SDK.PushbuttonPub.log.Err("Acad20Addin.ACadAddin.BSISETTINGS_private()", Properties.Resources.ERR_STR_DISPLAY_SETTINGS, ex);
				this.ReportCriticalError(Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
			}
			GC.Collect();
		}

		[AcadMgd::Runtime.CommandMethod("bsiPDF", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIPDF()
		{
			if(m_bBBPbPub)
			{
				this.BSIPDF_private();
			}
		}

		/// <summary>
		/// When WhatToPlot returns 0, the selected layouts are gathered. An empty selection becomes
		/// null, so the overload without layouts is used; any other WhatToPlot value also goes
		/// straight to that overload.
		/// </summary>
		private void BSIPDF_private()
		{
			String[ ] pstrLayouts = null;
			
			try
			{
				_analytics?.EventTrack(AnalyticsCategory.Feature, "ConvertToPDF");

				int iWhatToPlot = m_oBBPbPub.WhatToPlot();
				if(iWhatToPlot == 0)
				{
					pstrLayouts = AcadAddin.Common.Utilities.GetSelectedLayouts();
					if(pstrLayouts.Length == 0)
					{
						pstrLayouts = null;
					}
				}
				if (pstrLayouts != null)
				{
					if(m_oBBPbPub.SaveToPDF(this.AcadWinPtr, pstrLayouts) != 1)
					{
						CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE);
					}
				}
				else
				{
					if(m_oBBPbPub.SaveToPDF(this.AcadWinPtr) != 1)
					{
						CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE);
					}
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
			}
		}

		[AcadMgd::Runtime.CommandMethod("bsiSave", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSISave()
		{
			if(m_bBBPbPub)
			{
				this.BSISave_private();
			}
		}

		/// <summary>
		/// Runs only when there is an active document with an editor. Cancelling either prompt ends
		/// the command silently.
		/// </summary>
		private void BSISave_private()
		{
			try
			{
				if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument!=null)
				{
					if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.Count > 0)
					{
						if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor !=null)
						{
							Editor oEd = AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
							// AllowSpaces is false, so a space ends the answer like Enter; the
							// default is "N".
							PromptStringOptions pstrOptions = new PromptStringOptions("\n" + Mirilix.Acad21Addin.Properties.Resources.STR_PROPT_FOR_FILENAME + "[Y/N]:");
							pstrOptions.AllowSpaces=false;
							pstrOptions.DefaultValue = "N";
									
							PromptResult result = oEd.GetString(pstrOptions);
							if (result.Status == PromptStatus.OK)
							{
								bool useFilename = false;
								if(!String.IsNullOrEmpty(result.StringResult))
								{
									// Lower-cases before testing, so "Yes" and "y" give true,
									// while "n" or anything else gives false.
									useFilename = result.StringResult.ToLower().StartsWith("y");
								}

								PromptStringOptions fileNameOptions = new PromptStringOptions("\n" + Mirilix.Acad21Addin.Properties.Resources.STR_ENTER_FILENAME);
								fileNameOptions.AllowSpaces=true;
								fileNameOptions.DefaultValue = Path.GetFileNameWithoutExtension(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name) + FILE_TYPE;
								PromptResult fileResult = oEd.GetString(fileNameOptions);

								if (fileResult.Status == PromptStatus.OK)
								{
									// Splits the typed path: "C:\out\a.pdf" gives "C:\out" and
									// "a.pdf", while a bare "a.pdf" gives an empty directory.
									string fileDir = Path.GetDirectoryName(fileResult.StringResult);
									string fileName = Path.GetFileName(fileResult.StringResult);
									if(m_oBBPbPub.SaveToFileName(this.AcadWinPtr, fileDir, fileName, useFilename) != 1)
									{
										CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE);
									}
								}
							}
						}
					}
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_CREATING_FILE_EXP);
			}
		}

		/// <summary>
		/// Has no CommandMethod attribute, so AutoCAD does not expose it as a command; it can run
		/// only when called from code.
		/// </summary>
		public void BSIBluePrint()
		{
			if(m_bBBPbPub)
			{
				this.BSIBluePrint_private();
			}
		}

		private void BSIBluePrint_private()
		{
			try
			{
				if(m_oBBPbPub.ShowBluePrint(this.AcadWinPtr) != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_MIRILIX_EXPRESS);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_MIRILIX_EXPRESS_EXP);
			}
		}

		[AcadMgd::Runtime.CommandMethod("bsiSet", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSISet()
		{
			if (m_bBBPbPub)
			{
				this.BSISet_private();
			}
		}

		private void BSISet_private()
		{
			try
			{
				_analytics?.EventTrack(AnalyticsCategory.Feature, "SaveSettings");
								   
				if (m_oBBPbPub.ShowSettings(this.AcadWinPtr) != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAY_SETTINGS_EXP);
			}
		}

		[AcadMgd::Runtime.CommandMethod("bsibatch", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIBatch()
		{
			if (m_bBBPbPub)
			{
				this.BSIBatchRedux_private();
			}
		}

		private void BSIBatchRedux_private()
		{
			try
			{
				if(m_oBBPbPub.ShowBatchRedux(this.AcadWinPtr) != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_BATCH);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_BATCH_EXP);
			}
		}

		[AcadMgd::Runtime.CommandMethod("bsiHelp", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIHelp()
		{
			if (m_bBBPbPub)
			{
				this.BSIHelp_private();
			}
		}

		private void BSIHelp_private()
		{
			try
			{
				if(m_oBBPbPub.ShowHelp2() != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP);
			}
		}

		[AcadMgd::Runtime.CommandMethod("bsiAbout", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSIAbout()
		{
			if (m_bBBPbPub)
			{
				this.BSIAbout_private();
			}
		}

		private void BSIAbout_private()
		{
			try
			{
				if(m_oBBPbPub.ShowAbout(this.AcadWinPtr) != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP);
			}

		}

		[AcadMgd::Runtime.CommandMethod("bsiLog", AcadMgd::Runtime.CommandFlags.Session)]
		public void BSILog()
		{
			if (m_bBBPbPub)
			{
				this.BSILog_private();
			}
		}

		private void BSILog_private()
		{
			try
			{
				// ShowLog is static and does not use m_oBBPbPub, but the caller still requires the
				// connection flag.
				if(SelviDex.PushbuttonPub.ShowLog() != 1)
				{
					CmdLineMessage(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DSIPLAYING_LOG);
				}
			}
			catch
			{
				this.ReportCriticalError(Mirilix.Acad21Addin.Properties.Resources.ERR_STR_DSIPLAYING_LOG_EXP);
			}
		}
		#endregion
		/// <summary>
		/// Writes the message to the command line only when it is non-empty, then always shows the
		/// generic critical-error box.
		/// </summary>
		private void ReportCriticalError(String pErrMsg)
		{
			if(!String.IsNullOrEmpty(pErrMsg))
			{
				CmdLineMessage(pErrMsg);
			}
			MessageBox.Show(Mirilix.Acad21Addin.Properties.Resources.STR_CRITICAL_ERROR_MSG, Mirilix.Acad21Addin.Properties.Resources.STR_CRITICAL_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Writes only when an active document with an editor exists and swallows any exception, so
		/// messaging never throws into its caller. Callers add their own "\n".
		/// </summary>
		public static void CmdLineMessage(String str)
		{
			try
			{
				if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
				{
					if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.Count > 0)
					{
						if(AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor !=null)
						{
							AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(str);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns null when the subkey is missing, or when the value is missing or not a string;
		/// the key is closed after reading.
		/// </summary>
		private String GetRegString(Microsoft.Win32.RegistryKey pRootKey, String pSubKey, String pKeyName)
		{
			String strValue = null;
			Microsoft.Win32.RegistryKey regKey = pRootKey.OpenSubKey(pSubKey);
			if(regKey != null)
			{
				strValue = regKey.GetValue(pKeyName) as String;
				regKey.Close();
			}
			return strValue;
		}

		private void SetRegString(Microsoft.Win32.RegistryKey pRootKey, String pSubKey, String pKeyName, String pValue)
		{
			// The key is opened writable, so SetValue can store the value.
			Microsoft.Win32.RegistryKey regKey = pRootKey.OpenSubKey(pSubKey, true);
			// A missing subkey means nothing is created or written.
			if(regKey != null)
			{
				regKey.SetValue(pKeyName, pValue);
				regKey.Close();
			}
		}

		/// <summary>
		/// Requires an install folder under the LocalMachine key for ADDIN_YEAR. It then reads
		/// CurVer twice under CurrentUser to reach the current release and profile key, and finally
		/// looks for this add-in's Applications subkey.
		/// </summary>
		private void CheckPluginInstalled()
		{
			Boolean bLoad = false;
			try
			{
				String strRegKey = @"Software\Mirilix Software\" + ADDIN_YEAR + @"\";

				String strPluginInstallFolder = GetRegString(Microsoft.Win32.Registry.LocalMachine, strRegKey, "InstallFolder");

				if (strPluginInstallFolder == null)
				{
					m_bIsPluginInstalled = false;
					return;
				}

				String strCurKey = @"Software\Autodesk\AutoCAD";
				String strCurVer = GetRegString(Microsoft.Win32.Registry.CurrentUser, strCurKey, "CurVer");
				// With CurVer values A and then B, the key becomes
				// Software\Autodesk\AutoCAD\A\B\Applications\ followed by the add-in name and
				// year.
				strCurKey = strCurKey + @"\" + strCurVer;
				String strCurVer2 = GetRegString(Microsoft.Win32.Registry.CurrentUser, strCurKey, "CurVer");
				strCurKey = strCurKey + @"\" + strCurVer2 + @"\Applications\PushbuttonPDF" + ADDIN_YEAR;
				
				Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strCurKey);
				if(rKey != null)
				{
					bLoad = true;
					// A missing Remove value defaults to 0 and counts as installed, while any
					// nonzero value disables loading. If the value cannot be cast to Int32, the
					// exception is swallowed and bLoad stays true from the line above.
					bLoad = (Int32)rKey.GetValue("Remove", 0) == 0;
					rKey.Close();
				}
			}
			catch
			{
			}
			finally
			{
				// The finally block runs on every exit, including the early return above, where it
				// sets the flag false again because bLoad was never changed.
				m_bIsPluginInstalled = bLoad;
			}
		}

		/// <summary>
		/// The progress form is owned by the process main window and runs DoProcessGenerateU3DFile.
		/// The empty using block disposes the form as soon as ProgressShow returns, and the method
		/// then returns whatever the callback last wrote to _isCancelled.
		/// </summary>
		private bool Export()
		{
			System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
			IntPtr ptrAcadWinHandle = proc.MainWindowHandle;
			proc.Dispose();
			using (FormProgressAcad frm = FormProgressAcad.ProgressShow(new WinWrapper(ptrAcadWinHandle), this.DoProcessGenerateU3DFile,
				Properties.Resources.STR_GENERATING_U3D))
			{

			}
			return _isCancelled;

		}

		/// <summary>
		/// Ignores a status that is not an IProgressCallback. Result is 0 while working and 1 only
		/// after Run returns, so an exception from the Exporter leaves it at 0 and skips End.
		/// </summary>
		private void DoProcessGenerateU3DFile(object status)
		{
			var progStatus = status as IProgressCallback;
			if (progStatus == null)
				return;

			progStatus.Result = 0;

			progStatus.Begin(0, 100);

			Document doc = AcadMgd::ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// The Exporter receives the active database, the editor, the current view direction,
			// the target path, the mode and the progress callback.
			Exporter exporter = new Exporter(doc.Database, doc.Editor, doc.Editor.GetCurrentView().ViewDirection, _fileName, _command, progStatus);
			_isCancelled = exporter.Run();
			
			progStatus.End();

			progStatus.Result = 1;
		}
	}
}
