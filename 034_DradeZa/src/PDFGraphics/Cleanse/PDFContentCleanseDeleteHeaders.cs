/*
 * Scans the parsed content-stream commands for XObject "Do" invocations, looks up each named
 * XObject through the document's resources, and marks commands that paint a form XObject
 * recognized as a header or footer as droppable. The names of those forms are collected without
 * duplicates and, once the scan ends, each is set to null in the page's XObject resources. Timing
 * and the count of marked commands are reported, and the result says whether any header or footer
 * form was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class PDFContentCleanseDeleteHeaders : PDFContentCleanseBase
    {
        /// <summary>
        /// The base receives an empty rectangle and null for its remaining arguments, while the
        /// document object, stream list and progress id pass through unchanged.
        /// </summary>
        internal PDFContentCleanseDeleteHeaders(DocObject pDocObject, List<PDFStream> pPDFStreamList, int pProgressID)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, null)
        {
        }

        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleanseHeader");
            int xHeadersRemovedCount = 0;
            int cmdCount = m_oParseCmdItemList.Count;
            List<string> xHeadersToRemoveList = new List<string>();

            for (int itemIdx = 0; itemIdx < cmdCount; itemIdx++)
            {
                ParseCommandItem xParseCmdItem = m_oParseCmdItemList[itemIdx];

                if (xParseCmdItem.Command == CUdocument.Do)
                {

                        // The first operand of Do is the XObject name, and its Value is the key
                        // used both for the resource lookup and for the removal list.
                        PDFName XObjectName = new PDFName( xParseCmdItem.GetParameter(0).ToString() , true);
                        PDFObject oResource = m_oDocObject.GetResource("XObject", XObjectName.Value);
                        // A lookup result that is not a stream, including null, is skipped.
                        if (oResource is PDFStream)
                        {
                            PDFStream XObject = oResource as PDFStream;
                            PDFName SubType = XObject["Subtype"] as PDFName;
                            // Only form XObjects are tested, so images painted with Do are left in
                            // place.
                            if (SubType.Value == "Form")
                            {
                                // Check if form is a header or footer
                              
                                if (DradeZa.HeaderFooter.PageHeaderFooter.IsHeaderFooter(XObject))
                                {
                                    // A form painted several times is recorded once: three Do
                                    // commands naming it give a count of 3 but one list entry.
                                    if (!xHeadersToRemoveList.Contains(XObjectName.Value))
                                    {
                                        xHeadersToRemoveList.Add(XObjectName.Value);
                                    }
                                    // Flagging the command instead of removing it keeps the cached
                                    // cmdCount and the loop indices valid.
                                    xParseCmdItem.Droppable = true;                                    
                                    xHeadersRemovedCount++;
                                }

                            }
                        }
                    }
                
            }

        
          

            // The resources are cleared only after the scan, so every Do naming a form has already
            // been resolved and marked before its entry is set to null.
            foreach (string sHeaderName in xHeadersToRemoveList)
            {
               m_oPage.SetResourcePtr("XObject", sHeaderName, null);
            }

            PDFUtil.Report.TimerEnd("Cleanse.CleanseHeader");
            // The counter is the number of Do commands marked droppable; the return value comes
            // from the name list instead.
            PDFUtil.Report.NamedValue("Cleanse.CleaneDrop", xHeadersRemovedCount);
            
            if (xHeadersToRemoveList.Count > 0) return true;
            return false;
        }
    }
}
