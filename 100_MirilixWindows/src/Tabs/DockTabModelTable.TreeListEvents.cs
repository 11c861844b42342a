/*
 * Handles the model table's tree-list events and edits the scene parts it lists. Renames and
 * metadata edits run inside batch annotation transactions. Checkbox, mouse and selection events
 * are mirrored into the active 3D scene, and the shared DisableEvents flag stops selection updates
 * from re-entering. A double-click opens an editor chosen by sub-item type, and a right-click
 * fills the tree or node context menu. The filter drop-down is built from the values in the
 * current rows, and the cached column and close time let a second click on the same header dismiss
 * it instead of reopening it.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Framework.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Media;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Rendering;
using DradeZa.SharedResources.Fonts;
using DradeZa.Types;
using DradeZa.Types.CoreObjects;
using Mirilix.Types;
using Mirilix.Types.Preference;
using Mirilix.UI.Forms;
using Newtonsoft.Json.Linq;
using Redline;
using Redline.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Application.MarkupList.Filter;
using DradeZa.Entitlement;
using Mirilix.Core.Application.MarkupList.MarkupGrouping;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.JavaScript.Script.Interop;
using Mirilix.Types.Media;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DockTabPlugin;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Tabs.Layers;
using Mirilix.Windows.Tabs.Markup;
using Mirilix.Windows.Tabs.Markup.TableHelpers;
using Mirilix.Windows.Tabs.Markup.Toolbar;
using Mirilix.Windows.Tabs.Markup.Toolbar.VU4;
using Mirilix.Windows.Tabs.TLViewFilterHelpers;
using Mirilix.Windows.UI.WinForms.Buttons.EventArgs;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;
using Mirilix.Windows.View;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;

namespace Mirilix.Windows.Tabs
{
	public partial class DockTabModelTable : DockTab
    {
		#region METHODS

		/// <summary>
		/// Does nothing when the name is unchanged. It shows an error and stops when any group in
		/// the scene's part group already has that exact name (compared with ==); otherwise it
		/// renames inside a batch opened with the edit-part-name text.
		/// </summary>
		public void SetPartName(SceneNode group, string newName)
        {
            if (group.Name == newName)
                return;

	        if (group.Scene.PartGroup.AllGroups.Any(g => g.Name == newName))
	        {
		        this._messageManager.DoErrorMessage                (string.Format(CoreLoc.Translated.ErrStrPartWithNameXAlreadyExists, newName));
		        return;
	        }

	        try
	        {
		        BatchAnnotationManager.Begin(group.Document, CoreLoc.Translated.StrEditPartName);
				group.EditName(newName);
	        }
	        finally
	        {
		        // End sits in finally, so the batch is closed even when EditName throws.
		        BatchAnnotationManager.End(group.Document);
	        }
        }

		/// <summary>
		/// Sets one metadata key inside a batch labelled pTransactionText. The AnnotationChanged
		/// refresh runs only after the batch is closed and only when pDoViewRefresh is true, so a
		/// caller editing many parts can pass false and refresh once at the end.
		/// </summary>
		public void SetPartMetadata(SceneNode group, string pTransactionText, string pKey, string pText, bool pDoViewRefresh)
		{
			try
			{
				BatchAnnotationManager.Begin(group.Document, pTransactionText);
				group.EditMetadata(pKey, pText);
			}
			finally
			{
				BatchAnnotationManager.End(group.Document);
			}

			if (pDoViewRefresh)
			{
				RedlineApp.DoViewRefresh(group.Document, GraphicsUtil.RefreshFlags.AnnotationChanged);
			}
		}

		#region CoreTLView

		/// <summary>
		/// Collapsing or expanding a node changes which rows are on screen, so the display is
		/// redrawn.
		/// </summary>
		private void TLViewOnNodeCollapseChanged(TLNode pSender)
		{
			this.RefreshDisplay();
		}

		/// <summary>
		/// Check changes on rows not tagged with a SceneNode are cancelled. The visible column is
		/// handled here, and every other column goes to OnCheckBoxCheckChanged; the change is
		/// cancelled when nothing is subscribed.
		/// </summary>
		private void TLViewOnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
	    {
		    var group = pCheckBox.Parent.Tag as SceneNode;
		    if (group == null)
		    {
			    e.Cancel = true;
			    return;
		    }

			if (pCheckBox.Column == _columnVisible)
			{
				bool check = pCheckBox.Checked;

				group.Visible = check;

				// Only direct child rows get the new state, and only where their cell in this
				// column is a checkbox; deeper descendants are not visited here.
				foreach (var tlNode in pCheckBox.Parent.Children)
				{
					var tlSub = tlNode.GetSubItem(pCheckBox.Index) as TLSubItemCheckbox;
					if (tlSub != null)
					{
						tlSub.Checked = pCheckBox.Checked;
					}
				}

				// Redraws the 3D scene so the visibility change shows.
				_activeScene3D?.InvalidateAll();
				return;
			}

			// Copying the delegate to a local keeps it from turning null between the check and the
			// call.
			var onCheckBoxCheckChanged = OnCheckBoxCheckChanged;
			if (onCheckBoxCheckChanged == null)
			{
				e.Cancel = true;
				return;
			}
			onCheckBoxCheckChanged(pCheckBox, e);
		}

		/// <summary>
		/// Single left clicks are ignored; a left double-click opens the editor that matches the
		/// clicked cell's type.
		/// </summary>
		private void TLViewOnSubItemMouseDown(ATLSubItem pSender, MouseEventArgs e)
		{
		    if (e.Button == MouseButtons.Left)
		    {
				if (e.Clicks != 2)
				    return;

				switch (pSender)
				{
					case TLSubItemTextbox item:
						// The caret is placed only when a text editor actually opened.
						if (!EditTextBox(item))
							return;
						
						this.FocusTextBox(e.Location);
						return;

						case TLSubItemCombobox _:
							this.EditComboBox((TLSubItemCombobox) pSender);
							return;

						case TLStatusHistoryCombobox _:
							this.EditStatusHistory((TLStatusHistoryCombobox) pSender);
							return;

						case TLSubItemDate _:
							this.EditDateTime((TLSubItemDate) pSender);
							return;

						case TLSubItemNumber _:
					    this.EditNumericUpDown((TLSubItemNumber) pSender);
						return;

						case TLSubItemRichTextbox tb:
						this.EditRichTextBox(tb);
							return;

						case TLSubItemColor _:
							var color = ((TLSubItemColor) pSender);

							// The color picker opens only for writable rows backed by a SceneNode
							// whose annotation allows commenting and is neither locked nor
							// read-only.
							if (!(color.Parent.Tag is SceneNode group) || color.ReadOnly)
								break;

							var ann = group.Annotation;
							if (!ann.Document.DocSecurityFlags.CanComment || ann.Locked || ann.ReadOnly)
								break;

							// Keeps the row the picker was opened for, where the OnColorSelection
							// callback can reach it.
							_colorNode = color.Parent;
							BBColorPickerDropDown.Show(this.TLView, e.Location, alpha: false, slider: true, initial: color.Color, onColorChange: OnColorSelection, source: ColorSources.Line);
						return;

						case TLSubItemLayer _:
						var lyr = (TLSubItemLayer) pSender;
						// A click inside the check rectangle is left to the checkbox itself;
						// read-only cells and a missing document context also skip the menu.
						if (lyr.CheckRectangle.Contains(e.Location) || lyr.ReadOnly || lyr.ReadOnly || ActiveDocumentContext == null)
							break;

						var ann1 = ActiveDocumentContext.ActiveAnnotation;
						if (ann1 == null || ann1.ReadOnly || ann1.Locked)
							return;

						// The layer menu is borrowed from the "Layers" dock tab and shown under
						// the cell, at the column's X and the cell's bottom edge.
						if (!(DockTabs["Layers"] is DockTabLayers layerTab))
							break;

						var dropDown = layerTab.BuildContextMenuDropDown(24);
						dropDown?.Show(this.TLView, lyr.Column.X, lyr.Rectangle.Bottom);
						return;

						case TLSubItemCaptureBox _:

						// Capture starts only for a markup that already has at least one
						// attachment. Each captured image, video or audio file is attached back to
						// that same markup through the document context.
						var markup = pSender.Parent.Tag as AnnotationMarkup;
						if (markup != null && markup.Attachments.Count > 0 && _documentContext != null)
						{
							var cc = new CameraCapture(markup);
							cc.OnImageCaptured                                                 += (image) => { CameraCapture.AttachImage(image, markup, _documentContext); };
							cc.OnVideoCaptured += (file) =>
							{
								CameraCapture.AttachVideo(file, markup, _documentContext);
							};

							cc.OnAudioCaptured += (file) =>
							{
								CameraCapture.AttachAudio(file, markup, _documentContext);
							};

							cc.Begin(CameraDropDownMode.Preview, _dmsManager);
						}

						break;
			}
	    }
		
			if (e.Button == MouseButtons.Right)
			{
				// Context menus need an open document context.
				if(_documentContext == null)
					return;

				var copyValue = pSender.GetCopyString(true);

				// Rows whose parent is the TLTree get the tree menu; every other row gets the node
				// menu, which subscribers can adjust first.
				if (pSender.Parent is TLTree)
				{
					_contextMenuStripTree.Tag = pSender;

					if (!string.IsNullOrEmpty(copyValue))
					{
						_copyTreeContextMenuToolStripMenuItem.Enabled = true;
						// The Tag holds the string that is copied, while the Text shows it as the
						// label.
						_copyTreeContextMenuToolStripMenuItem.Tag = copyValue;
						_copyTreeContextMenuToolStripMenuItem.Text = $"{CoreLoc.Translated.StrCopy} '{copyValue}'";
					}
					else
					{
						_copyTreeContextMenuToolStripMenuItem.Enabled = false;
						_copyTreeContextMenuToolStripMenuItem.Tag = null;
						_copyTreeContextMenuToolStripMenuItem.Text = CoreLoc.Translated.StrCopy;
					}

					_expandTreeContextMenuToolStripMenuItem.Text = pSender.Parent.Collapsed ? CoreLoc.Translated.StrExpand : CoreLoc.Translated.StrCollapse;

					ShowPartContextMenu(e.Location);
				}
				else
				{
					if (!string.IsNullOrEmpty(copyValue))
					{
						_copyNodeMenuItem.Enabled = true;
						// The Tag keeps the full text and only the label is trimmed: carriage
						// returns become spaces, and a value over 128 characters is cut to its
						// first 64 plus "...". For example, a 200-character value shows 67
						// characters, while a 100-character value is shown whole.
						_copyNodeMenuItem.Tag = copyValue;
						copyValue = copyValue.Replace('\r', ' ');
						if (copyValue.Length > 128)
						{
							copyValue = copyValue.Substring(0, 64);
							copyValue += "...";
						}

						_copyNodeMenuItem.Text = $"{CoreLoc.Translated.StrCopy} '{copyValue}'";
					}
					else
					{
						_copyNodeMenuItem.Enabled = false;
						_copyNodeMenuItem.Tag = null;
						_copyNodeMenuItem.Text = CoreLoc.Translated.StrCopy;
					}

					_expandCollapseNodeMenuItem.Text = pSender.Parent.Collapsed ? CoreLoc.Translated.StrExpand : CoreLoc.Translated.StrCollapse;
					// Rows with no children cannot be expanded or collapsed.
					_expandCollapseNodeMenuItem.Enabled = pSender.Parent.Children.Count > 0;

					this.OnBeforeContextMenuShow?.Invoke(pSender, e);

					ShowPartContextMenu(e.Location);
				}
			}
	    }

		/// <summary>
		/// Pushes the list selection into the 3D scene. DisableEvents blocks re-entry while
		/// selection changes cascade and is reset in finally.
		/// </summary>
		private void TLViewOnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
		{
			if (DisableEvents)
				return;

			try
			{
				DisableEvents = true;

				if (pNodes != null)
				{
					if (_activeScene3D != null)
					{
						// Clearing the whole part group first leaves only the newly listed nodes
						// selected.
						_activeScene3D.PartGroup.Selected = false;
					}

					SceneNode first = null;
					var selectedNodes = new List<SceneNode>();

					// select new
					foreach (var tlNode in pNodes)
					{
						if (tlNode.Tag is SceneNode group)
						{
							group.Selected = true;
							selectedNodes.Add(group);
							// first keeps the earliest SceneNode in list order and is passed on as
							// the primary selected part.
							first = first ?? group;
						}
					}

					if (_activeScene3D != null)
					{
						_activeScene3D.SelectParts(selectedNodes);

						// Clearing the active annotation lets the part selection take its place.
						ActiveDocumentContext.ActiveAnnotation = null;

						DoAnnotation3DPartSelected(first, selectedNodes);

						if (APreferences.Keg.Annotation3DZoomOnSelection)
						{
							_activeScene3D.RevealParts(selectedNodes);
						}

						_activeScene3D?.InvalidateAll();
					}
				}
			}
			finally
			{
				DisableEvents = false;
			}
		}
		#endregion

		#region FILTERING
		/// <summary>
		/// Turns a cell into the value that filters compare against: text, checked state, latest
		/// status, date, BB color, the formatted measure string, the number, or the combo's
		/// selected item as a string (empty when nothing is selected). Any other cell type yields
		/// null.
		/// </summary>
		internal object GetFilterObject(ATLSubItem pSubItem)
		{
			object filterObject = null;

			switch (pSubItem)
			{
				case TLSubItemTextbox textbox:
					filterObject = textbox.Text;
					break;

				case TLSubItemCheckbox checkbox:
					filterObject = checkbox.Checked;
					break;

				case TLStatusHistoryCombobox history:
					filterObject = history.StateLatest;
					break;

				case TLSubItemDate date:
					filterObject = date.DateTime;
					break;

				case TLSubItemColor color:
					filterObject = color.Color.ToBBColor();
					break;

				case TLSubItemMeasure measure:
					filterObject = measure.FormattedValue;
					break;

				case TLSubItemNumber number:
					filterObject = number.Value;
					break;

				case TLSubItemCombobox combo:
					filterObject = combo.SelectedItem?.ToString() ?? string.Empty;
					break;
			}

			return filterObject;
		}
		/// <summary>
		/// Returns null without a document context; otherwise the labels are built from the
		/// column's current filter, which may itself be null.
		/// </summary>
		public IFilterLabel[] GetColumnFilterText(TLColumn pColumn)
		{
			if(_documentContext == null)
				return null;

			var filter = this.GetPartFilterInfo(_documentContext)?.GetFilter3(pColumn);

			return FilterLabelFactory.CreateLabels(pColumn, filter);
		}

		private void TLViewOnDropDownButtonClick(TLColumn pColumn, int pIndex)
		{
			// The popup's Closed handler records the close time. A click on the same column within
			// 0.75 s of closing is therefore treated as a dismiss, and the time is reset so the
			// next click opens it again. For example, a popup closed at 10.00 s and clicked at
			// 10.50 s gives 0.5 < 0.75, so it stays closed.
			if (_cachedFilterDropDownColumn == pColumn)
             {
                if ((DateTime.Now - _cachedFilterDropDownClosedAt).TotalSeconds < 0.75)
                {
                    _cachedFilterDropDownClosedAt = DateTime.MinValue;
					// We clicked this drop down before, close it
					return;
                }
            }
		
			if (_documentContext != null)
			{
				// The set drops repeated cells, using whatever equality ATLSubItem defines.
				var values = new HashSet<ATLSubItem>();
				var info   = this.GetPartFilterInfo(_documentContext);
				var filter = info?.GetFilter3(pColumn);

				_clearFilters.Enabled = info?.HasFilteredColumns ?? false;

				var viewModel    = new FilterSelectorViewModel(pColumn.SerializationKey, filter?.IsBasic == false, OnFilterDropDownSelection);
				// For a basic filter, the OR conditions of the first AND condition hold the values
				// it currently lists.
				var basicFilters = filter?.IsBasic        == true ? filter.AndConditions[0].OrConditions : null;
				
				foreach (var tlNode in this.TLView.AllNodes)
				{
					var scene    = tlNode.Tag        as SceneNode;
					var tlSub    = tlNode.GetSubItem(pIndex);

					// Skips cells from other columns, null cells and cells already collected.
					if (tlSub.Column != pColumn || tlSub is TLSubItemNull || values.Contains(tlSub))
						continue;

					switch (pColumn.SerializationKey)
					{
						// In the visible and color columns, text-box cells are never offered as
						// values.
						case KEY_VISIBLE:
						case KEY_COLOR:
						if (tlSub is TLSubItemTextbox)
							continue;
						break;
					}

					// A cell is collected when Filter3 returns false for its node on this column.
					// It is also collected when its value matches one already in the basic filter,
					// so those values stay in the list.
					if (!this.Filter3(_documentContext, scene, pColumn))
					{
						values.Add(tlSub);
						continue;
					}

					// Because basic filters can contain multiple values, we don't want to reset any values we may have already selected.
					if (basicFilters != null && basicFilters.Any(bf => bf.Value == GetFilterObject(tlSub)))
					{
						values.Add(tlSub);
						continue;
					}
				}

				var sortedValues = new List<ATLSubItem>(values);
				// Sorting uses ATLSubItem's own comparison, which sets the order the entries
				// appear in.
				sortedValues.Sort();

				// Store for later.
				_cachedFilterDropDownSubItems = sortedValues;

				// blankIndex records where the blank value lands in AvailableFilters, and the last
				// blank wins if there are several. zeroFilters gathers entries that
				// FilterLabelFactory treats as zero.
				int blankIndex = -1;
				List<FilterViewModel> zeroFilters = new List<FilterViewModel>();

				foreach (var sub in sortedValues)
				{
					var value = GetFilterObject(sub);

					var filterModel = FilterSelectorHelpers.GenerateViewModelFromTLSubItem(viewModel, sub, value);

					if (FilterCondition.IsFilterValueBlank(value))
					{
						blankIndex = viewModel.AvailableFilters.Count;
					}
					else if (FilterLabelFactory.IsZeroSubItem(sub))
					{
						zeroFilters.Add(filterModel);
					}

					// With a basic filter, an entry starts selected when the filter's Filter
					// returns false for its value.
					if (filter != null && filter.IsBasic && !filter.Filter(value))
						filterModel.IsSelected = true;

					viewModel.AvailableFilters.Add(filterModel);
				}
			
				// When a blank entry exists, it is moved to the top and the zero entries are
				// removed. When none exists but the basic filter returns false for an empty
				// string, a selected blank entry is inserted at the top.
				if (blankIndex > -1)
				{
					viewModel.AvailableFilters.Move(blankIndex, 0);
					viewModel.AvailableFilters.RemoveRange(zeroFilters);
				}
				else if (filter != null && filter.IsBasic && !filter.Filter(string.Empty))
				{
					// Not found, or not present. Add the blank filter at the top.
					var blank = FilterSelectorHelpers.GenerateViewModelFromTLSubItem(viewModel, null, string.Empty);
					blank.IsSelected = true;
					viewModel.AvailableFilters.Insert(0, blank);
				}

				// Remembering the column feeds the quick-reclick check. The popup is anchored at
				// the column's X and the filter row's height, with the column's width.
				_cachedFilterDropDownColumn = pColumn;
				var width = pColumn.Width;
				var point = new System.Drawing.Point(pColumn.X, this.TLView.FilterHeight);

				// The wait cursor shows while the popup is built and is restored in finally, even
				// if ShowPopup throws.
				var originalCursor = this.Cursor;
				try
				{
					this.Cursor = Cursors.WaitCursor;

					_filterSelectorDropdown = FilterSelectorFormsDropDown.ShowPopup(this.TLView, point, width, viewModel);
					// Records the close time that the 0.75 s reopen check reads.
					_filterSelectorDropdown.Closed += (sender, e) =>
					{
						_cachedFilterDropDownClosedAt = DateTime.Now;
					};
				}
				finally
				{
					this.Cursor = originalCursor;
				}
			}
		}
		#endregion
		#endregion
	}
}
