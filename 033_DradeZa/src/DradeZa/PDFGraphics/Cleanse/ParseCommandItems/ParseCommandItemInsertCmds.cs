/*
 * Wraps several commands in one list entry, so code holding a single index can replace one command
 * with many, as when a path is split into fill and stroke parts. WriteData writes the subcommands
 * in order, unless the wrapper itself was dropped.
 */
using System.Collections.Generic;
using System.IO;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Fonts;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemInsertCmds : ParseCommandItem
    {
        /// <summary>
        /// Keeps the caller's list itself rather than a copy; a null list leaves the subcommands as
        /// the base constructor set them.
        /// </summary>
        public ParseCommandItemInsertCmds(List<ParseCommandItem> pInsertCmds)
            : base(0)
        {
            if(pInsertCmds != null)
            {
                m_oSubCmds = pInsertCmds;
            }
        }

        /// <summary>
        /// The array is copied into a new list.
        /// </summary>
        public ParseCommandItemInsertCmds(params ParseCommandItem [] pInsertCmds)
            : base(0)
        {
            if(pInsertCmds != null)
            {
                m_oSubCmds = new List<ParseCommandItem>(pInsertCmds);
            }
        }

        internal override void WriteData(System.IO.Stream pOutStream)
        {
            if(m_bDroppable)
            {
                return;
            }
            if(m_oSubCmds != null)
            {
                foreach(ParseCommandItem itemSubCmd in m_oSubCmds)
                {
                    itemSubCmd.WriteData(pOutStream);
                }
            }
        }
    }
} // end namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
