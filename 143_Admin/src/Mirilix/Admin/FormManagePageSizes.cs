using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using Mirilix.Admin.Library.Brewery;
using Mirilix.Brewery.Printer;
using Mirilix.Plugin.Localization;

namespace Mirilix.Admin
{
    /// <summary>
    /// Page sizes dialog: lists the page sizes of the product's printer, opens the printer forms editor, and on OK
    /// writes the sizes to the page size file that the printer synchronises with
    /// </summary>
    public class FormManagePageSizes : Form
    {
        private const string PAGE_SIZE_FILE = "prtPages.xml";

        private ListView listViewPageSizes;
        private ColumnHeader columnHeaderName;
        private Button buttonEdit;
        private Button buttonOk;
        private Button buttonCancel;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormManagePageSizes()
        {
            InitializeComponent();
            LocalizeTextContent();
        }

        private void InitializeComponent()
        {
            this.listViewPageSizes = new ListView();
            this.columnHeaderName = new ColumnHeader();
            this.buttonEdit = new Button();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.listViewPageSizes.Columns.Add(this.columnHeaderName);
            this.listViewPageSizes.View = View.Details;
            this.listViewPageSizes.FullRowSelect = true;
            this.listViewPageSizes.SetBounds(12, 12, 300, 260);
            this.listViewPageSizes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.columnHeaderName.Width = 280;

            this.buttonEdit.SetBounds(324, 12, 90, 24);
            this.buttonEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonEdit.Click += new EventHandler(this.buttonEdit_Click);

            this.buttonOk.SetBounds(324, 218, 90, 24);
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);

            this.buttonCancel.SetBounds(324, 248, 90, 24);
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(426, 284);
            this.Controls.Add(this.listViewPageSizes);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.FormManagePageSizes_Load);
            this.ResumeLayout(false);
        }

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_FormManagePageSizes;
            this.columnHeaderName.Text = CoreLoc.Translated.ColumnHeaderName_FormManagePageSizes;
            this.buttonEdit.Text = CoreLoc.Translated.ButtonEdit_FormManagePageSizes;
            this.buttonOk.Text = CoreLoc.Translated.M_oButtonOK;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
        }

        private void FormManagePageSizes_Load(object sender, EventArgs e)
        {
            RefreshPageSizes();
        }

        /// <summary>
        /// Fills the list with the page sizes of the product's printer; no printer leaves it empty
        /// </summary>
        private void RefreshPageSizes()
        {
            listViewPageSizes.Items.Clear();
            try
            {
                string sPrinter = new BrewUtilities().Printer.GetPrinterName();
                if (string.IsNullOrEmpty(sPrinter))
                    return;

                PrinterSettings oSettings = new PrinterSettings();
                oSettings.PrinterName = sPrinter;
                foreach (PaperSize oSize in oSettings.PaperSizes)
                {
                    listViewPageSizes.Items.Add(oSize.PaperName);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormManagePageSizes.RefreshPageSizes", null, ex);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // The print server's forms page is where page sizes are added and edited.
            try
            {
                using (Process oProcess = Process.Start("rundll32.exe", "printui.dll,PrintUIEntry /s /t1"))
                {
                    if (oProcess != null)
                        oProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormManagePageSizes.buttonEdit_Click", null, ex);
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            RefreshPageSizes();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                PageSizeConfig oConfig = new PageSizeConfig(new BrewUtilities().Printer);
                string sFolder = oConfig.GetXmlPath();
                if (sFolder != null && !oConfig.SavePageSizesToFile(Path.Combine(sFolder, PAGE_SIZE_FILE)))
                {
                    MessageBox.Show(this, CoreLoc.Translated.ErrMsgSyncPageSizes, CoreLoc.Translated.ErrTitleSyncPageSizes,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormManagePageSizes.buttonOk_Click", null, ex);
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }
    }
}
