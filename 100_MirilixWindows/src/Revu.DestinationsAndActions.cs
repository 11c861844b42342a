/*
 * Dispatches PDF actions and destinations for the main window, and runs two standalone jobs:
 * extracting pages with chosen layers into a new file, and converting a model file by running an
 * external converter. DoAction sorts actions by their concrete type, handles page-set and DMS
 * documents, and then calls itself for the chained Next action. Navigation goes through the
 * DoDestination overloads. Each overload picks the page, offset and zoom from the destination type
 * and applies them to the matching DocumentContext. Work that needs the UI thread is marshalled
 * through the main-thread invoker.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Logger;

using Mirilix.Core.Entitlement;
using SaveAsType = Mirilix.Framework.SaveAsType;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

	public partial class Revu : Redline, Mirilix.Types.Core.Interfaces.IUserSettings, IParentForm, Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory
	{
		/// <summary>
		/// Builds a new document from the given pages, keeps only the layers named in pOCGroups,
		/// and saves it. It returns true only when at least one selected layer was found in the new
		/// document, so the unselected layers were removed and the file was saved. Any exception is
		/// reported and shown to the user, and the method returns false.
		/// </summary>
		public bool ExtractPagesLayers(DradeZa.Document pDoc, System.Collections.Generic.List<int> pages, System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> pOCGroups, string pFilename, int pProgressID)
		{
			try
			{
				// Becomes true only after layer pruning has run; this flag decides both whether
				// the file is saved and what the method returns.
				Boolean rDeleteFlag = false;
				Mirilix.Core.Utilities.IMainThreadInvoker theInvoker = this.GetInvoker();
				DradeZa.Document theExtractDoc = null;

				if (pDoc == null || pages == null || string.IsNullOrEmpty(pFilename))
					return false;

				String rExtractTitle = pFilename;
				DradeZa.Documents theDocs = new DradeZa.Documents();
				// The new document lives in its own Documents collection, so the CloseAll calls
				// below only close documents held by that collection.
				theExtractDoc = theDocs.CreateNewDocument(rExtractTitle, false);

				theExtractDoc.CopyDocDataForExtract(pDoc, false);

				// Copies the chosen source pages into the empty document starting at index 0, so
				// they keep the order of the pages list.
				theExtractDoc.DocCatalog.Pages.Insert(0, pDoc, pages, false, false, false, true, false, pProgressID, true);

				// Pass unsaved comments back to the extracted document
				if (pDoc.RemoteDocument != null)
				{
					// BB_500308: This has to be called on the main thread
					theInvoker.Invoke(new DradeZa.Remote.ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups),
						new Object[] { theExtractDoc, pages });
				}

				// Delete the OCGroups that were not selected for extraction
				System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> rOCGroupsInExtractDoc = new System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup>();
				// With no optional-content properties, nothing is pruned or saved, and the
				// document is closed further down with false returned.
				if (theExtractDoc.DocCatalog.OCProperties != null)
				{
					foreach (DradeZa.OptionalContent.OCGroup rOCGroup in pOCGroups)
					{
						// Groups are matched by name because the copied document has its own group
						// objects; selected names that don't exist in the copy are skipped.
						DradeZa.OptionalContent.OCGroup rLookupOCGroup = theExtractDoc.DocCatalog.OCProperties.LookupOCGroup(rOCGroup.Name);
						if (rLookupOCGroup != null)
						{
							rOCGroupsInExtractDoc.Add(rLookupOCGroup);
						}
					}

					if (rOCGroupsInExtractDoc.Count > 0)
					{
						// This set keeps growing across pages, so each page's LayerDeleteContent
						// call gets every unselected group found so far, not just that page's own
						// groups.
						System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup> rFinalLayersToDelete = new System.Collections.Generic.HashSet<DradeZa.OptionalContent.OCGroup>();
						foreach (DradeZa.Page rPage in theExtractDoc.DocCatalog.Pages)
						{
							foreach (int? rIntOCGroup in rPage.GetOCGroupIDs())
							{
								if (rIntOCGroup != null)
								{
									// Maps a page's numeric group ID to a group object; IDs that
									// don't resolve to an OCGroup are ignored.
									DradeZa.OptionalContent.OCGroup rOCGroupToDelete = theExtractDoc.DocCatalog.OCProperties.LookupOCGroup(rIntOCGroup) as DradeZa.OptionalContent.OCGroup;
									if (rOCGroupToDelete != null && !rOCGroupsInExtractDoc.Contains(rOCGroupToDelete) && !rFinalLayersToDelete.Contains(rOCGroupToDelete))
									{
										rFinalLayersToDelete.Add(rOCGroupToDelete);
									}
								}
							}
							// Removes content marked with the unselected groups from this page
							// before the group definitions themselves are deleted from the catalog
							// below.
							rPage.LayerDeleteContent(rFinalLayersToDelete, true, true, true, pProgressID);
						}
						theExtractDoc.DocCatalog.OptionalContentDelete(rFinalLayersToDelete);
						rDeleteFlag = true;
					}
					else
					{
						// None of the selected layers exist in the copy, so there is nothing to
						// keep: the copy is closed unsaved and the method reports failure.
						theInvoker.Invoke(new System.Action<DradeZa.Document, Boolean, Boolean, Boolean>(theDocs.Close), new Object[] { theExtractDoc, true, false, false });
						theInvoker.Invoke(new DradeZa.HandlerBoolBool(theDocs.CloseAll), new Object[] { false, true });
						return false;
					}
				}

				if (rDeleteFlag)
				{
					// Saves with the user's preferred save mode; closing is done afterwards, on
					// the main thread, like the save.
					theInvoker.Invoke(new DradeZa.HandlerSave(theExtractDoc.Save), new Object[] { DradeZa.APreferences.Keg.DocumentSaveMode, -1 });
				}

				theInvoker.Invoke(new System.Action<DradeZa.Document, Boolean, Boolean, Boolean>(theDocs.Close), new Object[] { theExtractDoc, true, false, false });
				theInvoker.Invoke(new DradeZa.HandlerBoolBool(theDocs.CloseAll), new Object[] { false, true });

				return rDeleteFlag;
			}
			catch (Exception pEx)
			{
				DradeZa.Util.PDFUtil.Report.Err(pEx);
				DoErrorMessage(pEx.Message);
				return false;
			}
		}
		/// <summary>
		/// Runs the external converter and blocks until it exits, while still pumping window
		/// messages so the UI keeps responding. It returns true only when the process exits with
		/// code 1; any other exit code is logged as a failure. It also returns false without
		/// starting anything if the input manager cannot reset the interaction state.
		/// </summary>
		public bool ConvertToU3D(String pSourceFile, String pDestinationFile)
		{
			Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Conversion, $"ConvertIFCToU3D", "Start");

			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
				return false;
			// A bare file name, so the process is located from the working directory and the
			// normal Windows search rules.
			String rExePath = @"Mirilix.3D.Converter.exe";
			System.Text.StringBuilder rArgumentsToConverter = new System.Text.StringBuilder();

			// For a handle of 1234 and the flag set, the finished argument string is: 1234 "src"
			// "dst" "1". The three values after the handle are quoted, so paths containing spaces
			// stay single arguments.
			long appHwnd = ApplicationHandle.ToInt64();
			// Pass our window handle
			rArgumentsToConverter.Append(appHwnd.ToString());
			rArgumentsToConverter.Append(' ');

			// Pass the Source file
			rArgumentsToConverter.Append('"');
			rArgumentsToConverter.Append(pSourceFile);
			rArgumentsToConverter.Append('"');
			rArgumentsToConverter.Append(' ');

			// Pass the Destination file
			rArgumentsToConverter.Append('"');
			rArgumentsToConverter.Append(pDestinationFile);
			rArgumentsToConverter.Append('"');
			rArgumentsToConverter.Append(' ');

			// Pass whether we want to apply the union operation
			rArgumentsToConverter.Append('"');
			// Any non-zero preference value is passed as "1".
			String boolFlag = (DradeZa.APreferences.Keg.ApplyBooleanOperation == 0) ? "0" : "1";
			rArgumentsToConverter.Append(boolFlag);
			rArgumentsToConverter.Append('"');

			var rProcessStartInfo = new System.Diagnostics.ProcessStartInfo(rExePath, rArgumentsToConverter.ToString());
			{
				// Shell execution is turned off so the executable is started directly with the
				// built argument string.
				rProcessStartInfo.UseShellExecute = false;
			};
			using (var rSnifferProcess = new System.Diagnostics.Process())
			{
				rSnifferProcess.StartInfo = rProcessStartInfo;
				rSnifferProcess.EnableRaisingEvents = true;

				rSnifferProcess.Start();
				// Waiting in 100 ms slices with DoEvents in between keeps the form painting during
				// long conversions. It also means other UI events can run while this method is
				// still on the stack.
				while (!rSnifferProcess.HasExited)
				{
					rSnifferProcess.WaitForExit(100);
					System.Windows.Forms.Application.DoEvents();
				}
				// Only exit code 1 counts as success here; 0 is treated as a failure.
				if (rSnifferProcess.ExitCode != 1)
				{
					Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Conversion, $"ConvertIFCToU3D", "Failure");
					return false;
				}
			}

			Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Conversion, $"ConvertIFCToU3D", "Success");
			return true;
		}

		/// <summary>
		/// Navigates to a destination only if its document is open, using that document's current
		/// scale as the inherited scale for XYZ destinations.
		/// </summary>
		internal void DocumentsOnDestination(DradeZa.Actions.Destination pDestination)
		{
			DocumentContext rDocContext = this.FindDocumentContext(pDestination.Document);
			if (rDocContext == null)
				return; // Not open
			this.DoDestination(pDestination, rDocContext.Scale);
		}
		/// <summary>
		/// Does nothing when there is no active document context.
		/// </summary>
		internal void DocumentsOnAnnotationDeactivate(DradeZa.Annotations.Annotation pAnnotation)
		{
			ActiveDocumentContext?.RemoveSelectedInGroupAnnotation(pAnnotation);
		}
		/// <summary>
		/// Navigates the view of the destination's own document and page. When called off the UI
		/// thread it re-posts itself asynchronously and returns. The NextAction and the view-switch
		/// notification then run in that posted call, not in this one. A destination with no page,
		/// or a page from another document, still runs its NextAction and the view-switch check.
		/// </summary>
		public void DoDestination(DradeZa.Actions.Destination pDestination, float pInheritedScale)
		{
			if (pDestination == null) return;
			DocumentContext rDocContext = this.FindDocumentContext(pDestination.Document);
			if (rDocContext == null) return; // Not open
			// Can be null if the canvas is a different type; only the FitR and XYZ branches use
			// it.
			DocumentCanvas rDocCanvas = rDocContext.DocumentCanvas as DocumentCanvas;

			if (pDestination.Page != null && rDocContext.Document == pDestination.Page.Document)
			{
				if (this.GetInvoker().InvokeRequired)
				{
					// BeginInvoke does not wait, so the caller continues before navigation has
					// happened.
					this.GetInvoker().BeginInvoke(new DradeZa.HandlerDestinationFloat(this.DoDestination), new Object[] { pDestination, pInheritedScale });
					return;
				}

				switch (pDestination.DesintationType)
				{
					case DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
						{
							rDocContext.SetPage(pDestination.Page.Index, false);
							rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
						{
							// FitH/FitBH carry an optional top coordinate; without a usable one,
							// the page is simply fit to width.
							float rTop = 0f;
							bool rValidY = false;
							float?[] rOptionalParams = pDestination.ParamsNullable;
							if (rOptionalParams != null && rOptionalParams.Length > 0 && rOptionalParams[0] != null)
							{
								rTop = (float)rOptionalParams[0];
								// A top of exactly -32768 is treated as no valid top.
								rValidY = !Mirilix.Core.Graphics.BBMath.Equals(rTop, -32768f);
								// Rejects a top beyond four times the page's larger side. For a
								// 612 x 792 page, the limit is 3168, so a top of 4000 falls back
								// to fitting the width.
								if (rTop > Math.Max(pDestination.Page.Width, pDestination.Page.Height) * 4)
									rValidY = false;
							}
							Mirilix.Core.Graphics.BBPointF rRelative = Mirilix.Core.Graphics.BBPointF.Empty;
							if (rValidY)
							{
								// On pages turned 90 or 270 degrees, the page's vertical axis
								// appears horizontal on screen, so the top value becomes the X
								// offset. Unusual rotation values are treated like 0.
								switch (pDestination.Page.Rotate)
								{
									case 0:
									case 180:
									default:
										rRelative = new Mirilix.Core.Graphics.BBPointF(0, rTop);
										break;
									case 90:
									case 270:
										rRelative = new Mirilix.Core.Graphics.BBPointF(rTop, 0);
										break;
								}
							}

							if (rValidY)
							{
								// Switches to fit-width mode while keeping the current scale
								// value, then scrolls to the offset without a new zoom (-1).
								rDocContext.SetScale(rDocContext.Scale, Mirilix.Framework.View.ZoomFitEnu.Width, false);
								rDocContext.SetPage(pDestination.Page.Index, rRelative, true, -1f, true);
							}
							else
							{
								rDocContext.SetPage(pDestination.Page.Index, false);
								rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Width);
							}

						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
						{
							rDocContext.SetPage(pDestination.Page.Index, false);

							float[] rParams = pDestination.Params;
							// The params are left, bottom, right and top; for example [100, 200,
							// 300, 500] becomes a rectangle at (100, 200) that is 200 wide and 300
							// high. It is then converted to screen space to zoom into.
							Mirilix.Core.Graphics.BBRectangleF rDocRect = new Mirilix.Core.Graphics.BBRectangleF(rParams[0], rParams[1], rParams[2] - rParams[0], rParams[3] - rParams[1]);
							Mirilix.Core.Graphics.BBRectangleF rScreenRect = rDocCanvas.PDFToScreen(rDocRect, rDocContext);
							rDocContext.ZoomToRectangle(rScreenRect);
						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
						rDocContext.SetPage(pDestination.Page.Index, false);
						rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Height);
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
						// The XYZ params are left, top and an optional zoom; indexes 0 and 1 are
						// read whenever the array exists. A missing zoom stays -1.
						float[] rXYZParams = pDestination.Params;
						Mirilix.Core.Graphics.BBPointF rOffset = Mirilix.Core.Graphics.BBPointF.Empty;
						float rNewScale = -1f;
						if (rXYZParams != null)
						{
							rOffset = new Mirilix.Core.Graphics.BBPointF(rXYZParams[0], rXYZParams[1]);
							if (rXYZParams.Length > 2)
								rNewScale = rXYZParams[2];
						}
						Mirilix.Core.Graphics.BBRectangleF rCropBox = pDestination.Page.CropBox;

						// PDF-6612: Seems weird but there exist a l ot of documents with this destination being meant as a fit to page
						//           We need to make that happend as the dest page will not have an appropriate scale specified. 
						if (Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Left, rOffset.X) &&
							Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Bottom, rOffset.Y) &&
							Mirilix.Core.Graphics.BBMath.Equals(rNewScale, 1.0f))
						{
							rDocContext.SetPage(pDestination.Page.Index, false);
							rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
						}
						else
						{
							// Offset at the crop box corner with a zoom of 0 or -1 means "keep
							// zoom", so the inherited scale is used and the remaining XYZ steps
							// are skipped by the break.
							if (Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Left, rOffset.X) &&
								Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Bottom, rOffset.Y))
							{
								// PDF-8312: If the offsets are valid but the scales are disabled, honor the inherited scale.
								if (Mirilix.Core.Graphics.BBMath.IsZero(rNewScale) ||
									Mirilix.Core.Graphics.BBMath.Equals(rNewScale, -1f))
								{
									rDocContext.SetPage(pDestination.Page.Index, rOffset, true, pInheritedScale, true);
									RefreshDisplay();
									break;
								}
							}

							// Only a positive zoom changes the scale; 0 and negative values leave
							// it as it is.
							if (rNewScale > 0.0f)
							{
								rDocContext.SetScale(rNewScale, Mirilix.Framework.View.ZoomFitEnu.Custom, false);
							}
							rDocContext.SetPage(pDestination.Page.Index, rOffset, true, rNewScale, true);
							if (rNewScale <= 0.0f)
							{
								// With no explicit zoom, a light canvas refresh redraws at the
								// position just set.
								rDocCanvas.LightRefresh(true);
							}
							RefreshDisplay();
						}
						break;
				}
			}

			if (pDestination.NextAction != null)
			{
				this.DoAction(pDestination.NextAction, null, false);
			}
			// Tells listeners when navigation targeted a document other than the one currently
			// shown.
			if (rDocContext.DocumentView != this.ActiveDocumentView)
				this.OnDocumentViewSwitch?.Invoke(rDocContext.Document);
		}
		// Perform an appropriate action based upon the destination type.
		public void DoDestination(DradeZa.Actions.Destination pDestination, DradeZa.Document pDoc, DradeZa.Page pPage, float pInheritedScale)
		{
			if (pDestination == null) return;
			DocumentContext rDocContext = this.FindDocumentContext(pDoc);
			if (rDocContext == null) return; // Not open
			DocumentCanvas rDocCanvas = rDocContext.DocumentCanvas as DocumentCanvas;

			if (pPage != null && rDocContext.Document == pDoc)
			{
				switch (pDestination.DesintationType)
				{
					case DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
						{
							rDocContext.SetPage(pPage.Index, false);
							rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
						{
							float rTop = 0f;
							bool rValidY = false;
							float?[] rOptionalParams = pDestination.ParamsNullable;
							if (rOptionalParams != null && rOptionalParams.Length > 0 && rOptionalParams[0] != null)
							{
								rTop = (float)rOptionalParams[0];
								rValidY = !Mirilix.Core.Graphics.BBMath.Equals(rTop, -32768f);
							}
							Mirilix.Core.Graphics.BBPointF rRelative = Mirilix.Core.Graphics.BBPointF.Empty;
							if (rValidY)
							{
								switch (pPage.Rotate)
								{
									case 0:
									case 180:
									default:
										rRelative = new Mirilix.Core.Graphics.BBPointF(0, rTop);
										break;
									case 90:
									case 270:
										rRelative = new Mirilix.Core.Graphics.BBPointF(rTop, 0);
										break;
								}
							}

							// A valid top keeps the current zoom value and only scrolls to it;
							// otherwise the page is fit to width.
							if (rValidY)	// Go, but no zoom change
							{
								rDocContext.SetScale(rDocContext.Scale, Mirilix.Framework.View.ZoomFitEnu.Width, false);
								rDocContext.SetPage(pPage.Index, rRelative, true, -1f, true);
							}
							else
							{
								rDocContext.SetPage(pPage.Index, false);
								rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Width);
							}
						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
						{
							rDocContext.SetPage(pPage.Index, false);

							float[] rParams = pDestination.Params;
							Mirilix.Core.Graphics.BBRectangleF rDocRect = new Mirilix.Core.Graphics.BBRectangleF(rParams[0], rParams[1], rParams[2] - rParams[0], rParams[3] - rParams[1]);
							Mirilix.Core.Graphics.BBRectangleF rScreenRect = rDocCanvas.PDFToScreen(rDocRect, rDocContext);
							rDocContext.ZoomToRectangle(rScreenRect);
						}
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
					case DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
						rDocContext.SetPage(pPage.Index, false);
						rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Height);
						break;
					case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
						float[] rXYZParams = pDestination.Params;
						Mirilix.Core.Graphics.BBPointF rOffset = Mirilix.Core.Graphics.BBPointF.Empty;
						float rNewScale = -1f;
						if (rXYZParams != null)
						{
							rOffset = new Mirilix.Core.Graphics.BBPointF(rXYZParams[0], rXYZParams[1]);
							if (rXYZParams.Length > 2)
								rNewScale = rXYZParams[2];
						}
						// The crop box is taken from the destination's own page, not from pPage,
						// for the fit-to-page and inherited-scale checks below.
						Mirilix.Core.Graphics.BBRectangleF rCropBox = pDestination.Page.CropBox;

						// PDF-6612: Seems weird but there exist a l ot of documents with this destination being meant as a fit to page
						//           We need to make that happend as the dest page will not have an appropriate scale specified. 
						if (Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Left, rOffset.X) &&
							Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Bottom, rOffset.Y) &&
							Mirilix.Core.Graphics.BBMath.Equals(rNewScale, 1.0f))
						{
							rDocContext.SetPage(pPage.Index, false);
							rDocContext.ZoomFit(Mirilix.Framework.View.ZoomFitEnu.Page);
						}
						else
						{
							if (Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Left, rOffset.X) &&
								Mirilix.Core.Graphics.BBMath.Equals(rCropBox.Bottom, rOffset.Y))
							{
								// PDF-8312: If the offsets are valid but the scales are disabled, honor the inherited scale.
								if (Mirilix.Core.Graphics.BBMath.IsZero(rNewScale) ||
									Mirilix.Core.Graphics.BBMath.Equals(rNewScale, -1f))
								{
									rDocContext.SetPage(pPage.Index, rOffset, true, pInheritedScale, true);
									RefreshDisplay();
									break;
								}
							}

							if (rNewScale > 0.0f)
							{
								rDocContext.SetScale(rNewScale, Mirilix.Framework.View.ZoomFitEnu.Custom, false);
							}
							rDocContext.SetPage(pPage.Index, rOffset, true, rNewScale, true);
							if (rNewScale <= 0.0f)
							{
								rDocCanvas.LightRefresh(true);
							}
							RefreshDisplay();
						}
						break;
				}
			}

			if (pDestination.NextAction != null)
			{
				this.DoAction(pDestination.NextAction, null, false);
			}
		}
		/// <summary>
		/// Runs one action and then, recursively, its Next chain. Navigation types go to
		/// DoDestination, page-set and DMS documents are resolved to page-set items where possible,
		/// and RedirectActionToURL sends launch and URI actions to LaunchURL. Anything else is left
		/// to the action's own Execute, followed by any refreshes its JavaScript event asks for.
		/// </summary>
		public void DoAction(DradeZa.Actions.AAction pAction, DradeZa.JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction)
		{
			if (pAction == null) return;

			// PDF-12121: Page Change on Open launches a modal print dialog
			// We currently don't invoke required because it appears there is no DocumentView yet
			if (pAction is DradeZa.Actions.ActionJavaScript && Redline.Core.GetInvoker().InvokeRequired)
			{
				// JavaScript actions are run synchronously on the main thread; the re-entered call
				// also handles the Next chain, so this call returns at once.
				Redline.Core.GetInvoker().Invoke(new System.Action(() => {  DoAction(pAction, pEvent, pIsOpenAction); }));
				return;
			}

			DocumentContext rDocContext = FindDocumentContext(pAction.Document);
			// Runs before any type dispatch, even when the document context is null.
			AddQuickActionToHistory(pAction, rDocContext);
			if (pAction is DradeZa.Actions.ActionGoTo)
			{
				if (rDocContext == null) return; // Document not open
				bool rHandled = false;

				// When the Sets tab holds a page set containing this document, the target page is
				// shown through its page-set item rather than the plain document view.
				if (DockTabs["Sets"] is Mirilix.Framework.Tabs.DockTabPageSet)
				{
					Mirilix.Framework.Tabs.DockTabPageSet rPageSetControl = DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
					if (rPageSetControl.IsInPageSet(pAction.Document))
					{
						DradeZa.Actions.Destination rDest = ((pAction as DradeZa.Actions.ActionGoTo).Destination);
						Mirilix.Framework.Tabs.PageSet.PageSetItem rPageSetItem = rPageSetControl.PageSetBEXFile.GetPageSetItem(rDest.Page, true);
						if (rPageSetItem != null)
						{
							rPageSetControl.PageSetBEXFile.ActivatePageSetItem(rPageSetItem);
							this.DoDestination(rDest, rPageSetItem.GetDocument(true, false), rPageSetItem.Page, rDocContext.Scale);
							rHandled = true;
						}
					}
				}
				if (!rHandled)
				{
					// Falls back to ordinary navigation when the page set didn't take the
					// destination.
					this.DoDestination(((pAction as DradeZa.Actions.ActionGoTo).Destination), rDocContext.Scale);
				}
			}
			else if (pAction is DradeZa.Actions.ActionGoToR)
			{
				if (rDocContext == null) return; // Document not open
				DradeZa.Actions.ActionGoToR rGoToRAction = pAction as DradeZa.Actions.ActionGoToR;
				if (this.RedirectActionToURL)
				{
					this.LaunchURL(rGoToRAction.RemoteFileName, rGoToRAction.NewWinodwFlag, true);
				}
				else
				{
					bool rHandled = false;

					if (DockTabs["Sets"] is Mirilix.Framework.Tabs.DockTabPageSet)
					{
						Mirilix.Framework.Tabs.DockTabPageSet rPageSetControl = DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;
						if (rPageSetControl != null)
						{
							// A link is routed through the page set if either the source or the
							// already-loaded remote document belongs to it. The remote document is
							// then looked up there by its full file name.
							if (rPageSetControl.IsInPageSet(pAction.Document) || rPageSetControl.IsInPageSet(rGoToRAction.RemoteDocument))
							{
								string rRemoteFileName = rGoToRAction.RemoteFullFileName(true);
								DradeZa.Document rDoc = rPageSetControl.PageSetBEXFile.GetDocument(rRemoteFileName, false, true);
								if (rDoc == null && !rPageSetControl.IsInPageSet(pAction.Document))
									rDoc = rPageSetControl.PageSetBEXFile.GetDocument(rRemoteFileName, false, true);
								if (rDoc != null)
								{
									// Binding the page-set document to the action first lets
									// RemoteDestination resolve to a page from that document.
									rGoToRAction.RemoteDocument = rDoc;
									Mirilix.Framework.Tabs.PageSet.PageSetItem rPageSetItem = rPageSetControl.PageSetBEXFile != null ?
										rPageSetControl.PageSetBEXFile.GetPageSetItem(rGoToRAction.RemoteDestination.Page, true) : null;
									if (rPageSetItem != null)
									{
										rHandled = true;
										rPageSetControl.PageSetBEXFile.ActivatePageSetItem(rPageSetItem);
										this.DoDestination(rGoToRAction.RemoteDestination, rPageSetItem.GetDocument(true, false), rPageSetItem.Page, rDocContext.Scale);
									}
								}
							}

						}
					}
					if (!rHandled)
					{
						DradeZa.Document rDoc;
						// Only when the action cannot load its target itself is the file opened
						// through the DMS manager; relative links inside a DMS document are
						// resolved against the DMS first.
						if (!rGoToRAction.TryLoadRemoteDocument(out rDoc))
						{
							string rRemoteFileName = rGoToRAction.RemoteFullFileName(false);
							if (!String.IsNullOrEmpty(rRemoteFileName))
							{
								if (rGoToRAction.IsRelative && rGoToRAction.Document.DMSDocument != null)
								{
									rRemoteFileName = ((rGoToRAction.Document.DMSDocument) as Mirilix.Framework.DMS.ADMSDocument).DMS.BuildFullPath(rRemoteFileName);
								}

								DradeZa.Documents.DocumentOpenResultEnu rOpenResult;
								rDoc = ((Mirilix.Windows.DMS.IWinDMSManager)DMSManager).Open(rRemoteFileName, true, false, out rOpenResult, null, false, true, true, default(System.Threading.CancellationToken));
								rGoToRAction.RemoteDocument = rDoc;
							}
						}

						if (rDoc != null)
						{
							DocumentContext rOpenDocContext = this.FindDocumentContext(rDoc);
							// A plain click activates the target and navigates now, using the
							// source document's scale. With CTRL held, the action is stored as
							// PendingAction on the target's context and nothing is activated.
							if (!InputManager.CTRLDown)
							{
								if (rOpenDocContext != null)
									rOpenDocContext.PendingAction = null;
								this.ActivateDocument(rDoc);
								this.DoDestination(rGoToRAction.RemoteDestination, rDocContext.Scale);
							}
							else if (rOpenDocContext != null)
								rOpenDocContext.PendingAction = rGoToRAction;
						}
					}
				}
			}
			else if (pAction is DradeZa.Actions.ActionGoToE)
			{
				DradeZa.Actions.ActionGoToE rAction = pAction as DradeZa.Actions.ActionGoToE;
				try
				{
					if (rAction.Execute(null, pIsOpenAction))
					{
						if (rAction.TargetDocument != this.ActiveDocument)
						{
							this.ActivateDocument(rAction.TargetDocument);
						}

						// Uses the source document's scale, or 1 when the action's document has no
						// context.
						this.DoDestination(rAction.TargetDestination, rDocContext?.Scale ?? 1f);
					}
				}
				finally
				{
					// Clear runs even if Execute or navigation throws.
					rAction.Clear();
				}
			}
			else if (pAction is DradeZa.Actions.ActionNamed)
			{
				if (rDocContext == null) return; // Document not open
				DradeZa.Actions.ActionNamed rNamedAction = pAction as DradeZa.Actions.ActionNamed;
				switch (rNamedAction.Name)
				{
					// Common named actions map to built-in viewer commands; any other name is
					// passed to ExecuteNamedAction.
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.FirstPage: rDocContext.FirstPage(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.LastPage: rDocContext.LastPage(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.NextPage: rDocContext.NextPage(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.PrevPage: rDocContext.PrevPage(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.Print: this.Print(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.SaveAs: this.SaveAs(SaveAsType.PDF); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.GoBack: this.PreviousView(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.SendMail: rNamedAction.DoSendMail(); break;
					case DradeZa.Actions.ActionNamed.ActionNamedEnu.GoToPage: this.GoToPage(); break;
					default:
						this.ExecuteNamedAction(rNamedAction);
						break;
				}
			}
			else if (this.RedirectActionToURL && pAction is DradeZa.Actions.ActionLaunch)
			{
				DradeZa.Actions.ActionLaunch rAction = pAction as DradeZa.Actions.ActionLaunch;
				string rFile, rDirectory;
				if (rAction.GetPath(out rFile, out rDirectory))
				{
					this.LaunchURL(rFile, rAction.NewWinodwFlag, true);
				}
			}
			else if (this.RedirectActionToURL && pAction is DradeZa.Actions.ActionURI)
			{
				DradeZa.Actions.ActionURI rAction = pAction as DradeZa.Actions.ActionURI;
				bool rWebPage = !rAction.TextDescription.StartsWith("www.", StringComparison.OrdinalIgnoreCase);
				this.LaunchURL(rAction.TextDescription, true, rWebPage);
			}
			else if (pAction is DradeZa.Actions.ActionSheetLink)
			{
				pAction.Execute(pEvent, pIsOpenAction);
			}
			else
			{
				bool rRefreshDisplay = false;

				bool rLaunchHandled = false;
				if (DockTabs["Sets"] is Mirilix.Framework.Tabs.DockTabPageSet)
				{
					Mirilix.Framework.Tabs.DockTabPageSet rPageSet = DockTabs["Sets"] as Mirilix.Framework.Tabs.DockTabPageSet;

					// Inside a page set, launch and URI targets that are already set members are
					// activated in place. The action's own Execute then runs only if no item was
					// found.
					if (pAction is DradeZa.Actions.ActionLaunch)
					{
						DradeZa.Actions.ActionLaunch rLaunchAction = pAction as DradeZa.Actions.ActionLaunch;
						if (rPageSet.IsInPageSet(pAction.Document))
						{
							string rFile, rFileDirectory;
							if (rLaunchAction.GetPath(out rFile, out rFileDirectory))
							{
								if (rLaunchAction.Document.DMSDocument != null)
								{
									//so for DMS, append remote file name and then call ProjectWise
									int rLength = rLaunchAction.Document.DMSDocument.FileNameOnly.Length;
									string rRemotePreFix = rLaunchAction.Document.DMSDocument.RemoteFilePathDisplay;
									rRemotePreFix = rRemotePreFix.Substring(0, rRemotePreFix.Length - rLength);
									rFile = rRemotePreFix + rFile;

									if (Mirilix.Framework.DMS.DMSManager.IsProjectWise(rLaunchAction.Document.DMSDocument.RemoteFilePath))
									{
										DradeZa.Documents.DocumentOpenResultEnu rResult;
										// When the remote path passes the DMS check above, the
										// document is opened so its remote path can be matched
										// against the page set; if the open fails, an empty path
										// is used.
										var rOpenDoc = DMSManager.OpenDMSDocument(rFile, false, false, true, out rResult, false, false, int.MaxValue);
										if (rOpenDoc != null)
											rFile = rOpenDoc.RemoteFilePath;
										else
											rFile = "";
									}
								}
								else
									rFile = Mirilix.Core.Utilities.Win32Util.GetFullPath(System.IO.Path.GetDirectoryName(rLaunchAction.Document.BaseFileName), rFile);

								var rItem = rPageSet.PageSetBEXFile.GetPageSetItem(rFile, 0, true);
								if (rItem != null)
								{
									//Activate the first
									rLaunchHandled = true;
									rPageSet.PageSetBEXFile.ActivatePageSetItem(rItem);
								}
							}
						}
					}
					else if (pAction is DradeZa.Actions.ActionURI)
					{
						DradeZa.Actions.ActionURI rAction = pAction as DradeZa.Actions.ActionURI;
						if (rPageSet.PageSetBEXFile != null)
						{
							string rURI = rAction.TextDescription;

							DradeZa.Documents.DocumentOpenResultEnu rResult;
							bool rCancelled;
							var rDoc = DMSManager.OpenDMSDocumentWithCancel(rURI, false, false, false, out rResult, out rCancelled);

							// On cancel, the Next action runs here and the method returns, so the
							// shared Next call at the end does not run it a second time.
							if (rCancelled)
							{
								// When cancelled, skip this action and continue with the next one.
								if (pAction.Next != null)
									this.DoAction(pAction.Next, pEvent, false);
								return;
							}

							if (rDoc != null)
								rURI = rDoc.RemoteFilePath;

							var rItem = rPageSet.PageSetBEXFile.GetPageSetItem(rURI, 0, true);
							if (rItem != null)
							{
								rLaunchHandled = true;
								rPageSet.PageSetBEXFile.ActivatePageSetItem(rItem);
							}
						}
					}
				}

				if (!rLaunchHandled)
					pAction.Execute(pEvent, pIsOpenAction);

				// The event can ask for document and display refreshes, both for itself and for
				// each document it processed. The display is redrawn at most once, while a
				// document refresh happens for each item that asks for one.
				if (pEvent != null)
				{
					if (rDocContext != null && pEvent.RefreshDocument)
						RefreshDocumentAndTabs(rDocContext.Document);
					if (pEvent.RefreshDisplay)
					{
						rRefreshDisplay = true;
						RefreshDisplay();
					}
					foreach (DradeZa.JavaScript.JavaScriptEventProcessedDocumentItem rItem in pEvent.ProcessedDocuments)
					{
						if (rItem.RefreshDocument)
							RefreshDocumentAndTabs(rItem.Document);
						if (rItem.RefreshDisplay && rRefreshDisplay == false)
						{
							rRefreshDisplay = true;
							RefreshDisplay();
						}
					}
				}
			}

			// The next action
			DradeZa.Actions.AAction rNext = pAction.Next;
			if (rNext != null)
			{
				// Chained actions run with the same event but never as the open action.
				this.DoAction(rNext, pEvent, false);
			}
		}

		/// <summary>
		/// Records a history entry only when the action's exact runtime type is one of the three
		/// go-to types, so derived types are not matched.
		/// </summary>
		private void AddQuickActionToHistory(DradeZa.Actions.AAction pAction, DocumentContext pDocumentContext)
		{
			if (Array.Exists(new Type[] { typeof(DradeZa.Actions.ActionGoTo), typeof(DradeZa.Actions.ActionGoToR), typeof(DradeZa.Actions.ActionGoToE) },
				actionType => actionType == pAction.GetType()
			))
			{
				this.AddQuickActionToHistory(pDocumentContext);
			}
		}
		/// <summary>
		/// Adds the given context to the main workspace's history; the caller may pass null.
		/// </summary>
		internal void AddQuickActionToHistory(DocumentContext pDocumentContext)
		{
			Application.MainWorkspaceContainerControl.AddHistoryItem(pDocumentContext);
		}
	}
}
