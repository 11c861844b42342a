/*
 * Represents a Tf operator and counts references to its font resource. A static counter is shared
 * by every instance and keyed by resource name. When it has been started with
 * ResetResourceCounter(true), each constructed item adds one to the count for its resource name.
 * Marking an item droppable takes one away and deletes the font from the document object once the
 * count reaches zero. With the counter off, dropping deletes the font at once.
 */
using System.Collections.Generic;

using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// This class represents an item in a PDF parse.
    /// </summary>
    internal class ParseCommandItemTextFont : ParseCommandItem
    {
        private const int CMD_FONT = ('T' << 8) | 'f';

        /// <summary>
        /// Null unless ResetResourceCounter(true) has been called. It is reset by
        /// ResetResourceCounter(false).
        /// </summary>
        private static Dictionary<string, int> RESOURCE_COUNTER;

        private PDFName m_oResKey;

        private float m_fFontSize;

        private PDFContentCleanseBase m_oCleanser;

        internal static void ResetResourceCounter(bool pStart)
        {
            if (pStart)
            {
                RESOURCE_COUNTER = new Dictionary<string, int>();
            }
            else
            {
                RESOURCE_COUNTER = null;
            }
        }

        public ParseCommandItemTextFont(PDFBlockStream pResName, PDFBlockStream pFontSize, PDFContentCleanseBase pCleanser)
            : base(CMD_FONT, 2, 2, new PDFBlockStream[] { pResName, pFontSize })
        {
            // The resource key comes from the first parameter's text, and the size from the second
            // parameter.
            m_oResKey = new PDFName(m_oParams[0].ToString(), true);

            m_fFontSize = pFontSize.ToFloat();

            m_oCleanser = pCleanser;

            if (RESOURCE_COUNTER != null)
            {
                string sKey = m_oResKey.Value;

                if (RESOURCE_COUNTER.ContainsKey(sKey))
                {
                    RESOURCE_COUNTER[sKey]++;
                }
                else
                {
                    RESOURCE_COUNTER[sKey] = 1;
                }
            }
        }

        public PDFName ResourceName
        {
            get { return m_oResKey; }
        }

        public float FontSize
        {
            get { return m_fFontSize; }
        }

        /// <summary>
        /// Only the change from not droppable to droppable releases the resource, so setting true
        /// again does not take away a second count.
        /// </summary>
        public override bool Droppable
        {
            get { return m_bDroppable; }
            set
            {
                bool bWasDroppable = m_bDroppable;
                m_bDroppable = value;

                if (m_bDroppable && !bWasDroppable)
                {
                    DropResource();
                }
            }
        }

        internal void DropResource()
        {
            if (m_oResKey != null)
            {
                if (RESOURCE_COUNTER != null)
                {
                    string sKey = m_oResKey.Value;

                    // For example, two Tf items for the same resource give a count of 2. Dropping
                    // one leaves 1 and keeps the font, and dropping the other reaches 0 and
                    // deletes it.
                    if (--RESOURCE_COUNTER[sKey] <= 0)
                    {
                        m_oCleanser.DocObject.DeleteFont(m_oResKey);
                    }
                }
                else
                {
                    m_oCleanser.DocObject.DeleteFont(m_oResKey);
                }
            }
        }
    }
}
