/*
 * Web reporting finish page that reuses the base finish layout, rewrites the title, description
 * and two checkbox captions, and starts the open-file box unchecked.
 */
using System.Windows.Forms;

namespace Server_Wizard
{
    public partial class BBFinishReporting : ABBFinish
    {
        public BBFinishReporting(ABB pParent, SrvWizData pData) : base(pParent, pData)
        {
            InitializeComponent();

            labelTitle.Text = "Configure Web Reporting Tools    (Step 3 of 3)";
            labelVerbage.Text = "If you would like to perform further customization of the web reporting tools, check the " +
                "box below to open the Web.Config file.  Click Apply to complete the web tools setup and launch " +
                "the server, or click Cancel to exit the Wizard.";
            checkBoxOpenFile.Text = "Open Web.Config file";
            // Overrides the designer's checked default, so bOpenFile stays false unless the user
            // ticks this box.
            checkBoxOpenFile.Checked = false;

            checkBoxExplore.Text = "View manual web tools setup tutorial";
        }
    }
}
