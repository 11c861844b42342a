namespace Mirilix.Windows.Tabs
{
  /// <summary>
  /// Provides a DockWindow that contains a listView of all markup on the current page.<br/>
  /// Markup can be selected, deleted and have properties changed.
  /// </summary>
  public partial class DockTabMarkup : Mirilix.Windows.Dock.DockTab
  {
    /// <summary>
    /// Implementation of UpdateAnnotation, using stricter filtering logic. Modeled after original UpdateAnnotation code (visible at release <= 11.1).
    /// </summary>
    /// <param name="pAnnotation"></param>
    /// <param name="pRebuildRequired">If true, the annotation's properties might have changed enough to require rebuilding the entire column.</param>
    private void UpdateNode(DradeZa.Annotations.Annotation pAnnotation, out bool pRebuildRequired)
    {
      Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode node;

      // By default, assume that the node is being modified.
      pRebuildRequired = true;

      if (ValidateAnnotation(pAnnotation, true, true))
      {
        node = FindNode(pAnnotation);

        if (pAnnotation is DradeZa.Annotations.AnnotationMarkup markup)
        {
          // Special case: Find and update node representing a review-stub if a (stub) reply was modified.
          if (node == null)
          {
            if (markup is DradeZa.Annotations.AnnotationText markupText
                          && markupText.StateModel == "Marked")
            {
              // A "Marked" state reply has no node of its own; the review stub is shown through
              // the root of its reply chain, so that root's node is looked up instead. When there
              // is no root, node stays null and the markup falls through to the no-node branch
              // below.
              var r = markupText.InReplyToRoot;
              if (r != null)
              {
                markup = r;
                node = FindNode(markup);
              }
            }
            else if (markup is DradeZa.Annotations.AnnotationFreeText freeTextMarkup)
            {
              // Count Measurements are placed into a group as a child without a QA-tag set yet
              if (freeTextMarkup.IsGroupedChild && freeTextMarkup.Sequence != null)
              {
                // A Count child that carries a Sequence is represented by its group parent's node,
                // so the parent is refreshed in its place.
                var parentM = freeTextMarkup.GroupParent as DradeZa.Annotations.AnnotationMarkup;
                // update the parent instead.
                if (parentM != null)
                {
                  markup = parentM;
                  node = FindNode(markup);
                  if (node == null)
                  {
                    // The grouped parent has no node of its own in the list, so there is nothing
                    // to update and the method ends without clearing pRebuildRequired, which stays
                    // true.
                    return;
                  }
                }
              }
            }
          }

          // From here on, markup may be the reply root or group parent found above rather than
          // pAnnotation itself.
          if (node != null)
          {
            // Special case for handling grouped children that support the nested node structure.
            if (markup.IsGroupedChild && markup.TreatAsGroup)
            {
              // Write few extra lines below to make the below code easier to work with.
              var groupParent = markup.GroupParent;

              // A nested group child is refreshed inside its group header node, and every header
              // in the nesting then has its sub-items rebuilt from the top markup. This keeps
              // summary columns in step with the changed child. pRebuildRequired stays true on
              // this path.
              var groupNode = FindGroupNode(groupParent);
              if (groupNode != null)
              {
                // When the child already has a node, only its sub-items are replaced, so its
                // expansion and selection state survive.
                var groupChildNode = groupNode.GetGroupChildNode(markup);
                if (groupChildNode != null)
                {
                  // Group child node already exists. Clear and rebuilt its subitems in-place.
                  groupChildNode.ClearSubItems();
                  AddNodeSubItems(groupChildNode, markup);
                }
                else
                {
                  // Group child node doesn't exist yet. Create it.
                  groupChildNode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode(true, false);
                  groupChildNode.SquareCollase = false;
                  groupChildNode.Tag = markup;
                  groupChildNode.ImageName =
                    Mirilix.Windows.Support.Annotations.AnnotationImages.GetImageName(markup, true);
                  AddNodeSubItems(groupChildNode, markup);
                  groupNode.AddChild(groupChildNode);

                  // Add replies for this new group child.
                  foreach (var replyM in markup.Replies)
                  {
                    // Each reply gets its own lookup entry so that a later update of that reply
                    // can find its node.
                    var replyNode = CreateNode(replyM, false);
                    AddLookup(replyM, replyNode);
                    groupChildNode.AddChild(replyNode);
                  }
                }

                var topMarkup = groupParent as DradeZa.Annotations.AnnotationMarkup;
                // Header sub-items are aggregated from the whole group, so they are rebuilt even
                // though only one child changed.
                groupNode.ClearSubItems();

                if (CheckCreateGroupSubItems(topMarkup))
                {
                  AddGroupNodeSubItems(groupNode, topMarkup.GroupNesting, topMarkup, true);
                }
                else
                {
                  AddNodeSubItems(groupNode, topMarkup);
                }

                // The nested header nodes below the top header are refreshed from the same top
                // markup, each using its own NestingNode.
                foreach (var n in groupNode.GetAllGroupNodes())
                {
                  n.ClearSubItems();

                  if (CheckCreateGroupSubItems(topMarkup))
                  {
                    AddGroupNodeSubItems(n, n.NestingNode as DradeZa.Annotations.GroupNestingNode, topMarkup, false);
                  }
                  else
                  {
                    AddNodeSubItems(n, topMarkup);
                  }
                }
              }
            }
            else
            {
              // Read current properties.
              var previouslyHidden = node.Hidden;
              // The old sub-items are copied before clearing; their heights are compared later to
              // decide whether a rebuild can be skipped.
              var subItems = node.GetSubItemsCopy();

              node.ClearSubItems();

              // Image needs to be updated for root nodes (i.e. visuals might have changed).
              if (node.IsRootNode())
              {
                node.ImageName =
                  Mirilix.Windows.Support.Annotations.AnnotationImages.GetImageName(markup, false);
              }

              var treatAsGroup = markup.TreatAsGroup;

              if (treatAsGroup)
              {
                // If something was moved among the group, re-create whole group.
                // The above test also succeeds for Measurement groups, but those can be recreated with this piece of code as well.
                // Note: This piece of code is similar to the Predicate_TryRebuildGroup<> method, but also pre-removes the group first (and adds it back at the root), and requires more precise information about whether the Markup is a grouped parent or not, among other things.
                if (markup.IsGroupedParent)
                {
                  if (node.IsRootNode())
                  {
                    // A grouped parent is shown through a group header node, so any plain root
                    // node it still has is dropped first to avoid showing it twice.
                    TLView.RemoveAutoNode(node, false);
                    RemoveLookup(markup);
                  }

                  // Check if WeakGroupNode exists for auto node.
                  var groupNode = FindGroupNode(markup);
                  var expandedGroupMarkups = new System.Collections.Generic.List<DradeZa.Annotations.GroupNestingNode>();
                  var expandedGroupAncestors = new System.Collections.Generic.List<DradeZa.Annotations.GroupNestingNode>();
                  // A value of -1 means no previous header existed, and the new header is then
                  // appended at the end of the list.
                  int prevGroupAutoNodeIndex = -1;

                  if (groupNode != null)
                  {
                    // The header's old position is remembered so that the rebuilt header goes back
                    // to the same place in the list.
                    prevGroupAutoNodeIndex = TLView.AutoNodes.IndexOf(groupNode);

                    // First detect stuff to retain:
                    // Recursively find expanded groups below groupNode.
                    foreach (var n in TLView.GetChildNodesRecursive(groupNode, true))
                    {
                      // Selected and expanded nested groups are recorded by their GroupNestingNode
                      // before the old nodes are discarded. The same nesting objects are reused
                      // when the tree is rebuilt, so they can be matched afterwards to restore
                      // that state.
                      if (n.NestingNode != null && n.NestingNode is DradeZa.Annotations.GroupNestingNode)
                      {
                        if (TLView.SelectedNodes.Contains(n))
                        {
                          expandedGroupMarkups.Add(n.NestingNode as DradeZa.Annotations.GroupNestingNode);
                        }

                        if (n.Children.Count > 0 && !n.Collapsed)
                        {
                          expandedGroupAncestors.Add(n.NestingNode as DradeZa.Annotations.GroupNestingNode);
                        }
                      }
                    }

                    // If found, remove WeakGroupNode including remaining child nodes from AutoNode list. (This now also removes the retained auto node children.)
                    TLView.RemoveAutoNode(groupNode, false);
                    // The lookup is removed together with the node so that FindGroupNode does not
                    // return the discarded header.
                    RemoveGroupLookup(markup);
                  }

                  // Safety measure: remove node lookup for children of (previously found) group node. Should not happen.
                  foreach (var childM in markup.GetGroupChildren())
                  {
                    // Stale group headers that still belong to former children are also cleared,
                    // so that no child is left under two headers.
                    groupNode = FindGroupNode(childM);
                    if (groupNode != null)
                    {
                      TLView.RemoveAutoNode(groupNode, false);
                      RemoveGroupLookup(childM);
                    }
                  }

                  // Update the nesting structure info. Note that the nesting structure does not get updated in-place anytime during the annotation update process, only anytime during page import.
                  if (markup.GroupNesting == null)
                  {
                    // The nesting is built only when it is missing; an existing structure is
                    // reused as it is.
                    markup.BuildNestedGroupStructure();
                  }

                  // Re-create the group "header node" from TreeListView.MakeGroupNode().
                  groupNode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode(true, false)
                  {
                    SquareCollase = false,
                    GroupTag = markup,
                    Tag = markup,
                    NestingNode = markup.GroupNesting,
                    ImageName =
                      Mirilix.Windows.Support.Annotations.AnnotationImages
                        .GetImageName(markup,
                          false) // force update, even for text markups that use sub-items as visual replacement.
                  };
                  // When the nesting has no subject, a localized fallback name is used so the
                  // header never shows an empty caption.
                  if (markup.GroupNesting != null && markup.GroupNesting.Subject != null &&
                      markup.GroupNesting.Subject != string.Empty)
                  {
                    groupNode.GroupSubject = markup.GroupNesting.Subject;
                  }
                  else
                  {
                    groupNode.GroupSubject = Mirilix.Core.Localization.CoreLoc.Translated.StrAcroformRadioButtonGroupName;
                  }

                  if (CheckCreateGroupSubItems(markup) && markup.GroupNesting != null)
                  {
                    AddGroupNodeSubItems(groupNode, markup.GroupNesting, markup, true);
                  }
                  else
                  {
                    AddNodeSubItems(groupNode, markup);
                  }

                  // Filter the group node itself and set filter for all children. (Replaces previously used bits of code.)
                  var groupHidden = FilterGroupNode(_documentContext, groupNode);
                  groupNode.Hidden = groupHidden;
                  SetAnnotationFilter(markup, groupHidden);

                  // Add the group "header node" to auto node list with updated children, or insert at previous position, and recreate lookup entries.
                  if (prevGroupAutoNodeIndex >= 0)
                  {
                    TLView.InsertAutoNode(prevGroupAutoNodeIndex, groupNode);
                  }
                  else
                  {
                    TLView.AddAutoNode(groupNode);
                  }

                  // The lookup is registered before FillGroupNode runs, which itself looks up and
                  // removes any child nodes that still sit at root level.
                  AddGroupLookup(markup, groupNode);

                  // Re-create the nesting structure: Add remaining children to the group "header node".
                  if (markup.GroupNesting != null)
                  {
                    // FillGroupNode collapses the header, so expansion is restored further down,
                    // after the fill.
                    FillGroupNode(markup.GroupNesting.ChildNodes, groupNode);
                  }

                  // From the initial search, retained expanded groups including selected markups and the immediately selected markups, recursively with groupNode. These are all children below groupNode so with GetChildNodesRecursive ...
                  var descendants = TLView.GetChildNodesRecursive(groupNode, true);
                  // ... the expanded markups, ...
                  if (expandedGroupMarkups.Count > 0)
                  {
                    System.Collections.Generic.List<Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode> toRestoreSelections =
                      new System.Collections.Generic.List<Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode>();

                    foreach (var n in descendants)
                    {
                      if (n.NestingNode != null && n.NestingNode is DradeZa.Annotations.GroupNestingNode && expandedGroupMarkups.Contains(n.NestingNode as DradeZa.Annotations.GroupNestingNode))
                      {
                        toRestoreSelections.Add(n);
                      }
                    }

                    if (toRestoreSelections.Count > 0) // Check for (technically unnecessary) performance.
                    {
                      // Only selections inside the rebuilt group are passed here; the boolean
                      // argument is passed as false.
                      TLView.UpdateSelectedNodes(toRestoreSelections, false);
                    }
                  }
                  // ... and the expanded ancestors.
                  if (expandedGroupAncestors.Count > 0)
                  {
                    foreach (var n in descendants)
                    {
                      if (n.NestingNode != null && n.NestingNode is DradeZa.Annotations.GroupNestingNode &&
                          expandedGroupAncestors.Contains(n.NestingNode as DradeZa.Annotations.GroupNestingNode))
                      {
                        // Only nested groups that were expanded and had children before the
                        // rebuild are opened again; all others stay collapsed.
                        n.SetCollapse(false);
                      }
                    }
                  }

                  // Remove group nodes that have been left without any children from the auto node list.
                  System.Collections.Generic.List<Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode> toRemove =
                    new System.Collections.Generic.List<Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode>();
                  // Moving children into the new header can leave other group headers empty, so
                  // these are pruned here. The candidates are collected first and removed
                  // afterwards, so the list is not changed while Apply walks it.
                  TLView.AutoNodes.Apply(n =>
                  {
                    if (n.GroupTag != null && n.ChildCount == 0)
                    {
                      toRemove.Add(n);
                    }
                  });
                  foreach (var n in toRemove)
                  {
                    TLView.RemoveAutoNode(n, false);
                    RemoveGroupLookup(n.GroupTag as DradeZa.Annotations.Annotation);
                  }

                  // No further processing of the dock tab during UpdateAnnotation is necessary.
                  return;
                }
                else
                {
                  // If group parent was still added as auto node, remove it from the here.
                  var groupNode = FindGroupNode(markup);
                  if (groupNode != null)
                  {
                    // The markup is no longer a group parent, so its old header is dissolved and
                    // its non-grouped children become root nodes again.
                    TLView.RemoveAutoNode(groupNode, false);
                    RemoveGroupLookup(markup);

                    // Move remaining node children into root and create node lookup for those.
                    foreach (var c in groupNode.Children)
                    {
                      var childMarkup = c.Tag as DradeZa.Annotations.AnnotationMarkup;
                      if (childMarkup != null && !childMarkup.IsGroupedChild)
                      {
                        TLView.AddAutoNode(c);
                        AddLookup(childMarkup, c);
                      }
                    }
                  }
                  else
                  {
                    // Not really Measurement-related, so for the fringe case of Markup-add undo:
                    if (markup.InReplyTo == null)
                    {
                      // Check also if the markup was still a child of another grouped node, even if that group node doesn't support nested group structure.
                      var removedFromGroup = false;
                      // This catches a top-level markup whose node is still held under some group
                      // node's children, even a group without nesting, and moves that node back to
                      // the root.
                      TLView.AutoNodes.Apply(autoNode =>
                      {
                        if (autoNode.ChildCount > 0 && autoNode.Children.Contains(node))
                        {
                          autoNode.Children.Remove(node);
                          RemoveGroupLookup(node.Tag as DradeZa.Annotations.Annotation);
                          removedFromGroup = true;
                        }
                      });

                      if (removedFromGroup)
                      {
                        TLView.AddAutoNode(node);
                        AddLookup(markup, node);
                      }
                    }
                  }
                }
              }

              // Sub-items are rebuilt from node.Tag and not from markup, because the node's tag
              // may be a different annotation than the markup being handled.
              AddNodeSubItems(node, node.Tag as DradeZa.Annotations.AnnotationMarkup);

              // Special case for Legend Types: Refresh legends dock tab every time any legend type changes.
              // The legend marqup shape might have changed though, so the whole DockTabMarkup needs to be rebuilt.
              var rebuildRequired = false;
              if (DradeZa.Legend.MarkupLegend.IsMarkupLegend(markup))
              {
                // A legend change can alter shapes shown elsewhere on the page, so RefreshLegends
                // may ask for a full rebuild through rebuildRequired.
                RefreshLegends(out rebuildRequired);
              }

              // Show/Update node in node list.
              // Important: Don't update any other (non-group) nodes if modified child node was hidden ...
              if (markup.InReplyTo == null || markup.IsGroupedChild)
              {
                // ... and unless filtering returns different result than before ...
                var hidden = Filter3(_documentContext, markup);
                node.Hidden = hidden;
                SetAnnotationFilter(markup, hidden);
              }

              // ... unless if the child is a Measurement Count child.
              if (markup.InReplyTo != null && markup.IsGroupedChild &&
                  markup.InReplyTo is DradeZa.Annotations.AnnotationMeasureCount)
              {
                // The selection is cleared before the node is removed, so the view does not keep a
                // removed node as selected.
                if (node == TLView.SelectedNode)
                {
                  TLView.SelectedNode = null;
                }

                // A Count child node under a Count reply parent is removed from the root list, and
                // a rebuild is requested.
                TLView.RemoveAutoNode(node, false);
                RemoveLookup(pAnnotation);
                pRebuildRequired = true;
              }

              // Determine if UpdateAnnotation can skip rebuilding the tab.
              if (node.Hidden == previouslyHidden)
              {
                // Check the primary column to see if we're applying a filter.
                var applyingFilter = false;
                var subItem = node.GetSubItem(TLView.ActiveColumnIndex);
                if (subItem != null)
                {
                  var nodeKey = subItem.GetCaptionString();
                  if (nodeKey == null || nodeKey == string.Empty)
                  {
                    // An empty caption is compared as "[Empty]" so that it matches the key of the
                    // bucket for empty values.
                    nodeKey = "[Empty]";
                  }

                  var lvTree = node.Parent as Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLTree;
                  if (lvTree != null && nodeKey == lvTree.Key)
                  {
                    applyingFilter = true;
                  }
                }

                if (applyingFilter)
                {
                  // During applying a filter, if any of its sub-items changed its height, rebuilding is must be triggered to layout the sub-items vertically.
                  // Reapply the sub-items copied above
                  node.ApplyCopiedProperties(subItems);

                  // Check if applying a filter would be to indirect to change the height of this node (such as different text labels in the currently filtered column).
                  var heightUnchanged = true;
                  // Only as many columns as the old copy holds are compared.
                  for (int i = 0, iLen = subItems.Length; i < iLen; i++)
                  {
                    if (subItems[i].Height != node.GetSubItem(i).Height)
                    {
                      heightUnchanged = false;
                      break;
                    }
                  }

                  if (heightUnchanged)
                  {
                    // If the node is being resized while not visible, don't update the tab.
                    pRebuildRequired = false;
                  }
                }
              }

              // A legend refresh can still force a rebuild even when the height check allowed
              // skipping it.
              pRebuildRequired = pRebuildRequired || rebuildRequired;
            }
          }
          else
          {
            // If only the parent is added as grouped child, don't update the tab. This can happen for CountMeasurments, which will also receive a UpdateAnnotation notification when the grouped child is added, rather than a CreateAnnotation call.
            // In this case if the markup is neither grouped child nor replies, include it in the node tree.
            if (!markup.IsGrouped)
            {
              // Create node if it's part of the page.
              if (markup.Page != null && markup.Page.Annotations.Markups.Contains(markup))
              {
                // Extra: remove all nodes belonging to the markup if they exist already, for added safety (such as in case this is not a parent). Also remove node tied to updated annotation via weak-ref TreeViewLookup.
                var markupNode = FindNode(markup);
                if (markupNode != null)
                {
                  TLView.RemoveAutoNode(markupNode, false);
                  RemoveLookup(markup);
                }
                node = CreateNode(markup, true);
                if (node != null)
                {
                  var hidden = Filter3(_documentContext, markup);
                  node.Hidden = hidden;
                  SetAnnotationFilter(markup, hidden);

                  TLView.AddAutoNode(node);
                  AddLookup(markup, node);
                }

                // The markup is recorded as top level only once, even when this runs repeatedly.
                if (!_topLevelAnnotations.Contains(markup))
                {
                  _topLevelAnnotations.Add(markup);
                }
              }
            }
            else if (markup.IsGroupedParent)
            {
              // Note: Since 13.1 (not in 13.0 yet), UpdateAnnotation is also called from GroupManager.OnPageRemovedAnnotations() (via ProcessVec2ContentGroup() and CreateNestedGroupStructure()) when deleting a Vec2ContentGroup-grouped markup annotation from a page.
              // We need to operate only on the root markup and fully recreate the group structure. (Or host a bunch of fancy code.) We also need modified performance, by (re)filtering only modified group node instead of complete page.
              var groupNode = FindGroupNode(markup);
              // The group structure is always recreated from the root markup: the old header is
              // removed first, then a new one is built.
              if (groupNode != null)
              {
                TLView.RemoveAutoNode(groupNode, false);
                RemoveGroupLookup(markup);
              }

              // Count measurements get a single top node here instead of a full group header.
              if (!(markup is DradeZa.Annotations.AnnotationMeasureCount))
              {
                if (markup.GroupNesting == null)
                {
                  markup.BuildNestedGroupStructure();
                }

                groupNode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode(true, false)
                {
                  SquareCollase = false,
                  GroupTag = markup,
                  Tag = markup,
                  NestingNode = markup.GroupNesting,
                  ImageName =
                    Mirilix.Windows.Support.Annotations.AnnotationImages
                      .GetImageName(markup, false) // force update, even for text markups that use sub-items as visual replacement.
                };
                if (markup.GroupNesting != null && markup.GroupNesting.Subject != null && markup.GroupNesting.Subject != string.Empty)
                {
                  groupNode.GroupSubject = markup.GroupNesting.Subject;
                }
                else
                {
                  groupNode.GroupSubject = Mirilix.Core.Localization.CoreLoc.Translated.StrAcroformRadioButtonGroupName;
                }

                if (CheckCreateGroupSubItems(markup))
                {
                  AddGroupNodeSubItems(groupNode, markup.GroupNesting, markup, true);
                }
                else
                {
                  AddNodeSubItems(groupNode, markup);
                }

                // Filter the entire group.
                var hidden = FilterGroupNode(_documentContext, groupNode);
                groupNode.Hidden = hidden;
                SetAnnotationFilter(markup, hidden);

                // Add the group node to TLView list and lookup.
                if (CachedNodeLocationIndex >= 0)
                {
                  TLView.InsertAutoNode(CachedNodeLocationIndex, groupNode);
                }
                else
                {
                  TLView.AddAutoNode(groupNode);
                }

                AddGroupLookup(markup, groupNode);

                // Add remaining children to the group node.
                FillGroupNode(markup.GroupNesting.ChildNodes, groupNode);
              }
              else
              {
                // No full group to show for Count Measurements, just create the (potentially nested) top node.
                node = CreateNode(markup, true);
                if (node != null)
                {
                  var hidden = Filter3(_documentContext, markup);
                  node.Hidden = hidden;
                  SetAnnotationFilter(markup, hidden);
                  TLView.AddAutoNode(node);
                  AddLookup(markup, node);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>Helper function for determining if markups should create Header subItems column data.</summary>
    public bool CheckCreateGroupSubItems(DradeZa.Annotations.AnnotationMarkup pMarkup)
    {
      // If MarkupGroupColumnsFromDominant preference is set
      if (DradeZa.APreferences.Keg.MarkupGroupColumnsFromDominant)
      {
        // When the preference is set, headers take their columns from a single markup and not from
        // group aggregates.
        return false;
      }

      // Nested structures such as (any) Measurements.
      if (pMarkup.Sequence != null)
      {
        // Markups with a Sequence, such as measurements, are nested structures and use ordinary
        // sub-items.
        return false;
      }

      return true;
    }

    /// <summary>
    /// Fill/build sub-hierarchy from ChildNodes recursively into the provided pNode.
    /// </summary>
    /// <param name="pNode"></param>
    /// <param name="pExpandedGroupIdents">Expand the node if the hashCode for it's nesting node is contained in this set.</param>
    private void FillGroupNode(System.Collections.Generic.List<DradeZa.Annotations.GroupNestingNode> groupNesting,
      Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode pNode, System.Collections.Generic.HashSet<int> pExpandedGroupIdents = null)
    {
      // The node starts collapsed; only nodes whose nesting hash code is in pExpandedGroupIdents
      // are reopened after their children are filled.
      pNode.SetCollapse(true);
      foreach (var node in groupNesting)
      {
        if (node.HasChildren)
        {
          var childNodes = node.ChildNodes;
          var childTLNode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode(true, false)
          {
            SquareCollase = false,
            GroupTag = pNode.Tag,
            Tag = pNode.GroupTag,
            NestingNode = node,
            ImageName = pNode.ImageName,
            GroupSubject = node.Subject != string.Empty ? node.Subject : Mirilix.Core.Localization.CoreLoc.Translated.StrAcroformRadioButtonGroupName
          };
          if (CheckCreateGroupSubItems(pNode.Tag as DradeZa.Annotations.AnnotationMarkup))
          {
            AddGroupNodeSubItems(childTLNode, node, pNode.Tag as DradeZa.Annotations.AnnotationMarkup, false);
          }
          else
          {
            // Append with sub-items from root markup but only visible (top-most) markup child.
            var markup = pNode.Tag as DradeZa.Annotations.AnnotationMarkup;
            // A grouped child is shown using the sub-items of its group parent.
            if (markup.IsGroupedChild)
            {
              markup = markup.GroupParent as DradeZa.Annotations.AnnotationMarkup;
            }

            // Similar to "override: alternate (temporary) markup approach" in OverrideTreeNodeProperties() but only top node structure.
            AddNodeSubItems(childTLNode, markup);
          }

          pNode.AddChild(childTLNode);

          // Recurse.
          FillGroupNode(childNodes, childTLNode, pExpandedGroupIdents);

          // Re-collapse previously collapsed group.
          if (pExpandedGroupIdents != null)
          {
            var nestingNodeHashCode = (childTLNode.NestingNode as DradeZa.Annotations.GroupNestingNode).GetHashCode();
            if (pExpandedGroupIdents.Contains(nestingNodeHashCode))
            {
              childTLNode.SetCollapse(false);
            }
          }
        }
        else
        {
          var markup = node.Markup;

          // Remove existing node from AutoNode list.
          var childNode = FindNode(markup);
          // A root-level node for this leaf markup is removed first, so the markup does not appear
          // both at root and inside the group.
          if (childNode != null && TLView.AutoNodes.Contains(childNode))
          {
            TLView.RemoveAutoNode(childNode, false);
            RemoveLookup(markup);
          }

          // Create new node for this nesting node child.
          if (markup != null)
          {
            var markupChildNode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode(true, false)
            {
              SquareCollase = false, Tag = markup,
              ImageName = Mirilix.Windows.Support.Annotations.AnnotationImages.GetImageName(markup, true),
              NestingNode = node
            };
            pNode.AddChild(markupChildNode);
            AddNodeSubItems(markupChildNode, markup);
            AddLookup(markup, markupChildNode);

            foreach (var replyM in markup.Replies)
            {
              var replyNode = CreateNode(replyM, false);
              markupChildNode.AddChild(replyNode);
              AddLookup(replyM, replyNode);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the string the MarkupData should display in the Layout Location column, with the given markup.
    /// </summary>
    /// <param name="pAnnMarkup"></param>
    /// <param name="pDisplayX"></param>
    /// <param name="pDisplayY"></param>
    private void GetLayoutLocationDisplay(DradeZa.Annotations.AnnotationMarkup pAnnMarkup, out string pDisplayX, out string pDisplayY)
    {
      // Initialize default values.
      pDisplayX = string.Empty;
      pDisplayY = string.Empty;

      // Get unit address.
      var unitName = " " + DradeZa.APreferences.UnitsEnuToStringAbbreviated(DradeZa.APreferences.Keg.ApplicationUnits);

      // Check markup validity.
      if (pAnnMarkup.SupportedProperties.HasFlag(DradeZa.Annotations.AnnotationPropertyEnu.annpropMove)
          || pAnnMarkup.SupportedProperties.HasFlag(DradeZa.Annotations.AnnotationPropertyEnu.annpropPath)
          || pAnnMarkup.IsGroupedParent)
      {
        // Convert point values to unit values.
        var point = pAnnMarkup.LayoutLocation;
        var x = Redline.Core.UnitsManager.ConvertPointsToUnits(point.X);
        var y = Redline.Core.UnitsManager.ConvertPointsToUnits(point.Y);

        // Values are shown with four decimal places in the application's chosen units. Markups
        // without move or path support, and which are not group parents, show empty strings.
        pDisplayX = x.ToString("0.0000") + unitName;
        pDisplayY = y.ToString("0.0000") + unitName;
      }
    }

    /// <summary>
    /// Gets the string the MarkupData should display in the Layout Size column, with the given markup.
    /// </summary>
    /// <param name="pAnnMarkup"></param>
    /// <param name="pDisplayWidth"></param>
    /// <param name="pDisplayHeight"></param>
    private void GetLayoutSizeDisplay(DradeZa.Annotations.AnnotationMarkup pAnnMarkup, out string pDisplayWidth, out string pDisplayHeight)
    {
      // Initialize default values.
      pDisplayWidth = string.Empty;
      pDisplayHeight = string.Empty;

      // Get unit address.
      var unitName = " " + DradeZa.APreferences.UnitsEnuToStringAbbreviated(DradeZa.APreferences.Keg.ApplicationUnits);

      // Check markup validity.
      if (pAnnMarkup.SupportedProperties.HasFlag(DradeZa.Annotations.AnnotationPropertyEnu.annpropScale)
          || pAnnMarkup.IsGroupedParent)
      {
        // Convert point values to unit values.
        var size = pAnnMarkup.LayoutSize;
        var width = Redline.Core.UnitsManager.ConvertPointsToUnits(size.Width);
        var height = Redline.Core.UnitsManager.ConvertPointsToUnits(size.Height);

        // Concatenate formatted string
        pDisplayWidth = width.ToString("0.0000") + unitName;
        pDisplayHeight = height.ToString("0.0000") + unitName;
      }
    }

    /// <summary>
    /// Gets the string the MarkupData should display in the Layout Location (Center) column, with the given markup.
    /// </summary>
    /// <param name="pAnnMarkup"></param>
    /// <param name="pDisplayXCenter"></param>
    /// <param name="pDisplayYCenter"></param>
    private void GetLayoutLocationCenterDisplay(DradeZa.Annotations.AnnotationMarkup pAnnMarkup, out string pDisplayXCenter, out string pDisplayYCenter)
    {
      // Initialize default values.
      pDisplayXCenter = string.Empty;
      pDisplayYCenter = string.Empty;

      // Get unit address.
      var unitName = " " + DradeZa.APreferences.UnitsEnuToStringAbbreviated(DradeZa.APreferences.Keg.ApplicationUnits);

      // Check markup validity.
      if (pAnnMarkup.SupportedProperties.HasFlag(DradeZa.Annotations.AnnotationPropertyEnu.annpropMove)
          || pAnnMarkup.IsGroupedParent)
      {
        // Convert point values to unit values.
        var point = pAnnMarkup.LayoutLocation;
        var size = pAnnMarkup.LayoutSize;
        // The centre is the layout location plus half the size. For example, with X = 100 and
        // Width = 50, the centre X is 125 points before conversion.
        var middleX = Redline.Core.UnitsManager.ConvertPointsToUnits((point.X + (size.Width / 2f)));
        var middleY = Redline.Core.UnitsManager.ConvertPointsToUnits((point.Y + (size.Height / 2f)));

        pDisplayXCenter = middleX.ToString("0.0000") + unitName;
        pDisplayYCenter = middleY.ToString("0.0000") + unitName;
      }
      else if (pAnnMarkup.SupportedProperties
        .HasFlag(DradeZa.Annotations.AnnotationPropertyEnu.annpropLine))
      {
        // A line's centre is the midpoint of its two end points, averaged after conversion to
        // units. This cast assumes that any markup with line support is an AnnotationLine.
        var point2 = pAnnMarkup.LayoutLocation;
        var point1 = (pAnnMarkup as DradeZa.Annotations.AnnotationLine).LayoutLocation2;
        var middleX = Redline.Core.UnitsManager.ConvertPointsToUnits(point2.X);
        var middleY = Redline.Core.UnitsManager.ConvertPointsToUnits(point2.Y);
        var middleX1 = Redline.Core.UnitsManager.ConvertPointsToUnits(point1.X);
        var middleY1 = Redline.Core.UnitsManager.ConvertPointsToUnits(point1.Y);
        pDisplayXCenter = ((middleX + middleX1) / 2f).ToString("0.0000") + unitName;
        pDisplayYCenter = ((middleY + middleY1) / 2f).ToString("0.0000") + unitName;
      }
    }
  }
}
