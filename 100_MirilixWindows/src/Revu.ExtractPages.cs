/*
 * Helper methods on the main window that collect input by running a named interaction and blocking
 * until the user finishes, plus page extraction into new PDF files. GetPoints, GetRectangle,
 * GetSpace, GetRegion and GetColor share one pattern: start the interaction through InputManager,
 * pump the Windows Forms message loop every 50 ms while its status is InProgress, read the result
 * from whichever document view is active afterwards, and reset input in a finally block.
 * GetRegionPoints brings a page-range item's document and preview page forward, shows an
 * instruction banner, then calls GetRegion through Revu.Application. ExtractPages copies pages
 * into new documents, rewrites their GoTo hyperlinks through ExtractPages_UpdateHyperlinks, saves
 * and closes them through the main-thread invoker, can upload them to a DMS folder, and can then
 * delete the source pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Autoalignment;
using Mirilix.Core;
using Mirilix.Core.Application;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.XFA;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Remote;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.ViewModel.Core;
using SelviDex.Toolchest;
using Mirilix.Studio.Client;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Windows.View.Input.Spaces;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using DradeZa.OptionalContent;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View.Input.Get;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using GetStatusEnu = Mirilix.Framework.View.Input.Get.GetStatusEnu;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

	public partial class Revu : Mirilix.Framework.Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
	{
		/// <summary>
		/// Returns false with a message only when no visible tab holds the item's document. On
		/// success the item's region is replaced and its range collapses to the page where the
		/// region was drawn; a cancelled selection returns false with oMessage left null.
		/// </summary>
		public bool GetRegionPoints(IPageRangeAlignedDocItem pPageRangeItem, out string oMessage)
		{
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			oMessage = null;
			// This branch also runs when no document is active at all.
			if (activeDocumentContext == null || activeDocumentContext.Document != pPageRangeItem.Document)
			{
				// The first visible tab of the document is used, its workspace is activated only
				// if it is not already the active one, and then the tab itself is made active.
				PDFTabHeaderControl pdftabHeaderControl = Revu.Application.MainWorkspaceContainerControl.TryGetTabFirstVisible(pPageRangeItem.Document);
				if (pdftabHeaderControl == null)
				{
					oMessage = Mirilix.Core.Localization.CoreLoc.Translated.ErrStrUnexpectedError;
					return false;
				}
				if (pdftabHeaderControl.WorkspaceControl != Revu.Application.ActiveWorkspaceControl)
				{
					Revu.Application.MainWorkspaceContainerControl.DoActivate(pdftabHeaderControl.WorkspaceControl);
				}
				pdftabHeaderControl.WorkspaceControl.ActiveTabHeader = pdftabHeaderControl;
			}
			// Read again after the tab switch, so the banner and page change below apply to the
			// context that is active now rather than the one read earlier.
			DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
			// The region is drawn on the item's preview page, so that page is shown first.
			if (documentContext.ActivePage != pPageRangeItem.PreviewPage)
			{
				documentContext.SetActivePageIndex(pPageRangeItem.PreviewPage.Index);
			}
			Mirilix.Windows.View.Banner.Info bannerInfo = default(Mirilix.Windows.View.Banner.Info);
			bannerInfo.buttons = Mirilix.Windows.View.Banner.ButtonsEnu.None;
			bannerInfo.message = Mirilix.Core.Localization.CoreLoc.Translated.StrSelectRegionInstructions;
			bannerInfo.closeButtonText = Mirilix.Core.Localization.CoreLoc.Translated.StrESC;
			// The ESC button only resets the interaction; the banner itself is hidden in the
			// finally block below.
			bannerInfo.closeButtonEventHandler = delegate(object sender, EventArgs eventArgs)
			{
				InputManager.SetDefaultInteraction();
			};
			documentContext.BannerInfo = bannerInfo;
			documentContext.ShowBanner = true;
			// Redraws the canvas so the banner is visible before GetRegion starts blocking.
			documentContext.DocumentView.DocumentCanvas.LightRefresh(true);
			bool result;
			try
			{
				BBPointF[] regionPoints;
				Page page;
				// Document switching is off, so the region has to be drawn in the document that
				// was just activated.
				bool hasRegion = Revu.Application.GetRegion(out page, out regionPoints, false);
				if (hasRegion)
				{
					pPageRangeItem.Region = regionPoints;
					// The page comes from GetRegion, which reads the active page after completion,
					// so the range follows the page the user actually drew on.
					pPageRangeItem.ForceRangeToSinglePage(page.Index);
				}
				result = hasRegion;
			}
			finally
			{
				// Runs whether the selection completed, was cancelled or threw.
				documentContext.DocumentView.HideAllSimilarBanners();
			}
			return result;
		}

		/// <summary>
		/// Picks pPointCount points, optionally drawing them and showing points already chosen in
		/// another document with that document's rotation. Duplicate points are refused with a
		/// warning and a false result. For a destination document whose page UserUnit is not 1, the
		/// points are divided by UserUnit before being returned.
		/// </summary>
		public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, List<BBPointF> pOtherDocsPoints, int pOtherDocRotation, bool pIsDestDoc, out BBPointF[] pPoints, bool pDrawPoints = true)
		{
			bool snapToContent = APreferences.Keg.SnapToContent;
			bool result;
			try
			{
				// The alignment snap setting stands in for the normal snap setting only while
				// points are picked; the saved value is put back in the finally block even when an
				// exception occurs.
				APreferences.Keg.SnapToContent = APreferences.Keg.SnapToContentAlignment;
				pPage = null;
				pPoints = null;
				DocumentView activeDocumentView = this.ActiveDocumentView;
				activeDocumentView.DocumentCanvas.Focus();
				InputManager.SetCurrentInteraction("GetPoints");
				// The as-cast yields null when the current interaction is not a GetPDFPoints, and
				// the method then returns false.
				GetPDFPoints getPDFPoints = InputManager.CurrentInteraction as GetPDFPoints;
				if (getPDFPoints == null)
				{
					pPage = null;
					pPoints = null;
					result = false;
				}
				else
				{
					getPDFPoints.PointCount = pPointCount;
					getPDFPoints.AllowDocumentSwitching = pAllowDocumentSwitching;
					getPDFPoints.OldPoints = pOtherDocsPoints;
					getPDFPoints.OldRotation = pOtherDocRotation;
					getPDFPoints.DrawPoints = pDrawPoints;
					// DoEvents lets the UI thread process the mouse and keyboard messages that
					// drive the interaction while this call blocks, and the 50 ms sleep keeps the
					// loop from spinning; the status can only change through those messages, so
					// this must run on the UI thread.
					while (getPDFPoints.Status == GetStatusEnu.InProgress)
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(50);
					}
					if (getPDFPoints.Status != GetStatusEnu.Complete)
					{
						pPage = null;
						pPoints = null;
						result = false;
					}
					else
					{
						// The view is read again because document switching may have let the user
						// pick points in another document; the page returned belongs to that view.
						DocumentView activeDocumentView2 = this.ActiveDocumentView;
						DocumentContext documentContext = activeDocumentView2.DocumentContext;
						if (documentContext == null)
						{
							pPage = null;
							pPoints = null;
							result = false;
						}
						else
						{
							pPage = documentContext.ActivePage;
							if (!getPDFPoints.PointsUnique())
							{
								// The warning goes through DialogShowAgainManager under the key
								// given here, and the call then returns false with no points.
								DialogShowAgainManager.ShowDialog(Mirilix.Framework.Dialogs.DialogQuestion.DialogQuestionEnum.OK, Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum.Warn, Mirilix.Core.Localization.CoreLoc.Translated.WarnAlignPoints, "OverlayAlignPointsWarningMsg");
								pPage = null;
								pPoints = null;
								result = false;
							}
							else
							{
								pPoints = getPDFPoints.AquirePoints();
								// Example: with UserUnit 2 the scale is 0.5, so a picked point
								// (100, 40) is returned as (50, 20).
								if (pIsDestDoc && pPage != null && pPage.UserUnit != 1f)
								{
									float userUnitScale = 1f / documentContext.ActivePage.UserUnit;
									for (int i = 0; i < pPoints.Length; i++)
									{
										pPoints[i] = new BBPointF(pPoints[i].X * userUnitScale, pPoints[i].Y * userUnitScale);
									}
								}
								// When the points were picked in another view, the starting view
								// is activated again before returning.
								if (activeDocumentView != activeDocumentView2)
								{
									this.DoActivate(activeDocumentView);
								}
								result = true;
							}
						}
					}
				}
			}
			finally
			{
				APreferences.Keg.SnapToContent = snapToContent;
				// Every path, including the early false return, leaves input in the default
				// interaction.
				InputManager.SetDefaultInteraction();
			}
			return result;
		}

		/// <summary>
		/// Picks a rectangle, optionally after moving to page pSetActivePage and showing an
		/// instruction banner. When document switching is not allowed, the other tab headers are
		/// disabled for the duration of the pick and re-enabled in the outer finally under the same
		/// condition.
		/// </summary>
		public bool GetRectangle(out Page pPage, out BBRectangleF pRectangle, bool pAllowDocumentSwitching = false, int pSetActivePage = -1, bool pShowBanner = false)
		{
			bool result;
			try
			{
				DocumentView activeDocumentView = this.ActiveDocumentView;
				activeDocumentView.DocumentCanvas.Focus();
				// The default of -1 keeps the current page; any index of 0 or more is passed to
				// SetPage.
				if (pSetActivePage > -1)
				{
					this.ActiveDocumentContext.SetPage(pSetActivePage, true);
				}
				GetPDFRectangle getPDFRectangle;
				try
				{
					InputManager.SetCurrentInteraction("GetRectangle");
					if (pShowBanner)
					{
						Mirilix.Windows.View.Banner.Info bannerInfo = default(Mirilix.Windows.View.Banner.Info);
						bannerInfo.buttons = Mirilix.Windows.View.Banner.ButtonsEnu.None;
						bannerInfo.closeButtonText = Mirilix.Core.Localization.CoreLoc.Translated.StrESC;
						bannerInfo.closeButtonEventHandler = delegate(object sender, EventArgs eventArgs)
						{
							InputManager.SetDefaultInteraction();
						};
						bannerInfo.message = Mirilix.Core.Localization.CoreLoc.Translated.StrSelectRectangleInstructions;
						Redline.Core.ActiveDocumentContext.BannerInfo = bannerInfo;
						Redline.Core.ActiveDocumentContext.ShowBanner = true;
						Redline.Core.ActiveDocumentContext.DocumentView.DocumentCanvas.LightRefresh(true);
					}
					getPDFRectangle = (InputManager.CurrentInteraction as GetPDFRectangle);
					if (getPDFRectangle == null)
					{
						pPage = null;
						pRectangle = BBRectangleF.Empty;
						// Returning here still runs both finally blocks, so the banner is hidden,
						// the tabs are re-enabled and the default interaction is restored.
						return false;
					}
					getPDFRectangle.AllowDocumentSwitching = pAllowDocumentSwitching;
					if (!pAllowDocumentSwitching && this.MainWorkspaceContainerControl != null)
					{
						this.MainWorkspaceContainerControl.DisableNonActiveTabHeaders();
					}
					// When pShowBanner is false this also switches off any banner already flagged
					// on the active context.
					Redline.Core.ActiveDocumentContext.ShowBanner = pShowBanner;
					while (getPDFRectangle.Status == GetStatusEnu.InProgress)
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(50);
					}
				}
				finally
				{
					if (pShowBanner)
					{
						// The banner flag is cleared only while the rectangle interaction is still
						// current, but similar banners are hidden in either case.
						GetPDFRectangle getPDFRectangle2 = InputManager.CurrentInteraction as GetPDFRectangle;
						if (getPDFRectangle2 != null)
						{
							Redline.Core.ActiveDocumentContext.ShowBanner = false;
						}
						Redline.Core.ActiveDocumentContext.DocumentView.HideAllSimilarBanners();
					}
				}
				if (getPDFRectangle.Status != GetStatusEnu.Complete)
				{
					pPage = null;
					pRectangle = BBRectangleF.Empty;
					result = false;
				}
				else
				{
					// As in GetPoints, the result is read from the view that is active after the
					// pick, and the starting view is activated again afterwards.
					DocumentView activeDocumentView2 = this.ActiveDocumentView;
					DocumentContext documentContext = activeDocumentView2.DocumentContext;
					if (documentContext == null)
					{
						pPage = null;
						pRectangle = BBRectangleF.Empty;
						result = false;
					}
					else
					{
						pPage = documentContext.ActivePage;
						pRectangle = getPDFRectangle.AquireRectangle();
						if (activeDocumentView != activeDocumentView2)
						{
							this.DoActivate(activeDocumentView);
						}
						result = true;
					}
				}
			}
			finally
			{
				if (!pAllowDocumentSwitching && this.MainWorkspaceContainerControl != null)
				{
					this.MainWorkspaceContainerControl.EnableAllTabHeaders();
				}
				InputManager.SetDefaultInteraction();
			}
			return result;
		}

		/// <summary>
		/// Runs the AddSpace interaction and returns the space it created together with the active
		/// page. An optional callback supplies the space name for each page; unlike the other
		/// pickers, this method does not focus the canvas and does not switch views back.
		/// </summary>
		public bool GetSpace(out Page pPage, out Space pSpace, Func<Page, string> getName = null)
		{
			bool result;
			try
			{
				InputManager.SetCurrentInteraction("AddSpace");
				AddSpace addSpace = InputManager.CurrentInteraction as AddSpace;
				if (addSpace == null)
				{
					pPage = null;
					pSpace = null;
					result = false;
				}
				else
				{
					if (getName != null)
					{
						addSpace.GetSpaceName = getName;
					}
					while (addSpace.Status == Mirilix.Windows.View.Input.Get.GetStatusEnu.InProgress)
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(50);
					}
					// The name callback is detached once the wait ends, whatever the outcome,
					// before the status is checked.
					addSpace.GetSpaceName = null;
					if (addSpace.Status != Mirilix.Windows.View.Input.Get.GetStatusEnu.Complete)
					{
						pPage = null;
						pSpace = null;
						result = false;
					}
					else
					{
						DocumentContext documentContext = this.ActiveDocumentView.DocumentContext;
						if (documentContext == null)
						{
							pPage = null;
							pSpace = null;
							result = false;
						}
						else
						{
							pPage = documentContext.ActivePage;
							pSpace = addSpace.NewSpace;
							result = true;
						}
					}
				}
			}
			finally
			{
				InputManager.SetDefaultInteraction();
			}
			return result;
		}

		/// <summary>
		/// Lets the user select a region of points and returns them with the page that is active
		/// when the selection completes; the starting view is activated again when the selection
		/// ended in another view.
		/// </summary>
		public bool GetRegion(out Page pPage, out BBPointF[] pPoint, bool pAllowDocumentSwitching)
		{
			bool result;
			try
			{
				DocumentView activeDocumentView = this.ActiveDocumentView;
				activeDocumentView.DocumentCanvas.Focus();
				InputManager.SetCurrentInteraction("SelectRegion");
				SelectRegion selectRegion = InputManager.CurrentInteraction as SelectRegion;
				if (selectRegion == null)
				{
					pPage = null;
					pPoint = null;
					result = false;
				}
				else
				{
					selectRegion.AllowDocumentSwitching = pAllowDocumentSwitching;
					while (selectRegion.Status == GetStatusEnu.InProgress)
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(50);
					}
					if (selectRegion.Status != GetStatusEnu.Complete)
					{
						pPage = null;
						pPoint = null;
						result = false;
					}
					else
					{
						DocumentView activeDocumentView2 = this.ActiveDocumentView;
						DocumentContext documentContext = activeDocumentView2.DocumentContext;
						if (documentContext == null)
						{
							pPage = null;
							pPoint = null;
							result = false;
						}
						else
						{
							pPage = documentContext.ActivePage;
							pPoint = selectRegion.AquirePoints();
							if (activeDocumentView != activeDocumentView2)
							{
								this.DoActivate(activeDocumentView);
							}
							result = true;
						}
					}
				}
			}
			finally
			{
				InputManager.SetDefaultInteraction();
			}
			return result;
		}

		/// <summary>
		/// Picks a colour from the canvas; every failure returns Transparent. Unlike the other
		/// pickers, the finally block pops the colour interaction when it is still current rather
		/// than setting the default interaction, and it always refreshes the view.
		/// </summary>
		public bool GetColor(out BBColor pColor)
		{
			string key = InputManager.CurrentInteraction.Key;
			bool result;
			try
			{
				DocumentCanvas activeDocumentCanvas = this.ActiveDocumentCanvas;
				activeDocumentCanvas.Focus();
				InputManager.SetCurrentInteraction("GetColor", true);
				// Invalidates the canvas so it repaints once the colour interaction is in place.
				activeDocumentCanvas.Invalidate();
				GetPDFColor getPDFColor = InputManager.CurrentInteraction as GetPDFColor;
				if (getPDFColor == null)
				{
					pColor = BBColor.Transparent;
					result = false;
				}
				else
				{
					while (getPDFColor.Status == GetStatusEnu.InProgress)
					{
						System.Windows.Forms.Application.DoEvents();
						Thread.Sleep(50);
					}
					if (getPDFColor.Status != GetStatusEnu.Complete)
					{
						pColor = BBColor.Transparent;
						result = false;
					}
					else
					{
						// The colour is acquired only while the active view still has a document
						// context; without one the result is Transparent and false.
						if (this.ActiveDocumentView.DocumentContext != null)
						{
							pColor = getPDFColor.AquireColor();
							return true;
						}
						pColor = BBColor.Transparent;
						result = false;
					}
				}
			}
			finally
			{
				if (InputManager.CurrentInteraction is GetPDFColor)
				{
					InputManager.PopInteraction();
				}
				// A canvas with no document context passes a null document to the refresh.
				this.DoViewRefresh((this.ActiveDocumentCanvas.DocumentContext != null) ? this.ActiveDocumentCanvas.DocumentContext.Document : null, GraphicsUtil.RefreshFlags.None);
			}
			return result;
		}

		/// <summary>
		/// Overload with a local cancel flag that nothing sets, no layer exclusion, no file
		/// attachment copying and no signature clearing hook.
		/// </summary>
		public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames, bool pDeletePages, int pProgressID, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths, bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool bCheckDigSig = true)
		{
			bool cancel = false;
			return this.ExtractPages(pDoc, pages, pDMSFolder, filenames, pDeletePages, pProgressID, ref cancel, pSplitItems, pUpdateToRelativePaths, pUpdateExistingRelativePaths, pOverwriteExistingFiles, false, bCheckDigSig, false);
		}

		/// <summary>
		/// Maps a source page index to its index after the extracted pages are deleted;
		/// pOriginalPages must be ascending, which the caller ensures by sorting. Example:
		/// extracted pages {1, 3, 6} and destination 5 give 5 − 2 = 3, because 1 and 3 lie before
		/// it and the loop stops at 6. A destination that is itself extracted, such as 3, returns
		/// 0.
		/// </summary>
		private int ExtractPages_UpdateHyperlinksForDeletedPages(int pDestinationPageBeforeDelete, IEnumerable<int> pOriginalPages, bool pDeletePages)
		{
			if (!pDeletePages)
			{
				return pDestinationPageBeforeDelete;
			}
			int deletedBefore = 0;
			foreach (int originalPage in pOriginalPages)
			{
				if (originalPage >= pDestinationPageBeforeDelete)
				{
					if (originalPage == pDestinationPageBeforeDelete)
					{
						return 0;
					}
					break;
				}
				else
				{
					deletedBefore++;
				}
			}
			return pDestinationPageBeforeDelete - deletedBefore;
		}

		/// <summary>
		/// Rewrites the GoTo hyperlinks on the new document's pages. The links on the original
		/// pages and on their copies are collected in the same order and paired by position. A link
		/// whose target page went to another split file becomes a link into that file, and a link
		/// whose target stayed in the source document becomes a link back to it, with the page
		/// shifted for deletions.
		/// </summary>
		private void ExtractPages_UpdateHyperlinks(Page pPage, string pSourceFileName, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths, List<int> pOriginalPages, Document pOriginalDoc, bool pDeletePages)
		{
			// The new document has to hold exactly one page per original page, or this throws;
			// callers catch and log it, so extraction goes on without link changes.
			if (pPage.Document.DocCatalog.Pages.Count != pOriginalPages.Count)
			{
				throw new InvalidOperationException();
			}
			if (pSplitItems == null)
			{
				return;
			}
			// Sorted in place, so the caller's list stays sorted afterwards. Original page originalPage is
			// paired with new page newPageIndex, which holds only when the pages were inserted in ascending
			// order.
			pOriginalPages.Sort();
			IList<AnnotationHyperlink> list = new List<AnnotationHyperlink>();
			IList<AnnotationHyperlink> list2 = new List<AnnotationHyperlink>();
			int newPageIndex = 0;
			foreach (int originalPage in pOriginalPages)
			{
				Page page = pOriginalDoc.DocCatalog.Pages[originalPage];
				page.Annotations.Load(false, true);
				foreach (Annotation annotation in page.Annotations)
				{
					if (annotation is AnnotationHyperlink && annotation.ActionClick is ActionGoTo)
					{
						list.Add(annotation as AnnotationHyperlink);
					}
				}
				Page page2 = pPage.Document.DocCatalog.Pages[newPageIndex++];
				page2.Annotations.Load(true, true);
				foreach (Annotation annotation2 in page2.Annotations)
				{
					if (annotation2 is AnnotationHyperlink && annotation2.ActionClick is ActionGoTo)
					{
						list2.Add(annotation2 as AnnotationHyperlink);
					}
				}
			}
			// Pairing by position depends on the copies keeping the same GoTo hyperlinks in the
			// same order; differing counts throw before any link is changed.
			if (list2.Count != list.Count)
			{
				throw new InvalidOperationException();
			}
			for (int i = 0; i < list2.Count; i++)
			{
				Destination destination = (list[i].ActionClick as ActionGoTo).Destination;
				if (destination != null && destination.Page != null)
				{
					// The first split item from the same source document that lists the target
					// page wins; documents are compared by reference.
					SplitItem splitItem = null;
					using (List<SplitItem>.Enumerator enumerator = pSplitItems.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							SplitItem splitItem2 = enumerator.Current;
							if (splitItem2.SourceDocument == pOriginalDoc && splitItem2.Pages.Contains(destination.Page.Index))
							{
								splitItem = splitItem2;
								break;
							}
						}
					}
					if (splitItem != null)
					{
						int i2;
						// i2 ends as the target page's position in the split item's page list, and
						// that position is written as the page number in the target file. Example:
						// Pages {4, 7, 9} and target page 7 give i2 = 1.
						for (i2 = 0; i2 < splitItem.Pages.Count; i2++)
						{
							if (splitItem.Pages[i2] == destination.Page.Index)
							{
								break;
							}
						}
						// pSourceFileName is the name of the file being written, so a target
						// inside this same file keeps its internal GoTo link unchanged.
						if (!(pSourceFileName == splitItem.FileName))
						{
							bool isRelative = pUpdateToRelativePaths;
							bool supportsGoToR = true;
							// The initial values of isRelative and supportsGoToR are overwritten
							// by the out parameters.
							string destinationPath = PDFFactory.Worker.GetPDFPathResolver().ResolveActionDestinationPath(pPage, pSourceFileName, pUpdateToRelativePaths, splitItem.FileName, out isRelative, out supportsGoToR);
							// supportsGoToR from the resolver chooses between a remote page link and a
							// plain launch of the file, which carries no page.
							if (supportsGoToR)
							{
								ActionGoToR actionGoToR = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
								actionGoToR.EditRaw(i2, destinationPath, isRelative, destination.DesintationType, destination.Params, false);
								list2[i].DeleteAllChildren();
								list2[i].ActionClick = actionGoToR;
							}
							else
							{
								ActionLaunch actionLaunch = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
								actionLaunch.Edit(destinationPath);
								list2[i].DeleteAllChildren();
								list2[i].ActionClick = actionLaunch;
							}
						}
					}
					else
					{
						// A target page that is in no split file stays in the source document. The
						// first split item from the same source supplies the name the path is
						// resolved from, and the new document's own name is used when none
						// matches.
						string fileName = pPage.Document.FileName;
						foreach (SplitItem splitItem3 in pSplitItems)
						{
							if (splitItem3.SourceDocument == pOriginalDoc)
							{
								fileName = splitItem3.FileName;
								break;
							}
						}
						bool originalIsRelative;
						bool originalSupportsGoToR;
						string originalPath = PDFFactory.Worker.GetPDFPathResolver().ResolveActionDestinationPath(pPage, fileName, pUpdateToRelativePaths, pOriginalDoc.FileName, out originalIsRelative, out originalSupportsGoToR);
						if (originalSupportsGoToR)
						{
							ActionGoToR actionGoToR2 = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
							// The target page is shifted for any extracted pages that are deleted
							// before it, so the link still lands on the same content in the
							// shortened source.
							actionGoToR2.EditRaw(this.ExtractPages_UpdateHyperlinksForDeletedPages(destination.Page.Index, pOriginalPages, pDeletePages), originalPath, originalIsRelative, destination.DesintationType, destination.Params, false);
							list2[i].DeleteAllChildren();
							list2[i].ActionClick = actionGoToR2;
						}
						else
						{
							ActionLaunch actionLaunch2 = AAction.CreateAction(pPage.Document, AAction.ActionTypeEnu.Launch) as ActionLaunch;
							actionLaunch2.Edit(originalPath);
							list2[i].DeleteAllChildren();
							list2[i].ActionClick = actionLaunch2;
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies pages into new PDF files. With several file names there is one file per page, in
		/// the same order, and with one name all pages go into that file. Returns false on bad
		/// arguments, a failed insert or save, a failed DMS upload in single-file mode or when
		/// pages are to be deleted, cancellation, or a failed deletion.
		/// </summary>
		public bool ExtractPages(Document pDoc, List<int> pages, ADMSFolder pDMSFolder, List<string> filenames, bool pDeletePages, int pProgressID, ref bool pCancel, List<SplitItem> pSplitItems, bool pUpdateToRelativePaths, bool pUpdateExistingRelativePaths, bool pOverwriteExistingFiles, bool pExcludeLayersWithoutMarkup = false, bool bCheckDigSig = true, bool bCopyFileAttach = false)
		{
			bool result;
			try
			{
				OCGroup activeOCGroup = pDoc.ActiveOCGroup;
				// Saves, closes, remote markup commits and the tab refresh below all go through
				// this invoker.
				IMainThreadInvoker invoker = this.GetInvoker();
				Document document = null;
				bool success = true;
				if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
				{
					result = false;
				}
				else
				{
					// With several names, the counts of names and pages must match; with exactly
					// one name, all pages go into a single file.
					if (filenames.Count > 1)
					{
						if (filenames.Count != pages.Count)
						{
							result = false;
						}
						else
						{
							// One Documents collection holds every per-page file; CloseAll runs at
							// the end and on failure or cancellation.
							Documents documents = new Documents(null);
							for (int i = 0; i < pages.Count; i++)
							{
								string fileName = filenames[i];
								if (pDMSFolder != null)
								{
									// With a DMS folder, the file is written to a temporary name
									// from that folder and uploaded further down under that same
									// name.
									fileName = pDMSFolder.GetTempFileName(fileName);
								}
								List<int> list = new List<int>();
								list.Add(pages[i]);
								document = documents.CreateNewDocument(fileName, false);
								document.CopyDocDataForExtract(pDoc, pExcludeLayersWithoutMarkup);
								if (!document.DocCatalog.Pages.Insert(0, pDoc, list, false, bCopyFileAttach, false, true, false, pProgressID, bCheckDigSig))
								{
									invoker.Invoke(new Action<Document, bool, bool, bool>(documents.Close), document, true, false, false);
									invoker.Invoke(new HandlerBoolBool(documents.CloseAll), false, true);
									return false;
								}
								try
								{
									// The name from filenames, not the temporary path, is passed,
									// so links are compared and resolved against the final file
									// names. A failure here is logged silently, and the page is
									// still saved with its links unchanged.
									this.ExtractPages_UpdateHyperlinks(document.DocCatalog.Pages[0], filenames[i], pSplitItems, pUpdateToRelativePaths, list, pDoc, pDeletePages);
								}
								catch (Exception pX)
								{
									PDFUtil.Report.ErrSilent(pX);
								}
								if (pUpdateExistingRelativePaths)
								{
									try
									{
										UpdateHyperlinkPageMap updateHyperlinkPageMap = new UpdateHyperlinkPageMap();
										// Entry j pairs source page list[j] with new page j; with
										// one page per file this loop runs once.
										for (int j = 0; j < document.DocCatalog.Pages.Count; j++)
										{
											updateHyperlinkPageMap.AddPageMapEntry(pDoc.DocCatalog.Pages[list[j]], document.DocCatalog.Pages[j]);
										}
										UpdateHyperlinks.InsertPages_RebuildHyperlinks(document, documents, updateHyperlinkPageMap, null, null, false);
									}
									catch (Exception pX2)
									{
										PDFUtil.Report.ErrSilent(pX2);
									}
								}
								// Markups of a remote source document are committed into the new
								// document before it is saved.
								if (pDoc.RemoteDocument != null)
								{
									invoker.Invoke(new ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups), new object[]
									{
										document,
										list
									});
								}
								// Save and close run through the invoker on the main thread. A
								// failed save clears success, while the remaining files are still
								// written.
								success &= (bool)invoker.Invoke(new HandlerSave(document.Save), new object[]
								{
									APreferences.Keg.DocumentSaveMode,
									-1
								});
								// Each file is closed right after it is saved, so only one
								// extracted document is open at a time.
								invoker.Invoke(new Action<Document, bool, bool, bool>(documents.Close), new object[]
								{
									document,
									true,
									false,
									false
								});
								// This upload call is made directly, while the single-file branch
								// makes it through the invoker.
								if (pDMSFolder != null && pDMSFolder.CreateNewDocument(fileName, pOverwriteExistingFiles, true, false) == null)
								{
									// A failed upload blanks this entry instead of stopping, so
									// the caller can tell which files are missing, and no source
									// pages are deleted.
									filenames[i] = string.Empty;
									success &= !pDeletePages;
								}
								// Cancellation is checked after each file is finished; files
								// already saved are not removed here.
								if (pCancel)
								{
									invoker.Invoke(new HandlerBoolBool(documents.CloseAll), false, true);
									return false;
								}
							}
							invoker.Invoke(new HandlerBoolBool(documents.CloseAll), new object[]
							{
								false,
								true
							});
						}
					}
					else
					{
						string singleFileName;
						if (pDMSFolder != null)
						{
							singleFileName = pDMSFolder.GetTempFileName(filenames[0]);
						}
						else
						{
							singleFileName = filenames[0];
						}
						Documents documents2 = new Documents(null);
						// Only the single-file branch subscribes to OnShouldClearSignatures.
						documents2.OnShouldClearSignatures += this.Documents_OnShouldClearSignatures;
						document = documents2.CreateNewDocument(singleFileName, false);
						document.CopyDocDataForExtract(pDoc, pExcludeLayersWithoutMarkup);
						if (!document.DocCatalog.Pages.Insert(0, pDoc, pages, false, bCopyFileAttach, false, true, false, pProgressID, bCheckDigSig))
						{
							invoker.Invoke(new Action<Document, bool, bool, bool>(documents2.Close), document, true, false, false);
							invoker.Invoke(new HandlerBoolBool(documents2.CloseAll), false, true);
							return false;
						}
						else
						{
							if (pUpdateExistingRelativePaths)
							{
								try
								{
									UpdateHyperlinkPageMap updateHyperlinkPageMap2 = new UpdateHyperlinkPageMap();
									for (int k = 0; k < document.DocCatalog.Pages.Count; k++)
									{
										updateHyperlinkPageMap2.AddPageMapEntry(pDoc.DocCatalog.Pages[pages[k]], document.DocCatalog.Pages[k]);
									}
									UpdateHyperlinks.InsertPages_RebuildHyperlinks(document, documents2, updateHyperlinkPageMap2, null, null, false);
								}
								catch (Exception pX3)
								{
									PDFUtil.Report.ErrSilent(pX3);
								}
							}
							try
							{
								this.ExtractPages_UpdateHyperlinks(document.DocCatalog.Pages[0], filenames[0], pSplitItems, pUpdateToRelativePaths, pages, pDoc, pDeletePages);
							}
							catch (Exception pX4)
							{
								PDFUtil.Report.ErrSilent(pX4);
							}
							if (pDoc.RemoteDocument != null)
							{
								invoker.Invoke(new ARemoteDocument.HandlerCommitMarkups(pDoc.RemoteDocument.CommitMarkups), new object[]
								{
									document,
									pages
								});
							}
							// The save result is recorded in success, as in the multi-file branch.
							success = (bool)invoker.Invoke(new HandlerSave(document.Save), new object[]
							{
								APreferences.Keg.DocumentSaveMode,
								-1
							});
							invoker.Invoke(new Action<Document, bool, bool, bool>(documents2.Close), new object[]
							{
								document,
								true,
								false,
								false
							});
							invoker.Invoke(new HandlerBoolBool(documents2.CloseAll), new object[]
							{
								false,
								true
							});
							// A failed upload returns false at once, before any deletion, whether
							// or not pages were to be deleted.
							if (pDMSFolder != null && !(invoker.Invoke(new Func<string, bool, bool, bool, ADMSDocument>(pDMSFolder.CreateNewDocument), new object[]
							{
								singleFileName,
								pOverwriteExistingFiles,
								true,
								false
							}) is ADMSDocument))
							{
								return false;
							}
						}
					}
					// Source pages are deleted only when every save succeeded and no per-page
					// upload failed while deletion was requested.
					if (!success)
					{
						result = false;
					}
					else
					{
						if (!pDeletePages)
						{
							result = true;
						}
						else
						{
							// Deletion is refused when it would remove every page; for example a
							// 5-page document with 5 extracted pages returns false, while the
							// extracted files stay saved.
							if (pages.Count >= pDoc.DocCatalog.Pages.Count)
							{
								result = false;
							}
							else
							{
								List<int> list2 = new List<int>();
								try
								{
									// Pages that could not be deleted come back in list2 and are
									// logged with the file name, but the call still counts as
									// success.
									if (this.DeletePages(pDoc, pages, out list2, false, false, false, null))
									{
										invoker.Invoke(new HandlerDocument(this.RefreshDocumentAndTabs), new object[]
										{
											pDoc
										});
										if (!list2.IsNullOrEmpty<int>())
										{
											string pFileName = Path.GetFileName(pDoc.FileName);
											PagesErrorHelpers.LogDeletePagesError(list2, null, pFileName, null);
										}
										result = true;
									}
									else
									{
										result = false;
									}
								}
								catch (Exception ex)
								{
									string pFileName2 = Path.GetFileName(pDoc.FileName);
									PagesErrorHelpers.LogDeletePagesError(list2, ex, pFileName2, null);
									list2.Clear();
									result = false;
								}
							}
						}
					}
				}
			}
			catch (Exception pX5)
			{
				// Any exception not caught above is reported, shown to the user as an error
				// message, and turned into a false result.
				PDFUtil.Report.Err(pX5);
				this.DoErrorMessage(pX5.Message);
				result = false;
			}
			return result;
		}
	}
}
