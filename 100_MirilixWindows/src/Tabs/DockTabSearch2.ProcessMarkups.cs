/*
 * Runs the search tab's actions on checked or selected search results: hyperlinks, text markups,
 * redaction marks and count measurements, plus keeping the option panels and search-mode buttons
 * in sync. Most menu handlers first check that something is checked when working in checked mode.
 * They then pass ProcessAnnotateSearchResults a per-result callback, a validator, an undo title
 * and an image name. Each callback receives the result, its text metrics (null for visual
 * results), a rectangle and a new-document flag. State the callbacks need
 * (m_oCachedHyperlinkAction, m_bCachedIsRelative, m_sCountData) is set in fields before that call,
 * and m_sCountData is cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.SearchResult;
using DradeZa.Util;

using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Util;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Controls;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Actions;

namespace Mirilix.Windows.Tabs
{
	using Redline = Mirilix.Framework.Redline;
	using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
	using Mirilix.Framework.Dock;
	using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
	using AnnotationImages = Mirilix.Framework.Support.Annotations.AnnotationImages;
	public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
	{
		/// <summary>
		/// Applies a hyperlink action to search results when the Hyperlink Action menu item is clicked.
		/// A single selected result is linked directly; otherwise the chosen action is applied to every selected result.
		/// </summary>
		internal void ApplyHyperLinkSectionExecution()
		{
			// This appears to be a safer way to ensure the proper file context is being used when selecting a search result in a 'single scope'
			if (tlView.SelectedNodes.Count == 1)
			{
				// The first subitem of the node holds the result. With the as-cast and ?. a node
				// of another kind yields null, which fails both type tests below, so the
				// single-result path then does nothing.
				var searchResult = tlView.SelectedNodes[0].GetSubItem(0) as TLSubItemSearchResult;
				var result = searchResult?.SearchResult;

				var pdfTextResult = result as PDFTextResult;
				var visualSearchResult = result as VisualSearchResult;

				if (pdfTextResult != null || visualSearchResult != null)
				{
					// The page and document come from the result itself rather than the active
					// view, so the link is added to the file the result belongs to.
					var page = result.Page;
					var doc = page.Document;

					// Both activations happen before the batch and the action dialog, so these run
					// against the result's document.
					m_oSearchManager.TryActivateNewDocument(doc);

					Redline.Core.ActivateDocument(doc);

					List<PDFTextSelectionMetric> metrics = null;

					BBRectangleF rect;
					bool doQuadPoints = true;
					if (pdfTextResult != null)
					{
						// One metric uses its own bounds and lets DoQuadPoints decide for this
						// page; several metrics, such as a match wrapping onto two lines, are
						// merged into one enclosing box.
						metrics = GetResultMetrics(pdfTextResult);
						if (metrics.Count == 1)
						{
							PDFTextSelectionMetric metric = metrics[0];
							doQuadPoints = metric.DoQuadPoints(page);
							rect = metric.Bounds;
						}
						else
						{
							var metricRect = new List<BBRectangleF>();
							foreach (PDFTextSelectionMetric metric in metrics)
								metricRect.Add(metric.Bounds);
							rect = GraphicUtil.FindBoundingBoxRectangles(metricRect);
						}
					}
					else
					{
						// The rectangle comes from the base-class GetBounds, so visual links are
						// plain rectangles with no quadpoints.
						doQuadPoints = false; // visual search doesn't provide quadpoints.
						rect = ((APDFSearchResult) visualSearchResult).GetBounds();
					}

					// Inflate(4, 4) grows each side by 4, so a 100 × 12 box becomes 108 × 20; the
					// quadpoints still mark the exact text.
					if (doQuadPoints)
						rect.Inflate(4, 4);

					AAction action = null; // when null, it will cancel batch annotation below, otherwise end batch and add annotation.
					// The batch starts before the action dialog so the new link is grouped under
					// the StrAddHyperlink title. The finally ends the batch if an action was
					// obtained and cancels it otherwise, which covers both a cancelled dialog and
					// GetAction throwing.
					Redline.Core.BatchAnnotationManager.Begin(
						doc,
						CoreLoc.Translated.StrAddHyperlink,
						false,
						Mirilix.Framework.Support.Annotations.BatchAnnotationManager.BatchRebuildType.RebuildBoth,
						null);
					try
					{
						// Do not call ProcessRelative here. view model will handle it before returning.
						action = ActionsViewModel.GetAction(doc, _messageManager, _dmsManager);
						if (action != null)
						{
							// The user's default link annotation serves as a template and may be
							// null.
							var tempHyperlink = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLink") as AnnotationHyperlink;

							var hyperlink = page.Annotations.Add(AnnotationTypeEnu.Hyperlink, tempHyperlink) as AnnotationHyperlink;
							// Only when no default template exists is the border forced to zero.
							if (tempHyperlink == null && hyperlink != null)
								hyperlink.BorderWidth = 0; // Unlike other text markups, default hyperlink suppresses border. AnnotationHyperlink handles this specially though. Use it!

							if (hyperlink != null)
							{
								hyperlink.RectangleF = rect;

								if (doQuadPoints)
								{
									// metrics is non-null here, because doQuadPoints only stays
									// true on the text-result branch.
									foreach (PDFTextSelectionMetric metric in metrics)
										hyperlink.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
								}

								hyperlink.ActionClick = action;

								hyperlink.Rebuild();
							}
						}
					}
					finally
					{
						if (action != null)
						{
							Redline.Core.BatchAnnotationManager.End(doc);
						}
						else
						{
							Redline.Core.BatchAnnotationManager.Cancel(doc);
						}
					}

					// The refresh runs after the batch closes, whether it was ended or cancelled.
					Redline.Core.DoViewRefresh(doc, GraphicsUtil.RefreshFlags.Annotations);
				}
			}
			else
			{
				// 1. get action from 'dock tab' - keep as cached value
				// 2. file path 'relative' toggle like the line tool (this is captured into 'm_bCachedIsRelative' parameter above)
				Document firstDoc = GetFirstDocToAnnotate(ProcessModeEnum.Selected);
				m_oCachedHyperlinkAction = ActionsViewModel.GetAction(firstDoc, ActionsViewModel.Tabs.Actions, out m_bCachedIsRelative, _messageManager, _dmsManager);
				// The original is kept apart because ProcessHyperlink overwrites
				// m_oCachedHyperlinkAction with a copy built for each result's document, so every
				// copy is derived from the same source.
				m_oCachedOriginalHyperlinkAction = m_oCachedHyperlinkAction;
				if (m_oCachedHyperlinkAction != null)
				{
					ProcessAnnotateSearchResults(ProcessModeEnum.Selected, ProcessHyperlink, ValidateDocumentEdit, CoreLoc.Translated.StrAddHyperlink, AnnotationImages.GetImageName(AnnotationTypeEnu.Hyperlink), out _);
				}
			}
			// The dropdown closes in both paths, even when the dialog was cancelled.
			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// Marks the checked or selected search results for redaction when the Mark up for Redaction menu item is clicked
		/// </summary>
		/// <param name="pChecked"></param>
		internal void ApplyMarkuForRedactionExecution(bool pChecked)
		{
			// Checked mode needs at least one checked result, and IsAnyChecked shows the error
			// itself. Selected mode skips this test.
			if (pChecked && !IsAnyChecked())
				return;

			// Redaction goes to the redaction manager with the mode, rather than through
			// ProcessAnnotateSearchResults.
			Revu.Application.RedactionManager.OnSearchProcess(pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected);
			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}


		/// <summary>
		/// Highlights the checked or selected search results when the Highlight text menu item is clicked
		/// </summary>
		/// <param name="pChecked"></param>
		internal void ApplyHighlightExecution(bool pChecked)
		{
			if (pChecked && !IsAnyChecked())
				return;

			ProcessAnnotateSearchResults( pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected, ProcessHighlight, ValidateDocumentComment, CoreLoc.Translated.StrAddHighlight, nameof(AnnotationTypeEnu.TextHighlight), out _);

			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// Underlines the checked or selected search results when the Underline text menu item is clicked
		/// </summary>
		/// <param name="pChecked"></param>
		internal void ApplyUnderlineExecution(bool pChecked)
		{
			if (pChecked && !IsAnyChecked())
				return;

			ProcessAnnotateSearchResults( pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected, ProcessUnderline, ValidateDocumentComment, CoreLoc.Translated.StrAddUnderline, nameof(AnnotationTypeEnu.TextUnderline), out _);

			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// Adds squiggly markups to the checked or selected search results when the Squiggly text menu item is clicked
		/// </summary>
		/// <param name="pChecked"></param>
		internal void ApplySquigglyExecution(bool pChecked)
		{
			if (pChecked && !IsAnyChecked())
				return;

			ProcessAnnotateSearchResults( pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected, ProcessSquiggly, ValidateDocumentComment, CoreLoc.Translated.StrAddSquiggly, "TextSquiggly", out _);

			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// Strikes out the checked or selected search results when the Strikethrough text menu item is clicked
		/// </summary>
		/// <param name="pChecked"></param>
		internal void ApplyStrickthroughExecution(bool pChecked)
		{
			if (pChecked && !IsAnyChecked())
				return;

			ProcessAnnotateSearchResults( pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected, ProcessStrikeOut, ValidateDocumentComment, CoreLoc.Translated.StrAddStrikethrough, "TextStrikeout", out _);

			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// This method is the event handler for when the Recreate as Measurement Count menu item is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void countCheckedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (!IsAnyChecked())
				return;

			ToolStripItem menuItem = sender as ToolStripItem;
			if (menuItem != null)
			{
				// When the tag is a dictionary it must contain a "count" key, because the indexer
				// is used rather than TryGetValue.
				var tag = menuItem.Tag as Dictionary<string, object>;
				if (tag != null && tag["count"] != null)
					m_sCountData = (tag["count"] as AnnotationMarkup)?.GetData();
			}

			// m_sCountData holds the chosen count style only for this run. It is cleared
			// afterwards so a later run does not pick up a stale style.
			ProcessAnnotateSearchResults( ProcessModeEnum.Checked, BeginProcessCount, EndProcessCount, ProcessCount, ValidateDocumentComment, CoreLoc.Translated.StrCount, "MeasureCount", out _);

			m_sCountData = null;
		}

		/// <summary>
		/// Recreates the checked or selected search results as a count measurement styled as a
		/// tool chest's count markup (the search actions' count list).
		/// </summary>
		internal void CreateCountMeasure(AnnotationMeasureCount pToolChestCountAnnot, bool pChecked)
		{
			if (pChecked && !IsAnyChecked())
				return;

			// A null annotation gives null data, so the run uses no tool chest style.
			m_sCountData = pToolChestCountAnnot?.GetData();

			ProcessAnnotateSearchResults( pChecked ? ProcessModeEnum.Checked : ProcessModeEnum.Selected, BeginProcessCount, EndProcessCount, ProcessCount, ValidateDocumentComment, CoreLoc.Translated.StrCount, "MeasureCount", out _);

			m_sCountData = null;

			_searchActionsView.Close(ToolStripDropDownCloseReason.ItemClicked);
		}

		/// <summary>
		/// Recreates the checked or selected search results as a count measurement in one of the
		/// built-in count shapes, with the other properties of the application's default count
		/// markup; the default itself is left as it is.
		/// </summary>
		internal void CreateCountMeasure(Mirilix.Types.Core.Enums.MeasureCountStyleEnum pCountStyle, bool pChecked)
		{
			// A throwaway count on the temp page carries the style. The default's data is copied
			// into it and then CountStyle is overridden, which leaves the default itself
			// unchanged.
			var styledCount = new AnnotationMeasureCount(Redline.Core.TempPage);
			if (Revu.Application.DefaultsManager.GetDefaultAnnotation("Measure.Count") is AnnotationMeasureCount defaultCount)
			{
				styledCount.SetData(defaultCount.GetData(false, false), false, false);
			}
			// This is a numeric cast between two enums of the same name from different namespaces,
			// so their member values must line up.
			styledCount.CountStyle = (DradeZa.Annotations.MeasureCountStyleEnum)pCountStyle;

			CreateCountMeasure(styledCount, pChecked);
		}

		/// <summary>
		/// This method is the event handler for when the Replace Checked text button is clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolStripButtonReplaceChecked_Click(object sender, EventArgs e)
		{
			if (!IsAnyChecked())
				return;

			ProcessReplaceTextSearchResults(ProcessModeEnum.Checked);
		}

		/// <summary>
		/// The tree has two levels, parent groups and then result nodes. The direct cast requires
		/// every result node's first subitem to be a TLSubItemSearchResult. If no results exist or
		/// none are checked, it shows an error message and returns false.
		/// </summary>
		public bool IsAnyChecked()
		{
			foreach (TLNode parentNode in _parentNode.Children)
			foreach (TLNode node in parentNode.Children)
			{
				TLSubItemSearchResult searchResult = (TLSubItemSearchResult) node.GetSubItem(0);
				if (searchResult.Checked)
					return true;
			}

			_messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrPleaseCheckSearchResult);

			return false;
		}

		/// <summary>
		/// With no results at all this returns true, and unlike IsAnyChecked it shows no message.
		/// </summary>
		private bool AreAllResultsChecked
		{
			get
			{
				foreach (TLNode parentNode in _parentNode.Children)
				foreach (TLNode node in parentNode.Children)
				{
					TLSubItemSearchResult searchResult = (TLSubItemSearchResult) node.GetSubItem(0);
					if (!searchResult.Checked)
						return false;
				}

				return true;
			}
		}

		private void checkBoxSearchFilenames_CheckedChanged(object sender, EventArgs e)
		{
			// During a programmatic refresh the cached preference is left untouched, so only user
			// clicks change it.
			if (m_bRefreshing)
				return;

			m_bCachedSearchFileNames = checkBoxSearchFilenames.Checked;
		}

		private void collapsePanelOptions_OnCollapseChanging(CollapsePanel pPanel, bool pCollapsed)
		{
			// Setting the other panel's Collapsed raises that panel's handler, which returns early
			// on this flag and stops the two panels from toggling each other endlessly. The
			// finally clears the flag even if the assignment throws.
			if (m_bCollapsePanelCollapsedLoading)
				return;

			try
			{
				m_bCollapsePanelCollapsedLoading = true;

				collapsePanelOptionsVisualSearch.Collapsed = pPanel.Collapsed;
			}
			finally
			{
				m_bCollapsePanelCollapsedLoading = false;
			}
		}

		private void collapsePanelOptionsVisualSearch_OnCollapseChanging(CollapsePanel pPanel, bool pCollapsed)
		{
			if (m_bCollapsePanelCollapsedLoading)
				return;

			try
			{
				m_bCollapsePanelCollapsedLoading = true;

				collapsePanelOptions.Collapsed = pPanel.Collapsed;
			}
			finally
			{
				m_bCollapsePanelCollapsedLoading = false;
			}
		}

		private void toolStripButtonText_CheckClicked(object sender, EventArgs e)
		{
			// The two buttons behave as a radio pair, so a click here always ends with text
			// selected, and the stored default becomes true.
			toolStripButtonText.Checked = true;
			toolStripButtonVisual.Checked = false;

			if (!m_bRefreshing)
				m_bDefaultSearchIsText = toolStripButtonText.Checked;

			AdjustCriteriaPanelHeight();
		}

		private void toolStripButtonVisual_CheckClicked(object sender, EventArgs e)
		{
			toolStripButtonText.Checked = false;
			toolStripButtonVisual.Checked = true;

			// Picking visual search always expands the visual options panel.
			collapsePanelOptionsVisualSearch.Collapsed = !toolStripButtonVisual.Checked;

			if (!m_bRefreshing)
				m_bDefaultSearchIsText = !toolStripButtonVisual.Checked;

			AdjustCriteriaPanelHeight();
		}

		private void RefreshOptionsVisible()
		{
			bool text = toolStripButtonText.Checked;
			bool visual = toolStripButtonVisual.Checked;

			// Layout is rebuilt only when visibility actually differs, and Suspend/ResumeLayout
			// bundles the changes into one pass.
			if (collapsePanelOptions.Visible != text ||
			    collapsePanelOptionsVisualSearch.Visible != visual)
			{
				this.SuspendLayout();

				collapsePanelOptions.Visible = text;
				collapsePanelOptionsVisualSearch.Visible = visual;
				textBoxSearchTerms.Visible = text;
				buttonClearSearch.Visible = text;

				panelVisualPreview.Visible = visual;
				buttonVisualSelect.Visible = visual;
				buttonFineTune.Visible = visual;

				// innerTable always sits at column 0, row 4. The search button moves to (2,1)
				// spanning two columns in visual mode, or to (2,2) spanning one column in text
				// mode.
				criteriaTableLayoutPanel.SetCellPosition(innerTable, new TableLayoutPanelCellPosition(0, 4));

				if (visual)
				{
					criteriaTableLayoutPanel.SetCellPosition(buttonSearch, new TableLayoutPanelCellPosition(2, 1));
					criteriaTableLayoutPanel.SetColumnSpan(buttonSearch, 2);

				}
				else
				{
					criteriaTableLayoutPanel.SetCellPosition(buttonSearch, new TableLayoutPanelCellPosition(2, 2));
					criteriaTableLayoutPanel.SetColumnSpan(buttonSearch, 1);
				}

				this.ResumeLayout(true);
			}
		}

		private void ProcessHyperlink(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			Page page = pSearchResult.Page;	
			Document doc = page.Document;

            // Handle Override
            if (m_oCachedOriginalHyperlinkAction != null)
			{
				AAction overrideedaction = null;

				// if relative file path requested, convert all file paths here after having obtained doc to annotate
				var oldUriAction = m_oCachedOriginalHyperlinkAction as ActionURI;
				if (oldUriAction != null)
				{
					ActionURI newUriAction = AAction.CreateAction(doc, AAction.ActionTypeEnu.URI) as ActionURI;

					// A DMS path is carried over with EditDMS; otherwise only the URI is copied.
					if (oldUriAction.DMSPath != null)
						newUriAction.EditDMS(oldUriAction.DMSPath, oldUriAction.URI);
					else
						newUriAction.Edit(oldUriAction.URI);

					overrideedaction = newUriAction;
				}

				ActionLaunch oldLaunchAction = m_oCachedOriginalHyperlinkAction as ActionLaunch;
                // When GetPath fails, the launch action is skipped.
                if (oldLaunchAction != null && oldLaunchAction.GetPath(out string file, out string parameters))
                {
                    ActionLaunch newLaunchaction = AAction.CreateAction(doc, AAction.ActionTypeEnu.Launch) as ActionLaunch;

	                string oldPath = file;
	                // A relative path is resolved against the folder of the document that owned
	                // the original action. For example, "specs\a.pdf" with base "C:\jobs\x.pdf"
	                // becomes "C:\jobs\specs\a.pdf". ProcessRelative then adjusts it for the
	                // target document according to the cached flag.
	                if (!Path.IsPathRooted(oldPath))
	                {
		                oldPath = Mirilix.Core.Utilities.Win32Util.GetFullPath(Path.GetDirectoryName(oldLaunchAction.Document.BaseFileName), oldPath);
	                }

	                file = ProcessRelative(doc, m_bCachedIsRelative, oldPath, _messageManager);
                    if (newLaunchaction != null)
                    {
                        newLaunchaction.Edit(file);
                        overrideedaction = newLaunchaction;
                    }
                }
				
                ActionGoTo oldGoTo = m_oCachedOriginalHyperlinkAction as ActionGoTo;
                if (oldGoTo != null)
                {
                    Destination oldDest = oldGoTo.Destination;
                    if (oldDest != null)
                    {
                        // A GoTo is rebuilt as a GoToR that names the destination's document. A
                        // null destination page gives -1 and skips it.
                        int destPageIndex = oldDest.Page != null ? oldDest.Page.Index : -1;
                        if (destPageIndex >= 0)
                        {
                            ActionGoToR newGoTo = AAction.CreateAction(doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
							
                            newGoTo.EditRaw(destPageIndex, oldDest.Document, m_bCachedIsRelative, oldDest.DesintationType, oldDest.Params);
                            overrideedaction = newGoTo;
                        }
                    }
                }

                ActionGoToR oldGoToR = m_oCachedOriginalHyperlinkAction as ActionGoToR;
                if (oldGoToR != null)
                {
                    // The remote document is loaded on demand so RemoteDestination can resolve;
                    // the loaded document itself is not used here.
                    if (oldGoToR.RemoteDocument == null)
                    {
                        Document remoteDoc;
                        oldGoToR.TryLoadRemoteDocument(out remoteDoc);
                    }

                    Destination oldDest = oldGoToR.RemoteDestination;
                    if (oldDest != null)
                    {
                        int destPageIndex = oldDest.Page?.Index ?? -1;
                        if (destPageIndex >= 0)
                        {
                            ActionGoToR newGoToR = AAction.CreateAction(doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;
	                        if (newGoToR != null)
	                        {
	                            newGoToR.EditRaw(destPageIndex, oldDest.Document, m_bCachedIsRelative, oldDest.DesintationType, oldDest.Params);
	                            overrideedaction = newGoToR;
	                        }
                        }
                    }
                }

                // The rebuilt action, or null, replaces the cached one for this result.
                m_oCachedHyperlinkAction = overrideedaction;
            }

            if (m_oCachedHyperlinkAction != null)
			{
				BBRectangleF rect;
				bool doQuadPoints = true;
				// pMetrics is null for visual results, which use the rectangle passed in.
				if (pMetrics != null)
				{
					if (pMetrics.Count == 1)
					{
						PDFTextSelectionMetric metric = pMetrics[0];
						doQuadPoints = metric.DoQuadPoints(page);
						rect = metric.Bounds;
					}
					else
					{
						var metricRect = new List<BBRectangleF>();
						foreach (PDFTextSelectionMetric metric in pMetrics)
							metricRect.Add(metric.Bounds);
						rect = GraphicUtil.FindBoundingBoxRectangles(metricRect);
					}
				}
				else
				{
					rect = pRect;
					doQuadPoints = false; // Visual search doesn't provide quadpoints.
				}

				// This uses the same 4-unit margin as the single-selection path.
				if (doQuadPoints)
					rect.Inflate(4, 4);

				var tempHyperlink = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLink") as AnnotationHyperlink;

				var hyperlink = page.Annotations.Add(AnnotationTypeEnu.Hyperlink, tempHyperlink) as AnnotationHyperlink;
				if (tempHyperlink == null && hyperlink != null)
					hyperlink.BorderWidth = 0; // Unlike other text markups, default hyperlink suppresses border. AnnotationHyperlink handles this specially though. Use it!

				if (hyperlink != null)
				{
					hyperlink.RectangleF = rect;

					if (doQuadPoints)
					{
						// pMetrics is non-null here, because doQuadPoints stays true only when
						// metrics were supplied.
						foreach (PDFTextSelectionMetric metric in pMetrics)
							hyperlink.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);
					}

					hyperlink.ActionClick = m_oCachedHyperlinkAction;

					hyperlink.Rebuild();
				}
			}
		}

		private void ProcessHighlight(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			// Text results get a text highlight. Visual results get a filled square whose colour
			// and subject come from the default "AddInkHighlight" markup, or yellow and the
			// default subject when there is none.
			var tempMarkup = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddInkHighlight") as AnnotationMarkup;

			var textResult = pSearchResult as PDFTextResult;
			if (textResult != null)
			{
				ProcessTextMarkup(textResult, pMetrics, AnnotationTypeEnu.TextHighlight, tempMarkup);
			}
			else
			{
				var visualResult = pSearchResult as VisualSearchResult;
				if (visualResult != null)
				{				
					var color = BBColor.Yellow;
					string subject = AnnotationHighlight.DefaultSubject;
					if (tempMarkup != null)
					{
						color = tempMarkup.Color;
						subject = tempMarkup.Subject;
					}

					var square = visualResult.Page.Annotations.Add(AnnotationTypeEnu.Square, null) as AnnotationSquare;
					if (square != null)
					{
						square.RectangleF = pRect;
						square.InteriorColor = color;
						square.Color = color;
						square.BorderWidth = 0;
						// Multiply blending keeps the page content under the square visible, like
						// a highlighter.
						square.BlendMode = GraphicsUtil.BlendModeEnum.Multiply;
						square.Subject = subject;
						square.Rebuild();
					}
				}
			}
		}

		private void ProcessUnderline(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			var tempMarkup = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddUnderline") as AnnotationMarkup;
			// The as-cast turns a visual result into null, and ProcessTextMarkup then returns
			// without adding anything, so visual results get no underline; the same holds for
			// squiggly and strikeout.
			ProcessTextMarkup(pSearchResult as PDFTextResult, pMetrics, AnnotationTypeEnu.TextUnderline, tempMarkup);
		}

		private void ProcessSquiggly(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			var tempMarkup = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddSquiggly") as AnnotationMarkup;
			ProcessTextMarkup(pSearchResult as PDFTextResult, pMetrics, AnnotationTypeEnu.TextSquigly, tempMarkup);
		}

		private void ProcessStrikeOut(APDFSearchResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, BBRectangleF pRect, bool pIsNewDoc)
		{
			var tempMarkup = Revu.Application.DefaultsManager.GetDefaultAnnotation("AddStrikeOut") as AnnotationMarkup;
			ProcessTextMarkup(pSearchResult as PDFTextResult, pMetrics, AnnotationTypeEnu.TextStrikeOut, tempMarkup);
		}

		private void ProcessTextMarkup(PDFTextResult pSearchResult, List<PDFTextSelectionMetric> pMetrics, AnnotationTypeEnu pAnnotationType, AnnotationMarkup pTempAnnotation)
		{
			if (pSearchResult == null)
				return;

			// If the template is not a text markup, for example an ink highlight default, the
			// as-cast passes no template to Add. Only then do colour, opacity and subject get
			// copied by hand, when the template's type differs from the markup's.
			var markup = pSearchResult.Page.Annotations.Add(pAnnotationType, pTempAnnotation as AnnotationTextMarkup) as AnnotationTextMarkup;
			if (pTempAnnotation != null)
			{
				if (markup != null && pTempAnnotation.GetType() != markup.GetType())
				{
					markup.Color = pTempAnnotation.Color;
					markup.Opacity = pTempAnnotation.Opacity;
					markup.Subject = pTempAnnotation.Subject;
				}
			}
			else if (markup != null)
			{
				// With no template at all, the markup takes its own DefaultTextColor.
				markup.Color = markup.DefaultTextColor;
			}

			// Text results must come with non-null metrics, and each metric adds one quad.
			foreach (PDFTextSelectionMetric metric in pMetrics)
				markup?.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);

			if (APreferences.Keg.CopyTextIntoTextMarkups)
			{
				// CRLF pairs become a single CR, so "A\r\nB" is stored as "A\rB".
				string resultString = pSearchResult.MatchString.Replace("\r\n", "\r");
				if (markup != null)
					markup.Contents = resultString;
			}

			markup?.Rebuild();
		}

		private void BeginProcessCount()
		{
			// Clearing the hash at the start of each run keeps count state from an earlier run
			// from carrying over.
			m_oActiveCountHash.Clear();
		}
		
	}
}
