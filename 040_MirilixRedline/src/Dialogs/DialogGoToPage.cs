namespace Mirilix.Framework.Dialogs
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using DradeZa;
    using Mirilix.Framework.View;
    using Properties;

    /// <summary>
    /// Dialog box Prompt to select a page to move to. 
    /// </summary>
    public partial class DialogGoToPage : Dialog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogGoToPage()
        {
            this.InitializeComponent();
            this.Initialize();
        }

        /// <summary>
        /// Prefills the box with the current page label, not its index, and shows the total page
        /// count. Does nothing without an active document.
        /// </summary>
        private void Initialize()
        {
            DocumentContext redlinetab = Redline.Core.ActiveDocumentContext;
            if (redlinetab != null)
            {
                Page currentpage = redlinetab.ActivePage;
                int pagecount = redlinetab.Document.DocCatalog.Pages.Count;
                string currentpageview = currentpage.PageLabel(true);
                this.textBoxPage.Text = currentpageview;
                StringBuilder labelText = new StringBuilder();
                labelText.AppendFormat(Resources.StrPageXofY, currentpageview, pagecount);
                this.labelPageRange.Text = labelText.ToString();
            }
        }

        /// <summary>
        /// The text is looked up as a page label. A negative index keeps the dialog open, reports
        /// the text and selects it for retyping. Without an active document no page change happens.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            DocumentContext tab = Redline.Core.ActiveDocumentContext;
            if (tab != null)
            {
                int iIndex = tab.Document.DocCatalog.Pages.FindPageIndex(this.textBoxPage.Text);
                if (iIndex < 0)
                {
                    this.DialogResult = DialogResult.None;
                    Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrCannotFindPageInDocument, this.textBoxPage.Text));
                    this.textBoxPage.SelectAll(); this.textBoxPage.Focus(); return;
                }
                tab.SetPage(iIndex, true);
                Redline.Core.ActiveDocumentView.Focus();
            }
        }
    }
}
