namespace Mirilix.Framework.Tabs.Markup
{
    using System.Drawing;
    using Mirilix.Utilities.GUI.TreeListView;

    /// <summary>
    /// This is a checkbox with a lock image that is specific for the locked subitems in the tablist view
    /// </summary>
    public class TLSubItemLockBox : TLSubItemCheckbox
    {
        #region Static Variables

        /// <summary>
        /// Lock image
        /// </summary>
        private static Image m_oLockImage;

        #endregion

        #region Static Constructors

        /// <summary>
        /// Static Constructor for the <see cref="TLSubItemLockBox"/> class.
        /// </summary>
        static TLSubItemLockBox()
        {
            // The image is loaded lazily in CheckImage, so type initialisation never touches
            // resources.
            m_oLockImage = null; //Will get initialized first time it is required
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for the TLSubItemLockBox
        /// </summary>
        /// <param name="pChecked">If this checkbox should be checked</param>
        /// <param name="pReadOnly">If this checkbox should be disabled</param>      
        public TLSubItemLockBox(bool pChecked, bool pReadOnly)
            : base(pChecked)
        {
            // The base constructor takes only the checked flag, so read-only is set here.
            m_bReadOnly = pReadOnly;
        }
        #endregion

        #region Overides

        /// <summary>
        /// Gets the Check image.
        /// </summary>
        protected override Image CheckImage
        {
            get
            {
                // A single image instance is shared by every lock box. The check is not locked,
                // which is harmless on the single UI thread.
                if (m_oLockImage == null)
                    m_oLockImage = global::Mirilix.Properties.Resources.lock_12x12;
                
                return m_oLockImage;
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Copy and summary text use the localised Locked or Unlocked words instead of a
            // boolean.
            if (m_bChecked)
                return Properties.Resources.StrLocked;
            else
                return Properties.Resources.StrUnlocked;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override ATLSubItem Clone()
        {
            // The parent row is cleared so the clone is not tied to the source row.
            return new TLSubItemLockBox(m_bChecked, m_bReadOnly)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_oColumn = m_oColumn
            };
        }

        #endregion
    }
}
