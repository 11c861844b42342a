using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Utilities.RDF
{
    /// <summary>
    /// RDF Document node.
    /// </summary>
    public class RDFDocument : RDFNode
    {
        /// <summary>
        /// Storage for unmodified RDF string.
        /// </summary>
        private string              m_sData;

        /// <summary>
        /// List of RDF headers.
        /// </summary>
        private List<RDFNode>       m_oHeaders;

        /// <summary>
        /// List of RDF footers.
        /// </summary>
        private List<RDFNode>       m_oFooters;

        /// <summary>
        /// Main RDF body/content.
        /// </summary>
        private RDFNode             m_oRDFMain;

        /// <summary>
        /// Initialize RDF Document object.
        /// </summary>
        /// <param name="data">RDF xml string content.</param>
        public RDFDocument(string data)
        {
            // The raw string is kept alongside the tree; ToString never uses it and rebuilds the
            // output from nodes.
            m_sData = data;
            m_oHeaders = new List<RDFNode>();
            m_oFooters = new List<RDFNode>();
        }

        /// <summary>
        /// Initialize RDF Document object.
        /// </summary>
        public RDFDocument()
        {
            m_sData = null;
            m_oHeaders = new List<RDFNode>();
            m_oFooters = new List<RDFNode>();
        }

        /// <summary>
        /// Append RDF header to current RDF document.
        /// </summary>
        /// <param name="pRDFNode">RDF header node.</param>
        public void AddRDFHeader(RDFNode pRDFNode)
        {
            m_oHeaders.Add(pRDFNode);
        }

        /// <summary>
        /// Append RDF header to current RDF document.
        /// </summary>
        /// <param name="pHeaderName">Header name.</param>
        /// <param name="pAttributePairs">Header attributes.</param>
        public void AddRDFHeader(string pHeaderName, params string[] pAttributePairs)
        {
            // Headers and footers built here have no parent, so they are indented at depth 0
            // regardless of the document.
            RDFNode node = new RDFNode(null, true, pHeaderName, null, pAttributePairs);
            m_oHeaders.Add(node);
        }

        /// <summary>
        /// Append RDF footet to current RDF document.
        /// </summary>
        /// <param name="pRDFNode">RDF footer node.</param>
        public void AddRDFFooter(RDFNode pRDFNode)
        {
            m_oFooters.Add(pRDFNode);
        }

        /// <summary>
        /// Append RDF footet to current RDF document.
        /// </summary>
        /// <param name="pFooterName">Footer name.</param>
        /// <param name="pAttributePairs">Footer attributes.</param>
        public void AddRDFFooter(string pFooterName, params string[] pAttributePairs)
        {
            RDFNode node = new RDFNode(null, true, pFooterName, null, pAttributePairs);
            m_oFooters.Add(node);
        }

        /// <summary>
        /// Property to get/set main RDF node.
        /// </summary>
        public RDFNode RDFMain
        {
            get
            {
                return this.m_oRDFMain;
            }
            set
            {
                this.m_oRDFMain = value;
            }
        }

        /// <summary>
        /// Top level node.
        /// </summary>
        protected override int GetDepth()
        {
            // Returning -1 puts the document's direct children at depth 0, so the main node is
            // written without indentation.
            return -1;
        }

        /// <summary>
        /// Use RDF child nodes to create XML string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Output order is always headers, then the main node, then footers, whatever order
            // they were added in.
            foreach (RDFNode header in m_oHeaders)
            {
                sb.Append(header.ToString());
            }

            if (this.m_oRDFMain != null)
            {
                sb.Append(this.m_oRDFMain.ToString());
            }

            foreach (RDFNode footer in m_oFooters)
            {
                sb.Append(footer.ToString());
            }

            return sb.ToString();
        }

    }
}
