/*
 * Holds four changeable single-precision margins, one per page edge, set together by the
 * constructor and then read or changed one at a time through properties.
 */
#region

using System;

#endregion

namespace Mirilix.Windows.PDF.PDFPrinting
{
    public class MarginsF
    {
        private Single m_left;
        private Single m_right;
        private Single m_top;
        private Single m_bottom;

        /// <summary>
        /// Arguments go in left, right, top, bottom order and are stored with no range check, so
        /// negative values pass through unchanged.
        /// </summary>
        public MarginsF(Single left, Single right, Single top, Single bottom)
        {
            this.m_left = left;
            this.m_right = right;
            this.m_top = top;
            this.m_bottom = bottom;
        }

        public Single Left
        {
            get { return m_left; }
            set { m_left = value; }
        }

        public Single Right
        {
            get { return m_right; }
            set { m_right = value; }
        }

        public Single Top
        {
            get { return m_top; }
            set { m_top = value; }
        }

        public Single Bottom
        {
            get { return m_bottom; }
            set { m_bottom = value; }
        }
    }
}
