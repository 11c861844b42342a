/*
 * Represents a set-font command and keeps a process-wide count of how many such items name each
 * font resource. Counting is switched on by SetReferenceCountEnabled, which also clears earlier
 * counts, and each constructor call then increments the count for its resource name. When an item
 * becomes droppable, ReleaseResource decrements the count and asks the cleanser's document object
 * to release the text controller once the count reaches zero, or releases it at once when counting
 * is off.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.Resources.TextController;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text
{
    /// <summary>
    /// Entity class encapsulating parsings for "Set Font" command
    /// </summary>
    internal class ParseCommandItemTextFont : ParseCommandItem
    {
        /// <summary>
        /// Static, so the counts are shared by every instance; null means counting is disabled.
        /// </summary>
        private static Dictionary<string, int> s_oRefCountDict;
        
        private PDFName m_oResourceName;
        private float m_fFontSize;
        private PDFContentCleanseBase m_oCleanser;

        internal static void SetReferenceCountEnabled(bool pEnable)
        {
            if (pEnable)
            {
                s_oRefCountDict = new Dictionary<string, int>();
            }
            else
            {
                s_oRefCountDict = null;
            }
        }

        public ParseCommandItemTextFont(PDFBlock pResName, PDFBlock pFontSize, PDFContentCleanseBase pCleanser)
            : base(PDFOperators.cTf, 2, 2, new PDFBlock[] { pResName, pFontSize })
        {
            // Operand 0 is the resource name and operand 1 the font size, matching the two blocks
            // passed to the base constructor.
            m_oResourceName = new PDFName(m_oParams[0].ToString(), true);
            m_fFontSize = pFontSize.ToFloat();
            m_oCleanser = pCleanser;
            if (s_oRefCountDict != null)
            {
                string strName = m_oResourceName.Value;
                if (s_oRefCountDict.ContainsKey(strName))
                {
                    s_oRefCountDict[strName]++;
                }
                else
                {
                    s_oRefCountDict[strName] = 1;
                }
            }
        }
        public PDFName ResourceName
        {
            get { return m_oResourceName; }
        }
        public float FontSize
        {
            get { return m_fFontSize; }
        }
        public override bool Droppable
        {
            get
            {
                return m_bDroppable;
            }
            set
            {
                // Releasing only on a false-to-true transition keeps repeated assignments from
                // decrementing the count more than once.
                bool bWasDroppable = m_bDroppable;
                m_bDroppable = value;
                if (m_bDroppable && !bWasDroppable)
                {
                    ReleaseResource();
                }
            }
        }
        internal void ReleaseResource()
        {
            if (m_oResourceName != null)
            {
                if (s_oRefCountDict != null)
                {
                    // The name must have been counted by a constructor while counting was on; e.g.
                    // with two items naming one font, the controller is released only when the
                    // second item is dropped.
                    if (--s_oRefCountDict[m_oResourceName.Value] <= 0)
                    {
                        m_oCleanser.DocObject.ReleaseTextController(m_oResourceName);
                    }
                }
                else
                {
                    m_oCleanser.DocObject.ReleaseTextController(m_oResourceName);
                }
            }
        }

    }
}
