/*
 * Writes the markup summary as an indented UTF-8 XML file streamed straight to disk. Begin opens
 * the file and writes the root MarkupSummary element with Version and Document attributes, and
 * ProcessTree adds Total and Markup elements. End closes the root element and the file, while
 * Cancel closes the file and deletes it. Column headers are captured once in Begin, turned into
 * element names by EncodeTag, and matched to sub-items by position. Child markups are written
 * inside their parent's Markup element, so the XML nesting mirrors the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Xml;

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

using Encoding = System.Text.Encoding;


namespace Mirilix.Framework.Tabs.Markup.Summary
{
    public class XMLSummarizer : ASummarizer
    {
        private enum eIncludeTotals
        {
            Markups,
            Totals,
            MarkupsAndTotals
        }

        /// <summary>
        /// The writer and column names stay null until Begin succeeds, and ProcessTree, End and
        /// Cancel all need the writer, so they require a successful Begin.
        /// </summary>
        public XMLSummarizer(IReportTracker pSummaryTracker, DradeZa.Document pDoc, string pFileName, List<int> pPages)
            : base(pSummaryTracker, pPages)
        {
            m_doc = pDoc;
            m_sFileName = pFileName;
            m_xmlWriter = null;
            m_stringListColumns = null;
            m_eIncludeTotals = eIncludeTotals.Markups;
        }

        /// <summary>
        /// Uses the enum order 0, 1, 2: markups only, totals only, or both.
        /// </summary>
        public int IncludeTotals
        {
            set { m_eIncludeTotals = (eIncludeTotals)value; }
            get { return (int)m_eIncludeTotals; }
        }

        override public bool Begin(TLView pTLView)
        {
            base.Begin(pTLView);

            try
            {
                m_stringListColumns = GetColumnHeaders(pTLView);

                // FileMode.Create replaces an existing file, and FileShare.Read lets others read
                // it while it is being written. The writer owns the stream and closes it in
                // Cleanup.
                FileStream fs = new FileStream(m_sFileName, FileMode.Create, System.IO.FileAccess.ReadWrite, FileShare.Read);
                m_xmlWriter = new XmlTextWriter(fs, Encoding.UTF8);
                m_xmlWriter.Formatting = Formatting.Indented;
                m_xmlWriter.Indentation = 2;
                m_xmlWriter.WriteStartDocument();

                m_xmlWriter.WriteStartElement("MarkupSummary");
                m_xmlWriter.WriteAttributeString("Version", "1.0");
                // Only the source document's file name goes into the attribute, not its folder.
                m_xmlWriter.WriteAttributeString("Document", Path.GetFileName(m_doc.FileName));
                return true;
            }
            catch (Exception ex)
            {
                // On failure, including a locked file, the error is logged, the file-in-use
                // message is shown, and Begin returns false.
                PDFUtil.Report.Err(ex);
                Redline.Core.DoErrorMessage(string.Format(Properties.Resources.ErrFileInUse, Path.GetFileName(m_sFileName)));
                return false;
            }
        }

        public override void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
        {
            if (m_eIncludeTotals != eIncludeTotals.Markups)
            {
                ProcessTotalNode(pTLView, pTree);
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
        /// Writes a Markup element holding one child element per sub-item, each named after its
        /// column header. It then recurses into child nodes before closing the element, so
        /// descendants end up nested inside.
        /// </summary>
        private void ProcessTreeNode(TLView pTLView, TLNode pTLNode)
        {
            AnnotationMarkup markup = pTLNode.Tag as AnnotationMarkup;
            if (markup != null)
            {
                // Header names that repeat within one markup get a numeric suffix from a single
                // counter shared by all repeats, so columns Date, Date, Name, Name become Date,
                // Date1, Name, Name2. The suffixed names are not themselves recorded.
                int iDupCount = 1;
                HashSet<string> setDups = new HashSet<string>();
                m_xmlWriter.WriteStartElement("Markup");
                List<ATLSubItem> subItems = GetSubItems(pTLView, pTLNode);
                for (int i = 0; i < subItems.Count; ++i)
                {
                    var tlSubItem = subItems[i];
                    // Headers are indexed by sub-item position, so there must be at least as many
                    // headers as sub-items.
                    string sCol = EncodeTag(m_stringListColumns[i]);
                    string displayString = tlSubItem.GetSummaryString(FormatNumbers);
                    if (setDups.Contains(sCol))
                    {
                        sCol += iDupCount.ToString();
                        ++iDupCount;
                    }
                    else
                    {
                        setDups.Add(sCol);
                    }
                    m_xmlWriter.WriteElementString(sCol, displayString);
                }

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
                m_xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Keeps letters, digits, underscores and hyphens, maps spaces, '#' and '@' as noted below,
        /// and drops every other character, such as brackets or dots. For example, 2D Area (sq)
        /// becomes _2D_Area_sq and Page # becomes Page_No, and a header that leaves nothing becomes
        /// Empty.
        /// </summary>
        private string EncodeTag(string pdata)
        {
            StringBuilder sb = new StringBuilder();
            char currentChar;
            foreach (char c in pdata)
            {
                currentChar = c;
                switch (currentChar)
                {
                    case ' ': // XML tags cannot have spaces.
                        sb.Append('_');
                        break;
                    case '_':
                        sb.Append('_');
                        break;
                    case '-': // XML tags must start with a letter or underscore.
                        if (sb.Length == 0)
                        {
                            sb.Append('_');
                        }
                        sb.Append('-');
                        break;
                    case '#': // XML tags cannot have '#' so change it to No.
                        sb.Append("No");
                        break;
                    case '@': // XML tags cannot have '@' so change it to At.
                        sb.Append("At");
                        break;
                    default:
                        if (char.IsDigit(currentChar))
                        {
                            if (sb.Length == 0) // XML tags must start with a letter or underscore not a number.
                            {
                                sb.Append('_');
                            }
                            sb.Append(currentChar);
                        }
                        else if (char.IsLetter(currentChar))
                        {
                            sb.Append(currentChar);
                        }
                        break;
                }
            }
            if (sb.Length == 0)
                return "Empty";
            return sb.ToString();
        }

        /// <summary>
        /// Closes the writer first so the file is released, then deletes the partial file; a failed
        /// delete is only logged silently.
        /// </summary>
        override public void Cancel()
        {
            Cleanup();
            try
            {
                if (File.Exists(m_sFileName))
                {
                    File.Delete(m_sFileName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        /// <summary>
        /// Closes the root MarkupSummary element opened in Begin, and WriteEndDocument then closes
        /// any element still open.
        /// </summary>
        override public bool End()
        {
            m_xmlWriter.WriteEndElement();
            m_xmlWriter.WriteEndDocument();
            Cleanup();
            return true;
        }

        private void Cleanup()
        {
            // Flushing before Close pushes buffered output into the file, and Close also closes
            // the underlying FileStream.
            m_xmlWriter.Flush();
            m_xmlWriter.Close();
        }

        /// <summary>
        /// The label is sub-item 0's formatted summary string, and for a single-line textbox the
        /// tree's child count is appended, so Cloud over 3 children becomes Cloud (3).
        /// </summary>
        private string FormatTotalTypeString(ATLSubItem pSubItem, TLTree pTLTree)
        {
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

        /// <summary>
        /// Writes a Total element whose first child, named after the first column, holds the total
        /// label. Columns 1 onward get an element only when their copy string is non-empty, so
        /// empty totals are left out, and repeated header names are not suffixed here.
        /// </summary>
        private void ProcessTotalNode(TLView pTLView, TLTree pTLTree)
        {
            m_xmlWriter.WriteStartElement("Total");
            var tlSubItem = ((TLNode)pTLTree).GetSubItem(0);
            string sTotalType = FormatTotalTypeString(tlSubItem, pTLTree);
            string sCol = EncodeTag(m_stringListColumns[0]);
            m_xmlWriter.WriteElementString(sCol, sTotalType);
            List<ATLSubItem> subItems = GetSubItems(pTLView, pTLTree);
            for (int i = 1; i < subItems.Count; ++i)
            {
                var tlSubItem2 = subItems[i];
                sCol = EncodeTag(m_stringListColumns[i]);
                string subItemCopyString = tlSubItem2.GetCopyString(FormatNumbers);
                if (!string.IsNullOrEmpty(subItemCopyString))
                {
                    m_xmlWriter.WriteElementString(sCol, subItemCopyString);
                }
            }
            m_xmlWriter.WriteEndElement();
        }

        private XmlTextWriter m_xmlWriter;
        private eIncludeTotals m_eIncludeTotals;
        private List<string> m_stringListColumns;
        private string m_sFileName;
        private Document m_doc;
    }
}
