/*
 * A list-view row describing one file attachment: file name, path, X, Y and layout. Each property
 * setter writes both its field and the matching sub-item text, so the row's columns follow the
 * values. Layout keeps the unlocalized keyword in the field and shows the localized form in the
 * row.
 */
using System.Windows.Forms;
using Mirilix.Windows.Utilities;
using Mirilix.Utilities;
using LocalizationUtil = Mirilix.Windows.Utilities.LocalizationUtil; // both usings now name one: the tabs' forms (FileAttachForm, FormAddTextStamp) import only Mirilix.Windows.Utilities, whose keywords they unlocalize

namespace Mirilix.Tab
{
    public class FileAttachment : ListViewItem
    {
        #region Private Fields
        private string m_sFileName;
        private string m_sPath;
        private double m_dX;
        private double m_dY;
        private string m_sLayout;
        private string m_sDisplayLayout;
        #endregion

        #region CTR
        public FileAttachment()
        {
            Init();
            m_sLayout = "";
            m_sDisplayLayout = "";
            SubItems[4].Text = m_sLayout;
        }

        public FileAttachment(string pLayout)
        {
            Init();
            m_sLayout = pLayout;
            m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(pLayout);
            SubItems[4].Text = m_sDisplayLayout;
        }

        /// <summary>
        /// A ListViewItem starts with one sub-item holding its own text; the four added here make
        /// slots 0 to 4, which the setters use for name, path, X, Y and layout. Both constructors
        /// call Init first, since SubItems[4] does not exist before it.
        /// </summary>
        private void Init()
        {
            m_sFileName = "";
            m_sPath = "";
            m_dX = 0;
            m_dY = 0;
            SubItems.Add(m_sFileName);
            SubItems.Add(m_sPath);
            SubItems.Add(m_dX.ToString());
            SubItems.Add(m_dY.ToString());
            StateImageIndex = 0;
        }
        #endregion

        #region Properties
        public string FileName
        {
            get
            {
                return m_sFileName;
            }
            set
            {
                SubItems[0].Text = value;
                m_sFileName = value;
            }
        }

        public string Path
        {
            get
            {
                return m_sPath;
            }
            set
            {
                SubItems[1].Text = value;
                m_sPath = value;
            }
        }

        public double X
        {
            get
            {
                return m_dX;
            }
            set
            {
                // The row shows ToString in the current culture; SaveSettings formats X separately
                // with NFI for storage.
                SubItems[2].Text = value.ToString();
                m_dX = value;
            }
        }

        public double Y
        {
            get
            {
                return m_dY;
            }
            set
            {
                SubItems[3].Text = value.ToString();
                m_dY = value;
            }
        }

        public string Layout
        {
            get
            {
                return m_sLayout;
            }
            set
            {
                m_sDisplayLayout = LocalizationUtil.GetLocalizedKeyword(value);
                SubItems[4].Text = m_sDisplayLayout;
                m_sLayout = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds a new row that belongs to no list, carrying the same values; Modify hands it to
        /// the dialog so edits stay off the listed row until OK.
        /// </summary>
        public FileAttachment copy()
        {
            FileAttachment fileAttachment = new FileAttachment(m_sLayout);
            fileAttachment.FileName = m_sFileName;
            fileAttachment.X = m_dX;
            fileAttachment.Y = m_dY;
            fileAttachment.Path = m_sPath;
            return fileAttachment;
        }
        #endregion
    }
}
