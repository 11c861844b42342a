/*
 * Groups several command items under one NUL slot in the command list, so they are written in
 * order where the single item stood. RedactPDFImage uses it to replace an image with q, cm, the
 * image and Q.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using System.IO;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemInsertCmds : ParseCommandItem
    {
        public ParseCommandItemInsertCmds(List<ParseCommandItem> pInsertCmds) : base(Keywords.NUL)
        {
            if (pInsertCmds != null)
            {
                // The list is stored as given, not copied, so later changes to it show up in the
                // output.
                m_oSubCmds = pInsertCmds;
            }
        }
        
        public ParseCommandItemInsertCmds(params ParseCommandItem[] pInsertCmds) : base(Keywords.NUL)
        {
            if (pInsertCmds != null)
            {
                m_oSubCmds = new List<ParseCommandItem>(pInsertCmds);
            }
        }

        internal override void WriteData(Stream pOutStream)
        {
            // A dropped group writes none of its sub-commands.
            if (m_bDroppable == true)
            {
                return;
            }

            if (m_oSubCmds != null)
            {
                foreach (ParseCommandItem item in m_oSubCmds)
                {
                    item.WriteData(pOutStream);
                }
            }
        }
    } // end of ParseCommandItemInsertCmds
} // end of Namespace
