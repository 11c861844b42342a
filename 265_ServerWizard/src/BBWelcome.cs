/*
 * Welcome page that starts with Back and Next disabled. A change on any radio button enables Next
 * and stores the name of the page that should follow in m_sTargetChild. UpdateData writes nothing,
 * because the choice is kept only in that target name.
 */
using System;
using System.Windows.Forms;

namespace Server_Wizard
{
    public partial class BBWelcome : ABB
    {
        private Label labelWelcome;
        private GroupBox groupBoxOptions;
        private RadioButton radioButtonAPI;
        private RadioButton radioButtonPrinter;
        private RadioButton radioButtonWatched;
        private RadioButton radioButtonWebReporting;

        public BBWelcome(ABB pParent, SrvWizData pData) : base(pParent, pData)
        {
            InitializeComponent();

            buttonBack.Enabled = false;
            buttonNext.Enabled = false;
            labelTitle.Text = "Welcome";
            // This preset matches the first option, but Next stays disabled until a radio button
            // changes.
            m_sTargetChild = "BBWatched1";
        }

        /// <summary>
        /// The four handlers differ only in the page name they store as the next target.
        /// </summary>
        private void radioButtonWatched_CheckedChanged(object sender, EventArgs e)
        {
            buttonNext.Enabled = true;
            m_sTargetChild = "BBWatched1";
        }

        private void radioButtonPrinter_CheckedChanged(object sender, EventArgs e)
        {
            buttonNext.Enabled = true;
            m_sTargetChild = "BBFinishPrinter";
        }

        private void radioButtonAPI_CheckedChanged(object sender, EventArgs e)
        {
            buttonNext.Enabled = true;
            m_sTargetChild = "BBFinishAPI";
        }

        private void radioButtonWebReporting_CheckedChanged(object sender, EventArgs e)
        {
            buttonNext.Enabled = true;
            m_sTargetChild = "BBReporting1";
        }

        public override void UpdateData()
        {
            // Wizard only does Data I/O for selected pathway.  No overall data to attach to radio buttons.
        }
    }
}
