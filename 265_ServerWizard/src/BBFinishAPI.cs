using System.Windows.Forms;

namespace Server_Wizard
{
    public partial class BBFinishAPI : ABBFinish
    {
        public BBFinishAPI(ABB pParent, SrvWizData pData) : base(pParent, pData)
        {
            InitializeComponent();

            labelTitle.Text = "Conversion Server API Information";
            labelVerbage.Text = "Programs within your organization can submit conversions to the Mirilix Conversion Server " +
                "through its API.  Click Apply to open the API resources, or click Cancel to exit the Wizard.";
            checkBoxOpenFile.Text = "Open Conversion Server API help file";
            checkBoxExplore.Text = "Explore API Help Folder";
        }
    }
}
