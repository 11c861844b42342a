/*
 * Holds one file entry for the batch summary list: the stored path, a page-range text and a
 * selection flag that the caller can change.
 */
using System.IO;

namespace Mirilix.Windows.Dialogs.BatchSummary
{
    public class BatchSummaryListItem
    {
        #region Fields

        private string _fileName;
        private string _pageRange;
        private bool _isSelected;

        #endregion

        #region Constructors

        /// <summary>
        /// The page range is "Placeholder" when the caller gives none, and every entry starts
        /// unselected.
        /// </summary>
        public BatchSummaryListItem(string fileName, string pageRange = "Placeholder")
        {
            _fileName = fileName;
            _pageRange = pageRange;
            _isSelected = false;
        }

        #endregion

        #region Properties

        public string FullPath
        {
            get
            {
                return _fileName;
            }
        }

        public string FileName
        {
            get
            {
                // Path.GetFileName returns the text after the last directory separator, so
                // "C:\docs\a.pdf" gives "a.pdf".
                return Path.GetFileName(_fileName);
            }
        }

        public string PageRange
        {
            get
            {
                return _pageRange;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }
        #endregion
    }
}
