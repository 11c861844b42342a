/*
 * Watched-folder finish page that rewrites the base finish page's text and, the first time it
 * becomes visible, unticks the explore box when the shared data is not in watched mode.
 */
using System;
using System.Windows.Forms;


namespace Server_Wizard
{
    public partial class BBFinishWatched : ABBFinish
    {
        /// <summary>
        /// Set on the first visible showing, so later show and hide cycles keep whatever the user
        /// chose.
        /// </summary>
        private bool m_bViewedOnce;

        public BBFinishWatched(ABB pParent, SrvWizData pData) : base (pParent, pData)
        {
            InitializeComponent();

            labelTitle.Text = "Configure Watched Folders    (Step 3 of 3)";
            labelVerbage.Text = "If you would like to perform further customization of the watched folders, check the " +
                "box below to launch the Server Manager program.  Click Apply to save your configuration and launch " +
                "the server, or click Cancel to exit the Wizard.";
            checkBoxOpenFile.Text = "Launch Server Manager";
            checkBoxOpenFile.Checked = false;

            checkBoxExplore.Text = "Explore Watched Folder";

            m_bViewedOnce = false;
        }

        private void BBFinishWatched_VisibleChanged(object sender, EventArgs e)
        {
            // This runs once only: with bWatchedMode false, the first showing clears Explore, and
            // returning to the page later leaves the box as the user left it.
            if (Visible && (!m_bViewedOnce))
            {
                m_bViewedOnce = true;
                if (!(m_oData.bWatchedMode))
                {
                    checkBoxExplore.Checked = false;
                }
            }
        }

    }
}
