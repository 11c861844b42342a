using System;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public partial class DialogSharePointSaveAs : DialogSharePointBrowseBase
    {
        #region Public DialogSharePointSaveAs
        public DialogSharePointSaveAs()
        {
            InitializeComponent();
        }
        #endregion

        #region UpdateFileNameText
        protected override void UpdateFileNameText( bool pClear )
        {

            if( !pClear ) {
                // Copies the first selected item's name, so a selection must exist. Clearing
                // leaves the typed name as it is.
                textBoxFileName.Text = listViewSharePointBrowse.SelectedItems[ 0 ].Text;
            }
        }
        #endregion

        #region Overrides
        protected override void CustomLoadActions()
        {
            // The retry button is relabelled as saving to disk.
            buttonRetry.Text = Resources.StrSaveToDisk;

            // Single selection keeps SelectedItems[0] in UpdateFileNameText unambiguous.
            listViewSharePointBrowse.MultiSelect = false;
        }

        /// <summary>
        /// Final check to ensure all fields are filled in with valid inputs, before the OK button is disabled
        /// </summary>
        protected override bool DisableOKSiteRoot()
        {
            // Returns true (disable OK) only at a site root with a plain file name. A chosen
            // folder, or a name containing a path separator, keeps OK available.
            if( !String.IsNullOrEmpty( LibraryFolder ) ) {
                return false;
            }

            string fileName = textBoxFileName.Text.Trim( separators );
            if( fileName.Contains( '/' ) || fileName.Contains( '\\' ) ) {
                return false;
            }

            return true;
        }
        #endregion

        #region Local Events
        private void DialogSharePointSaveAs_Load(object sender, EventArgs e)
        {
            /* Expand the width of the combobox files*/
            comboBoxFileType.DropDownWidth =  comboBoxFileType.Width;
        }

        protected override void DoButtonOK()
        {
            // If we are trying to save like normal on the root of a site, we should disable the saving and stay on the dialog
            if( DisableOKSiteRoot() ) {
                DialogResult = DialogResult.None;
                return;
            }

            bool bFileNameAlreadyExists = false;

            string fileName = FileName;

            // Appends the filter extension when it is missing. For example, with ".pdf", "Report"
            // becomes "Report.pdf" and "Report.PDF" is kept.
            if( !String.IsNullOrEmpty( m_sCustomFilter ) && !fileName.ToLower().EndsWith( m_sCustomFilter ) ) {
                fileName += m_sCustomFilter;
            }

            string lowerFilename = fileName.ToLower();

            // Compares against the names currently in the list, ignoring case.
            foreach( SharePointBrowseItem item in listViewSharePointBrowse.Items ) {
                if( lowerFilename == item.Text.ToLower() ) {
                    bFileNameAlreadyExists = true;
                    break;
                }
            }
            
            // If the file name already exists in the current folder, ask to overwrite it
            if( bFileNameAlreadyExists ) {
                DialogQuestion questionDlg = new DialogQuestion();
                // The resource text stores line breaks as literal \r\n, which become real ones
                // here. Leading and trailing periods are trimmed.
                string sQuestion = string.Format( Resources.StrOverwriteExitingFileQuestionSharePoint2, fileName ).Replace( "\\r\\n", "\r\n" ).Trim( new char[] { '.' } );
                questionDlg.SetupQuestion( Resources.StrSharePointOverwrite,
                                           sQuestion,
                                           DialogQuestion.DialogQuestionEnum.Yes_No );
                
                // Any answer but Yes keeps the dialog open. Yes leaves DialogResult unchanged.
                if( questionDlg.ShowDialog( this ) != DialogResult.Yes ) {
                    DialogResult = DialogResult.None;
                    return;
                }
            }
        }
        #endregion

    }
}
