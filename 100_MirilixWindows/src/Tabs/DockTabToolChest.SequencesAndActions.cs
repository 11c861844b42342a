/*
 * Drives the tool chest dock tab's pointer handling, context-menu commands, sequence and action
 * upkeep, display-mode toggles and label editing. MouseMove records the pointer position, keeps at
 * most one item highlighted, hides a tooltip that no longer matches what is under the pointer, and
 * runs a drag either as an icon preview inside the chest or as mouse moves passed to the canvas
 * input manager. MouseHover reads that stored position to build the tooltip, and MouseUp uses the
 * down position and the inside/outside drag flag from MouseMove to reorder, copy or move an item,
 * or to hand the release to the canvas. The sequence and action methods walk every view, row and
 * item, matching sequences or actions by ID or instance ID.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;
using DradeZa.Actions;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Util;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Windows.Tabs
{
    using DialogMultiAnnotationColorChanger = Mirilix.Redline.DockTabs.PropertyPanels.Multi.DialogMultiAnnotationColorChanger;
	using Redline = Mirilix.Framework.Redline;
	using Mirilix.Framework.Dock;
	using Mirilix.Framework.Dialogs;
	public partial class DockTabToolChest : DockTab
	{
		#region Events

		#region Mouse Events

		/// <summary>
		/// Fires on every move; it updates hover, tooltip, drag and cursor state in that order,
		/// then passes the move to each visible view, repainting at most once at the end through
		/// bRefresh.
		/// </summary>
		private void DockTabToolChest_MouseMove(object sender, MouseEventArgs e)
		{
			// MouseHover must occur at least once or this wont work
			m_oMovePosition = e.Location.ToBB();

			var bRefresh = false;

			// Mouseover
			ToolChestItem oHoverItem = null;
			// The first view that reports an item under the pointer wins and the loop stops, so
			// after the loop oHoverItem is null only when no view had an item there.
			foreach (ToolChestView oToolChestView in m_oToolChestViews)
			{
				oHoverItem = oToolChestView.GetItem(m_oMovePosition);
				if (oHoverItem != default(ToolChestItem))
				{
					if (_toolChestItemHover == default(ToolChestItem))
					{
						_toolChestItemHover = oHoverItem;
					}
					else if (!ReferenceEquals(_toolChestItemHover, oHoverItem))
					{
						// Clears the previous item's flag before switching, so only one item is
						// ever drawn as hovered.
						_toolChestItemHover.IsHoverOn = false;
						_toolChestItemHover = oHoverItem;
					}

					_toolChestItemHover.IsHoverOn = true;
					bRefresh = true;
					break;
				}
			}

			// The pointer is over no item, so the remembered hover item is cleared and one repaint
			// removes its highlight.
			if (oHoverItem == default(ToolChestItem) && _toolChestItemHover != default(ToolChestItem))
			{
				_toolChestItemHover.IsHoverOn = false;
				_toolChestItemHover = null;
				bRefresh = true;
			}

			// ToolTip
			if (m_oToolTip.Active)
			{
				// The tooltip survives only if the pointer is still over the same item and in the
				// same region (reset area versus body), or over any visible button. For example, a
				// reset tooltip on item A is hidden once the pointer moves onto A's body.
				bool bHideToolTip = true;
				foreach (ToolChestView oToolChestView in m_oToolChestViews)
				{
					ToolChestItem oItem = oToolChestView.GetItem(m_oMovePosition);
					if (oItem != default(ToolChestItem))
					{
						bool bToolTipResetButton = oItem.SequenceEnabled && oItem.FeatureRect.Contains(m_oMovePosition);
						if (ReferenceEquals(m_oToolTipTCI, oItem) &&
							m_bToolTipResetButton == bToolTipResetButton)
						{
							bHideToolTip = false;
							break;
						}
					}

					foreach (ItemButton oButton in oToolChestView.Buttons)
					{
						if (oButton.Visible && oButton.MouseOver)
						{
							bHideToolTip = false;
							break;
						}
					}
				}

				if (bHideToolTip)
				{
					HideToolTip();
				}
			}

			// Dragggggg
			ToolChestItem oToolChestItem = SelectedItem;

			var bMouseLeft = false;
			// The pointer counts as having left the chest once it is more than 10 pixels past the
			// edge that faces the canvas, for example above the top edge when docked at the
			// bottom; floating uses the client rectangle, and any other side value leaves this
			// false.
			switch (DockSide)
			{
				case DockSideEnu.Bottom:
					bMouseLeft = e.Y < -10;
					break;
				case DockSideEnu.Left:
					bMouseLeft = e.X > Width + 10;
					break;
				case DockSideEnu.None:
					bMouseLeft = !ClientRectangle.Contains(e.Location);
					break;
				case DockSideEnu.Right:
					bMouseLeft = e.X < -10;
					break;
			}

			var bLastDragInside = m_bDragInside;
			// Nothing selected, or an item in properties mode, always counts as inside, so a
			// properties-mode item can never be dragged onto a canvas.
			m_bDragInside = oToolChestItem == null || oToolChestItem.DisplayMode == ToolChestItemDisplayMode.properties || !bMouseLeft;

			var bDragging = false;
			// A drag starts only after the pointer moves more than 8 pixels on either axis from
			// the down position; for example, down at (100,50) and now at (105,59) gives a Y
			// distance of 9, so it is dragging.
			if (oToolChestItem != default(ToolChestItem) && !m_oDownPosition.IsEmpty)
			{
				var nSpacing = 8;
				if (Math.Abs(e.X - m_oDownPosition.X) > nSpacing || Math.Abs(e.Y - m_oDownPosition.Y) > nSpacing)
				{
					bDragging = true;
					if (m_bDragInside)
					{
						// The preview icon is clamped to the view's icon bounds, so it cannot be
						// drawn outside the item area.
						m_oDragIconTo = KeepPointInRect(oToolChestItem.ToolChestView.IconBounds, e.Location.ToBB());
						DragOverSelectLocation(e.Location);

						Refresh();

						// if we're dragging inside the dock tool chest and docktool chest state hasn't changed, no need to reset the input manager, but just to make sure it refreshs
						// If we switched from dragging outside the tool chest to the tool chest - refresh the canvas to remove the 'leftover'
						// top left corner of the drag image from appearing on the canvas
						if (!bLastDragInside)
						{
							_inputManager.CurrentInteraction.Reset();
							Redline.Core.ActiveDocumentCanvas.Refresh();
						}
					}
					else if (!m_oDragIconTo.IsEmpty)
					{
						m_oDragIconTo = BBPoint.Empty;
						bRefresh = true;
					}
					else
					{
						// The pointer is mapped to screen coordinates to find the canvas beneath
						// it; if that canvas is not the active one, the current interaction, cast
						// to AddMyToolChest, has its point reset and the canvas's document view is
						// activated.
						var oCanvasPoint = PointToScreen(e.Location);
						var oCanvas = Revu.Application.GetDocumentCanvasFromPoint(oCanvasPoint);
						if (oCanvas != null)
						{
							if (!ReferenceEquals(oCanvas, Redline.Core.ActiveDocumentCanvas))
							{
								// this will force OnCanvasMouseDown to be called again if an interaction in AddToToolChest requires it
								((AddMyToolChest)_inputManager.CurrentInteraction).ResetPoint();
								Redline.Core.DoActivate(oCanvas.DocumentView);
							}
							var oCanvasMouse = oCanvas.PointToClient(oCanvasPoint);
							// New event args carry the canvas client coordinates, because the
							// input manager works in the canvas's space rather than the tab's.
							var mouseEventArgs = new MouseEventArgs(e.Button, e.Clicks, oCanvasMouse.X, oCanvasMouse.Y, e.Delta);
							_inputManager.MouseMove(oCanvas, mouseEventArgs);
						}
					}
				}
			}

			// The cursor is updated only when not dragging: a hand over any view's settings, lock
			// or scale box, otherwise the default. It is assigned only when it changes.
			if (!bDragging)
			{
				var bCursorWasSet = false;
				foreach (ToolChestView oToolChestView in m_oToolChestViews)
				{
					if (oToolChestView.SettingsBox.Contains(e.Location) ||
						oToolChestView.LockBox.Contains(e.Location) ||
						oToolChestView.Scalebox.Contains(e.Location))
					{
						bCursorWasSet = true;
						if (Cursor != Cursors.Hand)
						{
							Cursor = Cursors.Hand;
						}
						break;
					}
				}
				if (!bCursorWasSet && Cursor != Cursors.Default)
				{
					Cursor = Cursors.Default;
				}
			}

			// Views that are hidden or have every item filtered out receive no move events.
			foreach (ToolChestView oToolChestView in m_oToolChestViews)
			{
				if (!oToolChestView.Hidden && !oToolChestView.IsAllFiltered)
				{
					oToolChestView.OnMouseMove(e, false);
				}
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Builds and shows one tooltip for the item or button under the last position stored by
		/// MouseMove. The finally block calls ResetMouseHover on every return path, including the
		/// early returns.
		/// </summary>
		private void DockTabToolChest_MouseHover(object sender, EventArgs e)
		{
			try
			{
				foreach (ToolChestView oToolChestView in m_oToolChestViews)
				{
					ToolChestItem oItem = oToolChestView.GetItem(m_oMovePosition);
					if (oItem != default(ToolChestItem))
					{
						bool bIsSequenceItem = false;
						// A sequence-enabled item with the pointer on its feature area gets the
						// sequence-reset tooltip; if that tooltip is already shown for this item,
						// nothing is done.
						if (oItem.SequenceEnabled)
						{
							if (oItem.FeatureRect.Contains(m_oMovePosition))
							{
								if (m_bToolTipResetButton && ReferenceEquals(oItem, m_oToolTipTCI))
								{
									return;
								}
								bIsSequenceItem = true;
							}
						}

						// Returns without re-showing when this item already owns the tooltip,
						// which avoids flicker while the pointer rests on it.
						if (ReferenceEquals(oItem, m_oToolTipTCI))
						{
							return;
						}
						m_oToolTipTCI = oItem;

						if (bIsSequenceItem)
						{
							m_oToolTip.Active = true;
							// The reset tooltip is placed ITEM_SIZE_MIN below the pointer, not
							// under the item.
							m_oToolTip.Show(CoreLoc.Translated.StrSequenceReset, this, m_oMovePosition.X, m_oMovePosition.Y + ITEM_SIZE_MIN);
							m_bToolTipResetButton = true;
							return;
						}

						// Only the first annotation is used, and only when the view shows symbols;
						// non-markup annotations fall through to the continue below, which also
						// skips that view's buttons.
						Annotation pAnn = ((oItem.ToolChestView.ViewSymbol && oItem.Annotations.Count > 0) ? oItem.Annotations[0] : null);
						var pAnnMarkup = pAnn as AnnotationMarkup;
						if (pAnnMarkup != null)
						{
							string sTip;
							// Precedence runs from unsupported version, to not entitled, to the
							// plain display text. A colors failure uses the colors upgrade format,
							// and any other reason uses the markup-type format.
							if (!oItem.IsSupportedVersion)
							{
								sTip = CoreLoc.Translated.StrUnsupportedTool;
							}
							else if (!oItem.IsEntitled)
							{
								switch (oItem.EntitlementFailureReason)
								{
									case Entitlement.EntitlementExtensions.EntitlementFailureReason.MarkupType:
										sTip = string.Format(CoreLoc.Translated.PleaseUpgradeToolchestFormat, pAnnMarkup.DisplayText);
										break;
									case Entitlement.EntitlementExtensions.EntitlementFailureReason.Colors:
										sTip = string.Format(CoreLoc.Translated.PleaseUpgradeToolchestColorsFormat, pAnnMarkup.DisplayText);
										break;
									default:
										sTip = string.Format(CoreLoc.Translated.PleaseUpgradeToolchestFormat, pAnnMarkup.DisplayText);
										break;
								}
							}
							else
							{
								sTip = pAnn.DisplayText;
							}

							// In properties mode the contents are appended, wrapped at 60, only
							// when longer than one character and different from the text built so
							// far.
							if (oItem.DisplayMode == ToolChestItemDisplayMode.properties)
							{
								string sContents = pAnn.Contents;
								if (!string.IsNullOrEmpty(sContents) && sContents.Length > 1 && sContents != sTip)
								{
									sTip += "\r" + GraphicUtil.WordWrap(sContents, 60);
								}
							}

							if (!string.IsNullOrEmpty(pAnnMarkup.Label))
							{
								sTip += "\r" + CoreLoc.Translated.StrLabelColon + ' ' + pAnnMarkup.Label;
							}

							// Custom column values are paired with columns by index, up to the
							// shorter list; for example, 3 columns and 2 values show only the
							// first two. Values that fail to parse, empty numbers and unmatched
							// column types leave sValue null, so that line is left out.
							BSIColumns pColumns = pAnnMarkup.Document.DocCatalog.BSIColumns;
							if (pColumns != null)
							{
								List<string> liValues = pAnnMarkup.GetBSIColumnData(pColumns);
								if (liValues != null)
								{
									int nIndexCnt = Math.Min(pColumns.Count, liValues.Count);
									for (int k = 0; k < nIndexCnt; k++)
									{
										BSIColumnItem pColumnItem = pColumns[k];

										string sValue = null;
										string sOriginal = liValues[k];
										if (pColumnItem is BSIColumnItemText)
										{
											// Carriage returns are replaced because the tooltip
											// itself separates lines with "\r".
											sValue = sOriginal.Replace('\r', ' ');
										}
										else if (pColumnItem is BSIColumnItemCheckmark)
										{
											bool bChecked;
											if (bool.TryParse(sOriginal, out bChecked))
											{
												sValue = (bChecked == true ? CoreLoc.Translated.STR_Checked : CoreLoc.Translated.STR_Unchecked);
											}
										}
										else if (pColumnItem is BSIColumnItemChoice)
										{
											sValue = sOriginal;
											List<string> liItems, liDescriptions;
											(pColumnItem as BSIColumnItemChoice).GetItems(pAnnMarkup.Subject, out liItems, out liDescriptions);

											// A choice shows its stored value, followed by the
											// matching description when the value is found in the
											// item list and the description is not empty.
											int nIndex = liItems.IndexOf(sOriginal);
											if (nIndex >= 0)
											{
												string value = liDescriptions[nIndex];
												if (!string.IsNullOrEmpty(value))
												{
													sValue += ' ' + value;
												}
											}
										}
										else if (pColumnItem is BSIColumnItemDate)
										{
											sValue = sOriginal;
										}
										else if (pColumnItem is BSIColumnItemNumber)
										{
											if (!string.IsNullOrEmpty(sOriginal))
											{
												decimal fValue;
												if (BSIColumnItemNumeric.TryParse(sOriginal, out fValue))
												{
													sValue = ((BSIColumnItemNumber)(pColumnItem)).EncodeNumberForDisplay(fValue);
												}
											}
										}

										if (sValue != null)
										{
											sTip += "\r" + pColumns[k].Name + CoreLoc.Regional.StrColon + ' ' + sValue;
										}
									}
								}
							}

							// A layer line is added only when the markup belongs to an optional
							// content group.
							IOCGroup pOCGroup = pAnnMarkup.GetOptionalContentGroup();
							if (pOCGroup != null)
							{
								sTip += "\r" + CoreLoc.Translated.StrFeatureLayer + " '" + pOCGroup + "'";
							}

							m_oToolTip.Active = true;
							// Shown 4 pixels below the item's bottom edge; the flag records that
							// this is not a reset tooltip, which the region check in MouseMove
							// compares against.
							m_oToolTip.Show(sTip, this, oItem.Location.X, oItem.Location.Y + oItem.Size.Height + 4);
							m_bToolTipResetButton = false;
							return;
						}

						continue;
					}

					// A button tooltip is shown only when it differs from the last button tooltip
					// shown, so hovering over the same button does not re-show it.
					foreach (ItemButton oButton in oToolChestView.Buttons)
					{
						if (oButton.Visible && oButton.MouseOver &&
							!ReferenceEquals(oButton, m_oToolTipItemButton))
						{
							m_oToolTip.Active = true;
							m_oToolTipItemButton = oButton;
							m_oToolTip.Show(oButton.ToolTip, this, oButton.Bounds.X, oButton.Bounds.Y + oButton.Bounds.Height + 4);
							m_bToolTipResetButton = false;
							return;
						}
					}
				}
			}
			finally
			{
				FormsUtil.ResetMouseHover(Handle);
			}
		}//DockTabToolChest_MouseHover

		/// <summary>
		/// Runs only when a down position was recorded. Clearing it and the preview target first
		/// ends the drag, so later moves do not continue it.
		/// </summary>
		private void DockTabToolChest_MouseUp(object sender, MouseEventArgs e)
		{
			var oPoint = e.Location.ToBB();
			if (!m_oDownPosition.IsEmpty)
			{
				m_oDownPosition = BBPoint.Empty;
				m_oDragIconTo = BBPoint.Empty;

				// Right and middle releases return from the whole method, so SetSizes, stopping
				// the stopwatch, and the loop below that clears IsPressed and forwards OnMouseUp
				// are all skipped.
				if (e.Button == MouseButtons.Right ||
					e.Button == MouseButtons.Middle)
				{
					return;
				}

				//Find the Tool Chest item, if there is one, under the current mouse location
				if (m_bDragInside)
				{
					var oToolChestItem = SelectedItem;
					if (oToolChestItem != null)
					{
						var oMouseLocation = e.Location.ToBB();

						var oSourceToolChestView = oToolChestItem.ToolChestView;
						if (!oSourceToolChestView.HeaderRectangle.Contains(oMouseLocation))
						{
							//The item we selected when we first started to move the item will be where we will place the item

							ToolChestView oDestToolChestView = null;

							//if this is the recent set of tools then only let them drag them off into another column view 
							if (oSourceToolChestView != m_oViewRecentTools)
							{
								//You can raise move items in the column 
								if (oSourceToolChestView.IconRectangle.Contains(oMouseLocation))
								{
									if (_mousePressedStopwatch.ElapsedMilliseconds >= 500)
									{
										if (oSourceToolChestView.MoveItemTo(oToolChestItem, oMouseLocation))
										{
											SelectItem(BBPoint.Empty, true);
										}
									}
								}
							}

							// Dropping outside the source icon area onto another view, excluding
							// the recent-tools view, copies the item. Items with a sequence or
							// action first ask whether to move rather than copy, and Clone
							// receives that choice and the destination context.
							if (!oSourceToolChestView.IconRectangle.Contains(oMouseLocation))
							{
								oDestToolChestView = FindToolChestView(oMouseLocation);
								if (oDestToolChestView != null && oDestToolChestView != m_oViewRecentTools)
								{
									var bMove = false;

									if (oToolChestItem.Sequence != null || oToolChestItem.Action != null)
									{
										var oDlgQuestion = new DialogQuestion();
										oDlgQuestion.SetupQuestion(CoreLoc.Translated.StrToolChestItemMove, CoreLoc.Translated.StrToolChestItemWouldYouLikeToMove, DialogQuestion.DialogQuestionEnum.Yes_No);
										if (oDlgQuestion.ShowDialog(Revu.Application.ParentWindow) == DialogResult.Yes)
										{
											bMove = true;
										}
									}

									ToolChestItem oNewToolChestItem = oToolChestItem.Clone(bMove, oDestToolChestView.Context);

									//Add the source tool to the dest tool chest
									if (oDestToolChestView.AddItemTo(oNewToolChestItem, e.Location) == true)
									{
										oDestToolChestView.DoToolChestItemAdded(oNewToolChestItem);
										// The new item is registered in the lookup table under the
										// lock object shared by that table's users.
										lock (m_oLookupSyncRoot)
										{
											_lookupTbl.RegisterItems(oNewToolChestItem);
										}
										//The user wants to move the source item, so delete it
										if (bMove)
										{
											// DeleteItem acts on SelectedItem, which is still the
											// source item here; it must run before the deselection
											// below.
											DeleteItem();
										}

										SelectItem(BBPoint.Empty, true);
									}
								}
							}
						}
					}
				}
				else
				{
					//If we where not draging the tool chest item then we must be draging a toolchest item
					//into an open drawing and we should just do what we need to do normally

					//go to the canvas, only way to get clientpoint, referencepoint
					var oPoint2 = Redline.Core.ActiveDocumentCanvas.PointToClient(PointToScreen(e.Location));
					var mouseEventArgs = new MouseEventArgs(e.Button, e.Clicks, oPoint2.X, oPoint2.Y, e.Delta);
					if (Redline.Core.ActiveDocument != null)
					{
						_inputManager.MouseUp(mouseEventArgs);
					}
				}

				// Layout is recomputed after every left-button release that had a down position,
				// since items may have been added, moved or removed.
				SetSizes();

				_mousePressedStopwatch.Stop();
			}

			// The pressed state is cleared only for the item under the release point in each
			// visible view.
			foreach (ToolChestView oToolChestView in m_oToolChestViews)
			{
				if (!oToolChestView.Hidden && !oToolChestView.IsAllFiltered)
				{
					ToolChestItem oItem = oToolChestView.GetItem(oPoint);
					if (oItem != default(ToolChestItem))
					{
						oItem.IsPressed = false;
					}
					oToolChestView.OnMouseUp(e, false);
				}
			}
		}
        #endregion

        #region Tool Chest Item Menu Events

        /// <summary>
        /// The interaction is reset and the canvas refreshed before the item is deleted, dropping
        /// any drawing in progress with that tool. The skip-focus flag is set just before the
        /// default interaction is restored, and layout is rebuilt last.
        /// </summary>
        internal void DeleteItem()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				_inputManager.CurrentInteraction.Reset();
				Redline.Core.ActiveDocumentCanvas.Refresh();
				oToolChestItem.DeleteItem();
				_inputManager.SetSkipFocusOnInteractionChange();
				_inputManager.SetDefaultInteraction();
				SetSizes();
			}
		}

		/// <summary>
		/// Needs the view lock before anything changes. A single BRX stamp, when the
		/// color-processing feature is enabled, opens the processing dialog and is rebuilt and
		/// redrawn on OK; every other case uses the multi-annotation changer, and OK marks the view
		/// dirty.
		/// </summary>
		public void ChangeColors()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != default(ToolChestItem))
			{
				var oView = oToolChestItem.ToolChestView;
				if (!oView.AskForLock())
					return;

				List<Annotation> liMarkups = oToolChestItem.Annotations;
				if (liMarkups != null)
				{
                    // Perform Custom Color Processing on BRX Stamps, if possible

                    if (liMarkups.Count == 1 && liMarkups[0] is AnnotationBRXStamp &&
                        _entitlementService.IsFeatureEnabled("ContentManagmenet.ColorProcessing") &&
						(liMarkups[0] as AnnotationBRXStamp) is { } pBRX) 
						{

						var dlg2 = new DialogColorProcessing2();

						if(dlg2.Init(pBRX) && dlg2.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK) {
                            pBRX.Rebuild();
                            Redline.Core.RefreshDisplay();
                        }
					
                        dlg2.Dispose();
                        return;
                    }

                    using var oDialog = new DialogMultiAnnotationColorChanger(liMarkups, oToolChestItem.CopyItem);
                    if (oDialog.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
                    {
                        oView.SetDirty();
                    }
                }
			}
		}

		/// <summary>
		/// Repaints only when the item's dialog returns true.
		/// </summary>
		internal void ShowSequenceDialog()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				if (oToolChestItem.ShowSequenceDialog())
				{
					Invalidate();
				}
			}
		}

		#endregion

		#region Sequence Events

		/// <summary>
		/// Passes the document context to every item's sequence and action. m_bUpdating is raised
		/// for the whole walk and lowered in finally, even if an update throws. A null context is
		/// ignored.
		/// </summary>
		private void UpdateDocument(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == null)
				return;

			try
			{
				m_bUpdating = true;
				for (int i = 0; i < m_oToolChestViews.Count; i++)
				{
					ToolChestView pToolChestView = m_oToolChestViews[i];

					for (int j = 0; j < pToolChestView.Rows.Count; j++)
					{
						ToolChestRow pToolChestRow = pToolChestView.Rows[j];

						for (int k = 0; k < pToolChestRow.Items.Count; k++)
						{
							ToolChestItem pToolChestItem = pToolChestRow.Items[k];

							ToolChestSequence pSeq = pToolChestItem.Sequence;
							if (pSeq != null)
							{
								pSeq.UpdateDocument(pDocumentContext);
							}
							
							ToolChestAction pAction = pToolChestItem.Action;
							if (pAction != null)
							{
                                pAction.UpdateDocument(pDocumentContext);
							}
						}
					}
				}
			}
			finally
			{
				m_bUpdating = false;
			}
		}

		/// <summary>
		/// Like UpdateDocument but only for sequences, page level, and without raising m_bUpdating.
		/// </summary>
		private void UpdateSequencesPage(DocumentContext pDocumentContext)
		{
			if (pDocumentContext == null)
				return;

			foreach (ToolChestView pToolChestView in m_oToolChestViews)
			{
				foreach (ToolChestRow pToolChestRow in pToolChestView.Rows)
				{
					foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
					{
						ToolChestSequence pSeq = pToolChestItem.Sequence;
						if (pSeq != null)
						{
							pSeq.UpdatePage(pDocumentContext);
						}
					}
				}
			}
		}

		/// <summary>
		/// Matches on InstanceID rather than sequence ID and does not stop at the first match, so
		/// every sequence sharing the instance is updated.
		/// </summary>
		internal void SequenceUpdateInstance(BSISequenceItem pSequenceItem)
		{
			string sInstanceID = pSequenceItem.InstanceID;

			foreach (ToolChestView pToolChestView in m_oToolChestViews)
			{
				foreach (ToolChestRow pToolChestRow in pToolChestView.Rows)
				{
					foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
					{
						ToolChestSequence pSeq = pToolChestItem.Sequence;
						if (pSeq != null)
						{
							if (pSeq.InstanceID == sInstanceID)
							{
								pSeq.Update(pSequenceItem);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The item is deselected before its sequence is reset.
		/// </summary>
		private void SequenceReset()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				SelectItem(BBPoint.Empty, true);

				ToolChestSequence pSeq = oToolChestItem.Sequence;
				if (pSeq != null)
				{
					pSeq.Reset();
				}
			}
		}

		private void SequenceToggleEnabled()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				ToolChestSequence pSeq = oToolChestItem.Sequence;
				if (pSeq != null)
				{
					pSeq.Enabled = !pSeq.Enabled;
				}
			}
		}

		/// <summary>
		/// The rebuild always uses the active document's context, whatever document the item was
		/// last updated with.
		/// </summary>
		private void SequencesRebuildInDocument()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				SelectItem(BBPoint.Empty, true);

				ToolChestSequence pSeq = oToolChestItem.Sequence;
				if (pSeq != null)
				{
					pSeq.RebuildSequencesInDocument(Redline.Core.ActiveDocumentContext);
				}
			}
		}

		/// <summary>
		/// The first sequence with a matching ID is enabled if needed, updated and selected. If
		/// none matches, the user may add the annotation's group to My Tools; that view alone is
		/// then searched for the ID, and nothing is selected if no match turns up.
		/// </summary>
		internal void SequenceResume(BSISequenceItem pSequence, AnnotationMarkup pAnnSequence)
		{
			string sSequenceID = pSequence.SequenceID;

			// Look for active sequence
			foreach (ToolChestView pToolChestView in m_oToolChestViews)
			{
				foreach (ToolChestRow pToolChestRow in pToolChestView.Rows)
				{
					foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
					{
						ToolChestSequence pSeq = pToolChestItem.Sequence;
						if (pSeq != null && pSeq.ID == sSequenceID)
						{
							if (!pSeq.Enabled)
							{
								pSeq.Enabled = true;
							}
							pSeq.Update(pSequence);

							SelectItem(pToolChestItem);
							return;
						}
					}
				}
			}

			var oDlgQuestion = new DialogQuestion();
			oDlgQuestion.SetupQuestion(CoreLoc.Translated.StrSequenceAdd, CoreLoc.Translated.StrSequenceDoesNotExistWouldYouLikeToAdd, DialogQuestion.DialogQuestionEnum.Yes_No);
			if (oDlgQuestion.ShowDialog(Revu.Application.ParentWindow) == DialogResult.Yes)
			{
				List<Annotation> arrAnns = pAnnSequence.GetGroup();

				AddItemToToolchest(CoreLoc.Translated.StrMyTools, arrAnns, false);

				var oToolChestViewToolSet = FindToolChestView(CoreLoc.Translated.StrMyTools) as ToolChestViewToolSet;
				if (oToolChestViewToolSet != default(ToolChestViewToolSet))
				{
					foreach (ToolChestRow pToolChestRow in oToolChestViewToolSet.Rows)
					{
						foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
						{
							ToolChestSequence pSeq = pToolChestItem.Sequence;
							if (pSeq != null && pSeq.ID == sSequenceID)
							{
								SelectItem(pToolChestItem);
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Linear search over all views, returning the first item whose sequence ID matches, or
		/// null.
		/// </summary>
		internal ToolChestItem SequenceFindToolChestItem(string pSequenceID)
		{
			foreach (ToolChestView pToolChestView in m_oToolChestViews)
			{
				foreach (ToolChestRow pToolChestRow in pToolChestView.Rows)
				{
					foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
					{
						ToolChestSequence pSeq = pToolChestItem.Sequence;
						if (pSeq != null && pSeq.ID == pSequenceID)
						{
							return pToolChestItem;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Same search as for sequences, but matching the action ID.
		/// </summary>
		internal ToolChestItem ActionFindToolChestItem(string pActionID)
		{
			foreach (ToolChestView pToolChestView in m_oToolChestViews)
			{
				foreach (ToolChestRow pToolChestRow in pToolChestView.Rows)
				{
					foreach (ToolChestItem pToolChestItem in pToolChestRow.Items)
					{
						ToolChestAction pAction = pToolChestItem.Action;
						if (pAction != null && pAction.ID == pActionID)
						{
							return pToolChestItem;
						}
					}
				}
			}

			return null;
		}

		internal void ShowActionDialog()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				if (oToolChestItem.ShowActionDialog())
				{
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Flips the selected item's action on or off; does nothing when there is no selection or
		/// no action.
		/// </summary>
		internal void ActionToggleEnabled()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null)
			{
				ToolChestAction pAct = oToolChestItem.Action;
				if (pAct != null)
				{
					pAct.Enabled = !pAct.Enabled;
				}
			}
		}

		#endregion

		#region General Events

		/// <summary>
		/// Applies only to items that support toggling. SelectItem re-selects the item so the new
		/// mode takes effect, and properties mode also keeps any drag of it inside the chest.
		/// </summary>
		internal void SetPropertiesOnlyMode()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null && oToolChestItem.SupportsToggleMode)
			{
				oToolChestItem.DisplayMode = ToolChestItemDisplayMode.properties;
				SelectItem();

                _analytics.EventTrack(AnalyticsCategory.Tools, "PropertyModeToggled");
            }
		}

		internal void SetDrawingMode()
		{
			ToolChestItem oToolChestItem = SelectedItem;
			if (oToolChestItem != null && oToolChestItem.SupportsToggleMode)
			{
				oToolChestItem.DisplayMode = ToolChestItemDisplayMode.drawing;
				SelectItem();

                _analytics.EventTrack(AnalyticsCategory.Tools, "DrawingModeToggled");
			}
		}

        #endregion

        #region Label Edit Events

        /// <summary>
        /// Escape and Return both finish the edit the same way; KeyData includes modifiers, so
        /// Shift+Return does not match.
        /// </summary>
        private void TextBoxEditLabel_KeyDown(object sender, KeyEventArgs e)
		{
			Keys keyCode = e.KeyData;
			switch (keyCode)
			{
				case Keys.Escape:
				case Keys.Return:
					ToolChestItemEditItem();
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Leaving the text box also finishes the edit, so a click elsewhere commits like Return.
		/// </summary>
		private void TextBoxEditLabel_OnLeave(object sender, System.EventArgs e)
		{
			// Finish the edit
			ToolChestItemEditItem();
		}
		#endregion

        #endregion
    }//DockTabToolChest
}
