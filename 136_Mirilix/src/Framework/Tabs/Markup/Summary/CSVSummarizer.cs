/*
 * Writes the markup summary as a CSV file. Begin starts an in-memory buffer and an optional header
 * row, and ProcessTree adds one row per tree total and one per markup along with its descendants.
 * End writes the buffer to disk with a UTF-8 byte order mark, while Cancel drops the buffer. The
 * IncludeTotals mode decides whether total rows, markup rows or both appear, and with ID columns
 * on, markup rows gain leading ID and Parent cells. Every cell is quoted, inner quotes are
 * doubled, and cells are separated by the current culture's list separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Mirilix.Utilities.GUI.TreeListView;
using System.Xml.Serialization;
using DradeZa.Columns;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa;
using DradeZa.Util.Report;
using Mirilix.Core.Graphics;

using Redline = Mirilix.Framework.Redline;
using DradeZa.Util;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    public class CSVSummarizer : ASummarizer
    {
        /// <summary>
        /// These map to the values 0, 1 and 2 that IncludeTotals reads and writes: Markups gives
        /// markup rows only, Totals gives total rows only, and MarkupsAndTotals gives both.
        /// </summary>
        private enum eIncludeTotals
        {
            Markups,
            Totals,
            MarkupsAndTotals
        }

        /// <summary>
        /// Defaults are headers on, ID columns off and markup rows only. The buffer is created in
        /// Begin, so rows can only be added after Begin.
        /// </summary>
        public CSVSummarizer(IReportTracker pSummaryTracker, string pFileName, List<int> pPages)
            : base(pSummaryTracker, pPages)
        {
            m_sFileName = pFileName;
            m_bIncludeColumnHeaders = true;
            m_sb = null;
            m_bIncludeIDColumns = false;
            m_eIncludeTotals = eIncludeTotals.Markups;
        }

        public bool IncludeColumnHeaders
        {
            set { m_bIncludeColumnHeaders = value; }
            get { return m_bIncludeColumnHeaders; }
        }

        public bool IncludeIDColumns
        {
            set { m_bIncludeIDColumns = value; }
            get { return m_bIncludeIDColumns; }
        }

        /// <summary>
        /// The integer is cast straight to the enum, so 1 selects totals only.
        /// </summary>
        public int IncludeTotals
        {
            set { m_eIncludeTotals = (eIncludeTotals)value; }
            get { return (int)m_eIncludeTotals; }
        }

        override public bool Begin(TLView pTLView)
        {
            base.Begin(pTLView);
            m_sb = new StringBuilder();
            if (m_bIncludeColumnHeaders == true)
            {
                var listColHeaders = new List<string>();
                // ID columns are left out of the header in totals-only mode, and ProcessTotalLine
                // leaves them out of the total rows as well.
                if ((m_bIncludeIDColumns) && (m_eIncludeTotals != eIncludeTotals.Totals))
                {
                    listColHeaders.Add("ID");
                    listColHeaders.Add("Parent");
                }
                listColHeaders.AddRange(GetColumnHeaders(pTLView));
                if (m_eIncludeTotals == eIncludeTotals.Totals)
                {
                    // In totals-only mode the first tree node is inspected, so the view must hold
                    // at least one node, and a header is blanked wherever that node's sub-item has
                    // Index -1. The i-th header lines up with the i-th sub-item because no ID
                    // headers are added in this mode.
                    List<ATLSubItem> listSubItems = GetSubItems(pTLView, pTLView.Nodes[0]);
                    for (int i = 0; i < listSubItems.Count; ++i)
                    {
                        if (listSubItems[i].Index == -1)
                        {
                            listColHeaders[i] = string.Empty;
                        }
                    }
                }

                LogToStringBuilder(listColHeaders);
            }

            return true;
        }

        /// <summary>
        /// Builds one total row: the first cell is the total label taken from sub-item 0, and the
        /// rest are the copy strings of sub-items 1 onward, with blank cells where a copy string is
        /// null or empty.
        /// </summary>
        private void ProcessTotalLine(TLView pTLView, TLTree pTLTree)
        {
            var tlSubItem = ((TLNode)pTLTree).GetSubItem(0);
            string sTotalType = FormatTotalTypeString(tlSubItem, pTLTree);

            List<string> subItems2 = new List<string>();
            // When markup rows and ID columns are both present, two empty cells keep the total row
            // aligned under the ID and Parent headers.
            if ((m_bIncludeIDColumns) && (m_eIncludeTotals != eIncludeTotals.Totals))
            {
                subItems2.Add(string.Empty);
                subItems2.Add(string.Empty);
            }
            subItems2.Add(sTotalType);

            List<ATLSubItem> subItems = GetSubItems(pTLView, pTLTree);
            for (int i = 1; i < subItems.Count; ++i)
            {
                var tlSubItem2 = subItems[i];
                string subItemCopyString = tlSubItem2.GetCopyString(FormatNumbers);

                if (!string.IsNullOrEmpty(subItemCopyString))
                {
                    subItems2.Add(subItemCopyString);
                }
                else
                {
                    subItems2.Add(string.Empty);
                }
            }

            LogToStringBuilder(subItems2);
        }

        /// <summary>
        /// When both are requested, a tree's total row comes before its markup rows.
        /// </summary>
        public override void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
        {
            if (m_eIncludeTotals != eIncludeTotals.Markups)
            {
                ProcessTotalLine(pTLView, pTree);
            }

            if (m_eIncludeTotals != eIncludeTotals.Totals)
            {
                foreach (var tlNode in pNodes)
                {
                    ProcessTreeNode(pTLView, tlNode);
                }
            }
        }

        /// <summary>
        /// Writes one row for the node's markup and then recurses into its children, so each child
        /// appears right after its parent in depth-first order. A node whose Tag is not an
        /// AnnotationMarkup is skipped along with its children.
        /// </summary>
        private void ProcessTreeNode(TLView pTLView, TLNode pTLNode)
        {
            AnnotationMarkup markup = pTLNode.Tag as AnnotationMarkup;
            if (markup != null)
            {
                List<string> subItems2 = new List<string>();
                if ((m_bIncludeIDColumns) && (m_eIncludeTotals != eIncludeTotals.Totals))
                {
                    string sMarkupID = markup.NameID;
                    Annotation inReplyTo = markup.InReplyTo;
                    // A markup that replies to nothing gets an empty Parent cell.
                    string sParentID = ( inReplyTo != null ) ? inReplyTo.NameID : "";
                    subItems2.Add(sMarkupID);
                    subItems2.Add(sParentID);
                }

                List<ATLSubItem> subItems = GetSubItems(pTLView, pTLNode);
                foreach (var tlSubItem in subItems)
                {
                    subItems2.Add(tlSubItem.GetSummaryString(FormatNumbers));
                }

                LogToStringBuilder(subItems2);

                // Progress advances once per markup row written, nested rows included.
                m_oSummaryTracker.UpdateProgress();

                if (markup.IsGroupedParent == true)
                {
                    // If we are a grouped parent, we will have already
                    // gotten ourself so we can simply get our children.
                    pTLNode = FindNode(pTLView, markup);
                }

                if (pTLNode != null)
                {
                    foreach (var tlNode in pTLNode.Children)
                    {
                        if (tlNode.NestingNode == null)
                        {
                            ProcessTreeNode(pTLView, tlNode);
                        }
                    }
                }
            }
        }

        override public void Cancel()
        {
            m_sb = null;
        }

        override public bool End()
        {
            try
            {
                // CSV files need to be UTF-8 encoded in order to support multi-lingual data.
                using (FileStream fs = new FileStream(m_sFileName, FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.Read))
                {
                    // The byte order mark goes first, and FileMode.Create replaces any existing
                    // file of that name.
                    byte[] byteBOM = System.Text.Encoding.UTF8.GetPreamble();
                    byte[] byteFileData = System.Text.Encoding.UTF8.GetBytes(m_sb.ToString());
                    fs.Write(byteBOM, 0, byteBOM.Length);
                    fs.Write(byteFileData, 0, byteFileData.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a file held open by another program, is logged and shown
                // with the file-in-use message, and End then returns false.
                PDFUtil.Report.Err(ex);
                Redline.Core.DoErrorMessage(string.Format(Properties.Resources.ErrFileInUse, Path.GetFileName(m_sFileName)));
            }
            return false;
        }

        /// <summary>
        /// Appends one line with every cell wrapped in double quotes, separated by the current
        /// culture's list separator (a comma for en-US, a semicolon in many European cultures), and
        /// ended with CRLF. An empty list appends nothing, not even a line break.
        /// </summary>
        private void LogToStringBuilder(List<string> pSubItems)
        {
            int iItemCount = pSubItems.Count;
            if (iItemCount > 0)
            {
                for (int i = 0; i < iItemCount; ++i)
                {
                    string subItem = pSubItems[i];

                    m_sb.Append('\"');
                    m_sb.Append(EncodeCSV(subItem));
                    m_sb.Append('\"');

                    if (i < (iItemCount - 1))
                    {
                        m_sb.Append(System.Windows.Forms.Application.CurrentCulture.TextInfo.ListSeparator);
                    }
                }
                m_sb.Append("\r\n");
            }
        }

        /// <summary>
        /// Doubles each double quote and copies every other character, so a"b becomes a""b.
        /// Separators and line breaks stay as they are, because the caller quotes the whole cell.
        /// </summary>
        private string EncodeCSV(string pdata)
        {
            StringBuilder sb = new StringBuilder();
            char currentChar;
            foreach (char c in pdata)
            {
                currentChar = c;
                if (currentChar == '"')
                {
                    // Double all quotes (excel will unencodeify 'em)  
                    sb.Append("\"\"");
                }
                else
                {
                    sb.Append(currentChar);
                }
            }
            return sb.ToString();
        }

        private string FormatTotalTypeString(ATLSubItem pSubItem, TLTree pTLTree)
        {
            // The label is sub-item 0's summary string with number formatting on. A single-line
            // textbox label also gets the tree's child count, so Cloud over 3 children becomes
            // Cloud (3).
            string str = pSubItem.GetSummaryString(true);
            var textbox = pSubItem as TLSubItemTextbox;
            if (m_eIncludeTotals != eIncludeTotals.Markups)
            {
                if (textbox != null && !textbox.Multiline)
                {
                    str += " (" + pTLTree.ChildCount.ToString() + ")";
                }
            }
            return str;
        }

        private StringBuilder m_sb;
        private bool m_bIncludeIDColumns;
        private eIncludeTotals m_eIncludeTotals;
        private bool m_bIncludeColumnHeaders;
        private string m_sFileName;
    }
}
