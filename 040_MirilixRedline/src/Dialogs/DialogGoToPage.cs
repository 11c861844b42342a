namespace Mirilix.Redline.Dialogs
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using DradeZa;
    using Mirilix.Redline.View.DocumentTab.PDFTab;
    using Properties;

    /// <summary>
    /// Dialog box Prompt to select a page to move to. 
    /// </summary>
    public partial class DialogGoToPage : Dialog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DialogGoToPage(Redline pRedline)
        {
            // SetRedline must come before Initialize, which reads m_oRedline to find the active
            // tab.
            this.InitializeComponent();
            this.SetRedline(pRedline);
            this.Initialize();
        }

        /// <summary>
        /// Prefills the box with the current page label, not its index, and shows the total page
        /// count. Does nothing when the active tab is not a PDF tab.
        /// </summary>
        private void Initialize()
        {
            PDFDocumentTab redlinetab = this.m_oRedline.DockContainer.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (redlinetab != null)
            {
                Page currentpage = redlinetab.PDFView.CurrentPage;
                int pagecount = redlinetab.Document.DocCatalog.Pages.Count;
                string currentpageview = currentpage.PageLabel(true);
                this.textBoxPage.Text = currentpageview;
                StringBuilder labelText = new StringBuilder();
                labelText.Append(Resources.pageRangeLabel1).Append(" ").Append(pagecount);
                this.labelPageRange.Text = labelText.ToString();
            }
        }

        /// <summary>
        /// The text is looked up as a page label. A negative index keeps the dialog open, reports
        /// the text and selects it for retyping. Without a PDF tab no page change happens.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            PDFDocumentTab tab = this.m_oRedline.DockContainer.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (tab != null)
            {
                int iIndex = tab.Document.FindPageIndex(this.textBoxPage.Text);
                if (iIndex < 0)
                {
                    this.DialogResult = DialogResult.None;
                    this.m_oRedline.DoErrorMessage(string.Format(Resources.badPageFormatMsg, this.textBoxPage.Text));
                    this.textBoxPage.SelectAll(); this.textBoxPage.Focus(); return;
                }
                tab.PDFView.SetPage(iIndex, true);
                this.m_oRedline.DoFocus();
            }
        }
    }
}
