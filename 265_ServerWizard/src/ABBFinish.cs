/*
 * Base finish page that relabels the next button Apply and, in UpdateData, copies its three
 * checkboxes into the shared wizard data object.
 */
using System.Windows.Forms;

namespace Server_Wizard
{
    public partial class ABBFinish : ABB
    {
        public ABBFinish() : base()
        {
            InitializeComponent();
            buttonNext.Text = "Apply";
        }

        public ABBFinish(ABB pParent, SrvWizData pData) : base (pParent, pData)
        {
            InitializeComponent();
            buttonNext.Text = "Apply";
        }

        /// <summary>
        /// All three boxes start checked from the designer, so each flag is true unless the user or
        /// a subclass clears it.
        /// </summary>
        public override void UpdateData()
        {
            m_oData.bOpenFile = checkBoxOpenFile.Checked;
            m_oData.bExplore = checkBoxExplore.Checked;
            m_oData.bLaunchServer = checkBoxLaunch.Checked;
        }
    }
}
