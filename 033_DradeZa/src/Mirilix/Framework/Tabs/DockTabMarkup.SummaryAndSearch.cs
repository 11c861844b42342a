/*
 * Builds the cells of one markup-list row, finds rows in the tree list by annotation, and handles
 * the tab's summary, context-menu, search-animation and toolbar actions. SetupMarkupListColumns
 * walks markupListView.TLColumns in order and appends sub items to a TLNode, so each cell's
 * position follows its column's position. FindNode, FindNodes and the group lookups search
 * markupListView.AutoNodes, matching either the markup row (Tag) or the group header row
 * (GroupTag). The CSV, XML, PDF and Print entry points all go through Summarize, which first
 * resets input handling; PrintSummary then prints and closes the summarizer's temporary document.
 * The search spinner is driven by a timer whose Enabled state also decides whether OnSearchPaint
 * draws, and the filter buttons change the active document's filter info before rebuilding the
 * list and refreshing the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Archive;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Menu;
using Mirilix.Utilities.GDI;
using Mirilix.Utilities.GUI.Unsafe;
using Mirilix.Utilities.Shapes;
using Mirilix.Utilities.GUI.OwnerDrawn;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.Dialogs.Markup;
using Mirilix.Framework.Dialogs.Markup.Summary;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Summary;
using Mirilix.Framework.Tabs.Navigation.ColumnSystem;
using System.ServiceModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Fonts;
using Mirilix.Framework.Tabs.Markup.Preview;
using Mirilix.Framework.Tabs.Navigation.MarkupList;
using ICSharpCode.SharpZipLib.Zip;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Markup DockTab.  This tab displays the list of markups contained within the document.
    /// </summary>
    public partial class DockTabMarkup : Mirilix.Framework.Dock.DockTab
    {

        /// <summary>
        /// Appends cells to node in TLColumns order: one sub item for each built-in column, and one
        /// for a user-defined column of a handled type. With p true the cells carry the markup's
        /// values; with p false most columns get a blank read-only placeholder,
        /// TLSubItemTextbox("", false, true). The group measure, group count and number or formula
        /// columns are filled either way, using nNode as the group.
        /// </summary>
        private void SetupMarkupListColumns(TLNode node, GroupNestingNode nNode, AnnotationMarkup mn, bool p)
        {
            string txt1 = null;
            string txt2 = null;
            string reply_txt1 = null;
            string reply_txt2 = null;

            // Location texts are fetched once before the loop and reused by the four location
            // columns: txt1 and reply_txt1 for the main columns, txt2 and reply_txt2 for the
            // detail columns.
            this.GetLocationData(mn, out txt1, out txt2);
            this.GetReplyLocationData(mn, out reply_txt1, out reply_txt2);

            // Shared out targets for the group measure columns; each MarkupData call overwrites
            // all three before they are read, so no value carries over between columns.
            String l = null;
            float md = 0;
            int md2 = 0;

            foreach (TLColumn sc in this.markupListView.TLColumns)
            {
                if (sc == this.columnSubject)
                {
                    if (p)
                    {
                        String subject = "";
                        // An empty GroupSubject means this row's group subject has not been worked
                        // out yet; once computed it is cached on both node and nNode, so later
                        // calls take the else branch.
                        if (node.GroupSubject == "")
                        {
                            // SetSubject is called only to learn the markup's default subject; the
                            // stored subject is put back straight after, so the markup ends
                            // unchanged. If both reads match, the subject was never customised and
                            // the generic group subject resource is shown; otherwise the custom
                            // subject is shown.
                            String oldSubject = mn.Subject;

                            mn.SetSubject();
                            String newSubject = mn.Subject;
                            mn.Subject = oldSubject;

                            if (oldSubject == newSubject)
                            {
                                subject = Properties.Resources.MsgSubjectGroup;
                            }
                            else
                            {
                                subject = oldSubject;
                            }

                            node.GroupSubject = subject;
                            nNode.NodeSubject = subject;
                        }
                        else
                        {
                            subject = node.GroupSubject;
                        }
                        node.AddSubItem(new TLSubItemTextbox(subject, false));
                    }
                    else
                    {
                        // Without p, a cached group subject wins over the markup's own subject.
                        if (node.GroupSubject != "")
                        {
                            node.AddSubItem(new TLSubItemTextbox(node.GroupSubject, false));
                        }
                        else
                        {
                            node.AddSubItem(new TLSubItemTextbox(mn.Subject, false));
                        }
                    }
                }
                else if (sc == this.columnPageLabel)
                {
                    if (p)
                    {
                        // Shows the page resource string followed by the page label, and keeps the
                        // zero-based page index with the cell.
                        node.AddSubItem(new TLSubItemPageBox(Properties.Resources.StrPage + " " + mn.Page.PageLabel(true), mn.Page.Index));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnPageIndex)
                {
                    if (p)
                    {
                        // The index column shows the page number one-based, while the cell keeps
                        // the zero-based index; for example Index 0 shows "1".
                        node.AddSubItem(new TLSubItemPageBox((mn.Page.Index + 1).ToString(), mn.Page.Index));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnLock) //lock
                {
                    if (p)
                    {
                        // Shown as locked when the markup is either Locked or ReadOnly; ReadOnly
                        // is also passed on its own, so the cell can tell the two cases apart.
                        node.AddSubItem(new TLSubItemLockBox((mn.Locked || mn.ReadOnly), mn.ReadOnly));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnStatus) //status
                {
                    if (p)
                    {
                        TLStatusHistoryCombobox _sb = new TLStatusHistoryCombobox(mn);
                        // The status combobox is made read-only for markups whose document is
                        // IsTempRemote.
                        if (mn.Document.IsTempRemote)
                        {
                            _sb.SetReadonly();
                        }
                        node.AddSubItem(_sb);
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnChecked) //checked
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemCheckbox(mn.Checked));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnTitle)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemTextbox(mn.Title, false));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnModDate)
                {
                    if (p)
                    {
                        TLSubItemDate _m = new TLSubItemDate(mn.ModDate);
                        _m.SetReadonly();
                        node.AddSubItem(_m);
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnCreationDate)
                {
                    if (p)
                    {
                        TLSubItemDate _c = new TLSubItemDate(mn.CreationDate);
                        _c.SetReadonly();
                        node.AddSubItem(_c);
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnColor) //color 
                {
                    if (p)
                    {
                        var col = new TLSubItemColor(mn.FilterColor);

                        // Count markups map their count style to the matching swatch shape; note
                        // that Triangle becomes DownTriangle. Other markups, and styles not
                        // listed, keep the default shape of TLSubItemColor.
                        if (mn is AnnotationMeasureCount)
                        {
                            AnnotationMeasureCount mn_ = (mn as AnnotationMeasureCount);
                            switch (mn_.CountStyle)
                            {
                                case MeasureCountStyleEnum.Square:
                                    col.Shape = TLSubItemColor.ColorShapeEnum.Square;
                                    break;
                                case MeasureCountStyleEnum.Circle:
                                    col.Shape = TLSubItemColor.ColorShapeEnum.Circle;
                                    break;
                                case MeasureCountStyleEnum.Triangle:
                                    col.Shape = TLSubItemColor.ColorShapeEnum.DownTriangle;
                                    break;
                                case MeasureCountStyleEnum.Diamond:
                                    col.Shape = TLSubItemColor.ColorShapeEnum.Diamond;
                                    break;
                                case MeasureCountStyleEnum.Checkmark:
                                    col.Shape = TLSubItemColor.ColorShapeEnum.Checkmark;
                                    break;
                            }
                        }
                        node.AddSubItem(col);
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnLocation)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemTextbox(txt1, false));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnLocationDetail)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemTextbox(txt2, false));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnReplyLocation)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemTextbox(reply_txt1, false));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnReplyLocationDetail)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemTextbox(reply_txt2, false));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnComments)
                {
                    if (p)
                    {
                        // The preference decides between a rich-text cell built from RichText and
                        // a multiline plain-text cell built from Contents.
                        if (PreferenceKeg.MarkupTabUseRichText)
                        {
                            node.AddSubItem(new TLSubItemRichTextbox(mn.RichText));
                        }
                        else
                        {
                            node.AddSubItem(new TLSubItemTextbox(mn.Contents, true));
                        }
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnGroupLength) //generic measure mark up group length column
                {
                    // Group measure columns ignore p: MarkupData computes the label text and the
                    // two numbers for this markup within nNode's group.
                    MarkupData.GetGroupMeasureLength(mn, nNode, out l, out md, out md2);
                    node.AddSubItem(new TLSubItemMeasure(l, md, md2));
                }
                else if (sc == this.columnGroupArea) //generic measure mark up group area column
                {
                    MarkupData.GetGroupMeasureArea(mn, nNode, out l, out md, out md2);
                    node.AddSubItem(new TLSubItemMeasure(l, md, md2));
                }
                else if (sc == this.columnGroupWallArea) //generic measure mark up group wall area column
                {
                    MarkupData.GetGroupMeasureWallArea(mn, nNode, out l, out md, out md2);
                    node.AddSubItem(new TLSubItemMeasure(l, md, md2));
                }
                else if (sc == this.columnGroupVolume) //generic measure mark up group volume column
                {
                    MarkupData.GetGroupMeasureVolume(mn, nNode, out l, out md, out md2);
                    node.AddSubItem(new TLSubItemMeasure(l, md, md2));
                }
                else if (sc == this.columnGroupCount) //generic measure mark up group count column
                {
                    // The group count column always gets an empty textbox without the third
                    // argument that the placeholder cells pass.
                    node.AddSubItem(new TLSubItemTextbox("", false));
                }
                else if (sc == this.columnGroupTotal) //generic measure mark up group total column
                {
                    MarkupData.GetGroupMeasure(mn, nNode, out l, out md, out md2);
                    node.AddSubItem(new TLSubItemMeasure(l, md, md2));
                }
                else if (sc == this.columnLabel)
                {
                    if (p)
                    {
                        // A label only applies to measure markups; for other markups the cell is
                        // empty and set read-only after it is added.
                        Boolean m = mn.IsMeasure;
                        TLSubItemTextbox t = new TLSubItemTextbox((m ? mn.Label : ""), false);
                        node.AddSubItem(t);
                        if (!m)
                        {
                            t.SetReadonly();
                        }
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnSequence)
                {
                    if (p)
                    {
                        // seqInt stays -1 and the text stays empty when the markup has no sequence
                        // or its index is negative, so Format is only ever called with an index of
                        // zero or more.
                        string seqString = string.Empty;
                        BSISequenceItem seqItem = mn.Sequence;
                        int seqInt = -1;

                        if (seqItem != null)
                        {
                            seqInt = mn.SequenceIndex;
                            if (seqInt >= 0)
                            {
                                seqString = seqItem.Format(seqInt);
                            }
                        }

                        TLSubItemNumber t = new TLSubItemNumber(seqInt, seqString);
                        node.AddSubItem(t);

                        // The sequence number is display-only and HideInTree is called on it.
                        t.SetReadonly();
                        t.HideInTree();
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnView3D)
                {
                    if (p)
                    {
                        TLSubItemTextbox t = new TLSubItemTextbox(mn.View3DName, false);
                        node.AddSubItem(t);
                        t.SetReadonly();
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnLayer)
                {
                    if (p)
                    {
                        node.AddSubItem(new TLSubItemLayer(mn, false, false, -1));
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else if (sc == this.columnSpace)
                {
                    if (p)
                    {
                        string currentSpace = mn.GetSpace();
                        TLSubItemTextbox t = new TLSubItemTextbox(currentSpace, false);
                        node.AddSubItem(t);
                        t.SetReadonly();
                    }
                    else
                    {
                        node.AddSubItem(new TLSubItemTextbox("", false, true));
                    }
                }
                else
                {
                    // Any other column is looked up in the markup's BSIColumnData by the column's
                    // DisplayOrder; a null list or an index past its end gives empty text. Columns
                    // that are not TLColumnUserDefined add no cell here.
                    List<String> col = mn.BSIColumnData;

                    TLColumnUserDefined cu = sc as TLColumnUserDefined;

                    if (cu != null)
                    {
                        String txt = "";

                        if (col != null && cu.DisplayOrder < col.Count)
                        {
                            txt = col[cu.DisplayOrder];
                        }

                        switch (cu.ColumnItem.Type)
                        {
                            case BSIColumnItem.BSIColumnItemType.Checkmark:
                                if (p)
                                {
                                    Boolean b = false;
                                    Boolean parsed;
                                    // The stored text is parsed with Boolean.TryParse, so "True"
                                    // or "true" checks the box, while empty or unparsable text
                                    // leaves it unchecked.
                                    if (!String.IsNullOrEmpty(txt) && Boolean.TryParse(txt, out parsed))
                                    {
                                        b = parsed;
                                    }
                                    node.AddSubItem(new TLSubItemCheckbox(b));
                                }
                                else
                                {
                                    node.AddSubItem(new TLSubItemTextbox("", false, true));
                                }
                                break;
                            case BSIColumnItem.BSIColumnItemType.Choice:
                                if (p)
                                {
                                    BSIColumnItemChoice cc = cu.ColumnItem as BSIColumnItemChoice;

                                    List<String> si;
                                    List<String> ss;
                                    // Choices are fetched for the markup's subject. IndexOf
                                    // returns -1 when the stored text is not one of them, and when
                                    // custom text is allowed the raw text is written back so a
                                    // free-typed value still shows. The supplemental list is
                                    // passed to the combobox as well.
                                    cc.GetItems(mn.Subject, out si, out ss);

                                    String[] ar = si.ToArray();

                                    int pp = Array.IndexOf(ar, txt);

                                    TLSubItemCombobox sc2 = new TLSubItemCombobox(ar, pp, cc.AllowCustomText);

                                    if (sc2.AllowCustomText)
                                    {
                                        sc2.Text = txt;
                                    }

                                    sc2.SupplementalItems = ss;

                                    node.AddSubItem(sc2);
                                }
                                else
                                {
                                    node.AddSubItem(new TLSubItemTextbox("", false, true));
                                }
                                break;
                            case BSIColumnItem.BSIColumnItemType.Date:
                                if (p)
                                {
                                    BSIColumnItemDate cd = cu.ColumnItem as BSIColumnItemDate;

                                    // The stored text is turned into a date by DecodeDate and
                                    // shown with the column's own date format.
                                    TLSubItemDate sd = new TLSubItemDate(BSIColumnItemDate.DecodeDate(txt));
                                    sd.Format = cd.Format;

                                    node.AddSubItem(sd);
                                }
                                else
                                {
                                    node.AddSubItem(new TLSubItemTextbox("", false, true));
                                }
                                break;
                            case BSIColumnItem.BSIColumnItemType.Formula:
                            case BSIColumnItem.BSIColumnItemType.Number:
                                // Number and formula columns are computed for p true and false
                                // alike: the cell is the sum of this column's value over every
                                // child markup that GetChildMarkupsDeep returns for nNode. For
                                // example, children holding "2", "3.5" and "" give 5.5.
                                List<AnnotationMarkup> kids = new List<AnnotationMarkup>();
                                kids.AddRange(nNode.GetChildMarkupsDeep());

                                decimal sum = 0;

                                foreach (AnnotationMarkup m in kids)
                                {
                                    List<String> data = m.BSIColumnData;

                                    String numtxt = "";

                                    if (data != null && cu.DisplayOrder < data.Count)
                                    {
                                        numtxt = data[cu.DisplayOrder];
                                    }

                                    decimal num;

                                    // Missing or unparsable entries add nothing to the sum;
                                    // decimal.TryParse uses the current culture, so the decimal
                                    // separator follows the user's locale.
                                    if (decimal.TryParse(numtxt, out num))
                                    {
                                        sum += num;
                                    }
                                }

                                TLSubItemNumber sn = new TLSubItemNumber(sum.ToString());

                                // The summed value is read-only, because it is derived from the
                                // children.
                                sn.ReadOnly = true;

                                node.AddSubItem(sn);
                                break;
                            case BSIColumnItem.BSIColumnItemType.Text:
                                if (p)
                                {
                                    BSIColumnItemText cu2 = cu.ColumnItem as BSIColumnItemText;
                                    // The column definition decides whether the text cell is
                                    // multiline.
                                    node.AddSubItem(new TLSubItemTextbox(txt, cu2.Multiline));
                                }
                                else
                                {
                                    node.AddSubItem(new TLSubItemTextbox("", false, true));
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each annotation to its row through FindNode and keeps the input order; annotations
        /// with no row are dropped, so the result can be shorter than ma.
        /// </summary>
        private List<TLNode> FindNodes(List<Annotation> ma)
        {
            List<TLNode> nodeList = new List<TLNode>();
            foreach (Annotation m in ma)
            {
                TLNode n = this.FindNode(m);
                if (n != null)
                {
                    nodeList.Add(n);
                }
            }
            return nodeList;
        }

        /// <summary>
        /// Only the top-level AutoNodes are checked, by comparing GroupTag with ==, and the first
        /// match is returned; nested rows are never searched.
        /// </summary>
        private TLNode FindGroupNode(Annotation pAnnotation)
        {
            foreach (TLNode n in this.markupListView.AutoNodes)
            {
                if (n.GroupTag == pAnnotation)
                {
                    return n;
                }
            }
            return null;
        }

        /// <summary>
        /// Search the AutoNodes in this.markupListView for node's whose GroupTag matches pAnnotation.
        /// If one if found, its index is returned.  If none is found, -1 is returned.
        /// </summary>
        /// <param name="pAnnotation">Annotation to search for in this.markupListView.</param>
        public int FindGroupNodeIndex(Annotation pAnnotation)
        {
            // Same top-level GroupTag match as FindGroupNode; the matching node's position is then
            // found with IndexOf.
            foreach (TLNode n in this.markupListView.AutoNodes)
            {
                if (n.GroupTag == pAnnotation)
                {
                    return this.markupListView.AutoNodes.IndexOf(n);
                }
            }
            return -1;
        }
        /// <summary>
        /// Holds the index of the item at the top of the visible part of the list
        /// </summary>
        public int CachedNodeLocationIndex
        {
            get
            {
                // Backing field read and written without any checks.
                return this.cachedNodeLocationIndex;
            }
            set
            {
                this.cachedNodeLocationIndex = value;
            }
        }

        /// <summary>
        /// Find the node in this.markupListView that corresponds to pAnnotation.
        /// </summary>
        /// <param name="pAnnotation">Annotation whose Node to return.</param>
        /// <returns>Node corresponding to pAnnotation, if found.  Otherwise null.</returns>
        public TLNode FindNode(Annotation pAnnotation)
        {
            // Each top-level node is searched depth-first, so the first match in pre-order is
            // returned.
            foreach (TLNode n in this.markupListView.AutoNodes)
            {
                TLNode m = RecursiveFindNode(pAnnotation, n);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
        private TLNode RecursiveFindNode(Annotation pAnnotation, TLNode node)
        {
            // Group header rows are skipped even when their Tag equals the annotation, because
            // their GroupTag is set; only the markup's own row matches.
            if ((node.Tag == pAnnotation)  && (node.GroupTag == null))
            {
                return node;
            }
            foreach (TLNode n in node.Children)
            {
                TLNode rn = RecursiveFindNode(pAnnotation, n);
                if (rn != null)
                {
                    return rn;
                }
            }
            return null;
        }

        /// <summary>
        /// Show the Summarize Markup dialog with to create a summary in CSV format.
        /// </summary>
        public void CSVSummary(List<int> pSelectedPages)
        {
            // CSV and XML summaries go ahead only when ShowRegistration returns true; the PDF and
            // Print entry points have no such check. The summarizer returned here is not used.
            if (Redline.Core.ShowRegistration())
            {
                ASummarizer tempSummarizer;

                this.Summarize(Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.SummaryTypeEnum.CSV, pSelectedPages, out tempSummarizer);
            }
        }

        public void XMLSummary(List<int> pSelectedPages)
        {
            if (Redline.Core.ShowRegistration())
            {
                ASummarizer tempSummarizer;

                this.Summarize(Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.SummaryTypeEnum.XML, pSelectedPages, out tempSummarizer);
            }
        }


        /// <summary>
        /// Show the Summarize Markup dialog to create a summary in PDF format.
        /// </summary>
        public void PDFSummary(List<int> pSelectedPages)
        {
            ASummarizer tempSummarizer;

            this.Summarize(Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.SummaryTypeEnum.PDF, pSelectedPages, out tempSummarizer);
        }

        /// <summary>
        /// Show the Summarize Markup dialog to create a printed summary.
        /// </summary>
        public void PrintSummary(List<int> pSelectedPages)
        {
            ASummarizer tempSummarizer;
            // Printing happens only when the dialog returns OK. The summarizer's type decides
            // which print document is used, and both types follow the same steps.
            if (this.Summarize(Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.SummaryTypeEnum.Print, pSelectedPages, out tempSummarizer) == DialogResult.OK)
            {
                PrintSummarizer sm = tempSummarizer as PrintSummarizer;
                
                if (sm != null)
                {
                    if (sm.CanPrint)
                    {
                        // Pages are printed only when CanPrint is true, but the summarizer's print
                        // document is closed in either case, with false passed to Close.
                        Redline.Core.DocumentPrintPages(sm.PrintDocument, 0, null);
                    }
                    Redline.Core.Documents.Close(sm.PrintDocument, false);
                }
                else
                {
                    PrintTableSummarizer sm2 = tempSummarizer as PrintTableSummarizer;
                    if (sm2 != null)
                    {
                        if (sm2.CanPrint)
                        {
                            Redline.Core.DocumentPrintPages(sm2.PrintDocument, 0, null);
                        }
                        Redline.Core.Documents.Close(sm2.PrintDocument, false);
                    }
                }

            }
        }

        /// <summary>
        /// Show the Summarize Markup dialog
        /// </summary>
        public DialogResult Summarize(Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.SummaryTypeEnum pSummaryType, List<int> pSelectedPages, out ASummarizer pSummarizer)
        {
            // If input cannot be reset to the default interaction, no dialog is shown: the
            // summarizer is null and Cancel is returned, which callers such as PrintSummary treat
            // as not OK.
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                pSummarizer = null;
                return DialogResult.Cancel;
            }

            return Mirilix.Framework.Dialogs.Markup.Summary.DialogMarkupSummary.ShowSummaryDialog(pSummaryType, this, pSelectedPages, out pSummarizer);
        }

        private void copyTextMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item's Tag carries the text to copy. Null or empty text is skipped, because
            // Clipboard.SetText throws on both.
            string txt = this.copyTextMenuItem.Tag as string;

            if (!string.IsNullOrEmpty(txt))
            {
                Clipboard.SetText(txt);
            }
        }

        private void toggleCollapseMenuItem_Click(object sender, EventArgs e)
        {
            // The Tag holds the sub item that was clicked, and the collapsed state of that sub
            // item's parent row is flipped.
            ATLSubItem subItem = this.toggleCollapseMenuItem.Tag as ATLSubItem;

            subItem.Parent.Collapsed = !subItem.Parent.Collapsed;
        }

        private void StartSearchAnimation()
        {
            // The animation is reset before the timer starts, so each search begins from the first
            // frame.
            this.searchAnimation.Reset();
            this.searchAnimationTimer.Start();
        }

        private void StopSearchAnimation()
        {
            // The refresh runs only if the timer was running. Because OnSearchPaint draws only
            // while the timer is enabled, this final repaint removes the spinner from the list.
            if (this.searchAnimationTimer.Enabled)
            {
                this.searchAnimationTimer.Stop();
                this.markupListView.Refresh();
            }
        }

        private void OnSearchPaint(object sender, PaintEventArgs e)
        {
            if (this.searchAnimationTimer.Enabled)
            {
                // The diameter is a quarter of the list height, capped at 64, and the spinner is
                // drawn at the list's centre; for example, a height of 400 gives 64, and a height
                // of 160 gives 40.
                const int iSize = 64;

                int diameter = Math.Min(this.markupListView.Height / 4, iSize);
                int centerx = this.markupListView.Width / 2;
                int centery = this.markupListView.Height / 2;

                this.searchAnimation.Draw(e.Graphics, ColorUtil.BB_COLOR_TABLE.PanelBackground, diameter, new Point(centerx, centery));
            }
        }

        private void OnSearchTick(object sender, EventArgs e)
        {
            // Each tick advances one frame and refreshes the list, which raises the paint that
            // draws the new frame.
            this.searchAnimation.Tick();
            this.markupListView.Refresh();
        }

        private void expandAllButton_Click(object sender, EventArgs e)
        {
            markupListView.UnCollapseAll();
        }

        private void collapseAllButton_Click(object sender, EventArgs e)
        {
            markupListView.CollapseAll();
        }

        private void previousButton_Click(object sender, EventArgs e)
        {
            markupListView.Previous();
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            markupListView.Next();
        }

        private void toggleFilterButton_Click(object sender, EventArgs e)
        {
            // The search text is cleared before filtering is toggled.
            if (!String.IsNullOrEmpty(this.searchTextBox.Text))
            {
                this.searchTextBox.Text = String.Empty;
            }

            if (activeDocument != null)
            {
                // FilteringEnabled is flipped on the active document's filter info. The list is
                // rebuilt and the view refreshed even when there is no active document.
                MarkupFilterInfo fi = this.RetrieveFilterInfo(this.activeDocument);

                fi.FilteringEnabled = !fi.FilteringEnabled;
            }

            this.RebuildMarkupList(this.activeDocument);

            Redline.Core.DoViewRefresh();
        }

        private void clearFilterButton_Click(object sender, EventArgs e)
        {
            // Nothing happens without an active document; otherwise all filter settings are
            // cleared and the list and view are rebuilt.
            if (activeDocument != null)
            {
                MarkupFilterInfo fi = this.RetrieveFilterInfo(this.activeDocument);

                fi.Clear();

                this.RebuildMarkupList(this.activeDocument);

                Redline.Core.DoViewRefresh();
            }
        }

        private void OnSearchItemClicked(object sender, EventArgs e)
        {
            // The hosted TextBox is converted into a search box only once it has a parent control.
            if (this.searchTextBox.TextBox.Parent != null)
            {
                TextBoxSearch.ConvertToSearchBox(this.searchTextBox.TextBox);
            }
        }
    }
}
