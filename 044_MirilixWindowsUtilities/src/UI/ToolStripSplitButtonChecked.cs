using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A tool strip button that supports a checked and a drop down.
    /// </summary>
    [Obsolete("Convert to new Mirilix.Windows.UI type, don't use Image use ImageName and IImage.GetImageFromName", false)]
    public class ToolStripSplitButtonChecked : Mirilix.Windows.Utilities.UI.Support.NorraReltripSplitButtonOLD
    {
        #region Fields

        /// <summary>
        /// Indicates if the control is checked
        /// </summary>
        private bool m_bChecked;

        /// <summary>
        /// The object check state 
        /// </summary>
        private CheckState m_eCheckState = CheckState.Unchecked;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToolStripSplitButtonChecked()
            : base()
        {
            m_bChecked = false;
            m_eCheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Constructor that takes a bitmap as a parameter.
        /// </summary>
        /// <param name="pBitmap">The image to show on the button.</param>
        public ToolStripSplitButtonChecked(Bitmap pBitmap)
            : base(pBitmap)
        {
            m_bChecked = false;
            m_eCheckState = CheckState.Unchecked;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates if the button is Checked
        /// </summary>
        public bool Checked
        {
            set
            {
                // CheckState is written even when Checked does not change. Setting Checked to true
                // on an Indeterminate button makes it Checked without a repaint.
                m_eCheckState = (value ? CheckState.Checked : CheckState.Unchecked);
                if (m_bChecked != value)
                {
                    m_bChecked = value;
                    // Only an actual change of Checked triggers a repaint.
                    Invalidate();
                }
            }
            get { return (m_bChecked); }
        }


        /// <summary>
        /// The current check state of the object.
        /// </summary>
        public CheckState CheckState
        {
            set
            {
                // This setter calls Invalidate when the state changes. Indeterminate counts as
                // checked, so Checked is true for both Checked and Indeterminate.
                if (m_eCheckState != value)
                {
                    m_eCheckState = value; //Value changed

                    switch (m_eCheckState)
                    {
                        case CheckState.Checked:
                        case CheckState.Indeterminate:
                            m_bChecked = true;
                            break;
                        case CheckState.Unchecked:
                            m_bChecked = false;
                            break;
                    }
                    Invalidate();
                }
            }
            get { return m_eCheckState; }
        }

        #endregion
    }
}
