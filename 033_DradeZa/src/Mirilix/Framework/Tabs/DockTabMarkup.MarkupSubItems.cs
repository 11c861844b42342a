/*
 * Builds the row cells for one markup in a tree-list view by walking the view's columns in order
 * and appending one matching sub item per recognized column to the given node. All measurement
 * strings and values are fetched once before the loop, so each column branch only picks from them.
 * Built-in columns are matched against the fields jxw.TLColumns is compared with, and any other
 * column that is a TLColumnUserDefined is filled from the markup's BSIColumnData list by its
 * DisplayOrder. Editable cells are generally made read-only when the markup is a grouped child.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Framework;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabMarkup : Mirilix.Framework.Dock.DockTab
    {
		/// <summary>
		/// Sub items are appended with AddSubItem, so their order follows jxw.TLColumns; a column
		/// that is neither a known field nor a TLColumnUserDefined, or a user-defined column whose
		/// type matches no case below, adds nothing.
		/// </summary>
		private void AddMarkupSubItems(TLNode node, AnnotationMarkup markup)
		{
            // May be null or shorter than the number of user-defined columns; the lookup in the
            // final branch falls back to an empty cell in both cases.
            List<string> sBSIStrings = markup.BSIColumnData;
            string diameter = null;
            string depth = null;
            string area = null;
            string perimeter = null;
			// Every measure is computed up front for each call, whether or not its column is
			// present, so the loop itself does no measurement work.
			GetDiameterAndDepth(markup, out diameter, out depth);
			GetAreaAndPerimeter(markup, out area, out perimeter);
            string lengthText = null;
            float lengthValue = 0f;
            int lengthKind = 0;
            DradeZa.Annotations.MarkupData.GetMeasureLength(markup, out lengthText, out lengthValue, out lengthKind);
            string areaText = null;
            float areaValue = 0f;
            int areaKind = 0;
            DradeZa.Annotations.MarkupData.GetMeasureArea(markup, out areaText, out areaValue, out areaKind);
            string volumeText = null;
            float volumeValue = 0f;
            int volumeKind = 0;
			DradeZa.Annotations.MarkupData.GetMeasureVolume(markup, out volumeText, out volumeValue, out volumeKind);
            string countText = null;
            float countValue = 0f;
            int countKind = 0;
			DradeZa.Annotations.MarkupData.GetMeasureCount(markup, out countText, out countValue, out countKind);
            string measureText = null;
            float measureValue = 0f;
            int measureKind = 0;
			DradeZa.Annotations.MarkupData.GetMeasure(markup, out measureText, out measureValue, out measureKind);
            string wallAreaText = null;
            float wallAreaValue = 0f;
            int wallAreaKind = 0;
            DradeZa.Annotations.MarkupData.GetMeasureWallArea(markup, out wallAreaText, out wallAreaValue, out wallAreaKind);
			foreach (TLColumn item in jxw.TLColumns)
			{
				if (item == jyf)
				{
                    // Subject
					if (node.GroupSubject == "")
					{
						node.AddSubItem(new TLSubItemTextbox(markup.Subject, false));
					}
					else
					{
						node.AddSubItem(new TLSubItemTextbox(node.GroupSubject, false));
					}
				}
				else if (item == jyg)
				{
                    // Page
					node.AddSubItem(new TLSubItemPageBox(Properties.Resources.StrPage + " " + markup.Page.PageLabel(true), markup.Page.Index));
				}
				else if (item ==  jyh)
				{
                    // Page Number
					node.AddSubItem(new TLSubItemPageBox((markup.Page.Index + 1).ToString(), markup.Page.Index));
				}
				else if (item == jyi)
				{
                    // Lock
					TLSubItemLockBox tLSubItemLockBox = new TLSubItemLockBox(markup.Locked || markup.ReadOnly, markup.ReadOnly);
					// Grouped children cannot change their lock state from this cell.
					if (markup.IsGroupedChild)
					{
						tLSubItemLockBox.ReadOnly = true;
					}
					node.AddSubItem(tLSubItemLockBox);
				}
				else if (item == jyj)
				{
                    // Status
					TLStatusHistoryCombobox tLStatusHistoryCombobox = new TLStatusHistoryCombobox(markup);
					if (markup.IsGroupedChild)
					{
						tLStatusHistoryCombobox.SetReadonly();
					}
					node.AddSubItem(tLStatusHistoryCombobox);
				}
				else if (item == jyk)
				{
                    // Check
					TLSubItemCheckbox tLSubItemCheckbox = new TLSubItemCheckbox(markup.Checked);
					if (markup.IsGroupedChild)
					{
						tLSubItemCheckbox.ReadOnly = true;
					}
					node.AddSubItem(tLSubItemCheckbox);
				}
				else if (item == jyl)
				{
                    // Author
					TLSubItemTextbox tLSubItemTextbox = new TLSubItemTextbox(markup.Title, false);
					if (markup.IsGroupedChild)
					{
						tLSubItemTextbox.SetReadonly();
					}
					node.AddSubItem(tLSubItemTextbox);
				}
				else if (item == jym)
				{
                    // Modified Date
					TLSubItemDate tLSubItemDate = new TLSubItemDate(markup.ModDate);
					// Both date columns are always read-only here, unlike the user-defined date
					// columns further down.
					tLSubItemDate.SetReadonly();
					node.AddSubItem(tLSubItemDate);
				}
				else if (item == jyn)
				{
                    // Created Date
					TLSubItemDate tLSubItemDate2 = new TLSubItemDate(markup.CreationDate);
					tLSubItemDate2.SetReadonly();
					node.AddSubItem(tLSubItemDate2);
				}
				else if (item == jyo)
				{
                    // Color
					TLSubItemColor tLSubItemColor = new TLSubItemColor(markup.FilterColor);
					// Only count markups change the swatch shape; a CountStyle not listed in the
					// switch leaves the shape the TLSubItemColor was created with.
					if (markup is AnnotationMeasureCount)
					{
						AnnotationMeasureCount annotationMeasureCount = markup as AnnotationMeasureCount;
						switch (annotationMeasureCount.CountStyle)
						{
						case MeasureCountStyleEnum.Square:
							tLSubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Square;
							break;
						case MeasureCountStyleEnum.Circle:
							tLSubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Circle;
							break;
						case MeasureCountStyleEnum.Triangle:
							tLSubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Triangle;
							break;
						case MeasureCountStyleEnum.Diamond:
							tLSubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Diamond;
							break;
						case MeasureCountStyleEnum.Checkmark:
							tLSubItemColor.Shape = TLSubItemColor.ColorShapeEnum.Checkmark;
							break;
						}
					}
					if (markup.IsGroupedChild)
					{
						tLSubItemColor.ReadOnly = true;
					}
					node.AddSubItem(tLSubItemColor);
				}
				else if (item == jyp)
				{
                    // Diameter
					node.AddSubItem(new TLSubItemTextbox(diameter, false, markup.IsGroupedChild));
				}
				else if (item == jyq)
				{
                    // Depth
					node.AddSubItem(new TLSubItemTextbox(depth, false, markup.IsGroupedChild));
				}
				else if (item == jyr)
				{
                    // Area
					node.AddSubItem(new TLSubItemTextbox(area, false, markup.IsGroupedChild));
				}
				else if (item == jys)
				{
                    // Perimeter
					node.AddSubItem(new TLSubItemTextbox(perimeter, false, markup.IsGroupedChild));
				}
				else if (item == jyt)
				{
                    // Comments
					if (PreferenceKeg.MarkupTabUseRichText)
					{
						node.AddSubItem(new TLSubItemRichTextbox(markup.RichText, markup.IsGroupedChild));
					}
					else
					{
						node.AddSubItem(new TLSubItemTextbox(markup.Contents, true, markup.IsGroupedChild));
					}
				}
				else if (item == ᐐ)
				{
					// The six measure columns map one to one onto the values gathered before the
					// loop.
					node.AddSubItem(new TLSubItemMeasure(lengthText, lengthValue, lengthKind));
				}
				else if (item == ᐑ)
				{
					node.AddSubItem(new TLSubItemMeasure(areaText, areaValue, areaKind));
				}
				else if (item == ᐕ)
				{
					node.AddSubItem(new TLSubItemMeasure(wallAreaText, wallAreaValue, wallAreaKind));
				}
				else if (item == ᐒ)
				{
					node.AddSubItem(new TLSubItemMeasure(volumeText, volumeValue, volumeKind));
				}
				else if (item == ᐓ)
				{
					node.AddSubItem(new TLSubItemMeasure(countText, countValue, countKind));
				}
				else if (item == ᐔ)
				{
					node.AddSubItem(new TLSubItemMeasure(measureText, measureValue, measureKind));
				}
				else if (item == ᐖ)
				{
                    // Label
					bool flag = markup.IsMeasure;
					// Non-measure markups get an empty label.
					TLSubItemTextbox tLSubItemTextbox2 = new TLSubItemTextbox(flag ? markup.Label : "", false);
                    node.AddSubItem(tLSubItemTextbox2);
                    // The cell is added before being made read-only; it is locked both for markups
                    // that are not measures and for grouped children.
                    if (!flag || markup.IsGroupedChild)
					{
						tLSubItemTextbox2.SetReadonly();
					}
				}
				else if (item == ᐗ)
				{
                    // Sequence
					string sequenceText = string.Empty;
					BSISequenceItem sequence = markup.Sequence;
					// -1 with empty text marks "no sequence"; for example, a null Sequence or a
					// negative SequenceIndex both yield (-1, "").
					int sequenceIndex = -1;
					if (sequence != null)
					{
						sequenceIndex = markup.SequenceIndex;
						if (sequenceIndex >= 0)
						{
							sequenceText = sequence.Format(sequenceIndex);
						}
					}
					TLSubItemNumber tLSubItemNumber = new TLSubItemNumber(sequenceIndex, sequenceText);
					node.AddSubItem(tLSubItemNumber);
					tLSubItemNumber.SetReadonly();
					// The number stays in the row but is hidden from the tree portion of the node.
					tLSubItemNumber.HideInTree();
				}
				else if (item == ᐘ)
				{
                    // View3D
					TLSubItemTextbox tLSubItem = new TLSubItemTextbox(markup.View3DName, false);
					node.AddSubItem(tLSubItem);
					tLSubItem.SetReadonly();
				}
				else if (item == ᐙ)
				{
                    // Layer
					node.AddSubItem(new TLSubItemLayer(markup, false, false, -1));
				}
				else if (item == ᐚ)
				{
                    // Space
					string space = markup.GetSpace();
					TLSubItemTextbox tLSubItemTextbox3 = new TLSubItemTextbox(space, false);
                    node.AddSubItem(tLSubItemTextbox3);
					tLSubItemTextbox3.SetReadonly();
				}
                else
				{
                    TLColumnUserDefined userDefined = item as TLColumnUserDefined;
                    if (userDefined != null)
                    {
                        string cellText = "";
                        // Example: with three stored strings, DisplayOrder 2 reads the last one,
                        // while DisplayOrder 3 leaves the cell empty.
                        if (sBSIStrings != null && userDefined.DisplayOrder < sBSIStrings.Count)
                        {
                            cellText = sBSIStrings[userDefined.DisplayOrder];
                        }

                        switch (userDefined.ColumnItem.Type)
                        {
                            case BSIColumnItem.BSIColumnItemType.Checkmark:
                                bool check = false;
                                bool value;
                                // bool.TryParse accepts "True" or "false" in any letter case;
                                // empty or unparsable text leaves the box unchecked.
                                if (!string.IsNullOrEmpty(cellText) && bool.TryParse(cellText, out value))
                                    check = value;

                                node.AddSubItem(new TLSubItemCheckbox(check));
                                break;
                            case BSIColumnItem.BSIColumnItemType.Choice:
                                BSIColumnItemChoice choiceCI = userDefined.ColumnItem as BSIColumnItemChoice;
                                List<string> mainItems, suppItems;
                                // The choice lists depend on the markup's subject, so different
                                // subjects in the same column can offer different items.
                                choiceCI.GetItems(markup.Subject, out mainItems, out suppItems);
                                string[] items = mainItems.ToArray();
                                // IndexOf gives -1 when the stored text is not one of the main
                                // items.
                                int index = Array.IndexOf(items, cellText);
                                var combo = new TLSubItemCombobox(items, index, choiceCI.AllowCustomText);
                                // When custom text is allowed, the raw stored text is shown even
                                // if it matched no item.
                                if (combo.AllowCustomText)
                                    combo.Text = cellText;
                                combo.SupplementalItems = suppItems;
                                node.AddSubItem(combo);
                                break;
                            case BSIColumnItem.BSIColumnItemType.Date:
                                BSIColumnItemDate dateCI = userDefined.ColumnItem as BSIColumnItemDate;
                                // The stored string is decoded into a date, and the column item's
                                // own display format is applied to the cell.
                                var dateSubItem = new TLSubItemDate(BSIColumnItemDate.DecodeDate(cellText));
                                dateSubItem.Format = dateCI.Format;
                                node.AddSubItem(dateSubItem);
                                break;
                            case BSIColumnItem.BSIColumnItemType.Formula:
                                var formulaSubItem = new TLSubItemNumber(cellText);
                                // Formula results are shown as numbers but cannot be edited,
                                // unlike the Number case below.
                                formulaSubItem.SetReadonly();
                                node.AddSubItem(formulaSubItem);
                                break;
                            case BSIColumnItem.BSIColumnItemType.Number:
                                node.AddSubItem(new TLSubItemNumber(cellText));
                                break;
                            case BSIColumnItem.BSIColumnItemType.Text:
                                BSIColumnItemText textCI = userDefined.ColumnItem as BSIColumnItemText;
                                // Whether the textbox spans several lines comes from the column
                                // item's Multiline setting.
                                node.AddSubItem(new TLSubItemTextbox(cellText, textCI.Multiline));
                                break;
                        }
                    }
                }
			}
		}
    }
}
