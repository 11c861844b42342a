/*
 * Builds and filters the rows of the markup tree list (trvMarkups) for a document's annotations.
 * Annotation_IsFiltered decides whether a row is hidden by testing the row's annotation against
 * each active column filter, reading some values from the annotation and others from the node's
 * own sub-items, so a node's data must be assigned before it is filtered. UpdateMarkupList takes a
 * batch of changed annotations, removes the old nodes of grouped markups and their dominant nodes,
 * and then builds one group node for each grouped parent with CreateGroupedNode. CreateNode builds
 * a node and its reply nodes recursively, and ShouldAnnotationCreatedOrUpdated decides whether an
 * annotation gets a node at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Framework.Preferences;
using Mirilix.Utilities.Logging;
using Mirilix.Framework.Tabs.Markup.Filter;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.View;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabMarkup : DockTab
    {
        #region Filter_Methods

        /// <summary>
        /// Returns true when the node should be hidden. FilterAll hides every row, disabled
        /// filtering hides none, and otherwise the first active column filter whose Filter call
        /// returns true hides the row. Nodes whose GroupTag is not an AnnotationMarkup are never
        /// hidden by column filters. skipColumn leaves one column's filter out of the test.
        /// </summary>
        bool Annotation_IsFiltered(DocumentContext ctx, TLNode node, TLColumn skipColumn)
        {
            MarkupFilterInfo filterInfo = GetMarkupFilterInfo(ctx);

            if (filterInfo.FilterAll)
                return true;

            if (!filterInfo.FilteringEnabled)
                return false;

            AnnotationMarkup annot = node.GroupTag as AnnotationMarkup;

            if (annot != null)
            {
                // The colour value is read from the node's text sub-item rather than from the
                // annotation, so this check only works after the node's data has been assigned. If
                // the sub-item is missing or is not a textbox, the check is skipped and the row
                // stays visible.
                if (skipColumn != clmColor && filterInfo.IsColumnFiltered(clmColor))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmColor);
                    TLSubItemTextbox item = node.GetSubItem(TLIndexOf(clmColor)) as TLSubItemTextbox;
                    if (item != null)
                    {
                        if (filter.Filter(item.Text))
                            return true;
                    }
                }

                if (skipColumn != clmPageDisplay && filterInfo.IsColumnFiltered(clmPageDisplay))
                {
                    // Builds the same text the page display column shows: the page resource
                    // string, a space and the page label.
                    string text = Mirilix.Properties.Resources.StrPage + " " + annot.Page.PageLabel(true);
                    MarkupFilter filter = filterInfo.GetFilter3(clmPageDisplay);
                    if (filter.Filter(text))
                        return true;
                }
                if (skipColumn != clmPage && filterInfo.IsColumnFiltered(clmPage))
                {
                    // Page indexes are zero based, so page Index 0 is matched as the text "1".
                    string text = (annot.Page.Index + 1).ToString();
                    MarkupFilter filter = filterInfo.GetFilter3(clmPage);
                    if (filter.Filter(text))
                        return true;
                }
                if (skipColumn != clmLock && filterInfo.IsColumnFiltered(clmLock))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmLock);
                    // You can either lock annotations or set them as read only, either of which should pass the filter check here.
                    if (filter.Filter(annot.Locked || annot.ReadOnly))
                        return true;
                }
                if (skipColumn != clmStatus && filterInfo.IsColumnFiltered(clmStatus))
                {
                    // Get the latest state
                    string u;
                    // The filter sees the UI text of the latest state. If the state's model is not
                    // in the document, the raw state string is used instead.
                    AnnotationText state = annot.StateLatest;
                    if (state != null)
                    {
                        AStateModel model = annot.Document.StateModels[state.StateModel];
                        u = (model != null) ? model.LookupUIText(state.State) : state.State;
                    }
                    else
                    {
                        // With no recorded state, the default state of the preferred default model
                        // is used, or an empty string when that model is not in the document.
                        string defaultModel = PreferenceKeg.DefaultStateModel;
                        AStateModel model = annot.Document.StateModels[defaultModel];
                        u = (model != null) ? model.LookupUIText(model.DefaultState) : String.Empty;
                    }
                    MarkupFilter filter = filterInfo.GetFilter3(clmStatus);
                    if (filter.Filter(u))
                        return true;
                }
                if (skipColumn != clmChecked && filterInfo.IsColumnFiltered(clmChecked))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmChecked);
                    if (filter.Filter(annot.Checked))
                        return true;
                }
                if (skipColumn != clmAutoTitle && filterInfo.IsColumnFiltered(clmAutoTitle))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmAutoTitle);
                    if (filter.Filter(annot.Title))
                        return true;
                }
                if (skipColumn != clmDate && filterInfo.IsColumnFiltered(clmDate))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmDate);
                    if (filter.Filter(annot.ModDate))
                        return true;
                }
                if (skipColumn != clmCreateDate && filterInfo.IsColumnFiltered(clmCreateDate))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmCreateDate);
                    if (filter.Filter(annot.CreationDate))
                        return true;
                }
                if (skipColumn != clmFilterColor && filterInfo.IsColumnFiltered(clmFilterColor))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmFilterColor);
                    if (filter.Filter(annot.FilterColor))
                        return true;
                }
                
                string penStroke = null;
                string curveParameters = null;
                // The pen stroke and curve texts are computed for every annotation that reaches
                // this point, even when neither column is filtered.
                GetPenStroke(annot, out penStroke, out curveParameters);
                if (skipColumn != clmPS && filterInfo.IsColumnFiltered(clmPS))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmPS);
                    if (filter.Filter(penStroke))
                        return true;
                }
                if (skipColumn != clmCurve && filterInfo.IsColumnFiltered(clmCurve))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmCurve);
                    if (filter.Filter(curveParameters))
                        return true;
                }

                string ct = null;
                string ct2 = null;
                // Both colour texts come from one call: ct holds the CMYK text and ct2 the RGB
                // text.
                GetCMYKandRGB(annot, out ct, out ct2);

                if (skipColumn != clmCMYKColor && filterInfo.IsColumnFiltered(clmCMYKColor))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmCMYKColor);
                    if (filter.Filter(ct))
                        return true;
                }
                if (skipColumn != clmRGBColor && filterInfo.IsColumnFiltered(clmRGBColor))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmRGBColor);
                    if (filter.Filter(ct2))
                        return true;
                }
                if (skipColumn != clmContents && filterInfo.IsColumnFiltered(clmContents))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmContents);
                    if (filter.Filter(annot.Contents))
                        return true;
                }

                if (skipColumn != clmLength && filterInfo.IsColumnFiltered(clmLength))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmLength);
                    // The measure columns (length, area, radius and volume) filter on the
                    // formatted value already stored in the node's measure sub-item. A row without
                    // such a sub-item is not hidden by that filter.
                    TLSubItemMeasure timm = node.GetSubItem(TLIndexOf(clmLength)) as TLSubItemMeasure;
                    if (timm != null)
                    {
                        if (filter.Filter(timm.FormattedValue))
                            return true;
                    }
                }

                if (skipColumn != clmArea && filterInfo.IsColumnFiltered(clmArea))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmArea);
                    TLSubItemMeasure timm = node.GetSubItem(TLIndexOf(clmArea)) as TLSubItemMeasure;
                    if (timm != null)
                    {
                        if (filter.Filter(timm.FormattedValue))
                            return true;
                    }
                }

                if (skipColumn != clmRadius && filterInfo.IsColumnFiltered(clmRadius))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmRadius);
                    TLSubItemMeasure timm = node.GetSubItem(TLIndexOf(clmRadius)) as TLSubItemMeasure;
                    if (timm != null)
                    {
                        if (filter.Filter(timm.FormattedValue))
                            return true;
                    }
                }

                if (skipColumn != clmCount && filterInfo.IsColumnFiltered(clmCount))
                {
                    string i_str;
                    float i_float;
                    int i_int;
                    // i_int is used as the number of decimals. For example, i_float 3.14159 with
                    // i_int 2 gives "3.14". A null i_str gives an empty string.
                    MarkupData.GetMeasureCount(annot, out i_str, out i_float, out i_int);

                    string str = i_str != null ? ((float)Math.Round(i_float, i_int)).ToString() : string.Empty;

                    MarkupFilter filter = filterInfo.GetFilter3(clmCount);
                    if (filter.Filter(str))
                        return true;
                }

                if (skipColumn != clmVolume && filterInfo.IsColumnFiltered(clmVolume))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmVolume);
                    TLSubItemMeasure timm = node.GetSubItem(TLIndexOf(clmVolume)) as TLSubItemMeasure;
                    if (timm != null)
                    {
                        if (filter.Filter(timm.FormattedValue))
                            return true;
                    }
                }

                if (skipColumn != clmLabel && filterInfo.IsColumnFiltered(clmLabel))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmLabel);
                    if (filter.Filter(annot.Label))
                        return true;
                }
                if (skipColumn != clmSequence && filterInfo.IsColumnFiltered(clmSequence))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmSequence);
                    // The sequence text stays empty unless the annotation has a sequence and a
                    // non-negative sequence index.
                    string str = String.Empty;
                    BSISequenceItem seq = annot.Sequence;
                    if (seq != null)
                    {
                        int index = annot.SequenceIndex;
                        if (index >= 0)
                            str = seq.Format(index);
                    }
                    if (filter.Filter(str))
                        return true;
                }

                if (skipColumn != clm3DView && filterInfo.IsColumnFiltered(clm3DView))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clm3DView);
                    if (filter.Filter(annot.View3DName))
                        return true;
                }

                if (skipColumn != clmOptionalContent && filterInfo.IsColumnFiltered(clmOptionalContent))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmOptionalContent);
                    if (filter.Filter(annot.GetOptionalContentGroup()))
                        return true;
                }

                if (skipColumn != clmSpace && filterInfo.IsColumnFiltered(clmSpace))
                {
                    MarkupFilter filter = filterInfo.GetFilter3(clmSpace);
                    if (filter.Filter(annot.GetSpace()))
                        return true;
                }
                // User-defined columns are tested only when the document catalog defines columns.
                // Each column's DisplayOrder is used as the index into both the annotation's
                // stored column data and the catalog's column list.
                BSIColumns columns = annot.Document.DocCatalog.BSIColumns;
                if (columns != null)
                {
                    List<string> bsiData = annot.BSIColumnData;
                    foreach (TLColumn column in m_userDefinedCols)
                    {
                        TLColumnUserDefined bsiCol = column as TLColumnUserDefined;
                        if (bsiCol != skipColumn && filterInfo.IsColumnFiltered(bsiCol))
                        {
                            int userIndex = bsiCol.DisplayOrder;
                            MarkupFilter filter = filterInfo.GetFilter3(bsiCol);

                            string str = null;
                            // Missing data, or an index past the end of the stored list, is
                            // treated as an empty string.
                            if (bsiData != null && userIndex < bsiData.Count)
                                str = bsiData[userIndex];
                            else
                                str = "";

                            // The stored string is converted to match the column type before
                            // filtering. Checkmark becomes a bool (empty gives false), Date is
                            // decoded to a DateTime, and Number becomes a decimal, or null when
                            // the text is empty or cannot be parsed. Every other type is filtered
                            // as the raw string.
                            object o = str;
                            BSIColumnItem i = columns[userIndex];
                            switch (i.Type)
                            {
                                case BSIColumnItem.BSIColumnItemType.Checkmark:
                                    bool b = false;
                                    if (!String.IsNullOrEmpty(str))
                                        b = Boolean.Parse(str);
                                    o = b;
                                    break;

                                case BSIColumnItem.BSIColumnItemType.Date:
                                    DateTime d = BSIColumnItemDate.DecodeDate(str);
                                    o = d;
                                    break;

                                case BSIColumnItem.BSIColumnItemType.Number:
                                    decimal dec;
                                    if (!String.IsNullOrEmpty(str) && BSIColumnItemNumeric.TryParse(str, out dec))
                                        o = dec;
                                    else
                                        o = null;
                                    break;
                            }



                            if (filter.Filter(o))
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the index in trvMarkups.TLColumns that contains the passed in column.
        /// </summary>
        int TLIndexOf(TLColumn column)
        {
            // Matches by reference and returns -1 when the column is not in the tree's column
            // list.
            for (int i = 0; i < trvMarkups.TLColumns.Count; i++)
            {
                TLColumn tl = trvMarkups.TLColumns[i];
                if(tl == column)
                    return i;
            }
            return -1;
        }

        #endregion

        #region Rebuild_List

        /// <summary>
        /// Determines if a given annotation should be created or updated depending on its status
        /// </summary>
        bool ShouldAnnotationCreatedOrUpdated(Annotation pAnnot, bool pIsTopLevel, bool pIsMatchingContext)
        {
            // Returns false when no document context is set.
            bool isVisible = false;
            if (m_docContext == null)
                return isVisible;

            // When a matching context is required, the annotation must belong to the context's
            // document, or to a temporary remote document whose real remote document is the
            // context's document.
            if (pIsMatchingContext)
            {
                isVisible = pAnnot.Document == m_docContext.Document ||
                    (pAnnot.Document.IsTempRemote && pAnnot.Document.RealRemoteDocument.Document == m_docContext.Document);

                if (!isVisible)
                    return false;
            }

            AnnotationMarkup am = pAnnot as AnnotationMarkup;
            if (am == null)
                return false;

            // Top-level markups (those with no InReplyTo) always qualify. A reply qualifies only
            // when the caller passes pIsTopLevel as true. Annotations that are not markups never
            // qualify.
            if (am.InReplyTo == null || pIsTopLevel)
                return true;

            return false;
        }

        /// <summary>
        /// This function will update grouped, replies, & top level annotations.
        /// </summary>
        private void UpdateMarkupList(List<Annotation> pChangedAnnots)
        {
            // Two passes are used. The first pass removes stale nodes and collects grouped
            // parents. The second builds the group nodes. Because all removals finish first, the
            // nodes built in the second pass are not looked up or removed by the first.
            List<AnnotationMarkup> grouped_parents = new List<AnnotationMarkup>();

            List<TLNode> selection = new List<TLNode>();

            foreach (Annotation annot in pChangedAnnots)
            {
                AnnotationMarkup markup = (annot as AnnotationMarkup);
                if (markup == null)
                    continue;

                if (markup.IsGroupedParent)
                    grouped_parents.Add(markup);

                // Each grouped markup loses its existing node, which is removed from the root list
                // or from its parent node, and its dominant node is removed from the root list, so
                // that the markup appears only inside the rebuilt group node.
                if (markup.IsGrouped)
                {
                    TLNode empty_node = FindNode(annot);
                    if (empty_node != null)
                    {
                        if (empty_node.Parent == null)
                            trvMarkups.AutoNodes.Remove(empty_node);
                        else
                            empty_node.Parent.RemoveChild(empty_node);
                    }

                    TLNode dom_node = FindDominant(annot);
                    if (dom_node != null)
                        trvMarkups.AutoNodes.Remove(dom_node);
                }
            }

            // Each grouped parent gets a new group node, and the new group nodes are collected so
            // they can be selected after the rebuild.
            foreach (AnnotationMarkup markup in grouped_parents)
            {
                TLNode tl_markup = CreateGroupedNode(markup);
                selection.Add(tl_markup);
            }

            // The tree is rebuilt once after every node change in the batch, and then the
            // selection is set to the new group nodes.
            trvMarkups.Rebuild(true);
            trvMarkups.UpdateSelectedNodes(selection, false);
        }

        /// <summary>
        /// Creates the node of a grouped markup together with the nodes of its group members
        /// </summary>
        private TLNode CreateGroupedNode(AnnotationMarkup pMarkup)
        {
            // The group node carries the markup both as Tag and as GroupTag, so
            // Annotation_IsFiltered treats it as a markup row.
            TLNode node = new TLNode { GroupTag = pMarkup, Tag = pMarkup, NestingNode = pMarkup.GroupNesting, 
                Image = Annotation.GetImage(pMarkup), ImageSelected = Annotation.GetImage(pMarkup, true, false) };

            // A nesting subject is used when it exists and is not the empty string. Otherwise the
            // group gets the generic group subject resource.
            if (pMarkup.GroupNesting != null && pMarkup.GroupNesting.Subject != "")
                node.GroupSubject = pMarkup.GroupNesting.Subject;
            else
                node.GroupSubject = Mirilix.Properties.Resources.MsgSubjectGroup;

            // The preference chooses where the group row's columns come from. When it is off, data
            // is assigned from the group nesting together with the markup. When it is on, only the
            // markup's own data is used.
            if (!PreferenceKeg.MarkupGroupColumnsFromDominant)
                AssignDataToNode(node, pMarkup.GroupNesting, pMarkup, true);
            else
                AssignDataToNode(node, pMarkup);

            // Filtering runs after data assignment because some column checks read values from the
            // node's sub-items. The result is applied both to the tree row and to the markup
            // itself.
            bool hidden = Annotation_IsFiltered(m_docContext , node);
            node.Hidden = hidden;

            UpdateMarkupVisibility(pMarkup, hidden);

            trvMarkups.AddAutoNode(node);

            // The rows for the group members are filled from the nesting's child nodes after the
            // group node has been added, and the group then starts collapsed.
            CopyAnnotationData(pMarkup.GroupNesting.ChildNodes, node, null);
            node.SetCollapse(true);

            return node;
        }

        /// <summary>
        /// This function rebuilds all nodes and chilren from the passed in top level annotation
        /// </summary>
        public TLNode CreateNode(Annotation pAnnotation, bool pTopLevel)
        {
            // Returns null for annotations that are not markups.
            if (pAnnotation is AnnotationMarkup)
            {
                AnnotationMarkup lAnnot = pAnnotation as AnnotationMarkup;
                TLNode node = new TLNode();
                node.Tag = pAnnotation;
                // Only the top-level node gets the annotation's own images. Reply nodes get the
                // reply image and no selected image.
                if (pTopLevel)
                {
                    node.Image = Annotation.GetImage(pAnnotation);
                    node.ImageSelected = Annotation.GetImage(pAnnotation, true, false);
                }
                else
                {
                    node.Image = Mirilix.Properties.Resources.reply;
                }

                AssignDataToNode(node, lAnnot);               

                // Each reply is built as a non-top-level node, which recurses through replies of
                // replies, so the whole thread hangs under the top-level node.
                foreach (AnnotationMarkup l_reply in lAnnot.Replies)
                {
                    TLNode child_node = CreateNode(l_reply, false);
                    node.AddChild(child_node);
                }
                return node;
            }
            return null;
        }

        #endregion
    }
}
