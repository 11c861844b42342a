/*
 * Keeps the markup tree list in step with one changed annotation. DocumentModel_AnnotationsChanged
 * finds the annotation's row, or redirects a reply or grouped free text to the row of its parent.
 * It then does one of four things: refreshes a row inside a group, rebuilds a whole group row
 * through the recursive UpdateSubItemDataNestedGroup, moves a row out of a dissolved group, or
 * adds a row that does not exist yet. All of these work on the shared m_TlvMarkup top-level rows
 * (AutoNodes), and allowCallback tells the caller whether anything visible changed. UpdateLength
 * and UpdateWidth format layout location and size as unit-suffixed column strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using Redline.Core;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabMarkup : Dock.DockTab
    {
        /// <summary>
        /// Handles one annotation change. The out flag starts true and is cleared on only one path:
        /// the row's hidden state, its active-column caption and all its subitem heights come out
        /// unchanged, so the caller can skip its follow-up work.
        /// </summary>
        private void DocumentModel_AnnotationsChanged(Annotation a, out bool allowCallback)
        {
            // Set first so that every early return below still lets the caller's callback run.
            allowCallback = true;

            // If CanMarkupsBeUpdated refuses, nothing in the tree is touched.
            if (!CanMarkupsBeUpdated(a, true, true))
                return;

            // A null result means the annotation has no row yet, which selects the add branch
            // further down unless one of the redirects below finds a row.
            var node = FindNode(a);

            // Annotations that are not markups fall through the whole method, because the cast
            // gives null and allowCallback stays true.
            var markup = a as AnnotationMarkup;

            if (markup != null)
            {
                if (node == null)
                {
                    // A "Marked" text annotation without its own row is redirected to its reply
                    // root, so the root's row is refreshed instead. If the root has no row either,
                    // the add branch runs with the root.
                    var textMarkup = markup as AnnotationText;
                    if (textMarkup != null && textMarkup.StateModel == "Marked")
                    {
                        var parent = textMarkup.InReplyToRoot;
                        if (parent != null)
                        {
                            markup = parent;
                            node = FindNode(markup);
                        }
                    }
                    else
                    {
                        // A grouped free-text child that has a Sequence is redirected to its group
                        // parent. Unlike the text case, a parent without a row ends the handler
                        // here instead of reaching the add branch.
                        var freeTextMarkup = markup as AnnotationFreeText;
                        if (freeTextMarkup != null && freeTextMarkup.IsGroupedChild && freeTextMarkup.Sequence != null)
                        {
                            var parent = freeTextMarkup.GroupParent as AnnotationMarkup;
                            if (parent != null)
                            {
                                markup = parent;
                                node = FindNode(markup);
                                if (node == null)
                                    return;
                            }
                        } 
                    }
                }

                if (node != null)
                {
                    // Grouped children are refreshed inside their group row, except for measure
                    // counts, which take the plain row path below.
                    if (markup.IsGroupedChild && !(markup is AnnotationMeasureCount))
                    {
                        var groupNode = FindGroupParentNode(markup.GroupParent);
                        if (groupNode != null)
                        {
                            // An existing child row is cleared and refilled. A missing one is
                            // created with grouped-child icons, and the markup's replies are added
                            // under it.
                            var childNode = groupNode.GetGroupChildNode(markup);

                            if (childNode != null)
                            {
                                childNode.ClearSubItems();

                                //We are now in the state of:
                                //Updating something that was already a group.
                                UpdateSubItemDataNode(childNode, markup);
                            }
                            else
                            {
                                //Add this child to the group
                                childNode = new TLNode
                                {
                                    Tag = markup,
                                    Image = Annotation.GetImage(markup, ColorUtil.USE_ALTERNATE_ICONS, true),
                                    ImageSelected = Annotation.GetImage(markup, true, true)
                                };
                                UpdateSubItemDataNode(childNode, markup);

                                // The new child row is attached to the group before its replies
                                // are hung beneath it.
                                groupNode.AddChild(childNode);

                                var replies = markup.Replies;
                                foreach (AnnotationMarkup reply in replies)
                                {
                                    var newnode = CreateNode(reply);
                                    childNode.AddChild(newnode);
                                }


                            }

                            //Now, since the whole group has changed (it just exists now)
                            //We need to now go and re do that parent.

                            var groupParentMarkup = markup.GroupParent as AnnotationMarkup;
                            // A changed child can change the group's summary columns, so the group
                            // row is rebuilt. The preference chooses between aggregating over the
                            // nesting and copying the dominant parent's columns.
                            groupNode.ClearSubItems();

                            //Update the non-preference column data of the group.
                            if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
                                UpdateSubItemDataNestedGroup(groupNode, groupParentMarkup.GroupNesting, groupParentMarkup, true);
                            else
                                UpdateSubItemDataNode(groupNode, groupParentMarkup);

                            //Now, we're not done. Because we also have this node's child groups that need updated as well...
                            var allGroupChildren = groupNode.GetAllGroupNodes();
                            // Every nested group row under the group is refreshed the same way.
                            // Here the last argument is false, where the top group row above
                            // passed true.
                            foreach (TLNode node1 in allGroupChildren)
                            {
                                node1.ClearSubItems();

                                if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
                                    UpdateSubItemDataNestedGroup(node1, node1.NestingNode as GroupNestingNode, groupParentMarkup, false);
                                else
                                    UpdateSubItemDataNode(node1, groupParentMarkup);
                            }
                        }
                    }
                    else
                    {
                        // The hidden flag and a copy of the subitems are saved before clearing.
                        // The check further down compares against them and restores them if
                        // nothing really changed.
                        var hidden = node.Hidden;
                        var subframes = node.GetSubItemsCopy();

                        node.ClearSubItems();

                        // Only top-level rows get their icons reset here; rows inside groups keep
                        // theirs.
                        if (node.IsRootNode())
                        {
                            node.Image = Annotation.GetImage(markup);
                            node.ImageSelected = Annotation.GetImage(markup, true, false);
                        }

                        if (!(markup is AnnotationMeasureCount))
                        {
                            // A group parent is rebuilt from scratch: its old group row and any
                            // stray rows are removed, and a fresh group row is inserted where the
                            // old one was.
                            if (markup.IsGroupedParent)
                            {
                                if (node.IsRootNode())
                                {
                                    // The parent's own standalone row is dropped, because it is
                                    // about to be shown as a group row instead.
                                    m_TlvMarkup.RemoveAutoNode(node, false);
                                }

                                var parentGroupNode = FindGroupParentNode(markup);
                                var selectedNestings = new List<GroupNestingNode>();
                                var expandedNestings = new List<GroupNestingNode>();
                                // A value of -1 means no previous group row exists, so the rebuilt
                                // one is appended at the end.
                                var groupIndex = -1;

                                if (parentGroupNode != null)
                                {
                                    // The old group's position is remembered so the rebuilt group
                                    // goes back into the same slot in the list.
                                    groupIndex = m_TlvMarkup.AutoNodes.IndexOf(parentGroupNode);

                                    //Remember which nested groups were selected or expanded so the rebuilt group can restore them.
                                    var oldChildren = m_TlvMarkup.GetChildNodesRecursive(parentGroupNode, true);
                                    // Selection and expansion are remembered per GroupNestingNode,
                                    // not per TLNode. Restoring them works because the same
                                    // nesting objects are reused: BuildNestedGroupStructure below
                                    // only runs when GroupNesting is null.
                                    foreach (TLNode oldChild in oldChildren)
                                    {
                                        var nesting = oldChild.NestingNode as GroupNestingNode;
                                        if (nesting != null)
                                        {
                                            if (m_TlvMarkup.SelectedNodes.Contains(oldChild))
                                                selectedNestings.Add(nesting);

                                            // A row counts as expanded only if it has children and
                                            // is not collapsed, so leaf rows are never recorded.
                                            if (oldChild.Children.Count > 0 && !oldChild.Collapsed)
                                                expandedNestings.Add(nesting);
                                        }
                                    }

                                    // Removed only after the walk above, because that walk needs
                                    // the old rows in place.
                                    m_TlvMarkup.RemoveAutoNode(parentGroupNode, false);
                                }

                                // Any group row still keyed to a former child is removed, so those
                                // children do not appear twice.
                                foreach (AnnotationMarkup groupChild in markup.GroupChildren)
                                {
                                    parentGroupNode = FindGroupParentNode(groupChild);
                                    if (parentGroupNode != null)
                                        m_TlvMarkup.RemoveAutoNode(parentGroupNode, false);
                                }

                                // The nesting structure is built on demand; an existing one is
                                // reused.
                                if (markup.GroupNesting == null)
                                    markup.BuildNestedGroupStructure();

                                parentGroupNode = new TLNode
                                {
                                    GroupTag = markup,
                                    Tag = markup,
                                    NestingNode = markup.GroupNesting,
                                    Image = Annotation.GetImage(markup, ColorUtil.USE_ALTERNATE_ICONS, false),
                                    ImageSelected = Annotation.GetImage(markup, true, false),
                                };

                                // A null or empty subject falls back to the generic group subject
                                // resource.
                                if (markup.GroupNesting != null && markup.GroupNesting.Subject != null && markup.GroupNesting.Subject != "")
                                    parentGroupNode.GroupSubject = markup.GroupNesting.Subject;
                                else
                                    parentGroupNode.GroupSubject = Mirilix.Properties.Resources.MsgSubjectGroup;

                                //Update the non-preference column data for the group.
                                if (!PreferenceKeg.MarkupGroupColumnsFromDominant && markup.GroupNesting != null)
                                    UpdateSubItemDataNestedGroup(parentGroupNode, markup.GroupNesting, markup, true);
                                else
                                    UpdateSubItemDataNode(parentGroupNode, markup);

                                // Filter3 is evaluated on the group row, not on the markup.
                                // UpdateVisibility then applies the result to the markup as well.
                                var hideGroup = Filter3(m_DocumentContext, parentGroupNode);
                                parentGroupNode.Hidden = hideGroup;
                                UpdateVisibility(markup, hideGroup);

                                // The row goes back to its old index if one was found, and is
                                // appended otherwise.
                                if (groupIndex >= 0)
                                    m_TlvMarkup.InsertAutoNode(groupIndex, parentGroupNode);
                                else
                                    m_TlvMarkup.AddAutoNode(parentGroupNode);

                                // Nested rows are filled in after the group row is in the list.
                                // Each call collapses the rows it fills, which is why expansion is
                                // restored afterwards.
                                if (markup.GroupNesting != null)
                                    UpdateSubItemDataNestedGroup(markup.GroupNesting.ChildNodes, parentGroupNode);

                                var newChildren = m_TlvMarkup.GetChildNodesRecursive(parentGroupNode, true);

                                // Old selections are matched to new rows by their nesting node.
                                // For example, if nested group B was selected before, the new row
                                // whose NestingNode is B is selected again.
                                if (selectedNestings.Count > 0)
                                {
                                    var nodesToSelect = new List<TLNode>();
                                    foreach (TLNode newChild in newChildren)
                                    {
                                        var nesting = newChild.NestingNode as GroupNestingNode;
                                        if (nesting != null && selectedNestings.Contains(nesting))
                                            nodesToSelect.Add(newChild);
                                    }

                                    if (nodesToSelect.Count > 0)
                                        m_TlvMarkup.UpdateSelectedNodes(nodesToSelect, false);
                                }

                                // Rows whose nesting was expanded before are opened again; all
                                // other rows stay collapsed after the rebuild.
                                if (expandedNestings.Count > 0)
                                {
                                    foreach (TLNode newChild in newChildren)
                                    {
                                        var nesting = newChild.NestingNode as GroupNestingNode;
                                        if (nesting != null && expandedNestings.Contains(nesting))
                                            newChild.SetCollapse(false);
                                    }
                                }

                                //Drop group rows that have been left without children.
                                var emptyGroups = new List<TLNode>();
                                // Empty group rows (a GroupTag but no children) are collected
                                // first and removed afterwards, so AutoNodes is not changed while
                                // it is being enumerated.
                                foreach (TLNode autoNode in m_TlvMarkup.AutoNodes)
                                {
                                    if (autoNode.GroupTag != null && autoNode.ChildCount == 0)
                                        emptyGroups.Add(autoNode);
                                }

                                foreach (TLNode emptyGroup in emptyGroups)
                                    m_TlvMarkup.RemoveAutoNode(emptyGroup, false);

                                // The group rebuild handles its own filtering and refresh, so the
                                // handler stops here with allowCallback still true.
                                return;
                            }

                            // If a group row still exists for a markup that is no longer a group
                            // parent, the group has been dissolved. Its row is removed and its
                            // children are promoted back to top level.
                            var groupNode = FindGroupParentNode(markup);
                            if (groupNode != null)
                            {
                                m_TlvMarkup.RemoveAutoNode(groupNode, false);

                                //This is the case where we need to reinsert all the other children of the group.
                                var nodes = groupNode.Children;
                                // Children that are still marked as grouped children are not
                                // promoted.
                                foreach (var child in nodes)
                                {
                                    var bm = child.Tag as AnnotationMarkup;
                                    if (bm != null)
                                    {
                                        if (!bm.IsGroupedChild)
                                            m_TlvMarkup.AddAutoNode(child);
                                    }
                                }
                            }
                            else if (markup.InReplyTo == null)
                            {
                                // An ungrouped top-level markup that is still nested under some
                                // top-level row is taken out of every such row. It is then
                                // re-added at top level once, after the scan.
                                var foundIt = false;
                                var autoNodes = m_TlvMarkup.AutoNodes;
                                foreach (var nodeTemp in autoNodes)
                                {
                                    if (nodeTemp.ChildCount > 0 && nodeTemp.Children.Contains(node))
                                    {
                                        nodeTemp.Children.Remove(node);
                                        foundIt = true;
                                    }
                                }

                                if (foundIt)
                                {
                                    m_TlvMarkup.AddAutoNode(node);
                                }
                            }
                        }

                        // The columns are refilled from the row's own Tag, so the row shows the
                        // markup's current data.
                        UpdateSubItemDataNode(node, node.Tag as AnnotationMarkup);
                        
                        // Filters are applied only to top-level markups and grouped children.
                        // Replies keep the Hidden value they already had.
                        if (markup.InReplyTo == null || markup.IsGroupedChild)
                        {
                            var hide = Filter3(m_DocumentContext, markup);
                            node.Hidden = hide;
                            UpdateVisibility(markup, hide);
                        }
                        
                        // When the hidden state did not change, the handler checks whether the row
                        // still sits under the right tree. If it does and no heights changed, the
                        // caller's callback is suppressed.
                        if (node.Hidden == hidden)
                        {
                            //Filters also come in here. Sadly, filters invalidate all nodes, even if nothing was changed
                            //For these annotations. Therefore, we need to be certain here that something changed.
                            //If nothing changed, just skip out, so as to avoid odd errors setting the height of the units column
                            //causing the tlview to become slow to respond.

                            //Yes, this is slow... But its the best I have.

                            var subItemCheck = node.GetSubItem(m_TlvMarkup.ActiveColumnIndex);
                            // An empty or null caption in the active column is compared as
                            // "[Empty]". For example, a blank caption under a tree whose Key is
                            // "[Empty]" counts as a match.
                            if(subItemCheck != null)
                            {
                                var checkValue = subItemCheck.GetCaptionString();
                                if (checkValue == null || checkValue == "")
                                    checkValue = "[Empty]";

                                var tree = node.Parent as TLTree;
                                if (tree != null && checkValue == tree.Key)
                                {
                                    //Just set all the columns and get out of here.
                                    node.ApplyCopiedProperties(subframes);

                                    var sameLengths = false;

                                    // The flag becomes true as soon as any index shows a different
                                    // height. For example, saved heights 16,16 against current
                                    // 16,32 set it at index 1 and stop the loop. The loop reads as
                                    // many subitems from the node as were saved.
                                    for (int index = 0, cnt = subframes.Length; index < cnt; index++)
                                    {
                                        if (subframes[index].Height != node.GetSubItem(index).Height)
                                        {
                                            sameLengths = true;
                                            break;
                                        }
                                    }

                                    // The callback is suppressed only when every compared height
                                    // matched.
                                    if (!sameLengths)
                                    {
                                        //Get out of the callback now.
                                        allowCallback = false;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No row exists for this markup. An ungrouped markup gets a row only if its
                    // page still lists it among its markups.
                    if (!markup.IsGrouped)
                    {
                        if (markup.Page != null && markup.Page.AnnotationMarkups.Contains(markup))
                        {
                            // Any row still found for the markup is removed first, so the markup
                            // does not end up with two rows.
                            var nodeToAddAfter = FindNode(markup);
                            if (nodeToAddAfter != null)
                            {
                                m_TlvMarkup.RemoveAutoNode(nodeToAddAfter, false);
                            }

                            // CreateNode may return null. Then no row is added, but the markup is
                            // still recorded below.
                            node = CreateNode(markup, true);

                            if (node != null)
                            {
                                var hide = Filter3(m_DocumentContext, markup);
                                node.Hidden = hide;
                                UpdateVisibility(markup, hide);
                                
                                m_TlvMarkup.AddAutoNode(node);
                            }

                            // The markup is recorded at most once in m_RemovedDuringPageChange.
                            if (!m_RemovedDuringPageChange.Contains(markup))
                            {
                                m_RemovedDuringPageChange.Add(markup);
                            }
                        }
                    }
                    else if (markup.IsGroupedParent)
                    {
                        // A grouped parent without a row gets a new group row. A grouped child
                        // without a row is not handled on this path.
                        if (markup.GroupNesting == null)
                            markup.BuildNestedGroupStructure();

                        var groupNodeToAdd = new TLNode
                        {
                            GroupTag = markup,
                            Tag = markup,
                            NestingNode = markup.GroupNesting,
                            Image = Annotation.GetImage(markup),
                            ImageSelected = Annotation.GetImage(markup, true, false),
                        };

                        // As in the rebuild path, a null or empty subject falls back to the
                        // generic group subject.
                        if (markup.GroupNesting != null && markup.GroupNesting.Subject != null && markup.GroupNesting.Subject != "")
                            groupNodeToAdd.GroupSubject = markup.GroupNesting.Subject;
                        else
                            groupNodeToAdd.GroupSubject = Mirilix.Properties.Resources.MsgSubjectGroup;

                        //Update the non-preference column data for the group.
                        if (!PreferenceKeg.MarkupGroupColumnsFromDominant && markup.GroupNesting != null)
                            UpdateSubItemDataNestedGroup(groupNodeToAdd, markup.GroupNesting, markup, true);
                        else
                            UpdateSubItemDataNode(groupNodeToAdd, markup);

                        // Visibility is computed on the group row and then applied to the markup
                        // through UpdateVisibility.
                        var hide = Filter3(m_DocumentContext, groupNodeToAdd);
                        groupNodeToAdd.Hidden = hide;
                        UpdateVisibility(markup, hide);


                        // A non-negative CachedNodeLocationIndex puts the group at that position;
                        // otherwise it is appended.
                        if (CachedNodeLocationIndex >= 0)
                            m_TlvMarkup.InsertAutoNode(CachedNodeLocationIndex, groupNodeToAdd);
                        else
                            m_TlvMarkup.AddAutoNode(groupNodeToAdd);

                        // Nested group rows and leaf rows are added under the new group row after
                        // it has been placed in the list.
                        if (markup.GroupNesting != null)
                            UpdateSubItemDataNestedGroup(markup.GroupNesting.ChildNodes, groupNodeToAdd);
                    }
                }
            }
        }


        /// <summary>
        /// Builds the rows under parentNode, depth first, from a list of nesting nodes. A nesting
        /// node with children becomes a group row and is filled recursively. A leaf moves its
        /// markup from a top-level row into a child row, with the markup's replies under it. Paths
        /// listed in expandList are opened again after building.
        /// </summary>
        private void UpdateSubItemDataNestedGroup(List<GroupNestingNode> nodes,
            TLNode parentNode,
            List<string> expandList = null)
        {
            // Each row this method fills starts collapsed; only expandList can reopen it.
            parentNode.SetCollapse(true);

            foreach (GroupNestingNode node in nodes)
            {
                if (node.HasChildren)
                {
                    var list = node.ChildNodes;

                    // Tag and GroupTag are taken crosswise from the parent. Under a top-level
                    // group row both hold the group markup, so nested rows carry it in both. Only
                    // an empty string falls back to the generic subject; a null subject is kept as
                    // it is.
                    var newParent = new TLNode { GroupTag = parentNode.Tag, Tag = parentNode.GroupTag, NestingNode = node, Image = parentNode.Image, ImageSelected = parentNode.ImageSelected, GroupSubject = node.Subject == "" ? Mirilix.Properties.Resources.MsgSubjectGroup : node.Subject};

                    //We should still update the column data for the node.
                    if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
                    {
                        UpdateSubItemDataNestedGroup(newParent, node, parentNode.Tag as AnnotationMarkup, false);
                    }
                    else
                    {
                        // The dominant markup is the parent row's Tag. If that Tag is itself a
                        // grouped child, the code climbs one level to its group parent.
                        var dominant = parentNode.Tag as AnnotationMarkup;
                        if (dominant.IsGroupedChild)
                        {
                            dominant = dominant.GroupParent as AnnotationMarkup;
                        }
                        UpdateSubItemDataNode(newParent, dominant);
                    }

                    parentNode.AddChild(newParent);
                    // Children are built before this row's expansion is decided, so a reopened row
                    // already has its children.
                    UpdateSubItemDataNestedGroup(list, newParent, expandList);

                    if (expandList != null)
                    {
                        var ggn = newParent.NestingNode as GroupNestingNode;

                        // The key is the nesting path turned into a string with ToPDFString, and
                        // it must match the strings in expandList exactly.
                        var hashCode = ggn.GetPath().ToPDFString();


                        if (expandList.Contains(hashCode))
                            newParent.SetCollapse(false);
                    }
                }
                else
                {
                    // For a leaf, any top-level row for its markup is removed, so the markup
                    // appears only inside the group.
                    var pm = node.Markup;
                    var curNode = FindNode(pm);
                    if (curNode != null && m_TlvMarkup.AutoNodes.Contains(curNode))
                        m_TlvMarkup.RemoveAutoNode(curNode, false);

                    // A leaf with no markup adds no row.
                    if (pm != null)
                    {
                        var childNode = new TLNode
                        {
                            Tag = pm,
                            Image = Annotation.GetImage(pm, ColorUtil.USE_ALTERNATE_ICONS, true),
                            ImageSelected = Annotation.GetImage(pm, true, true),
                            NestingNode = node,
                        };
                        parentNode.AddChild(childNode);
                        UpdateSubItemDataNode(childNode, pm);

                        var replies = pm.Replies;
                        foreach (AnnotationMarkup reply in replies)
                        {
                            var newnode = CreateNode(reply);
                            childNode.AddChild(newnode);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Fills two column strings with the X and Y of the layout location. The values are
        /// converted from points to application units and formatted with four decimals plus the
        /// unit abbreviation. For example, a converted value of 1.5 with abbreviation "u" gives
        /// "1.5000 u". Both strings stay empty when neither condition below holds.
        /// </summary>
        private void UpdateLength(AnnotationMarkup m, out string len1, out string len2)
        {
            len1 = "";
            len2 = "";

            var unit = " " + PreferenceKeg.UnitsEnuToStringAbbreviated(PreferenceKeg.ApplicationUnits);

            // Group parents are formatted even when they do not list LayoutLocation among their
            // supported properties.
            if ((m.SupportedProperties & AnnotationPropertyEnu.LayoutLocation) == AnnotationPropertyEnu.LayoutLocation || m.IsGroupedParent )
            {
                var test = m.LayoutLocation;

                var x = UnitsManager.ConvertPointsToUnits(test.X);
                var y = UnitsManager.ConvertPointsToUnits(test.Y);

                // ToString follows the current culture, so the decimal separator depends on the
                // machine's locale.
                len1 = x.ToString("0.0000") + unit;
                len2 = y.ToString("0.0000") + unit;
            }
        }

        /// <summary>
        /// Fills two column strings with the layout width and height, in the same format as
        /// UpdateLength. Both strings stay empty unless the markup supports LayoutSize or is a
        /// group parent.
        /// </summary>
        private void UpdateWidth(AnnotationMarkup m, out string width1, out string width2)
        {
            width1 = "";
            width2 = "";

            var unit = " " + PreferenceKeg.UnitsEnuToStringAbbreviated(PreferenceKeg.ApplicationUnits);

            if ((m.SupportedProperties & AnnotationPropertyEnu.LayoutSize) == AnnotationPropertyEnu.LayoutSize || m.IsGroupedParent)
            {
                var test = m.LayoutSize;

                // Width and height are converted from points to application units separately, the
                // same way as X and Y in UpdateLength.
                var width = UnitsManager.ConvertPointsToUnits(test.Width);
                var height = UnitsManager.ConvertPointsToUnits(test.Height);

                width1 = width.ToString("0.0000") + unit;
                width2 = height.ToString("0.0000") + unit;
            }
        }
    }
}
