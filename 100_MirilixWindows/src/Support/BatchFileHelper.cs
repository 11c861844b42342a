using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DradeZa;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Support
{
    /// <summary>
    /// One document of a batch file: its path, the page range it was chosen with and the pages
    /// that range named.
    /// </summary>
    public class BatchFileItem
    {
        public BatchFileItem(string pFilename, PageRangeFlags pRangeType, string pSelectedPagesText)
        {
            Filename = pFilename;
            RangeType = pRangeType;
            SelectedPagesText = pSelectedPagesText;
        }

        public string Filename { get; }

        public PageRangeFlags RangeType { get; }

        public string SelectedPagesText { get; }
    }

    /// <summary>
    /// What a batch file holds: the current revisions (the first document of each pair) and the
    /// new revisions (the second).
    /// </summary>
    public class BatchFileContents
    {
        public List<BatchFileItem> CurrentRevisionItems { get; } = new List<BatchFileItem>();

        public List<BatchFileItem> NewRevisionItems { get; } = new List<BatchFileItem>();
    }

    /// <summary>
    /// Reads and writes batch files (*.bcx): a CompareSet of DocItemPair elements whose DocA is a
    /// current revision and DocB a new one, each with Filename, RangeType and SelectedPages, as the
    /// compare batch dialog keeps them. Version 3 stores the range type as the PageRangeFlags value.
    /// </summary>
    public static class BatchFileHelper
    {
        private const int VERSION = 3;

        public static bool SaveBatch(string pFilename, List<IPageRangeDocItem> pNewRevisionItems, List<IPageRangeDocItem> pCurrentRevisionItems)
        {
            try
            {
                using (Stream stream = File.Open(pFilename, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.IndentChars = "   ";
                    settings.Encoding = Encoding.UTF8;
                    using (XmlWriter writer = XmlWriter.Create(stream, settings))
                    {
                        writer.WriteStartElement("CompareSet");
                        writer.WriteAttributeString("Version", VERSION.ToString());
                        // The n-th current revision is paired with the n-th new one; the longer list
                        // writes pairs with one side only.
                        int count = Math.Max(pCurrentRevisionItems.Count, pNewRevisionItems.Count);
                        for (int i = 0; i < count; i++)
                        {
                            writer.WriteStartElement("DocItemPair");
                            if (i < pCurrentRevisionItems.Count)
                            {
                                SaveItem(pCurrentRevisionItems[i], "DocA", writer);
                            }
                            if (i < pNewRevisionItems.Count)
                            {
                                SaveItem(pNewRevisionItems[i], "DocB", writer);
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.Flush();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }

        private static void SaveItem(IPageRangeDocItem pItem, string pWhichDoc, XmlWriter pWriter)
        {
            pWriter.WriteStartElement(pWhichDoc);
            pWriter.WriteElementString("Filename", pItem.Document.FileName);
            pWriter.WriteElementString("RangeType", ((int)pItem.SelectedFlags).ToString());
            pWriter.WriteElementString("SelectedPages", PDFUtil.ParsePageListToRanges(pItem.Pages, null, null));
            pWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns null, after telling the user why, when the file cannot be read. Files of older
        /// versions store another range numbering: their entries are read as a list of the pages
        /// they name.
        /// </summary>
        public static BatchFileContents DeserializeBatchFile(string pFilename, IShowMessage pMessageManager)
        {
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(pFilename);
                XmlElement root = xdoc.DocumentElement;
                int version = 1;
                int.TryParse(root.GetAttribute("Version"), out version);

                BatchFileContents contents = new BatchFileContents();
                foreach (XmlNode pair in root.ChildNodes)
                {
                    foreach (XmlNode doc in pair.ChildNodes)
                    {
                        switch (doc.Name)
                        {
                            case "DocA":
                                contents.CurrentRevisionItems.Add(LoadItem(doc, version));
                                break;
                            case "DocB":
                                contents.NewRevisionItems.Add(LoadItem(doc, version));
                                break;
                        }
                    }
                }
                return contents;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                pMessageManager?.DoErrorMessage(ex.Message);
                return null;
            }
        }

        private static BatchFileItem LoadItem(XmlNode pNode, int pVersion)
        {
            string filename = string.Empty;
            string selectedPages = string.Empty;
            PageRangeFlags rangeType = PageRangeFlags.List;
            foreach (XmlNode node in pNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Filename":
                        filename = node.InnerText;
                        break;
                    case "RangeType":
                        if (pVersion >= VERSION)
                        {
                            rangeType = (PageRangeFlags)int.Parse(node.InnerText);
                        }
                        break;
                    case "SelectedPages":
                        selectedPages = node.InnerText;
                        break;
                }
            }
            return new BatchFileItem(filename, rangeType, selectedPages);
        }
    }
}
