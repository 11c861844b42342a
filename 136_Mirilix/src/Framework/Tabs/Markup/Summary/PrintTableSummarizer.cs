/*
 * Produces the same table as PDFTableSummarizer but finishes through EndPrintSummarizer, and
 * exposes the document the table is built into.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Core.Graphics;
using DradeZa.Util.Report;

using IndexedPdfObject = System.UInt64;

namespace Mirilix.Framework.Tabs.Markup.Summary
{
    public class PrintTableSummarizer : PDFTableSummarizer
    {
        #region Constructors
        public PrintTableSummarizer(IReportTracker pSummaryTracker, DockTabMarkup pDockTabMarkup, Document pOldDoc, string pFileName, List<int> pPages) :
            base(pSummaryTracker, pDockTabMarkup, pOldDoc, pFileName, pPages)
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replaces the base ending with EndPrintSummarizer and returns its result.
        /// </summary>
        public override bool End()
        {
            return EndPrintSummarizer();
        }
        #endregion

        #region Public Properties
        public Document PrintDocument
        {
            // Returns m_oDoc, the document the table was drawn into.
            get { return m_oDoc; }
        }
        #endregion


    }
}
