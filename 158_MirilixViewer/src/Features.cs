/*
 * Registers the viewer's commands with a feature manager and implements each command against the
 * shared redline core's active document, container and input manager. Each command gets a
 * localized label, a name string, a handler and, for some, shortcut keys. The commands cover
 * print, save-as, search, copy, external edit, document properties, hyperlinks, attachment saving
 * and the markups list. Save-as and attachment saving check whether the process runs in Internet
 * Explorer protected mode. In that mode the file is written to a temp path and passed to the IE
 * save broker; otherwise a SaveFileDialog and a file copy are used. A modified document whose
 * registration check returns false can only be saved as a copy of the file on disk.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using DradeZa;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.User;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.Utilities.Interop;

namespace Mirilix.Viewer
{
	public class Features : AFeatures
	{
		private const string DefaultFileName = "Default.pdf";

		/// <summary>
		/// Feature identifiers; RegisterFeatures passes the same string literals, so renaming one
		/// of these constants must be mirrored there.
		/// </summary>
		public const string DocumentPrint = "Document.Print";

		public const string DocumentSaveAs = "Document.SaveAs";

		public const string DocumentSearch = "Document.Search";

		public const string EditCopy = "Edit.Copy";

		public const string DocumentEdit = "Document.Edit";

		public const string ViewerToggleFlags = "Viewer.Toggle.Flags";

		public const string DocumentProperties = "Viewer.DocumentProperties";

		public const string HyperLinkOpenNewTab = "Viewer.HyperLinkOpenNewTab";

		public const string SaveAttachment = "FileAttachment.Save";

		public const string ShowMarkups = "Markups.Show";

		/// <summary>
		/// Created once in the constructor; ShowRegistration locks on it, so overlapping calls show
		/// the registration dialog one at a time.
		/// </summary>
		private RegistrationCoreVM m_oRegDialog;

		internal Features(FeatureManager pFeatureManager)
			: base(pFeatureManager)
		{
			// Handlers are only stored here and run later, after m_oRegDialog is assigned on the
			// next line, so ShowRegistration never sees it unset from a handler.
			RegisterFeatures(pFeatureManager);
			m_oRegDialog = new RegistrationCoreVM(false, false, ApplicationContextType.MirilixViewerWorkstationActiveX);
		}

		private void RegisterFeatures(FeatureManager pFeatureManager)
		{
			// Each call binds a feature id to a label, a name string, a handler delegate and
			// optional shortcut keys, here Ctrl+P for Print.
			pFeatureManager.Register("Document.Print", Mirilix.Viewer.Properties.Resources.StrFeaturePrint, "Print", delegate
			{
				Print();
			}, Keys.P | Keys.Control);
			pFeatureManager.Register("Document.SaveAs", Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs, "Save", delegate
			{
				SaveAs();
			}, Keys.S | Keys.Shift | Keys.Control);
			pFeatureManager.Register("Document.Search", Mirilix.Viewer.Properties.Resources.StrSearch, "Search", delegate
			{
				Search();
			}, Keys.F | Keys.Control);
			pFeatureManager.Register("Edit.Copy", Mirilix.Viewer.Properties.Resources.StrFeatureCopy, "Copy", delegate
			{
				Copy();
			}, Keys.C | Keys.Control, Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Control);
			pFeatureManager.Register("Document.Edit", Mirilix.Viewer.Properties.Resources.StrEditDocument, "Revu", delegate
			{
				EditDocument();
			}, Keys.E | Keys.Control);
			pFeatureManager.Register("Viewer.DocumentProperties", Mirilix.Viewer.Properties.Resources.StrDocumentProperties, "DocumentProperties", delegate
			{
				DocumentProperties2();
			}, Keys.D | Keys.Control);
			pFeatureManager.Register("Viewer.HyperLinkOpenNewTab", Mirilix.Viewer.Properties.Resources.StrOpenHyperLinkNewTab, string.Empty, delegate
			{
				OpenHyperLinkNewTab();
			});
			// This handler, unlike the ones above, forwards its event arguments;
			// SaveAttachmentFile expects them to be a SaveAttachmentEventArgs.
			pFeatureManager.Register("FileAttachment.Save", Mirilix.Viewer.Properties.Resources.StrSaveAttachment, string.Empty, delegate(object sender, EventArgs e)
			{
				SaveAttachmentFile(e);
			});
			pFeatureManager.Register("Markups.Show", Mirilix.Viewer.Properties.Resources.StrMarkups, "MarkupsList", delegate(object sender, EventArgs e)
			{
				ShowMarkupsWindow(e);
			});
		}

		private void ShowMarkupsWindow(EventArgs e)
		{
			// The markups list is hosted in the application's bottom slider, so each call shows or
			// hides it; the event arguments are ignored.
			View.Application.ToggleBottomSlider();
		}

		private void OpenHyperLinkNewTab()
		{
			// Acts only when the annotation under current input is a hyperlink; any other
			// annotation, or none, returns immediately.
			DradeZa.Annotations.AnnotationHyperlink annotationHyperlink = Mirilix.Framework.Redline.Core.InputManager.CurrentInputAnnotation as DradeZa.Annotations.AnnotationHyperlink;
			if (annotationHyperlink == null)
			{
				return;
			}
			// Each action type supplies its target differently: GoToR its remote file name, Launch
			// the path resolved by GetPath, URI its text description. Nothing is launched unless
			// the container's RedirectActionToURL is set.
			if (annotationHyperlink.ActionClick is DradeZa.Actions.ActionGoToR)
			{
				DradeZa.Actions.ActionGoToR actionGoToR = annotationHyperlink.ActionClick as DradeZa.Actions.ActionGoToR;
				if (Mirilix.Framework.Redline.Core.Container.RedirectActionToURL)
				{
					Mirilix.Framework.Redline.Core.Container.LaunchURL(actionGoToR.RemoteFileName, true, true);
				}
			}
			else if (Mirilix.Framework.Redline.Core.Container.RedirectActionToURL && annotationHyperlink.ActionClick is DradeZa.Actions.ActionLaunch)
			{
				// When GetPath returns false no path was resolved and nothing is launched.
				if ((annotationHyperlink.ActionClick as DradeZa.Actions.ActionLaunch).GetPath(out var fileSpec, out var _))
				{
					Mirilix.Framework.Redline.Core.Container.LaunchURL(fileSpec, true, true);
				}
			}
			else if (Mirilix.Framework.Redline.Core.Container.RedirectActionToURL && annotationHyperlink.ActionClick is DradeZa.Actions.ActionURI)
			{
				DradeZa.Actions.ActionURI actionURI = annotationHyperlink.ActionClick as DradeZa.Actions.ActionURI;
				Mirilix.Framework.Redline.Core.Container.LaunchURL(actionURI.TextDescription, true, false);
			}
		}

		/// <summary>
		/// Shows a modal properties dialog for the active document; when the container is a View,
		/// the View's latest file name and path are passed in as the file name and location.
		/// </summary>
		public void DocumentProperties2()
		{
			DialogDocumentProperties dialogDocumentProperties = new DialogDocumentProperties();
			dialogDocumentProperties.Document = Mirilix.Framework.Redline.Core.ActiveDocument;
			if (Mirilix.Framework.Redline.Core.Container is View)
			{
				string latestFileName = (Mirilix.Framework.Redline.Core.Container as View).LatestFileName;
				dialogDocumentProperties.SetFileName(latestFileName);
				string latestPath = (Mirilix.Framework.Redline.Core.Container as View).LatestPath;
				dialogDocumentProperties.SetLocation(latestPath);
			}
			dialogDocumentProperties.ShowDialog();
			// ShowDialog does not dispose a WinForms form, so it is disposed explicitly once the
			// dialog closes.
			dialogDocumentProperties.Dispose();
		}

		/// <summary>
		/// Opens the active document's file with its associated application through Process.Start,
		/// passing the view's source URL and parameters as quoted switches. A non-PDF document is
		/// first copied into the documents temp folder under a .pdf name, and that copy is opened
		/// instead. Always returns true, even when nothing was opened.
		/// </summary>
		public bool EditDocument()
		{
			Document activeDocument = Mirilix.Framework.Redline.Core.ActiveDocument;
			string filePath = activeDocument.FullFileName;
			string extension = Path.GetExtension(filePath);
			// Null or empty values still produce a well-formed switch, because QuoteArgument
			// renders them as an empty quoted argument.
			string arguments = $"/sourceurl:{QuoteArgument(Convert.ToString(View.ViewSourceURL))} /sourceurlparameters:{QuoteArgument(Convert.ToString(View.ViewSourceURLParameters))}";
			// Lowercased before comparing, so a .PDF file is opened directly without a copy.
			if (extension.ToLower() != ".pdf")
			{
				string tempFilePath = string.Empty;
				if (Mirilix.Framework.Redline.Core.Container is View)
				{
					tempFilePath = (Mirilix.Framework.Redline.Core.Container as View).LatestFileName;
				}
				string fileNameWithoutExtension = string.Empty;
				// Without a View-supplied name, the document's own base name gets a .pdf
				// extension; for example plan.tif becomes plan.pdf.
				if (string.IsNullOrEmpty(tempFilePath))
				{
					fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
					tempFilePath = fileNameWithoutExtension + ".pdf";
				}
				fileNameWithoutExtension = Path.GetFileNameWithoutExtension(tempFilePath);
				string tempPath = Mirilix.Framework.Redline.Core.Documents.TempPath;
				string directoryName = Path.GetDirectoryName(filePath);
				directoryName += "\\";
				try
				{
					int attempt = 0;
					string arg = string.Empty;
					// Probes name.pdf, then name[1].pdf, name[2].pdf and so on, keeping the first
					// name that is free. If all 10000 candidates exist, the loop ends on
					// name[9999].pdf, which is deleted and overwritten below.
					while (attempt < 10000)
					{
						tempFilePath = tempPath + fileNameWithoutExtension + arg + ".pdf";
						if (!File.Exists(tempFilePath))
						{
							break;
						}
						attempt++;
						arg = "[" + attempt + "]";
					}
					if (File.Exists(tempFilePath))
					{
						File.Delete(tempFilePath);
					}
					File.Copy(filePath, tempFilePath);
				}
				catch (Exception)
				{
				}
				// If the copy did not produce the temp file, the original path is opened instead.
				if (File.Exists(tempFilePath))
				{
					filePath = tempFilePath;
				}
			}
			try
			{
				// OpenProcess logs and rethrows; this empty catch keeps launch failures from
				// reaching the caller.
				if (File.Exists(filePath))
				{
					OpenProcess(filePath, arguments);
				}
			}
			catch
			{
			}
			return true;
		}

		/// <summary>
		/// Quotes a value using the Windows command-line convention: each double quote is escaped,
		/// and backslashes are doubled only when they come before a quote or the closing quote. For
		/// example a\"b becomes "a\\\"b" and C:\dir\ becomes "C:\dir\\". Null or empty gives "".
		/// </summary>
		private static string QuoteArgument(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "\"\"";
			}
			StringBuilder stringBuilder = new StringBuilder("\"");
			int backslashes = 0;
			foreach (char c in value)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}
				if (c == '"')
				{
					// 2n+1: the n pending backslashes are doubled so they stay literal, plus one
					// more to escape the quote itself.
					stringBuilder.Append('\\', backslashes * 2 + 1);
				}
				else
				{
					stringBuilder.Append('\\', backslashes);
				}
				stringBuilder.Append(c);
				backslashes = 0;
			}
			// Trailing backslashes are doubled so the closing quote is not read as escaped.
			stringBuilder.Append('\\', backslashes * 2);
			stringBuilder.Append('"');
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Logs success or the exception and rethrows on failure, so the result is true whenever
		/// the method returns.
		/// </summary>
		private bool OpenProcess(string filePath, string arguments)
		{
			try
			{
				Process.Start(filePath, arguments);
				PDFUtil.Report.MsgSilent($"Opened process: {filePath} with arguments {arguments}");
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
				throw;
			}
		}

		/// <summary>
		/// Returns false and copies nothing when no text is selected.
		/// </summary>
		public bool Copy()
		{
			if (Mirilix.Framework.Redline.Core.TextManager.IsTextSelected())
			{
				Mirilix.Framework.Redline.Core.TextManager.CopyText();
				return true;
			}
			return false;
		}

		public void Search()
		{
			Feature feature = Mirilix.Framework.Redline.Core.FeatureManager["Document.Search"];
			// Search is hosted in the right slider, so repeated calls show and hide it.
			View.Application.ToggleRightSlider();
		}

		public void Print()
		{
			// Printing goes ahead only when input can be reset to default interaction; print
			// errors are logged silently and not shown.
			if (Mirilix.Framework.Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				try
				{
					Mirilix.Framework.Redline.Core.Print();
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
				}
			}
		}

		public bool ShowRegistration()
		{
			return ShowRegistration(pForceDisplay: false);
		}

		/// <summary>
		/// Shows the registration dialog in-process, owned by the container's parent window and
		/// given the container's product codes; pForceDisplay is passed through.
		/// SaveAs_NoneProtectedMode uses the result to choose between a full save and the copy
		/// dialog.
		/// </summary>
		public bool ShowRegistration(bool pForceDisplay)
		{
			lock (m_oRegDialog)
			{
				int[] productCodes = Mirilix.Framework.Redline.Core.Container.ProductCodes;
				bool result = m_oRegDialog.ShowInProcess(new Mirilix.Core.Utilities.WinWrapper(Mirilix.Framework.Redline.Core.Container.ParentWindow.Handle), false, productCodes, pForceDisplay, BrandManager.CompanyNameShort, ApplicationContextType.ViewerWorkstationPlugin);
				return result;
			}
		}

		/// <summary>
		/// Offers to save a copy of the active document's file as it is on disk, so unsaved changes
		/// are not included.
		/// </summary>
		protected void ShowCopyDialog(string pMessageString)
		{
			DialogQuestion dialogQuestion = new DialogQuestion();
			dialogQuestion.SetupQuestion(Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs, pMessageString, DialogQuestion.DialogQuestionEnum.OK_Cancel);
			if (dialogQuestion.ShowDialog(Mirilix.Framework.Redline.Core.ParentWindow) == DialogResult.No)
			{
				return;
			}
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Title = Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs;
			saveFileDialog.DefaultExt = "pdf";
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("PDF Files(*.pdf)|*.pdf");
			saveFileDialog.FileName = "Default.pdf";
			saveFileDialog.Filter = stringBuilder.ToString();
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fullFileName = Mirilix.Framework.Redline.Core.ActiveDocument.FullFileName;
				// Choosing the document's own path does nothing; otherwise the delete below would
				// remove the source file before the copy.
				if (string.Equals(Path.GetFullPath(saveFileDialog.FileName), Path.GetFullPath(fullFileName), StringComparison.OrdinalIgnoreCase))
				{
					return;
				}
				if (File.Exists(saveFileDialog.FileName))
				{
					try
					{
						FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
						// The read-only flag is cleared so Delete can remove an existing target. A
						// failed delete is ignored and then shows up as a copy error, because
						// File.Copy without overwrite throws when the target exists.
						fileInfo.IsReadOnly = false;
						File.Delete(saveFileDialog.FileName);
					}
					catch
					{
					}
				}
				try
				{
					File.Copy(fullFileName, saveFileDialog.FileName);
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
					MessageBox.Show(ex.Message, Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Protected mode is queried only for IE major versions above 6; any exception counts as
		/// protected mode being off.
		/// </summary>
		private bool IEProtectedModeOn()
		{
			bool pEnabled = false;
			try
			{
				if (GetIEVersion() > 6)
				{
					IEFrame.IEIsProtectedModeProcess(ref pEnabled);
				}
			}
			catch
			{
				pEnabled = false;
			}
			return pEnabled;
		}

		/// <summary>
		/// Reads the major version from the first character of the machine-wide Version value; for
		/// example "9.0.8112" gives 9. A missing key or value, or a first character outside 1-9,
		/// gives 0.
		/// </summary>
		private int GetIEVersion()
		{
			int result = 0;
			string name = "Software\\Microsoft\\Internet Explorer";
			string name2 = "Version";
			Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(name);
			if (registryKey != null)
			{
				string version = (string)registryKey.GetValue(name2);
				if (!string.IsNullOrEmpty(version))
				{
					char c = version[0];
					if (c >= '1' && c <= '9')
					{
						// Subtracting 48, the code of '0', turns the digit character into its
						// value.
						result = c - 48;
					}
				}
				registryKey.Close();
			}
			return result;
		}

		/// <summary>
		/// Exceptions from either save path are logged silently rather than shown.
		/// </summary>
		public void SaveAs()
		{
			try
			{
				if (IEProtectedModeOn())
				{
					SaveAs_ProtectedMode();
				}
				else
				{
					SaveAs_NoneProtectedMode();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}
		}

		/// <summary>
		/// Saves through the IE broker. The save dialog fills a state handle, the document is
		/// copied to a temp file, and IESaveFile writes it to the chosen location. A nonzero result
		/// from IESaveFile releases the handle with IECancelSaveFile.
		/// </summary>
		private void SaveAs_ProtectedMode()
		{
			string pFilter = "PDF files|*.pdf|All files|*.*|";
			string pExtentionName = "pdf";
			StringBuilder pFileName = new StringBuilder();
			IntPtr zero = IntPtr.Zero;
			int dialogFlags = 8423426;
			string defaultFileName = "Default.pdf";
			if (Mirilix.Framework.Redline.Core.Container is View)
			{
				defaultFileName = GetSaveAsFileName();
			}
			string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			// A zero result means the user picked a location. The dialog starts in the user
			// profile folder, suggesting the source URL's file name when the container is a View.
			if (IEFrame.IEShowSaveFileDialog(Process.GetCurrentProcess().MainWindowHandle, defaultFileName, folderPath, pFilter, pExtentionName, 1, dialogFlags, out pFileName, ref zero) == 0)
			{
				Document activeDocument = Mirilix.Framework.Redline.Core.ActiveDocument;
				string tempFileName = Path.GetTempFileName();
				try
				{
					// Overwrite is required because GetTempFileName has already created the empty
					// temp file.
					File.Copy(activeDocument.FullFileName, tempFileName, overwrite: true);
					if (IEFrame.IESaveFile(zero, tempFileName) != 0)
					{
						IEFrame.IECancelSaveFile(zero);
					}
				}
				finally
				{
					// The temp copy is removed whether or not the broker save succeeded.
					if (File.Exists(tempFileName))
					{
						File.Delete(tempFileName);
					}
				}
				zero = IntPtr.Zero;
			}
		}

		private void SaveAttachmentFile(EventArgs e)
		{
			try
			{
				// An argument that is not a SaveAttachmentEventArgs becomes null, and both paths
				// then do nothing.
				if (IEProtectedModeOn())
				{
					SaveAttachment_ProtectedMode(e as SaveAttachmentEventArgs);
				}
				else
				{
					SaveAttachment_NonProtectedMode(e as SaveAttachmentEventArgs);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}
		}

		private void SaveAttachment_NonProtectedMode(SaveAttachmentEventArgs args)
		{
			if (args != null)
			{
				// Extraction and the choice of target are left to DialogFileExtract, given the
				// attached file.
				DialogFileExtract dialogFileExtract = new DialogFileExtract();
				dialogFileExtract.SetFileAttachment(args.AttachmentFile);
				dialogFileExtract.SaveFile();
			}
		}

		/// <summary>
		/// Same broker sequence as SaveAs_ProtectedMode, but the attachment's own file name is
		/// suggested and the attachment is extracted to the temp file instead of copied.
		/// </summary>
		private void SaveAttachment_ProtectedMode(SaveAttachmentEventArgs args)
		{
			if (args != null)
			{
				string pFilter = "All files|*.*|";
				string empty = string.Empty;
				StringBuilder pFileName = new StringBuilder(50, 256);
				IntPtr zero = IntPtr.Zero;
				int dialogFlags = 8423426;
				string fileName = args.AttachmentFile.FileName;
				string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				if (IEFrame.IEShowSaveFileDialog(Process.GetCurrentProcess().MainWindowHandle, fileName, folderPath, pFilter, empty, 1, dialogFlags, out pFileName, ref zero) == 0)
				{
					string tempFileName = Path.GetTempFileName();
					if (args.AttachmentFile.ExtractFileTo(tempFileName))
					{
						if (IEFrame.IESaveFile(zero, tempFileName) != 0)
						{
							IEFrame.IECancelSaveFile(zero);
						}
						if (File.Exists(tempFileName))
						{
							File.Delete(tempFileName);
						}
					}
					zero = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Resets input first, then checks: a modified document whose registration check returns
		/// false only gets the copy dialog. Otherwise the user can save as PDF, or outside view
		/// mode also as text or an image format.
		/// </summary>
		private void SaveAs_NoneProtectedMode()
		{
			Mirilix.Framework.Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags();
			Document activeDocument = Mirilix.Framework.Redline.Core.ActiveDocument;
			if (activeDocument.IsDirty && !ShowRegistration())
			{
				string pMessageString = Mirilix.Viewer.Properties.Resources.StrCopyMessage;
				ShowCopyDialog(pMessageString);
				return;
			}
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Title = Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs;
			saveFileDialog.DefaultExt = "pdf";
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("PDF Files(*.pdf)|*.pdf");
			// Text and image formats are offered only outside view mode. The switch below rechecks
			// view mode, so a typed .png name in view mode writes nothing.
			if (!View.Application.IsInViewMode)
			{
				stringBuilder.Append("|Text Files(*.txt)|*.txt");
				stringBuilder.Append("|TIFF|*.tif;*.tiff");
				stringBuilder.Append("|JPEG|*.jpg;*.jpeg;*.jpe;*.jfif");
				stringBuilder.Append("|PNG|*.png");
				stringBuilder.Append("|GIF|*.gif");
				stringBuilder.Append("|Bitmap|*.bmp");
			}
			if (Mirilix.Framework.Redline.Core.Container is View)
			{
				saveFileDialog.FileName = GetSaveAsFileName();
			}
			else
			{
				saveFileDialog.FileName = "Default.pdf";
			}
			saveFileDialog.Filter = stringBuilder.ToString();
			if (saveFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// Dispatches on the lowercased extension of the chosen file, so Plan.JPG goes to
			// QuickImage. Any other extension, including .pdf, takes the default path.
			switch (Path.GetExtension(saveFileDialog.FileName).ToLower())
			{
			case ".bmp":
			case ".png":
			case ".gif":
			case ".tif":
			case ".tiff":
			case ".jpg":
			case ".jpe":
			case ".jpeg":
			case ".jfif":
				if (!View.Application.IsInViewMode)
				{
					Mirilix.Framework.Redline.Core.QuickImage(activeDocument, null, true, saveFileDialog.FileName);
				}
				break;
			case ".txt":
				if (!View.Application.IsInViewMode)
				{
					activeDocument.SaveAsText(null, saveFileDialog.FileName, Mirilix.Framework.Redline.Core.ActiveDocumentView.DocumentCanvas.ProgressID);
				}
				break;
			default:
				// Saves the document in place using the preferred save mode, then copies the saved
				// file to the chosen target unless it is the same path.
				activeDocument.Save(APreferences.Keg.DocumentSaveMode, Mirilix.Framework.Redline.Core.ActiveDocumentView.DocumentCanvas.ProgressID);
				try
				{
					// The read-only flag is cleared so an existing target can be replaced; errors
					// are logged and shown to the user.
					if (!string.Equals(Path.GetFullPath(saveFileDialog.FileName), Path.GetFullPath(activeDocument.FullFileName), StringComparison.OrdinalIgnoreCase))
					{
						if (File.Exists(saveFileDialog.FileName))
						{
							FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
							fileInfo.IsReadOnly = false;
							File.Delete(saveFileDialog.FileName);
						}
						File.Copy(activeDocument.FullFileName, saveFileDialog.FileName);
					}
				}
				catch (Exception ex)
				{
					PDFUtil.Report.ErrSilent(ex);
					MessageBox.Show(ex.Message, Mirilix.Viewer.Properties.Resources.StrFeatureSaveAs, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// The display is refreshed after the save whether or not the copy succeeded.
				RefreshDisplay();
				break;
			}
		}

		/// <summary>
		/// Returns the last segment of the View's source URL, unescaped; for example a last segment
		/// My%20Plan.pdf yields My Plan.pdf. A null, relative or malformed URL makes the Uri
		/// constructor throw, and Default.pdf is returned instead.
		/// </summary>
		private string GetSaveAsFileName()
		{
			try
			{
				string path = (Mirilix.Framework.Redline.Core.Container as View).SourceURL;
				Uri uri = new Uri(path);
				string segment = uri.Segments[uri.Segments.Length - 1];
				return Uri.UnescapeDataString(segment);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}
			return "Default.pdf";
		}
	}
}
