/*
 * Specializes the PDF table summarizer for printing: the constructor hands everything to the base,
 * End finishes through EndPrintSummarizer, and PrintDocument exposes the document being built.
 */
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
	#region PrintTableSummarizer
	public class PrintTableSummarizer : PDFTableSummarizer
	{
		public PrintTableSummarizer(DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
			: base(pDockTabMarkup, pOldDoc, pFileName, pPages)
		{
		}

		public override bool End()
		{
			// Save the file
			return this.EndPrintSummarizer();
		}

		public Document PrintDocument
		{
			get
			{
				return m_oDoc;
			}
		}

	}
	#endregion
}
