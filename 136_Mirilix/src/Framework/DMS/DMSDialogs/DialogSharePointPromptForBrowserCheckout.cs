/*
 * Shows a file and site before opening; callers set both internal fields before showing, and the
 * Load handler appends them to the designer's label text.
 */
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public partial class DialogSharePointPromptForBrowserCheckout : Framework.Dialogs.Dialog
    {
        internal string m_sFilename;
        internal string m_sSiteName;

        public DialogSharePointPromptForBrowserCheckout()
        {
            InitializeComponent();
        }

        private void DialogSharePointPromptForBrowserCheckout_Load( object sender, System.EventArgs e )
        {
            // Appending keeps the resource-supplied label prefix, so "Name:" with "a.pdf" becomes
            // "Name: a.pdf".
            labelFilename.Text = string.Format( "{0} {1}", labelFilename.Text, m_sFilename );
            labelFromSite.Text = string.Format( "{0} {1}", labelFromSite.Text, m_sSiteName );
        }
    }
}
