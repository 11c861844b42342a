/*
 * Runs the same summary building as PDFSummarizer, with End handing off to the base class's
 * EndPrintSummarizer, and exposes the document it holds as PrintDocument.
 */
using System.Collections.Generic;

using Mirilix.Framework;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Core.PDF;
using DradeZa.Annotations;
using DradeZa.Actions;
using DradeZa.Util.Report;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF;
using DradeZa;

namespace Mirilix.Framework.Tabs.Markup.Summary
{	
	public class PrintSummarizer : PDFSummarizer
    {
		public PrintSummarizer(IReportTracker pSummaryTracker, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages)
            : base(pSummaryTracker, pDockTabMarkup, pOldDoc, pFileName, pPages)
        {
        } 

        public override bool End() 
        { 
            return EndPrintSummarizer(); 
        }

        public Document PrintDocument { get{ return m_oDoc; }}
    };
}
