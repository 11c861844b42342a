/*
 * Implements the main window's file commands: opening files from the command line, the shell or an
 * open dialog, and creating, combining, comparing and overlaying documents. Open queues
 * Open_Invoke, which gathers file names from a given path, a document-management dialog or the
 * standard open dialog. It opens PDFs on background tasks and sends other types to
 * ProcessOpenOrCreateFiles. That method rejoins paths split at spaces and copies files whose
 * header reads %PDF to temporary .pdf files. It hands the batch to PDF creation if any file is
 * unrecognized, and otherwise dispatches each file by extension. Most commands first reset the
 * input interaction and give up if that fails, and several create a new document that is activated
 * on confirmation or closed otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using DradeZa.FDF;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.CreatePDF;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Support.OpenParameters;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;

namespace Mirilix.Windows
{
	public partial class Revu : Redline
	{
		/// <summary>
		/// Searches the session cache root two levels deep and returns the name of the top-level
		/// folder that holds a subfolder named pSessionID, or an empty string when none matches. If
		/// several match, the last one enumerated wins; any exception ends the search and returns
		/// whatever was found so far.
		/// </summary>
		private string GetCachedServerURL(string pSessionID)
		{
			string basePath = StudioManager.Instance.StudioViewModel.Descriptor.StudioBehaviors.SessionCacheRootPathProvider.GetBasePath();
			string text = string.Empty;
			try
			{
				// Only folder names are kept, so each one is joined with basePath again below to
				// get a full path.
				IEnumerable<string> enumerable = Directory.EnumerateDirectories(basePath).Select(new Func<string, string>(GetBaseDir));
				foreach (string text2 in enumerable)
				{
					string path = Path.Combine(basePath, text2);
					if (Directory.Exists(path))
					{
						IEnumerable<string> enumerable2 = Directory.EnumerateDirectories(path).Select(new Func<string, string>(GetBaseDir));
						// The match is an exact, case-sensitive comparison of folder names, and
						// the loop keeps going after a match.
						if (enumerable2.Any((string baseName) => baseName == pSessionID))
						{
							text = text2;
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return text;

			// Returns the last path segment, that is, the folder's own name.
			string GetBaseDir(string dir)
			{
				return new DirectoryInfo(dir).Name;
			}
		}

		/// <summary>
		/// Prepares and opens files given on the command line or by the shell. A first pass
		/// rebuilds paths split at spaces and sorts out files that need conversion. If any file is
		/// unrecognized, all of pFiles go to CreatePDFDialogs.Staple and nothing is opened here.
		/// Otherwise a second pass opens each entry by extension, optionally applying pOpenParams
		/// or printing to pPrintTo.
		/// </summary>
		public void ProcessOpenOrCreateFiles(string[] pFiles, bool pPrint, string pPrintTo, string pOpenParams, bool pIsCommandLine)
		{
			if (pFiles.Length == 0)
			{
				return;
			}
			// list collects the entries for the second pass; list2 holds the indices in list of
			// fragments not yet rejoined; flag marks that some file must go to PDF creation.
			List<string> list = new List<string>();
			List<int> list2 = new List<int>();
			StringBuilder stringBuilder = new StringBuilder();
			bool flag = false;
			for (int i = 0; i < pFiles.Length; i++)
			{
				string pPath = pFiles[i];
				list.Add(pPath);
				// A missing path may be a fragment of a path split at spaces. Fragments are joined
				// with single spaces until the joined text names an existing file. For example,
				// C:\My and Docs\a.pdf become C:\My Docs\a.pdf on the second fragment, if neither
				// part exists alone.
				if (!File.Exists(pPath))
				{
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(" ");
					}
					stringBuilder.Append(pPath);
					list2.Add(list.Count - 1);
					pPath = stringBuilder.ToString();
					if (!File.Exists(pPath))
					{
						// The joined text still names no file, so the fragment stays in list and
						// waits for more. Fragments that never join reach the second pass
						// unchanged.
						continue;
					}
					stringBuilder.Clear();
					// Fragments are removed from the highest index down so the lower indices stay
					// valid, and then the joined path takes their place.
					for (int k = list2.Count - 1; k >= 0; k--)
					{
						list.RemoveAt(list2[k]);
					}
					list2.Clear();
					list.Add(pPath);
				}
				DocumentAnalyticsHelper.EventTrackOpen(pPath);
				// Extensions that the second pass handles directly skip the header check below.
				string text = Path.GetExtension(pPath).ToLower();
				string text2 = text;
				if (text2 != null)
				{
					if (text2 == ".pdf" || text2 == ".fdf" || text2 == ".bfx" || text2 == ".ifc" || text2 == ".bax" || text2 == ".bex" || text2 == ".btx" || text2 == ".bpx" || text2 == ".jpg" || text2 == ".jpe" || text2 == ".bhx" || text2 == ".blx" || text2 == ".pln" || text2 == ".bmp" || text2 == ".dib" || text2 == ".gif" || text2 == ".tif" || text2 == ".png" || text2 == ".u3d" || text2 == ".prc" || text2 == ".jpeg" || text2 == ".jfif" || text2 == ".tiff" || text2 == ".studio")
					{
						continue;
					}
				}
				// Any other extension is sniffed. A file whose first four bytes read %PDF counts
				// as a PDF under another name, and a file of four bytes or fewer never passes this
				// test.
				bool flag2 = false;
				try
				{
					using (FileStream fileStream = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						if (fileStream.Length > 4L)
						{
							char c = (char)fileStream.ReadByte();
							char c2 = (char)fileStream.ReadByte();
							char c3 = (char)fileStream.ReadByte();
							char c4 = (char)fileStream.ReadByte();
							flag2 = (c == '%' && c2 == 'P' && c3 == 'D' && c4 == 'F');
						}
					}
					if (flag2)
					{
						// The copy gets a .pdf extension so the second pass opens it through the
						// default case. Both pFiles and the last list entry now point to the copy.
						string tempFile = AFileSource.GetTempFile(pPath, ".pdf");
						File.Copy(pPath, tempFile);
						pFiles[i] = tempFile;
						list[list.Count - 1] = tempFile;
					}
					else
					{
						// The file is not a PDF, or could not be read below, so the whole batch
						// goes to PDF creation instead of being opened.
						flag = true;
					}
					continue;
				}
				catch (Exception pE)
				{
					PDFUtil.Report.Err(pE);
					flag = true;
					continue;
				}
			}
			if (flag)
			{
				// By now pFiles holds the temporary copies of the sniffed PDFs. The second
				// argument is true when more than one file was given.
				CreatePDFDialogs.Staple(pFiles, pFiles.Length > 1);
				return;
			}
			// Command-line starts do not bring the window forward.
			if (!pIsCommandLine)
			{
				this.Activate();
			}
			Documents documents = base.Documents;
			foreach (string text3 in list)
			{
				// An entry prefixed /dmsnew: carries two fields separated by '|' that go to
				// DMSManager.New. Any other field count is ignored.
				if (text3.StartsWith("/dmsnew:"))
				{
					string[] array = text3.Substring("/dmsnew:".Length).Split(new char[]
					{
						'|'
					});
					if (array.Length == 2)
					{
						DMSManager.New(array[0], array[1]);
					}
				}
				else
				{
					string text4 = Path.GetExtension(text3).ToLower();
					try
					{
						// In view mode or without entitlement, several cases return rather than
						// break, which abandons all remaining entries of list.
						switch (text4)
						{
							case ".fdf":
								if (base.IsInViewMode)
								{
									return;
								}
								// Imports the form data into the open documents and then redraws.
								new FDFDocument(documents, text3).Import();
								base.RefreshDocument();
								break;
							case ".bfx":
								documents.OpenRemotePackage(text3, base.IsInViewMode, new Func<bool>(this.CheckUserPermissions));
								break;
							case ".ifc":
								// An IFC model is converted to a temporary U3D file, opened
								// through the 3D dialog, and the temporary file is deleted
								// afterwards. Nothing opens if the conversion fails.
								if (base.IsInViewMode || !this.EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
								{
									this.DoErrorMessage(CoreLoc.Translated.PleaseUpgradeFileType);
									return;
								}
								string tempFile2 = AFileSource.GetTempFile(text3, ".u3d");
								if (this.ConvertToU3D(text3, tempFile2))
								{
									this.OpenU3DFile(tempFile2);
									File.Delete(tempFile2);
								}
								break;
							case ".bax":
								if (base.IsInViewMode)
								{
									return;
								}
								// Builds a new document from the markup file, asking for passwords
								// through DocumentsOnPromptPassword, and prints it when requested.
								Document markupDocument = documents.CreateNewDocumentFromMarkups(text3, new HandlerDocumentPassword(this.DocumentsOnPromptPassword));
								if (markupDocument != null && pPrint)
								{
									PrintViewModel printViewModel4 = new PrintViewModel(markupDocument, -1, null, false, DMSManager, false);
									printViewModel4.PrintTo(pPrintTo);
								}
								break;
							case ".bex":
								// A .bex set opens only if the Sets tab exists, and that tab is
								// shown on the left if it is hidden.
								DockTabPageSet dockTabPageSet = this.DockTabs["Sets"] as DockTabPageSet;
								if (dockTabPageSet != null)
								{
									DMSManager.IsFileSelectedFromBrowserOrExplorer = true;
									Documents.DocumentOpenResultEnu setDocumentOpenResultEnu;
									ADMSDocument pageSetDocument = DMSManager.OpenDMSDocument(text3, false, false, true, out setDocumentOpenResultEnu, false, false, int.MaxValue);
									dockTabPageSet.PageSetOpen(text3, pageSetDocument);
									if (!dockTabPageSet.IsShown)
									{
										dockTabPageSet.ShowTab(DockSideEnu.Left, true);
									}
								}
								break;
							case ".btx":
								base.ImportToolSet(text3, false);
								break;
							case ".bpx":
								base.ImportProfile(text3, false);
								break;
							case ".bhx":
								base.ImportHatchSet(text3, false);
								break;
							case ".blx":
								base.ImportLineStyleSet(text3, false);
								break;
							case ".jpg":
							case ".jpe":
							case ".pln":
							case ".bmp":
							case ".dib":
							case ".gif":
							case ".tif":
							case ".png":
							case ".jpeg":
							case ".jfif":
							case ".tiff":
								if (base.IsInViewMode)
								{
									return;
								}
								// Each image becomes a new PDF, and the image's folder becomes the
								// next initial open directory.
								Document pdfdocument = ImageToPDFProgress.Convert(true, false, true, true, new string[]
								{
									text3
								});
								string directoryName = Path.GetDirectoryName(text3);
								if (Directory.Exists(directoryName))
								{
									APreferences.Keg.InitialOpenDirectory = directoryName;
								}
								if (pPrint && pdfdocument != null)
								{
									PrintViewModel printViewModel2 = new PrintViewModel(pdfdocument, -1, null, false, DMSManager, false);
									printViewModel2.PrintTo(pPrintTo);
								}
								break;
							case ".u3d":
							case ".prc":
								if (base.IsInViewMode || !this.EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
								{
									this.DoErrorMessage(CoreLoc.Translated.PleaseUpgradeFileType);
									return;
								}
								this.OpenU3DFile(text3);
								break;
							case ".studio":
								this.QueueCreateStudioSessionFromXML(text3);
								break;
							default:
								// This flag tells DMSManager the file came from outside the
								// application, and finally clears it whatever the outcome.
								DMSManager.IsFileSelectedFromBrowserOrExplorer = true;
								Document document = DMSManager.Open(text3, false, pIsCommandLine, out var documentOpenResultEnu, null, false, true, true, default(CancellationToken));
								string fileDirectory = Path.GetDirectoryName(text3);
								// The folder is remembered as the next initial open directory only
								// if it exists and is neither the application temp folder nor the
								// internet cache. The temporary copies made above therefore do not
								// change it.
								bool flag3 = fileDirectory.StartsWith(Documents.TempPath, StringComparison.CurrentCultureIgnoreCase);
								bool isFileInInternetCache = fileDirectory.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase);
								if (Directory.Exists(fileDirectory) && !flag3 && !isFileInInternetCache)
								{
									APreferences.Keg.InitialOpenDirectory = fileDirectory;
								}
								// Open parameters and printing apply only after a successful open.
								if (documentOpenResultEnu == Documents.DocumentOpenResultEnu.ResultSuccess && !string.IsNullOrEmpty(pOpenParams))
								{
									OpenParameterProcessor.Process(document, pOpenParams, false);
								}
								if (documentOpenResultEnu == Documents.DocumentOpenResultEnu.ResultSuccess && pPrint)
								{
									PrintViewModel printViewModel = new PrintViewModel(document, -1, null, false, DMSManager, false);
									printViewModel.PrintTo(pPrintTo);
								}
								break;
						}
					}
					catch (PDFFileFormateException pE2)
					{
						// Only format errors are caught here: they are reported and shown, and the
						// loop moves on to the next entry. Other exceptions leave the method.
						PDFUtil.Report.Err(pE2);
						this.DoErrorMessage(pE2.Message);
					}
					finally
					{
						DMSManager.IsFileSelectedFromBrowserOrExplorer = false;
					}
				}
			}
		}

		/// <summary>
		/// Forwards with no initial folder, no FDF import and no active document-management source.
		/// </summary>
		public void Open()
		{
			this.Open(null, false, false);
		}

		public void Open(string pInitialDirectoryOrFile)
		{
			this.Open(pInitialDirectoryOrFile, false, false);
		}

		public void Open(bool pImportFDF)
		{
			this.Open(null, pImportFDF, false);
		}

		/// <summary>
		/// Resets the File Manager preview, then queues Open_Invoke through BeginInvoke, so this
		/// call returns before any dialog is shown.
		/// </summary>
		public void Open(string pInitialDirectoryOrFile, bool pImportFDF, bool pUseActiveDMS)
		{
			DockTabFileManager dockTabFileManager = this.DockTabs["File Manager"] as DockTabFileManager;
			if (dockTabFileManager != null)
			{
				dockTabFileManager.ResetPreviewForOpen(pInitialDirectoryOrFile);
			}
			base.GetInvoker().BeginInvoke(new HandlerStringBoolBool(this.Open_Invoke), new object[]
			{
				pInitialDirectoryOrFile,
				pImportFDF,
				pUseActiveDMS
			});
		}

		/// <summary>
		/// Gathers file names and opens them. An existing file path is used directly, and an
		/// existing folder goes straight to the standard open dialog. Otherwise the
		/// document-management dialog is tried first, and a Retry result from it falls back to the
		/// standard dialog. Retry therefore means no files have been chosen yet.
		/// </summary>
		private void Open_Invoke(string pInitialDirectoryOrFile, bool pImportFDF, bool pUseActiveDMS)
		{
			// Proceeds only if the input interaction could be reset, or if the current interaction
			// gets a PDF and allows switching documents.
			if (!base.InputManager.SetDefaultInteractionAndClearInputFlags() && !(base.InputManager.CurrentInteraction is Mirilix.Windows.View.Input.Get.IGetPDF && (base.InputManager.CurrentInteraction as Mirilix.Windows.View.Input.Get.IGetPDF).AllowDocumentSwitching))
			{
				return;
			}
			string[] array = null;
			DialogResult dialogResult = DialogResult.Retry;
			List<ADMSDocument> list = null;
			if (File.Exists(pInitialDirectoryOrFile))
			{
				array = new string[]
				{
					pInitialDirectoryOrFile
				};
				APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(pInitialDirectoryOrFile);
				dialogResult = DialogResult.OK;
			}
			else if (!Directory.Exists(pInitialDirectoryOrFile))
			{
				DMSFileFilterType filter = DMSFileFilterType.PDF;
				if (pImportFDF)
				{
					filter = DMSFileFilterType.Custom;
					// FDF import uses a custom filter with the .fdf extension. list returns the
					// chosen document-management documents, and their local file names become
					// array.
					dialogResult = DMSManager.OpenFilesDialog(pInitialDirectoryOrFile, pImportFDF, true, pUseActiveDMS, false, filter, out list, ".fdf", false);
				}
				else
				{
					dialogResult = DMSManager.OpenFilesDialog(pInitialDirectoryOrFile, pImportFDF, true, pUseActiveDMS, false, filter, out list, "", false);
				}
				if (dialogResult == DialogResult.OK)
				{
					array = new string[list.Count];
					for (int i = 0; i < list.Count; i++)
					{
						array[i] = list[i].LocalFileName;
					}
				}
				else if (dialogResult == DialogResult.Retry && !Directory.Exists(pInitialDirectoryOrFile))
				{
					// When that dialog asks to retry and the path is not a folder, the standard
					// dialog starts from the remembered open directory.
					pInitialDirectoryOrFile = APreferences.Keg.InitialOpenDirectory;
				}
			}
			if (dialogResult == DialogResult.Retry)
			{
				OpenFileDialog openFileDialog = this.OpenFileDialog;
				openFileDialog.FileName = string.Empty;
				// The dialog is shared, so its filter is saved here and restored in finally, even
				// if showing the dialog throws.
				string filter2 = openFileDialog.Filter;
				try
				{
					if (pImportFDF)
					{
						openFileDialog.Filter = CoreLoc.Translated.StrFilterFDF;
					}
					openFileDialog.FilterIndex = 1;
					// Document-management locations are not given to the dialog as its initial
					// folder.
					if (!DMSManager.IsADMS(pInitialDirectoryOrFile))
					{
						openFileDialog.InitialDirectory = pInitialDirectoryOrFile;
					}
					dialogResult = openFileDialog.ShowDialog(base.ParentWindow);
				}
				finally
				{
					openFileDialog.Filter = filter2;
				}
				if (dialogResult == DialogResult.OK)
				{
					APreferences.Keg.InitialOpenDirectory = Path.GetDirectoryName(openFileDialog.FileName);
					array = (string[])openFileDialog.FileNames.Clone();
					Document document;
					Documents.DocumentOpenResultEnu documentOpenResultEnu;
					bool useCachedInfo = false;
					// A SharePoint path is opened by OpenIfSharePoint and ends the method. A
					// result saying cached information was used also ends it.
					if (APreferences.Keg.DMSTestIfSharePointPath && DMSManager.OpenIfSharePoint(openFileDialog.FileName, false, out document, out documentOpenResultEnu, out useCachedInfo, true))
					{
						return;
					}
					if (useCachedInfo)
					{
						return;
					}
				}
			}
			try
			{
				if (dialogResult == DialogResult.OK)
				{
					List<string> list2 = new List<string>();
					for (int j = 0; j < array.Length; j++)
					{
						string file = array[j];
						// Pumps pending window messages between files and stops if the window is
						// closing.
						System.Windows.Forms.Application.DoEvents();
						if (this.Closing)
						{
							break;
						}
						DocumentAnalyticsHelper.EventTrackOpen(file);
						this.Analytics.EventTrack(AnalyticsCategory.Toolchest, "Opened", "UserOpenedDocument");
						string text = Path.GetExtension(file).ToLower();
						string text2 = text;
						if (text2 != null)
						{
							if (text2 == ".pdf")
							{
								CancellationToken ct = default(CancellationToken);
								// Each PDF opens on a background task. When the dialog supplied
								// document-management documents, the one paired with array by
								// index is passed as the task state. Errors on that task are
								// reported and shown from inside it.
								ADMSDocument document2 = (list != null && list.Count > j) ? list[j] : null;
								Task.Factory.StartNew(delegate(object dmsDocumnent)
								{
									try
									{
										Documents.DocumentOpenResultEnu documentOpenResultEnu2;
										if (dmsDocumnent != null)
										{
											Documents.Open(file, false, out documentOpenResultEnu2, false, (ADMSDocument)dmsDocumnent, null, ct, true, false);
										}
										else
										{
											Documents.Open(file, out documentOpenResultEnu2, ct);
										}
									}
									catch (Exception pE2)
									{
										PDFUtil.Report.Err(pE2);
										this.DoErrorMessage(pE2.Message);
									}
								}, document2);
								continue;
							}
							if (text2 == ".bfx")
							{
								Documents.OpenRemotePackage(file, base.IsInViewMode, new Func<bool>(this.CheckUserPermissions));
								continue;
							}
							if (text2 == ".fdf")
							{
								FDFDocument fdfdocument = null;
								// Importing FDF targets the active document; otherwise the data
								// goes into the open documents.
								if (pImportFDF)
								{
									fdfdocument = new FDFDocument(base.ActiveDocument, file);
								}
								else
								{
									fdfdocument = new FDFDocument(this.Documents, file);
								}
								fdfdocument.Import();
								base.RefreshDocument();
								continue;
							}
							if (text2 != null)
							{
								if (text2 == ".png" || text2 == ".bmp" || text2 == ".dib" || text2 == ".jpg" || text2 == ".jpe" || text2 == ".gif" || text2 == ".tif" || text2 == ".jpeg" || text2 == ".jfif" || text2 == ".tiff")
								{
									// In view mode, or without entitlement for IFC and U3D, these
									// branches end the whole loop, and files already collected in
									// list2 are not opened.
									if (base.IsInViewMode)
									{
										return;
									}
									ImageToPDFProgress.Convert(true, false, true, true, new string[]
									{
										file
									});
									continue;
								}
								else if (text2 == ".ifc")
								{
									if (base.IsInViewMode || !this.EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
									{
										return;
									}
									string tempFile = AFileSource.GetTempFile(file, ".u3d");
									if (this.ConvertToU3D(file, tempFile))
									{
										this.OpenU3DFile(tempFile);
										File.Delete(tempFile);
										continue;
									}
									continue;
								}
								else
								{
									if (text2 == ".u3d")
									{
										if (base.IsInViewMode || !this.EntitlementService.IsFeatureEnabled("SpecialtyContent.CreateAndEdit3dContent"))
										{
											return;
										}
										this.OpenU3DFile(file);
										continue;
									}
									else if (text2 == ".bex")
									{
										DockTabPageSet dockTabPageSet = this.DockTabs["Sets"] as DockTabPageSet;
										if (dockTabPageSet != null)
										{
											// The set takes the first document-management document
											// of the selection, if there is one.
											ADMSDocument pDocument = (list != null && list.Count > 0) ? list[0] : null;
											dockTabPageSet.PageSetOpen(file, pDocument);
											if (!dockTabPageSet.IsShown)
											{
												dockTabPageSet.ShowTab(DockSideEnu.Left, true);
												continue;
											}
											continue;
										}
										else
										{
											continue;
										}
									}
									else if (text2 == ".sldprt" || text2 == ".sldasm")
									{
										// These extensions end the method, dropping any files
										// still pending in list2.
										return;
									}
								}
							}
						}
						// Types not handled above are passed on to ProcessOpenOrCreateFiles,
						// without printing or open parameters, as if they came from the shell.
						list2.Add(file);
					}
					if (list2.Count > 0)
					{
						this.ProcessOpenOrCreateFiles(list2.ToArray(), false, null, null, false);
					}
				}
			}
			catch (PDFFileFormateException pE)
			{
				// Format errors and any other exception from the loop are reported and shown.
				// Background PDF opens report their own errors.
				PDFUtil.Report.Err(pE);
				this.DoErrorMessage(pE.Message);
			}
			catch (Exception pE3)
			{
				PDFUtil.Report.Err(pE3);
				this.DoErrorMessage(pE3.Message);
			}
		}

		/// <summary>
		/// Passed to OpenRemotePackage as its permission check; it is true when studio access is
		/// enabled.
		/// </summary>
		private bool CheckUserPermissions()
		{
			return this.EntitlementService.IsFeatureEnabled("Collaboration.StudioAccess");
		}

		/// <summary>
		/// Creates an empty document, fills it through the 3D content dialog and activates it on
		/// OK. If Init fails or the dialog is cancelled, the empty document is closed instead.
		/// </summary>
		private void OpenU3DFile(string pFileName)
		{
			this.Analytics.EventTrack(AnalyticsCategory.ThreeD, "OpenU3DFile", "Start");
			using (Dialog3DAddContent dialog3DAddContent = new Dialog3DAddContent(this._messageManager, base.InputManager))
			{
				Document document = this.Documents.CreateNewDocument();
				if (dialog3DAddContent.Init(document, 0, Dialog3DAddContent.Dialog3DType.NewDocument, BBRectangleF.Empty, pFileName) && dialog3DAddContent.ShowDialog(base.ParentWindow) == DialogResult.OK)
				{
					this.Analytics.EventTrack(AnalyticsCategory.ThreeD, "OpenU3DFile", "Success");
					this.Documents.ActivateNewDocument(document);
				}
				else
				{
					this.Documents.Close(document, false, false, false);
				}
			}
		}

		/// <summary>
		/// Batch compare runs the page matching wizard between open and close analytics events.
		/// Classic compare gets the active page and the selected pages. Otherwise the compare view
		/// opens with its defaults.
		/// </summary>
		public void DocumentCompareDocuments(int pActivePageIndex, List<int> pSelectedPages, bool pBatch, bool pIsClassicCompare = false)
		{
			if (this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				if (pBatch)
				{
					DialogBatchPageMatchBaseModel dialogBatchPageMatchBaseModel = new DialogBatchPageMatchBaseModel(BatchOperationEnu.Compare, this._messageManager, this.DMSManager);
					this.Analytics.EventTrack(AnalyticsCategory.BatchCompare, "BatchCompare", "Open");
					dialogBatchPageMatchBaseModel.DoBatchMatchWizard();
					this.Analytics.EventTrack(AnalyticsCategory.BatchCompare, "BatchCompare", "Close");
					return;
				}
				if (pIsClassicCompare)
				{
					CompareDocumentsViewModel.Show(Redline.Core, pActivePageIndex, pSelectedPages);
					return;
				}
				CompareDocumentsViewModel.Show(Redline.Core);
			}
		}

		/// <summary>
		/// Sets CanCloseDocuments on the loaded Sets file and returns the old value through
		/// pCanCloseDocumentsPrev. Without a Sets tab or a loaded file, nothing changes and false
		/// is returned.
		/// </summary>
		private void UpdateSetsCanCloseDocumentsInRevu(bool pCanCloseDocuments, out bool pCanCloseDocumentsPrev)
		{
			bool flag = false;
			DockTabPageSet dockTabPageSet = this.DockTabs["Sets"] as DockTabPageSet;
			if (dockTabPageSet != null && dockTabPageSet.PageSetBEXFile != null)
			{
				flag = dockTabPageSet.PageSetBEXFile.CanCloseDocuments;
				dockTabPageSet.PageSetBEXFile.CanCloseDocuments = pCanCloseDocuments;
			}
			pCanCloseDocumentsPrev = flag;
		}

		internal void DocumentOverlayPages(Document pDocument, Page pPage, List<int> pSelectedPages)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			bool flag = false;
			try
			{
				// Closing documents through the Sets file is switched off while the overlay dialog
				// runs. finally restores the previous setting even if the dialog throws.
				this.UpdateSetsCanCloseDocumentsInRevu(false, out flag);
				List<OCGroup> list;
				LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.Overlay, out list, this._messageManager, this.DMSManager, null, null, null);
			}
			finally
			{
				bool flag2;
				this.UpdateSetsCanCloseDocumentsInRevu(flag, out flag2);
				flag = flag2;
			}
		}

		internal void DocumentBatchOverlayPages()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			// The batch overlay reuses the page matching wizard, in overlay mode.
			DialogBatchPageMatchBaseModel dialogBatchPageMatchBaseModel = new DialogBatchPageMatchBaseModel(BatchOperationEnu.Overlay, this._messageManager, this.DMSManager);
			dialogBatchPageMatchBaseModel.DoBatchMatchWizard();
		}

		/// <summary>
		/// pOCGroups stays null when the interaction cannot be reset; otherwise
		/// LayersAddViewModel.Show sets it.
		/// </summary>
		internal void DocumentAddLayer(Document pDocument, Page pPage, List<int> pSelectedPages, out List<OCGroup> pOCGroups)
		{
			pOCGroups = null;
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.AddLayer, out pOCGroups, this._messageManager, this.DMSManager, null, null, null);
		}

		internal void DocumentImportLayer(Document pDocument, Page pPage, List<int> pSelectedPages, out List<OCGroup> pOCGroups)
		{
			pOCGroups = null;
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			LayersAddViewModel.Show(pDocument, pPage, pSelectedPages, LayersAddViewModel.LayerTypeEnum.ImportLayer, out pOCGroups, this._messageManager, this.DMSManager, null, null, null);
		}

		/// <summary>
		/// Opens the feature overview PDF from the help folder. When the current language is not
		/// English, the file name comes from the localized guide title.
		/// </summary>
		public void ShowQuickStartGuide()
		{
			string text = Path.Combine(HelpUtil.RevuHelpFolder, "Revu Feature Overview.pdf");
			if (LocalizationUtil.CurrentLanguage != null && LocalizationUtil.CurrentLanguage.CultureInfo.TwoLetterISOLanguageName != "en")
			{
				text = Path.Combine(HelpUtil.RevuHelpFolder, string.Format("{0}.pdf", CoreLoc.Translated.StrFeatureQuickStartGuide));
			}
			this.Analytics.EventTrack(AnalyticsCategory.Help, "ShowFeatureOverview");
			Documents.Open(text, out Documents.DocumentOpenResultEnu pDocumentOpenResultEnu, default(CancellationToken));
		}

		public void ShowKeyboardShortcuts()
		{
			this.Analytics.EventTrack(AnalyticsCategory.Help, "ShowKeyboardShortcuts");
			// The Windows shortcut loader is passed for both loader parameters, and the mapping
			// dialog is shown modally.
			KeyboardShortcutMapper pMapper = new KeyboardShortcutMapper(this.FeatureManager.GetCurrentShortcuts(), this.FeatureManager, this.FeatureManager.KeyboardShortcutLoaderWin, this.FeatureManager.KeyboardShortcutLoaderWin, new ShortcutPermissions())
			{
				TextWriter = this.FeatureManager.KeyboardShortcutTextWriter
			};
			KeyboardShortcutMappingViewModel keyboardShortcutMappingViewModel = new KeyboardShortcutMappingViewModel(pMapper);
			keyboardShortcutMappingViewModel.DialogService.ShowModal(keyboardShortcutMappingViewModel, null);
		}

		/// <summary>
		/// Once CheckClosingFiles approves, each document's content is analyzed and the names of
		/// documents waiting for capture are recorded. Then all documents are closed and those
		/// names are passed to the workspace container. The display is refreshed only when no
		/// document was waiting.
		/// </summary>
		public void CloseAll()
		{
			bool flag = false;
			List<string> list = new List<string>();
			if (this.CheckClosingFiles(true, true))
			{
				foreach (Document document in base.Documents)
				{
					PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(document);
					if (document.CaptureWaitForClose)
					{
						if (!flag)
						{
							flag = true;
						}
						list.Add(Path.GetFileNameWithoutExtension(document.FileName));
					}
				}
				this.Documents.CloseAll(false, false, false);
				this.MainWorkspaceContainerControl.CloseAll(list);
				if (!flag)
				{
					this.RefreshDisplay();
				}
			}
		}

		public void NewFileCreate(bool pBatch)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			// pBatch selects batch creation in the PDF creation dialogs.
			CreatePDFDialogs.ShowOpenDialog(pBatch, this._messageManager, this.DMSManager);
		}

		public void NewFileBlank()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			// The blank page dialog sets up a new document, which is activated on OK and closed
			// otherwise, so a cancelled dialog leaves no empty document open.
			Document document = this.Documents.CreateNewDocument();
			DialogInsertBlankPageViewModel dialogInsertBlankPageViewModel = new DialogInsertBlankPageViewModel(this._messageManager);
			dialogInsertBlankPageViewModel.InitializeNewDocument(document);
			if (dialogInsertBlankPageViewModel.DialogService.ShowModal(dialogInsertBlankPageViewModel, null) == BBDialogResult.OK)
			{
				this.Documents.ActivateNewDocument(document);
				return;
			}
			this.Documents.Close(document, false, false, false);
		}

		public void NewPDFPackage()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			this.Documents.ActivateNewDocument(this.Documents.CreateNewPackage());
		}

		public void CombinePDFs()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			// Follows the same pattern: the insert pages dialog fills a new document, which is
			// activated on OK or closed when Init fails or the dialog is cancelled.
			using (DialogInsertPages dialogInsertPages = new DialogInsertPages(this._messageManager, this.DMSManager))
			{
				Document document = this.Documents.CreateNewDocument();
				if (dialogInsertPages.Init(document, 0, null, true, false) && dialogInsertPages.ShowDialog(base.ParentWindow) == DialogResult.OK)
				{
					this.Documents.ActivateNewDocument(document);
				}
				else
				{
					this.Documents.Close(document, false, false, false);
				}
			}
		}
	}
}
