/*
 * Lets the user name a new template file or pick an existing one, showing the location either
 * relative to the profile path or as a full path. For a new template, the location follows the
 * typed title: invalid file-name characters are removed, .xml is added and the file goes in the
 * current folder. Once the user browses, the browsed file wins. ProcessRelative is the one place
 * that converts a path to its displayed form and sets the relative checkbox. OK checks location
 * and title, confirms overwriting an existing file, and drops any template registered for that
 * path before closing with a true result.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.Dialogs;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.Utilities.Redline;
using Properties = Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Dialogs.Bookmarks.eXtreme;


namespace Mirilix.Windows.Bookmarks
{
    using Redline = Mirilix.Framework.Redline;

    public partial class DialogAddBookmarkTemplate : BBWindow
    {
        #region MEMBERS

        /// <summary>
        /// m_sProfilePath is the fixed base for relative paths, which FullPath resolves against;
        /// m_sPath is the folder of the last browsed file.
        /// </summary>
        private String m_sProfilePath;
        private String m_sPath;
        /// <summary>
        /// Set once a new file is chosen in the save dialog so later title edits stop rewriting the
        /// location; RefreshDisplay clears it when New is selected.
        /// </summary>
        private bool m_bBrowsed;
        /// <summary>
        /// Location exactly as displayed, relative or full; FileName returns it and FullPath
        /// resolves it.
        /// </summary>
        private String m_sLocation;

        #endregion

        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// The location starts at the profile folder itself with the relative box checked, and
        /// RefreshDisplay then sets the fields to match the radio buttons.
        /// </summary>
        public DialogAddBookmarkTemplate(String pProfilePath)
        {
            InitializeComponent();
            saveFileDialog = new SaveFileDialog();
            openFileDialog = new OpenFileDialog();

            // Setup the paths
            m_sProfilePath = pProfilePath;
            m_sPath = pProfilePath;
            m_bBrowsed = false;
            
            m_sLocation = null;
            radioButtonNew.IsChecked = true;
            checkBoxRelativePath.IsChecked = true;

            // Setup the filters on the file dialog
            saveFileDialog.Filter = Properties.Resources.StrFilterStructure;
            openFileDialog.Filter = Properties.Resources.StrFilterStructure;

            // Setup the commands
            OkCommand = new RelayCommand<Object>((o) =>
                {
                    if (OkButtonClicked())
                    {
                        DialogResult = true;
                        Close();
                    }
                });

            // Binding against the window itself lets OkCommand be reached through bindings.
            DataContext = this;

            // Refresh the display
            RefreshDisplay();
        }

        /// <summary>
        /// Resets the browse folder to the profile path. For New, the location becomes the profile
        /// folder and the title is editable; otherwise the location and title are cleared and the
        /// title is disabled.
        /// </summary>
        private void RefreshDisplay()
        {
            m_sPath = m_sProfilePath;
            if (radioButtonNew.IsChecked == true)
            {
                LocationText = ProcessRelative(m_sProfilePath);
                m_bBrowsed = false;
            }
            else
            {
                LocationText = "";
            }

            textBoxTitle.IsEnabled = radioButtonNew.IsChecked == true;
            if (!textBoxTitle.IsEnabled)
            {
                textBoxTitle.Text = "";
            }

        }

        private String LocationText
        {
            get { return m_sLocation; }
            set
            {
                m_sLocation = value;
                // A null location shows as an empty text box.
                textBoxLocation.Text = !String.IsNullOrEmpty(m_sLocation) ? m_sLocation : "";
            }
        }

        /// <summary>
        /// Uses the save dialog for New and the open dialog otherwise. Each starts in the
        /// preference location when nothing is chosen yet, or at the current full path. On OK, the
        /// chosen file's folder becomes m_sPath and the location is reformatted through
        /// ProcessRelative.
        /// </summary>
        private void buttonBrowse_Click(object sender, RoutedEventArgs e)
        {
            String sExisting = LocationText;
            if (radioButtonNew.IsChecked == true)
            {
                if (sExisting.Length == 0)
                {
                    saveFileDialog.InitialDirectory = PreferenceCan.PREFERENCE_LOCATION_PATH;
                }
                else 
                { 
                    saveFileDialog.FileName = FullPath;
                }
                if (saveFileDialog.ShowDialog(new Wpf32Window(this)) == System.Windows.Forms.DialogResult.OK)
                {
                    m_sPath = Path.GetDirectoryName(saveFileDialog.FileName);
                    LocationText = ProcessRelative(saveFileDialog.FileName);
                    // An empty title is filled from the chosen file, e.g. …\Notes.xml gives Notes.
                    if (textBoxTitle.Text.Length == 0)
                    {
                        textBoxTitle.Text = Path.GetFileNameWithoutExtension(FullPath);
                    }

                    // Redline doesn't actually save this to the file
                    // until you press the button.  We want to mark as if our
                    // saving stuff has overridden it
                    m_bBrowsed = true;
                }
            }
            else
            {
                if (sExisting.Length == 0)
                {
                    openFileDialog.InitialDirectory = PreferenceCan.PREFERENCE_LOCATION_PATH;
                }
                else 
                { 
                    openFileDialog.FileName = FullPath;
                }
                if (openFileDialog.ShowDialog(new Wpf32Window(this)) == System.Windows.Forms.DialogResult.OK)
                {
                    m_sPath = Path.GetDirectoryName(openFileDialog.FileName);
                    LocationText = ProcessRelative(openFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Computes both forms against the profile path. When they are equal, no distinct relative
        /// form exists, so the checkbox is forced off and disabled; otherwise it is enabled and its
        /// state picks which form is returned.
        /// </summary>
        private String ProcessRelative(String pPath)
        {
            String sRel = Win32Util.GetRelativePath(m_sProfilePath, pPath);
            String sAbs = Win32Util.GetFullPath(m_sProfilePath, pPath);
            if (sRel == sAbs)
            {
                checkBoxRelativePath.IsChecked = false;
                checkBoxRelativePath.IsEnabled = false;
            }
            else
            {
                checkBoxRelativePath.IsEnabled = true;
            }

            return (checkBoxRelativePath.IsChecked == true) ? sRel : sAbs;
        }

        #region ACCESSORS/PROPERTIES

        public bool New
        {
            get { return radioButtonNew.IsChecked == true; }
        }

        public String FileName
        {
            get { return LocationText; }
        }

        public String TemplateTitle
        {
            get { return textBoxTitle.Text; }
        }

        /// <summary>
        /// Resolves the displayed location against the profile path, so the result is the same
        /// whichever form is shown.
        /// </summary>
        public String FullPath
        {
            get { return Win32Util.GetFullPath(m_sProfilePath, LocationText); }
        }

        #endregion

        /*
        /// <summary>
        /// The command executed when the "OK" button is clicked.
        /// </summary>
        */
        public ICommand OkCommand { get; set; }


        /*
        /// <summary>
        /// This function validates the input when the "OK" button is clicked.
        /// </summary>
        */
        protected bool OkButtonClicked()
        {
            // Checks run in order: a location is required, a New template also needs a title, and
            // a New template over an existing file needs a Yes from the user.
            if (String.IsNullOrEmpty(LocationText))
            {
                Redline.Core.DoErrorMessage(Properties.Resources.StrNoStructureFileLocationSelected);
                return false;
            }

            if (radioButtonNew.IsChecked == true && textBoxTitle.Text == "")
            {
                Redline.Core.DoErrorMessage(Properties.Resources.StrNoStructureTitleSelected);
                return false;
            }

            // If the file exists, make sure the user knows it's about to get overwritten
            String sFullPath = FullPath;
            if (radioButtonNew.IsChecked == true && File.Exists(sFullPath))
            {
                DialogQuestion oQuestion = new DialogQuestion();
                oQuestion.SetupQuestion( Properties.Resources.StrOverwriteStructure, 
                                        String.Format( Properties.Resources.StrAreYouSureYouWantToOverwriteExistingStructure, Path.GetFileName( sFullPath ) ), 
                                        DialogQuestion.DialogQuestionEnum.YesNo );
                if (oQuestion.ShowDialog(new Wpf32Window(this)) != System.Windows.Forms.DialogResult.Yes)
                {
                    return false;
                }
                // Declining returned false above and kept the dialog open; on Yes, any template
                // registered for that full path is removed from the manager so the path is no
                // longer in its list.
                BookmarkTemplate oExisting = BookmarksManager.Module.TemplateManager.FindTemplateByPath(sFullPath);
                if (oExisting != null)
                {
                    BookmarksManager.Module.TemplateManager.Delete(oExisting);
                }
            }

            return true;
        }

        private void radioButtonNew_CheckedChanged(object sender, RoutedEventArgs e)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Reformats the current location into the form the checkbox now asks for; ProcessRelative
        /// reads the checkbox to decide.
        /// </summary>
        private void checkBoxRelativePath_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(LocationText))
            {
                LocationText = ProcessRelative(LocationText);
            }
        }

        /// <summary>
        /// Before any browse, a New template's location tracks the title. An empty title points
        /// back at the profile folder; otherwise invalid file-name characters are stripped and .xml
        /// is added in m_sPath, e.g. a:b? becomes ab.xml.
        /// </summary>
        private void textBoxTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!m_bBrowsed)
            {
                if (radioButtonNew.IsChecked == true)
                {
                    if (textBoxTitle.Text == "")
                    {
                        LocationText = ProcessRelative(m_sProfilePath);
                    }
                    else
                    {
                        // Cleanse it for bad characters
                        String sTest = textBoxTitle.Text;
                        char[] acBadChars = Path.GetInvalidFileNameChars();
                        int nFound = -1;
                        // Removes one invalid character per pass until IndexOfAny finds none.
                        while ((nFound = sTest.IndexOfAny(acBadChars)) >= 0)
                        {
                            sTest = sTest.Remove(nFound, 1);
                        }
                        String sPath = Path.Combine(m_sPath, sTest + ".xml");

                        LocationText = ProcessRelative(sPath);
                    }
                }
            }

        }
    }
}
