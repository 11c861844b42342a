/*
 * Fills one tree-list row with cells for an annotation markup by walking the view's columns in
 * display order and testing each against the tab's column fields. The layout position and size
 * texts, and six measure results (each a text, a value and a kind), are computed once before the
 * loop, whether or not their columns are shown. Grouped child markups get read-only editors in
 * most columns. User-defined columns take their stored strings from the markup's column data by
 * display order and choose an editor by the column item's type.
 */
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Windows.PDF;
using System;
using System.Collections.Generic;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		/// <summary>
		/// Adds one sub-item per column in this.tlView.TLColumns order, so the cells line up with the
		/// header; a column that matches no branch adds nothing and shifts every later cell left.
		/// </summary>
		private void AddSubItems(Mirilix.Utilities.GUI.TreeListView.TLNode node, DradeZa.Annotations.AnnotationMarkup markup)
		{
			// May be null; the user-defined branch checks for that before indexing into it.
			List<string> columnData = markup.BSIColumnData;
			string firstText = null;
			string secondText = null;
			string thirdText = null;
			string fourthText = null;
			// The location texts feed the DisplayDateX and DisplayDateY cells, and the size texts
			// feed the Width and Height cells.
			this.GetLayoutLocationText(markup, out firstText, out secondText);
			this.GetLayoutSizeText(markup, out thirdText, out fourthText);
			string lengthText = null;
			float lengthValue = 0f;
			int lengthKind;
			// Each MarkupData call gives a display string, a numeric value and an integer kind,
			// which are passed unchanged to TLSubItemMeasure in the matching column.
			MarkupData.GetMeasureLength(markup, out lengthText, out lengthValue, out lengthKind);
			string areaText = null;
			float areaValue = 0f;
			int areaKind;
			MarkupData.GetMeasureArea(markup, out areaText, out areaValue, out areaKind);
			string volumeText = null;
			float volumeValue = 0f;
			int volumeKind;
			MarkupData.GetMeasureVolume(markup, out volumeText, out volumeValue, out volumeKind);
			string countText = null;
			float countValue = 0f;
			int countKind;
			MarkupData.GetMeasureCount(markup, out countText, out countValue, out countKind);
			string measureText = null;
			float measureValue = 0f;
			int measureKind;
			MarkupData.GetMeasure(markup, out measureText, out measureValue, out measureKind);
			string wallAreaText = null;
			float wallAreaValue = 0f;
			int wallAreaKind;
			MarkupData.GetMeasureWallArea(markup, out wallAreaText, out wallAreaValue, out wallAreaKind);
			// The else-if chain is tested top to bottom for each column, and only the first branch
			// that matches adds a cell.
			foreach (Mirilix.Utilities.GUI.TreeListView.TLColumn column in this.tlView.TLColumns)
			{
				if (column == this.m_oSubject)
				{
					// A non-empty GroupSubject takes the place of the markup's own Subject; an
					// empty one falls back to markup.Subject.
					if (!(node.GroupSubject == ""))
					{
						node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(node.GroupSubject, false));
					}
					else
					{
						node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(markup.Subject, false));
					}
				}
				else if (column == this.m_oPage)
				{
					// The cell shows the resource prefix, a space and the page label, and also
					// carries the zero-based page index.
					node.AddSubItem(new TLSubItemPageBox(string.Concat(Mirilix.Properties.Resources.StrPage, " ", markup.Page.PageLabel(true)), markup.Page.Index));
				}
				else if (column == this.m_oPageIndex)
				{
					// Shows a one-based number while storing the zero-based index, so page Index 0
					// displays "1".
					node.AddSubItem(new TLSubItemPageBox((markup.Page.Index + 1).ToString(), markup.Page.Index));
				}
				else if (column == this.m_oLock)
				{
					// The box is checked when the markup is either locked or read-only, and takes
					// ReadOnly as its second argument. A grouped child is then made read-only even
					// when the markup itself is not.
					TLSubItemLockBox lockBox = new TLSubItemLockBox(markup.Locked || markup.ReadOnly, markup.ReadOnly);
					if (markup.IsGroupedChild)
					{
						lockBox.ReadOnly = true;
					}
					node.AddSubItem(lockBox);
				}
				else if (column == this.m_oStatus)
				{
					// Grouped children can show their status history but cannot change it.
					TLStatusHistoryCombobox statusCombobox = new TLStatusHistoryCombobox(markup);
					if (markup.IsGroupedChild)
					{
						statusCombobox.SetReadonly();
					}
					node.AddSubItem(statusCombobox);
				}
				else if (column == this.m_oCheckmark)
				{
					Mirilix.Utilities.GUI.TreeListView.TLSubItemCheckbox checkbox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemCheckbox(markup.Checked);
					if (markup.IsGroupedChild)
					{
						checkbox.ReadOnly = true;
					}
					node.AddSubItem(checkbox);
				}
				else if (column == this.m_oAuthor)
				{
					Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox titleTextbox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(markup.Title, false);
					if (markup.IsGroupedChild)
					{
						titleTextbox.SetReadonly();
					}
					node.AddSubItem(titleTextbox);
				}
				else if (column == this.m_oDate)
				{
					// Both date cells are always read-only, whether or not the markup is grouped.
					Mirilix.Utilities.GUI.TreeListView.TLSubItemDate modDate = new Mirilix.Utilities.GUI.TreeListView.TLSubItemDate(markup.ModDate);
					modDate.SetReadonly();
					node.AddSubItem(modDate);
				}
				else if (column == this.m_oCreationDate)
				{
					Mirilix.Utilities.GUI.TreeListView.TLSubItemDate creationDate = new Mirilix.Utilities.GUI.TreeListView.TLSubItemDate(markup.CreationDate);
					creationDate.SetReadonly();
					node.AddSubItem(creationDate);
				}
				else if (column == this.m_oColor)
				{
					// The swatch uses the filter color. Count markups also take the swatch shape
					// from their count style, and a style not covered by the switch keeps the
					// swatch's default shape.
					Mirilix.Utilities.GUI.TreeListView.TLSubItemColor colorItem = new Mirilix.Utilities.GUI.TreeListView.TLSubItemColor(markup.FilterColor.ToGDIColor());
					if (markup is AnnotationMeasureCount)
					{
						AnnotationMeasureCount measureCount = markup as AnnotationMeasureCount;
						switch (measureCount.CountStyle)
						{
							case MeasureCountStyleEnum.Square:
							{
								colorItem.Shape = Mirilix.Utilities.GUI.TreeListView.TLSubItemColor.ColorShapeEnum.Square;
								break;
							}
							case MeasureCountStyleEnum.Circle:
							{
								colorItem.Shape = Mirilix.Utilities.GUI.TreeListView.TLSubItemColor.ColorShapeEnum.Circle;
								break;
							}
							case MeasureCountStyleEnum.Triangle:
							{
								colorItem.Shape = Mirilix.Utilities.GUI.TreeListView.TLSubItemColor.ColorShapeEnum.Triangle;
								break;
							}
							case MeasureCountStyleEnum.Diamond:
							{
								colorItem.Shape = Mirilix.Utilities.GUI.TreeListView.TLSubItemColor.ColorShapeEnum.Diamond;
								break;
							}
							case MeasureCountStyleEnum.Checkmark:
							{
								colorItem.Shape = Mirilix.Utilities.GUI.TreeListView.TLSubItemColor.ColorShapeEnum.Checkmark;
								break;
							}
						}
					}
					if (markup.IsGroupedChild)
					{
						colorItem.ReadOnly = true;
					}
					node.AddSubItem(colorItem);
				}
				else if (column == this.m_oDisplayDateX)
				{
					// These four layout cells pass markup.IsGroupedChild as a third constructor
					// argument instead of calling SetReadonly afterwards.
					node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(firstText, false, markup.IsGroupedChild));
				}
				else if (column == this.m_oDisplayDateY)
				{
					node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(secondText, false, markup.IsGroupedChild));
				}
				else if (column == this.m_oWidth)
				{
					node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(thirdText, false, markup.IsGroupedChild));
				}
				else if (column == this.m_oHeight)
				{
					node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(fourthText, false, markup.IsGroupedChild));
				}
				else if (column == this.m_oComments)
				{
					// The preference chooses between a plain multi-line textbox over Contents
					// (second argument true) and a rich-text box over RichText.
					if (!APreferences.Keg.MarkupTabUseRichText)
					{
						node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(markup.Contents, true, markup.IsGroupedChild));
					}
					else
					{
						node.AddSubItem(new TLSubItemRichTextbox(markup.RichText, markup.IsGroupedChild));
					}
				}
				else if (column == this.m_oLength)
				{
					node.AddSubItem(new TLSubItemMeasure(lengthText, lengthValue, lengthKind));
				}
				else if (column == this.m_oArea)
				{
					node.AddSubItem(new TLSubItemMeasure(areaText, areaValue, areaKind));
				}
				else if (column == this.m_oWallArea)
				{
					node.AddSubItem(new TLSubItemMeasure(wallAreaText, wallAreaValue, wallAreaKind));
				}
				else if (column != this.m_oDepth)
				{
					if (column == this.m_oVolume)
					{
						node.AddSubItem(new TLSubItemMeasure(volumeText, volumeValue, volumeKind));
					}
					else if (column == this.m_oCount)
					{
						node.AddSubItem(new TLSubItemMeasure(countText, countValue, countKind));
					}
					else if (column == this.m_oMeasurement)
					{
						node.AddSubItem(new TLSubItemMeasure(measureText, measureValue, measureKind));
					}
					else if (column == this.m_oLabel)
					{
						bool isMeasure = markup.IsMeasure;
						// Only measure markups show their label. Any other markup gets an empty,
						// read-only label, and grouped children are read-only too.
						Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox labelTextbox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox((isMeasure ? markup.Label : ""), false);
						node.AddSubItem(labelTextbox);
						if (!isMeasure || markup.IsGroupedChild)
						{
							labelTextbox.SetReadonly();
						}
					}
					else if (column != this.m_oSequence)
					{
						if (column == this.m_o3D)
						{
							Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox viewTextbox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(markup.View3DName, false);
							node.AddSubItem(viewTextbox);
							viewTextbox.SetReadonly();
						}
						else if (column == this.m_oLayer)
						{
							node.AddSubItem(new TLSubItemLayer(markup, false, false, -1));
						}
						else if (column == this.m_oSpace)
						{
							string space = markup.GetSpace();
							Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox spaceTextbox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(space, false);
							node.AddSubItem(spaceTextbox);
							spaceTextbox.SetReadonly();
						}
						else if (column == this.m_oCapture)
						{
							// Checked when the markup has at least one attachment.
							TLSubItemCaptureBox captureBox = new TLSubItemCaptureBox((markup.Attachments.Count > 0));
							node.AddSubItem(captureBox);
						}
						else if (column is TLColumnUserDefined)
						{
							TLColumnUserDefined userColumn = column as TLColumnUserDefined;
							string item = "";
							// DisplayOrder indexes the stored column data. When that data is null
							// or too short, the cell stays empty: for example, DisplayOrder 5 with
							// only 3 stored values gives "".
							if (columnData != null && userColumn.DisplayOrder < columnData.Count)
							{
								item = columnData[userColumn.DisplayOrder];
							}
							switch (userColumn.ColumnItem.Type)
							{
								case BSIColumnItem.BSIColumnItemType.Checkmark:
								{
									// A failed parse, such as an empty string or "yes", leaves
									// flag false, so the box shows unchecked.
									bool.TryParse(item, out bool flag);
									node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemCheckbox(flag));
									break;
								}
								case BSIColumnItem.BSIColumnItemType.Choice:
								{
									BSIColumnItemChoice colItem = userColumn.ColumnItem as BSIColumnItemChoice;
									// The choice list can differ with the markup's Subject.
									// IndexOf gives -1 when the stored value is not among the
									// choices, and that -1 is passed as the selected index.
									colItem.GetItems(markup.Subject, out List<string> choices, out List<string> supplementalChoices);
									string[] array = choices.ToArray();
									int selectedIndex = Array.IndexOf<string>(array, item);
									Mirilix.Utilities.GUI.TreeListView.TLSubItemCombobox combobox = new Mirilix.Utilities.GUI.TreeListView.TLSubItemCombobox(array, selectedIndex, colItem.AllowCustomText);
									// When custom text is allowed, the raw stored value is written
									// to the box, so a value outside the choice list still shows.
									if (combobox.AllowCustomText)
									{
										combobox.Text = item;
									}
									combobox.SupplementalItems = supplementalChoices;
									node.AddSubItem(combobox);
									break;
								}
								case BSIColumnItem.BSIColumnItemType.Date:
								{
									BSIColumnItemDate dateColumnItem = userColumn.ColumnItem as BSIColumnItemDate;
									// The stored string is decoded into a date, and the display
									// format comes from the column definition.
									Mirilix.Utilities.GUI.TreeListView.TLSubItemDate dateItem = new Mirilix.Utilities.GUI.TreeListView.TLSubItemDate(BSIColumnItemDate.DecodeDate(item));
									dateItem.Format = dateColumnItem.Format;
									node.AddSubItem(dateItem);
									break;
								}
								case BSIColumnItem.BSIColumnItemType.Number:
								{
									// Number columns are read-only here, while STAMP columns are
									// built the same way from the raw string but left editable.
									TLSubItemNumber numberItem = new TLSubItemNumber(item);
									numberItem.SetReadonly();
									node.AddSubItem(numberItem);
									break;
								}
								case BSIColumnItem.BSIColumnItemType.STAMP:
								{
									node.AddSubItem(new TLSubItemNumber(item));
									break;
								}
								case BSIColumnItem.BSIColumnItemType.Text:
								{
									BSIColumnItemText colText = userColumn.ColumnItem as BSIColumnItemText;
									// Whether the textbox is multi-line comes from the column
									// definition.
									node.AddSubItem(new Mirilix.Utilities.GUI.TreeListView.TLSubItemTextbox(item, colText.Multiline));
									break;
								}
							}
						}
					}
					else
					{
						// The text stays empty and the number stays -1 unless the markup has a
						// sequence and a non-negative SequenceIndex. In that case Format returns
						// the text and puts out the number.
						BSISequenceItem sequence = markup.Sequence;
						string sequenceText = string.Empty;
						int sequenceNumber = -1;
						int sequenceIndex = -1;
						if (sequence != null)
						{
							sequenceIndex = markup.SequenceIndex;
							if (sequenceIndex >= 0)
							{
								sequenceText = sequence.Format(sequenceIndex, out sequenceNumber);
							}
						}
						// A number of -1 or less gives a blank cell. For example, a markup with a
						// sequence but SequenceIndex -1 never calls Format and shows an empty
						// cell.
						TLSubItemNumber sequenceItem = (sequenceNumber <= -1 ? new TLSubItemNumber("") : new TLSubItemNumber((decimal)sequenceNumber, sequenceText));
						node.AddSubItem(sequenceItem);
						// The sequence cell is always read-only and is hidden in the tree part of
						// the row, whatever number it holds.
						sequenceItem.SetReadonly();
						sequenceItem.HideInTree();
					}
				}
				else
				{
					// The depth text is filled only when the markup supports depth. Otherwise the
					// cell is empty and read-only, and supported depths stay editable.
					string depthText = "";
					if (markup.SupportsDepth)
					{
						depthText = markup.Depth.ToString();
					}
					TLSubItemNumber depthItem = new TLSubItemNumber(depthText);
					if (!markup.SupportsDepth)
					{
						depthItem.SetReadonly();
					}
					node.AddSubItem(depthItem);
				}
			}
		}
	}
}
