/*
 * A read-only check cell that shows the take_picture_16x16 resource image when checked and nothing
 * when unchecked, and never draws the check box frame. Its text form is the localized yes or no.
 * The image is loaded on first use and cached in a static field shared by every instance.
 */
using Mirilix.Properties;
using Mirilix.Utilities.GUI.TreeListView;
using System.Drawing;

namespace Mirilix.Framework.Tabs.Markup
{
    // Text/Check
    // Read-Only
    // Yes/No
    public class TLSubItemCaptureBox : TLSubItemCheckbox
    {
        private static Image m_oImgTakePicture = null;

        static TLSubItemCaptureBox()
        {

        }

        public TLSubItemCaptureBox(bool pChecked)
            : base(pChecked)
        {
            m_bReadOnly = true;
        }

        protected override Image CheckImage
        {
            get
            {
                if (m_oImgTakePicture == null)
                    m_oImgTakePicture = Resources.take_picture_16x16;

                return m_oImgTakePicture;
            }
        }

        protected override bool CheckmarkVisible
        {
            get { return m_bChecked; }
        }

        protected override bool CheckboxVisible
        {
            get { return false; }
        }

        public override string ToString()
        {
            if (m_bChecked)
                return Resources.StrYes;
            else
                return Resources.StrNo;
        }

    
        /// <summary>
        /// Copies the layout fields but not m_bReadOnly, since the constructor already sets it to
        /// true.
        /// </summary>
        public override ATLSubItem Clone()
        {
            return new TLSubItemCaptureBox(m_bChecked)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_oColumn = m_oColumn
            };
        }
    }
}
