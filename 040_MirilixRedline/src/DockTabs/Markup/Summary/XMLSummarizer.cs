using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using DradeZa.Annotations;
using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Redline.DockTabs.Markup.Summary
{
	/// <summary>
	/// Class that summarizes the markup data, for the given pages, to an XML file.
	/// </summary>
	public class XMLSummarizer : ASummarizer
	{
		string mFileName;							//Output file name.
		XmlTextWriter mXMLWriter;                    //Writes the xml document.
		List<string> mColumnHeaders;
		Document mDoc;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDoc">Doc containing marked up pages.</param>
		/// <param name="pFileName">Name to output file.</param>
		/// <param name="pPages">Pages containing markup to output.</param>
		public XMLSummarizer(Document pDoc, string pFileName, List<int> pPages) : base(pPages)
		{
			mDoc = pDoc;
			this.mFileName = pFileName;
			this.mXMLWriter = null;
			this.mColumnHeaders = null;
		}

		/// <summary>
		/// Opens the output file and writes the document header.
		/// </summary>
		/// <param name="pTLView"></param>
		public override void Begin(Mirilix.Utilities.GUI.TreeListView.TLView pTLView)
		{
			// Always do this first.
			base.Begin( pTLView );

			// Get column headers
			mColumnHeaders = GetColumnHeaders(pTLView);

			// Open an XmlTextWriter to use as a file and encoding.
			FileStream outStream = new FileStream(mFileName, FileMode.Create,
					FileAccess.ReadWrite, FileShare.Read); 

			this.mXMLWriter = new XmlTextWriter(outStream, Encoding.UTF8); 

			// Pretty print, don't store attribute text on new line/indentation. 
			this.mXMLWriter.Formatting = Formatting.Indented; 
			this.mXMLWriter.Indentation = 2; 

			//Write document open tag.
			this.mXMLWriter.WriteStartDocument();

			// write tag name
			this.mXMLWriter.WriteStartElement("MarkupSummary");

			//Write document attributes.
			this.mXMLWriter.WriteAttributeString("Version", "1.0");
			// Only the file name is written, without its folder.
			this.mXMLWriter.WriteAttributeString("Document", System.IO.Path.GetFileName(mDoc.FileName));
		}

		/// <summary>
		/// Summarise the given nodes to the xml file.
		/// </summary>
		/// <param name="pNodes">Nodes to write to xml file.</param>
		public override void ProcessTree(Mirilix.Utilities.GUI.TreeListView.TLView pTLView, TLTree pTree, List<TLNode> pNodes)
		{
			foreach(TLNode node in pNodes)
				SummarizeNode(pTLView, node);
		}

		private void SummarizeNode(TLView pTLView, TLNode node)
		{
			AnnotationMarkup markup = node.Tag as AnnotationMarkup;
			// Nodes that are not markups are skipped together with all their children.
			if (markup == null) return;

			//<Markup>
			//	<Page_Index>0</Page_Index>
			//	<Date_Created>4/3/2007 10:22:07 AM</Date_Created>
			//	<Location_in_Document_Units>(53.413,55.3388)</Location_in_Document_Units>
			//	<Subject>New comment</Subject>
			//	<Status>Nothing</Status>
			//</Markup>
			mXMLWriter.WriteStartElement("Markup");

			//Write node info.
			List<ATLSubItem> summary = GetSubItems(pTLView, node);
			for (int i = 0; i < summary.Count; i++)
			{
				ATLSubItem subItem = summary[i];
				// Spaces become underscores so column headers can be element names; the i-th
				// sub-item is assumed to pair with the i-th header.
				string sArg = mColumnHeaders[i].Replace(' ', '_');
				string sValue = subItem.GetSummaryString();

				// write hte element with the namein one call
				this.mXMLWriter.WriteElementString(sArg, sValue);
			}

			//Recursor Thunk
			foreach (TLNode child in node.Children)
				SummarizeNode(pTLView, child);

			//Write end tag.
			mXMLWriter.WriteEndElement();
		}

		/// <summary>
		/// Cancel the summarize task, trash the open summarize file.
		/// </summary>
		public override void Cancel()
		{
			// Close the mXMLWriter.
			CloseAndFlushWriter();

			// Delete the open summarize file.
			try
			{
				if ( File.Exists( mFileName ) )
					File.Delete( mFileName );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.ErrSilent( ex );
			}
		}

		/// <summary>
		/// Do any work needed to finish the summary of the markups.
		/// </summary>
		public override void End()
		{
			//</MarkupSummary>
			this.mXMLWriter.WriteEndElement();

			// Closes current document and XmlTextWriter file.
			mXMLWriter.WriteEndDocument();

			// Close the file.
			CloseAndFlushWriter();
		}

		/// <summary>
		/// Close and flush the xml writer.  Anytime bail out= call this before.
		/// </summary>
		private void CloseAndFlushWriter()
		{
			// Write to the file and close it.
			mXMLWriter.Flush();
			mXMLWriter.Close();
		}
	}
}
