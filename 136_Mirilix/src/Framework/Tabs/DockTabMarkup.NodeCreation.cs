/*
 * Builds and refreshes the tree-list rows that show markup annotations in the markup tab.
 * CreateNode makes a row for a markup and, recursively, one for each of its replies.
 * CreateGroupNode and the grouped-parent branches of UpdateNode make a group row, whose nested
 * rows come from AddNestedChildNodes walking the GroupNestingNode tree. UpdateNode finds the
 * existing row with FindNode, sends some replies and grouped children to their root or parent row,
 * rebuilds the columns, applies the filter again and reports through pNeedsLayout whether the view
 * needs a new layout. CheckCreateGroupSubItems decides whether columns come from the group or from
 * the markup itself, and the two Get...Text helpers format layout geometry in the application's
 * units.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Forms;
using DradeZa.PDFTypes;
using Mirilix.Windows.PDF;
using JetBrains.Annotations;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.View;
using Mirilix.Framework.Dock;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI;
using MiriLixUtilities = Mirilix.Utilities;
using Mirilix.Utilities;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;

using MapPlex = System.Collections.Generic.Dictionary<DradeZa.PDFTypes.PDFXRefPtr, DradeZa.Annotations.Annotation>;
using MapNest = System.Collections.Generic.Dictionary<string, DradeZa.Annotations.Annotation>;
using ALabel = Mirilix.Utilities.GUI.TreeListView.TLNode;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup : DockTab
	{
		/// <summary>
		/// Builds a top-level row for a grouped parent markup. Tag and GroupTag both hold the
		/// markup, and NestingNode holds the root of its nesting tree.
		/// </summary>
		private ALabel CreateGroupNode(AnnotationMarkup pMarkup)
		{
			ALabel pLabel = new ALabel
			{
				GroupTag = pMarkup,
				Tag = pMarkup,
				NestingNode = pMarkup.GroupNesting,
				Image = AnnotationImages.GetImage(pMarkup),
				ImageSelected = AnnotationImages.GetImage(pMarkup, true, false)
			};

			// An empty subject falls back to the default group caption. Only the empty string is
			// checked here, not null.
			if(pMarkup.GroupNesting != null && pMarkup.GroupNesting.Subject != "")
				pLabel.GroupSubject = pMarkup.GroupNesting.Subject;
			else
				pLabel.GroupSubject = Resources.MsgSubjectGroup;

			// Columns are summarised from the nesting tree when CheckCreateGroupSubItems allows
			// it; otherwise they show the markup's own values.
			if(CheckCreateGroupSubItems(pMarkup))
				AddGroupSubItems(pLabel, pMarkup.GroupNesting, pMarkup, true);
			else
				AddSubItems(pLabel, pMarkup);

			// The filter runs on the finished label, after its columns exist. The result is stored
			// on both the row and the annotation so the two stay in step.
			bool hidden = Filter(m_oDocContext, pLabel);
			pLabel.Hidden = hidden;
			SetAnnotationFiltered(pMarkup, hidden);

			// The group row is added before its nested rows. AddNestedChildNodes then removes any
			// top-level rows that the child markups already had.
			tlView.AddAutoNode(pLabel);

			AddNestedChildNodes(pMarkup.GroupNesting.ChildNodes, pLabel);
			pLabel.SetCollapse(true);

			return pLabel;
		}

		/// <summary>
		/// Returns null for annotations that are not markups, and callers check for that. Replies
		/// are built by recursion with pTopLevel false, so the tree follows the whole reply chain
		/// to any depth.
		/// </summary>
		public ALabel CreateNode(Annotation pAnnotation, bool pTopLevel)
		{
			if(pAnnotation is AnnotationMarkup)
			{
				AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
				ALabel pLabel = new ALabel();
				pLabel.Tag = pAnnotation;

				// Only top-level rows get a type icon and a selected icon. Reply rows share the
				// generic reply image.
				if(pTopLevel)
				{
					pLabel.Image = AnnotationImages.GetImage(pAnnotation);
					pLabel.ImageSelected = AnnotationImages.GetImage(pAnnotation, true, false);
				}
				else
					pLabel.Image = Resources.reply;

				AddSubItems(pLabel, pMarkup);

				AnnotationMarkup[] replies = pMarkup.Replies;
				foreach(AnnotationMarkup item in replies)
				{
					ALabel pChild = CreateNode(item, false);
					pLabel.AddChild(pChild);
				}

				return pLabel;
			}

			return null;
		}

		/// <summary>
		/// pNeedsLayout starts true and is cleared only on the one path near the end where nothing
		/// visible moved. Nothing happens unless Matches accepts the annotation.
		/// </summary>
		private void UpdateNode(Annotation pAnnotation, out bool pNeedsLayout)
		{
			pNeedsLayout = true;

			if(Matches(pAnnotation, true, true))
			{
				ALabel pNode = FindNode(pAnnotation);
				AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
				if(pMarkup != null)
				{
					// A "Marked" text annotation with no row of its own refreshes the row of its
					// reply root instead.
					if(pNode == null && ((pMarkup is AnnotationText) && ((AnnotationText)pMarkup).StateModel == "Marked"))
					{
						var pRoot = ((AnnotationText)pMarkup).InReplyToRoot;
						if(pRoot != null)
						{
							pMarkup = pRoot;
							pNode = FindNode(pMarkup);
						}
					}

					else if(pNode == null && pMarkup is AnnotationFreeText && ((AnnotationMarkup)pMarkup).IsGroupedChild && ((AnnotationMarkup)pMarkup).Sequence != null)
					{
						// A grouped free-text child that has a Sequence and no row of its own is
						// refreshed through its group parent's row. If that parent has no row
						// either, the method returns without doing anything.
						var pParent = ((AnnotationMarkup)pMarkup).GroupParent as AnnotationMarkup;
						if(pParent != null)
						{
							pMarkup = pParent;
							pNode = FindNode(pMarkup);
							if(pNode == null)
								return;
						}
					}

					if(pNode != null)
					{
						// For a grouped child that is treated as a group, the row to change is the
						// child row under its parent's row. That row is refreshed, or created with
						// its replies if it is missing.
						if(pMarkup.IsGroupedChild && pMarkup.TreatAsGroup)
						{
							var pNode1 = FindNode(pMarkup.GroupParent);
							if(pNode1 != null)
							{
								var childItem = pNode1.GetGroupChildNode(pMarkup);
								if(childItem != null)
								{
									childItem.ClearSubItems();
									AddSubItems(childItem, pMarkup);
								}
								else
								{
									childItem = new ALabel();
									childItem.Tag = pMarkup;
									childItem.Image = AnnotationImages.GetImage(pMarkup, ColorUtil.USE_ALTERNATE_ICONS, true);
									childItem.ImageSelected = AnnotationImages.GetImage(pMarkup, true, true);
									AddSubItems(childItem, pMarkup);

									pNode1.AddChild(childItem);

									AnnotationMarkup[] replies = pMarkup.Replies;
									foreach(var item in replies)
									{
										ALabel childOfChildItem = CreateNode(item, false);
										childItem.AddChild(childOfChildItem);
									}
								}

								// Group columns summarise the children, so the parent row and
								// every nested group row below it recompute their columns. Nested
								// rows pass false, which marks them as not the top of the group.
								var groupMarkup = pMarkup.GroupParent as AnnotationMarkup;
								pNode1.ClearSubItems();
								if(CheckCreateGroupSubItems(groupMarkup))
									AddGroupSubItems(pNode1, groupMarkup.GroupNesting, groupMarkup, true);
								else
									AddSubItems(pNode1, groupMarkup);

								var cNodes = pNode1.GetAllGroupNodes();

								foreach( var node in cNodes)
								{
									node.ClearSubItems();
									if(CheckCreateGroupSubItems(groupMarkup))
										AddGroupSubItems(node, (node.NestingNode as GroupNestingNode), groupMarkup, false);
									else
										AddSubItems(node, groupMarkup);
								}								
							}
						}
						else
						{
							// The hidden state and a copy of the columns are captured before the
							// sub-items are cleared, so the end of the method can tell whether
							// anything visible changed.
							bool wasHidden = pNode.Hidden;

							// Commenting Note: Cache the column info to check if it needs to be regrouped/re-sorted
							ATLSubItem[] previousNodeColumns = pNode.GetSubItemsCopy();
							pNode.ClearSubItems();


							if(pNode.IsRootNode())
							{
								pNode.Image = AnnotationImages.GetImage(pMarkup);
								pNode.ImageSelected = AnnotationImages.GetImage(pMarkup, true, false);
							}

							if(pMarkup.TreatAsGroup)
							{
								// A grouped parent gets its whole subtree rebuilt. Selection and
								// expansion are recorded per GroupNestingNode rather than per row,
								// because the rows are thrown away. They are restored only for
								// nesting nodes that are still present in the rebuilt structure.
								if(pMarkup.IsGroupedParent)
								{
									if(pNode.IsRootNode())
									{// we want to remove the node before doing any other processing to save time
										tlView.RemoveAutoNode(pNode, false);
									}

									//Rebuilds the markup's nesting data structure
									TLNode pBaseLabel = FindNode(pMarkup);
									List<GroupNestingNode> selectedNodes = new List<GroupNestingNode>();
									List<GroupNestingNode> expandedNodes = new List<GroupNestingNode>();

									// Stays -1 when the group had no row, which makes the new row
									// go to the end rather than back to its old position.
									int insertIndex = -1;

									if(pBaseLabel != null)
									{
										insertIndex = tlView.AutoNodes.IndexOf(pBaseLabel);

										var children = tlView.GetChildNodesRecursive(pBaseLabel, true); // need all of these	because for the nested structure we still need to remove all of them when we dispose them

										foreach(TLNode currentNode in children)
										{
											if(currentNode.NestingNode != null && currentNode.NestingNode is GroupNestingNode)
											{
												if(tlView.SelectedNodes.Contains(currentNode))
													selectedNodes.Add(currentNode.NestingNode as GroupNestingNode);
												if(currentNode.Children.Count > 0 && !currentNode.Collapsed)
													expandedNodes.Add(currentNode.NestingNode as GroupNestingNode);
											}
										}

										tlView.RemoveAutoNode(pBaseLabel, false);
									}


									// Removes any standalone rows of the group's children, so each
									// child appears only inside the group.
									foreach (var item in pMarkup.GetGroupChildren())
									{
										pBaseLabel = FindNode(item);

										if(pBaseLabel != null)
											tlView.RemoveAutoNode(pBaseLabel, false);
									}

									// The nesting structure is built only when it is missing. An
									// existing structure is reused, which is what lets the
									// recorded nesting nodes match afterwards.
									if(pMarkup.GroupNesting == null)
										pMarkup.BuildNestedGroupStructure(null, null);

									//Create new top node
									pBaseLabel = new ALabel
									{
										GroupTag = pMarkup,
										Tag = pMarkup,
										NestingNode = pMarkup.GroupNesting,
										Image = AnnotationImages.GetImage(pMarkup, ColorUtil.USE_ALTERNATE_ICONS, false),
										ImageSelected = AnnotationImages.GetImage(pMarkup, true, false)
									};

									if(pMarkup.GroupNesting != null && pMarkup.GroupNesting.Subject != null && pMarkup.GroupNesting.Subject != "")
										pBaseLabel.GroupSubject = pMarkup.GroupNesting.Subject;
									else
										pBaseLabel.GroupSubject = Resources.MsgSubjectGroup;

									if(CheckCreateGroupSubItems(pMarkup) && pMarkup.GroupNesting != null)
										AddGroupSubItems(pBaseLabel, pMarkup.GroupNesting, pMarkup, true);
									else
										AddSubItems(pBaseLabel, pMarkup);
									

									bool hidden = Filter(m_oDocContext, pBaseLabel);
									pBaseLabel.Hidden = hidden;
									SetAnnotationFiltered(pMarkup, hidden);

									if(insertIndex >= 0)
										tlView.InsertAutoNode(insertIndex, pBaseLabel);
									else
										tlView.AddAutoNode(pBaseLabel);
									
									if(pMarkup.GroupNesting != null)
										AddNestedChildNodes(pMarkup.GroupNesting.ChildNodes, pBaseLabel);


									//Handle node re-expanding and re-selecting
									List<TLNode> allNesetdChildren = tlView.GetChildNodesRecursive(pBaseLabel, true);

									if(selectedNodes.Count > 0)
									{
										List<TLNode> nodesToReSelect = new List<TLNode>();

										foreach(TLNode tempNode in allNesetdChildren)
										{
											if(tempNode.NestingNode != null && tempNode.NestingNode is GroupNestingNode)
											{
												if(selectedNodes.Contains(tempNode.NestingNode as GroupNestingNode))
												{
													nodesToReSelect.Add(tempNode);
												}
											}
										}

										if(nodesToReSelect.Count > 0)
											tlView.UpdateSelectedNodes(nodesToReSelect, false);
									}
									

									if(expandedNodes.Count > 0)
									{
										foreach(TLNode tempNode in allNesetdChildren)
										{
											if(tempNode.NestingNode != null && tempNode.NestingNode is GroupNestingNode)
											{
												if(expandedNodes.Contains(tempNode.NestingNode as GroupNestingNode))
												{
													tempNode.SetCollapse(false);
												}
											}
										}
									}									

									// After the rebuild, any top-level group row that is left
									// without children is removed. This covers groups that have
									// been emptied.
									List<TLNode> nodesToRemove = new List<TLNode>();
									foreach(TLNode tempNode in tlView.AutoNodes)
									{
										if(tempNode.GroupTag != null && tempNode.ChildCount == 0)
											nodesToRemove.Add(tempNode);
									}

									foreach(var node in nodesToRemove)
									{
										tlView.RemoveAutoNode(node, false);
									}
									

									return;
								}

								// The markup is treated as a group but is not its parent. Its own
								// top-level row is dropped, and those of its child rows that are
								// not grouped children become top-level rows again.
								ALabel pBaseLabel1 = FindNode(pMarkup);
								if(pBaseLabel1 != null)
								{
									// If this item becomes a group, get rid of the node reference for it
									tlView.RemoveAutoNode(pBaseLabel1, false);

									//when the item becomes a child, we have to take it's children's nodes and add them back to the tree.
									foreach(ALabel childNode in pBaseLabel1.Children)
									{
										AnnotationMarkup childMarkup = childNode.Tag as AnnotationMarkup;
										if(childMarkup != null && !childMarkup.IsGroupedChild)
											tlView.AddAutoNode(childNode);
									}
								}
								else if(pMarkup.InReplyTo == null)
								{
									// If the markup has no row found here and is not a reply, the
									// row is detached from whichever top-level row holds it. It is
									// then added back at the top level, but only if it was found
									// under one.
									bool found = false;
									foreach(ALabel autoNode in tlView.AutoNodes)
									{
										if(autoNode.ChildCount > 0 && autoNode.Children.Contains(pNode))
										{
											autoNode.Children.Remove(pNode);
											found = true;
										}
									}
									if(found)
										tlView.AddAutoNode(pNode);
								}
							}

							// The columns are rebuilt from the annotation the row is tagged with,
							// which after the redirects above may be a root or parent markup.
							AddSubItems(pNode, pNode.Tag as AnnotationMarkup);

							// Only markups that are not replies, or are grouped children, are checked against the filter
							if(pMarkup.InReplyTo == null || pMarkup.IsGroupedChild)
							{
								bool hidden = Filter3(m_oDocContext, pMarkup);
								pNode.Hidden = hidden;
								SetAnnotationFiltered(pMarkup, hidden);
							}

							// Layout can be skipped only when the hidden state is unchanged and
							// the caption in the active column still equals the Key of the row's
							// TLTree parent. An empty caption is compared as "[Empty]". For
							// example, a row filed under "Open" that still reads "Open" keeps its
							// place; if it now reads "Closed", layout stays required.
							if(pNode.Hidden == wasHidden)
							{
								bool treeReordered = false;

								ATLSubItem theSubtlabel = pNode.GetSubItem(tlView.ActiveColumnIndex);
								if(theSubtlabel != null)
								{
									string text = theSubtlabel.GetCaptionString();

									if(text == null || text == "")
										text = "[Empty]";

									TLTree tag = pNode.Parent as TLTree;
									if(tag != null)
									{
										if(text == tag.Key)
											treeReordered = true;
									}
								}

								if(treeReordered)
								{
									// The copied column properties are applied to the new columns.
									// If any column's height then differs from the old one, the
									// layout is still needed.
									pNode.ApplyCopiedProperties(previousNodeColumns);
									bool newLayoutRequired = false;

									for(int r = 0, rMax = previousNodeColumns.Length; r < rMax; r++) // layout required so the ui gets updated
									{
										if(previousNodeColumns[r].Height != pNode.GetSubItem(r).Height)
										{
											newLayoutRequired = true;
											break;
										}
									}

									if(!newLayoutRequired)
									{
										pNeedsLayout = false;
										return;
									}
								}
							}
						}
					}
					else if(!pMarkup.IsGrouped)  // not grouped
					{
						// A markup that is not grouped is rebuilt only while its page still lists
						// it. Its old row is replaced by a fresh one that includes its replies,
						// and the markup is added to lMarkups once. If the page no longer lists
						// it, nothing happens and pNeedsLayout stays true.
						if(pMarkup.Page != null && pMarkup.Page.Annotations.Markups.Contains(pMarkup))
						{
							var existingNode = FindNode(pMarkup);
							if(existingNode != null)
								tlView.RemoveAutoNode(existingNode, false);
							pNode = CreateNode(pMarkup, true);
							if(pNode != null)
							{
								bool hidden = Filter3(m_oDocContext, pMarkup);
								pNode.Hidden = hidden;
								SetAnnotationFiltered(pMarkup, hidden);
								tlView.AddAutoNode(pNode);

							}

							if (!lMarkups.Contains(pMarkup))
								lMarkups.Add(pMarkup);
							return;
						}
					}
					else if(((AnnotationMarkup)pMarkup).IsGroupedParent)
					{
						// A grouped parent with no row gets its group row rebuilt, inserted at
						// CachedNodeLocationIndex when that index is non-negative. An
						// AnnotationMeasureCount instead gets a plain top-level row from
						// CreateNode.
						TLNode pBaseLabel = FindNode(pMarkup);
						if(pBaseLabel != null)
							tlView.RemoveAutoNode(pBaseLabel, false);
						if(!(pMarkup is AnnotationMeasureCount))
						{
							// Create new top node
							pBaseLabel = new TLNode
								{
									GroupTag = pMarkup,
									Tag = pMarkup,
									NestingNode = pMarkup.GroupNesting,
									Image = AnnotationImages.GetImage(pMarkup),
									ImageSelected = AnnotationImages.GetImage(pMarkup, true, false)
								};

							if(pMarkup.GroupNesting != null && pMarkup.GroupNesting.Subject != null && pMarkup.GroupNesting.Subject != "")
								pBaseLabel.GroupSubject = pMarkup.GroupNesting.Subject;
							else
								pBaseLabel.GroupSubject = Resources.MsgSubjectGroup;

							if(CheckCreateGroupSubItems(pMarkup))
								AddGroupSubItems(pBaseLabel, pMarkup.GroupNesting, pMarkup, true);
							else
								AddSubItems(pBaseLabel, pMarkup);

							bool hidden = Filter(m_oDocContext, pBaseLabel);
							pBaseLabel.Hidden = hidden;
							SetAnnotationFiltered(pMarkup, hidden);

							if(CachedNodeLocationIndex >= 0)
								tlView.InsertAutoNode(CachedNodeLocationIndex, pBaseLabel);
							else
								tlView.AddAutoNode(pBaseLabel);

							AddNestedChildNodes(pMarkup.GroupNesting.ChildNodes, pBaseLabel);
							return;
						}

						// Create top level node
						ALabel pNewNode = CreateNode(pMarkup, true);
						if(pNewNode != null)
						{
							bool hidden = Filter3(m_oDocContext, pMarkup);
							pNewNode.Hidden = hidden;
							SetAnnotationFiltered(pMarkup, hidden);
							tlView.AddAutoNode(pNewNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when the MarkupGroupColumnsFromDominant preference is off and the
		/// markup has no Sequence. In every other case the columns come from the markup itself.
		/// </summary>
		public bool CheckCreateGroupSubItems(AnnotationMarkup pMarkup)
		{
			if(APreferences.Keg.MarkupGroupColumnsFromDominant)
				return false;
			
			if(pMarkup.Sequence != null)
				return false;

			return true;
		}

		/// <summary>
		/// Walks the nesting tree. A nesting node with children becomes a group row and the walk
		/// recurses into it. A leaf becomes a row for its markup together with that markup's
		/// replies. The group row swaps the parent label's Tag and GroupTag, and it collapses each
		/// parent before adding children.
		/// </summary>
		private void AddNestedChildNodes(List<GroupNestingNode> pNestingNodes, ALabel pParentLabel, HashSet<int> pExpandedHashes = null)
		{
			pParentLabel.SetCollapse(true);

			foreach(var item in pNestingNodes)
			{
				if(item.HasChildren)
				{
					List<GroupNestingNode> child = item.ChildNodes;

					var pNewLabel2 = new ALabel
						{
							GroupTag = pParentLabel.Tag,
							Tag = pParentLabel.GroupTag,
							NestingNode = item,
							Image = pParentLabel.Image,
							ImageSelected = pParentLabel.ImageSelected,
							GroupSubject = item.Subject != "" ? item.Subject : Resources.MsgSubjectGroup
						};

					// Without group columns, a parent tagged with a grouped child takes its column
					// values from that child's group parent.
					if(CheckCreateGroupSubItems(pParentLabel.Tag as AnnotationMarkup))
						AddGroupSubItems(pNewLabel2, item, pParentLabel.Tag as AnnotationMarkup, false);
					else
					{
						var temp = pParentLabel.Tag as AnnotationMarkup;
						if(temp.IsGroupedChild)
							temp = temp.GroupParent as AnnotationMarkup;
						AddSubItems(pNewLabel2, temp);
					}
					pParentLabel.AddChild(pNewLabel2);
					AddNestedChildNodes(child, pNewLabel2, pExpandedHashes);

					// Restore node collapse states
					if(pExpandedHashes != null)
					{
						// Expansion is restored when the nesting node's hash code is in
						// pExpandedHashes. The whole check is skipped when no set is passed.
						int hash = (pNewLabel2.NestingNode as GroupNestingNode).GetHashCode();
						if(pExpandedHashes.Contains(hash))
						{
							pNewLabel2.SetCollapse(false);
						}
					}
				}
				else
				{
					AnnotationMarkup pMarkup = item.Markup;
					var pNode1 = FindNode(pMarkup);
					// Removes the markup's top-level row so that it is shown only inside the
					// group.
					if(pNode1 != null && tlView.AutoNodes.Contains(pNode1))
					{
						tlView.RemoveAutoNode(pNode1, false);
					}
					if(pMarkup != null)
					{
						var pNewLabel = new ALabel
							{
								Tag = pMarkup,
								Image = AnnotationImages.GetImage(pMarkup, ColorUtil.USE_ALTERNATE_ICONS, true),
								ImageSelected = AnnotationImages.GetImage(pMarkup, true, true),
								NestingNode = item
							};
						pParentLabel.AddChild(pNewLabel);
						AddSubItems(pNewLabel, pMarkup);

						AnnotationMarkup[] replies = pMarkup.Replies;
						foreach(var reply in replies)
						{
							ALabel pChild = CreateNode(reply, false);
							pNewLabel.AddChild(pChild);
						}
					}
				}
			}
		}

		/// <summary>
		/// Both strings stay empty unless the markup supports LayoutLocation or is a grouped
		/// parent. The point values are converted to the application units and written with four
		/// decimals, a space and the unit abbreviation; for example, a converted 1.5 becomes
		/// "1.5000" followed by the abbreviation.
		/// </summary>
		private void GetLayoutLocationText(AnnotationMarkup pMarkup, out string pX, out string pY)
		{
			pX = "";
			pY = "";
			string suffix = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);
			if((pMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation || pMarkup.IsGroupedParent)
			{
				BBPointF p = pMarkup.LayoutLocation;
				float x = Redline.Core.UnitsManager.ConvertPointsToUnits(p.X);
				float y = Redline.Core.UnitsManager.ConvertPointsToUnits(p.Y);

				pX = x.ToString("0.0000") + suffix;
				pY = y.ToString("0.0000") + suffix;
			}
		}

		/// <summary>
		/// Works like GetLayoutLocationText but for width and height, and depends on the LayoutSize
		/// flag or the markup being a grouped parent.
		/// </summary>
		private void GetLayoutSizeText(AnnotationMarkup pMarkup, out string pWidth, out string pHeight)
		{
			pWidth = "";
			pHeight = "";
			string suffix = " " + APreferences.UnitsEnuToStringAbbreviated(APreferences.Keg.ApplicationUnits);
			if((pMarkup.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize || pMarkup.IsGroupedParent)
			{
				BBSizeF p = pMarkup.LayoutSize;
				float x = Redline.Core.UnitsManager.ConvertPointsToUnits(p.Width);
				float y = Redline.Core.UnitsManager.ConvertPointsToUnits(p.Height);

				pWidth = x.ToString("0.0000") + suffix;
				pHeight = y.ToString("0.0000") + suffix;
			}
		}
	}
}
