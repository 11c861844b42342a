/*
 * Provides a dialog that inserts one or more blank pages, or repeated copies of a PDF template's
 * pages, into a PDF document. Init must run before the dialog is shown, because the handlers read
 * the document and the redline object that it stores. Init fills the controls from preferences and
 * the document, and populatePageSizes builds the size list from a current-file entry, the sorted
 * template files and the sorted printer paper sizes. Page width and height are kept in inches in
 * m_nwidth and m_nheight, and the text boxes show them in inches or centimetres. The bMasterabee
 * flag is set whenever code writes to a control, so the change handlers that this fires return at
 * once. On OK, the insertion index is computed and the insertion runs inside a single document
 * transaction, after which the opened template documents are closed.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;
using Mirilix.Utilities.GUI;
using DradeZa;
using Mirilix.Redline.Actions;
using Mirilix.Redline.Properties;
using Mirilix.Redline.View;
using DradeZa.Actions;
using DradeZa.Annots;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Utilities.Brand;

#endregion

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	public class DialogInsertBlankPage : Dialog
	{
        #region Members
        /// <summary>
        /// Target document for the insertion; frmClosed sets it to null.
        /// </summary>
        private PDF.Document m_doc;
        /// <summary>
        /// Init receives a 0-based index. The page-number box and the handlers then hold a 1-based
        /// page number here, and buttonOK_Click turns it into the index that is passed to the
        /// insert methods.
        /// </summary>
        private int m_location;
        /// <summary>
        /// Re-entrancy guard that is true while code writes to controls. The TextChanged, Leave and
        /// SelectedIndexChanged handlers do nothing while it is set.
        /// </summary>
        private bool bMasterabee;
        /// <summary>
        /// Page size in inches. Values that are typed are only accepted between 1 and 200 inches.
        /// </summary>
        private float m_nwidth, m_nheight;
        /// <summary>
        /// True when the width and height members currently hold landscape values, that is, after
        /// the last orientation pass ran with Landscape checked.
        /// </summary>
        private bool bSwapping;
        /// <summary>
        /// When true, the location group is hidden, the transaction name gets a "*" prefix and the
        /// viewport is not moved after insertion.
        /// </summary>
        private bool m_useWorkingDoc;
        /// <summary>
        /// Decimal separator of the current culture; a trailing one is stripped from typed sizes
        /// before parsing.
        /// </summary>
        private string m_decimalSeparator;
        /// <summary>
        /// Display unit for the size boxes; Metric shows centimetres, using 2.54 cm per inch.
        /// </summary>
        private PreferenceKeg.UnitsEnu _unit;
        /// <summary>
        /// Holds the template PDFs opened by populatePageSizes. It is created on first use and
        /// closed in frmClosed.
        /// </summary>
        private Documents m_oTemplateDocs = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

        #region Controls
        private GroupBox groupBoxLocation;
        private ComboBox comboBoxLocation;
        private Label labelOfPages;
        private TextBox textBoxPageNumber;
        private RadioButton radioButtonPage;
        private RadioButton radioButtonLast;
        private RadioButton radioButtonFirst;
        private GroupBox groupBoxPageSize;
        private TextBoxEnterKey textBoxHeight;
        private TextBoxEnterKey textBoxWidth;
        private Label labelHeight;
        private Label labelWidth;
        private ComboBox comboBoxPageSize;
        private Label labelPageSize;
        private Label labelUnits;
        private RadioButton radioButtonLandscape;
        private RadioButton radioButtonPortrait;
        private Label labelNumOfPages;
        private ComboBox comboBoxPageStyle;
        private Label labelPageStyle;
        private NumericUpDown numericUpDownPageCount;
        private Button buttonSetAsDefault;
        private ToolTip toolTip1;
        private Button buttonSetTemplateFolder;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem setTemplateFolderToolStripMenuItem;
        private ToolStripMenuItem resetTemplateFolderToolStripMenuItem;
        private Button buttonImportTemplates;
        private OpenFileDialog openFileDialogImport;
        #endregion

        #region Constructor + Dispose
        /// <summary>
        /// Clears the guard before the designer wiring so that later handlers run normally.
        /// </summary>
        public DialogInsertBlankPage()
		{
            bMasterabee = false;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}
        #endregion

        #region Methods
        /// <summary>
        /// Prepares the controls for the given document and insertion index, then fills the size
        /// list; it returns true in every path. doc must not be null, since its catalog and file
        /// name are read here.
        /// </summary>
        internal bool Init(Redline redline, PDF.Document doc, int location,
            bool useWorkingDocs)
        {
            m_useWorkingDoc = useWorkingDocs;
            bSwapping = false;

            m_oRedline = redline;
            m_doc = doc;
            m_location = location;

            _unit = PreferenceKeg.ApplicationUnits;
            m_decimalSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Unit values other than Inch and Metric leave the units label at its designer text.
            switch (_unit)
            {
                case PreferenceKeg.UnitsEnu.Inch:
                    labelUnits.Text = Properties.Resources.inch;
                    break;
                case PreferenceKeg.UnitsEnu.Metric:
                    labelUnits.Text = Properties.Resources.cm;
                    break;
            }

            if (m_useWorkingDoc)
            {
                Text = Properties.Resources.InsertBlankPageWorking;
                radioButtonFirst.Checked = true;
                groupBoxLocation.Visible = false;
                // Index 1 makes buttonOK_Click subtract one, so with First checked the insertion
                // index becomes 1 - 1 = 0, the front of the document.
                comboBoxLocation.SelectedIndex = 1;
                // The location group is hidden, so the form height is reduced. The OK button then
                // sits below the page-size group with the same gap as before and the same margin
                // beneath it.
                int locationDelta = buttonOK.Top - groupBoxLocation.Bottom;
                int okDelta = Height - buttonOK.Bottom;
                Height = groupBoxPageSize.Bottom + locationDelta + buttonOK.Height + okDelta;
            }
            else
            {
                Text = Properties.Resources.InsertBlankPage;
                // Index 0 applies no decrement, so page number N gives insertion index N.
                comboBoxLocation.SelectedIndex = 0;
                radioButtonPage.Checked = true;
            }
            comboBoxPageStyle.SelectedIndex = PreferenceKeg.DefaultPageStyle;
            numericUpDownPageCount.Value = PreferenceKeg.DefaultPageCount;
            // This assignment runs with the guard off, so TextChanged fires and stores the 1-based
            // number in m_location if it lies within the page count.
            textBoxPageNumber.Text = (m_location + 1).ToString();
            labelOfPages.Text = Properties.Resources.of + " " + m_doc.DocCatalog.Pages.Count;
            groupBoxLocation.Text = string.Format(Properties.Resources.LocationOfTheInsertedPages, 
                                                    Path.GetFileName(m_doc.FileName));

            // Initialization below triggers change events, so we have to turn that bool on
            // and off before and afterwards.
            bMasterabee = true;

            // Checking Portrait fires radioButtonPortrait_CheckedChanged. With the guard on, the
            // size handler returns at once and does not read the still-empty size list.
            radioButtonPortrait.Checked = true;
   
            bMasterabee = false;

            // Setting the list's selected index to 0 there fires the size handler with the guard
            // off, which loads the first entry's dimensions into the boxes.
            populatePageSizes();
            return true;
        }

        void dialog_Closed(object sender, FormClosedEventArgs e)
        {
            frmClosed();
        }

        /// <summary>
        /// Runs both at the end of OK and on FormClosed. On the second call, m_oTemplateDocs is
        /// already null, so there is nothing left to close.
        /// </summary>
        private void frmClosed()
        {
            // Clean up document ref
            m_doc = null;
            if (m_oTemplateDocs != null)
            {
                m_oTemplateDocs.CloseAll(false, false);
            }
            m_oTemplateDocs = null;
        }

        /// <summary>
        /// Rebuilds the page-size list from scratch. The first entry is the current-file size taken
        /// from the saved default width and height, followed by one entry per template file in name
        /// order, and then the paper sizes of the branded printer, sorted by PageSizeItem's
        /// ordering.
        /// </summary>
        private void populatePageSizes()
        {
            PrinterSettings prn = new PrinterSettings();
            prn.PrinterName = BrandManager.PrinterName;

            string defaultTemplateName = PreferenceKeg.DefaultTemplateName;
            comboBoxPageSize.Items.Clear();
            comboBoxPageSize.Items.Add(new PageSizeItem("<" + Properties.Resources.CurrentFile + ">",
                                            PreferenceKeg.DefaultPageWidth,
                                            PreferenceKeg.DefaultPageHeight));

            //Add any page size templates
            string [] templates = m_oRedline.PreferenceManager.GetPageTemplateList();
            List<string> templateFiles = new List<string>();
            // A null template list adds no template entries, and the template collection is not
            // created.
            if (templates != null)
            {
                templateFiles.AddRange(templates);
                templateFiles.Sort();

                // We don't want to hold on for long to these
                if (m_oTemplateDocs == null)
                {
                    m_oTemplateDocs = new Documents();
                }
                
                foreach (string templateFile in templateFiles)
                {
                    try
                    {
                        // If one template file fails to build, the error is reported and only that
                        // file is left out of the list.
                        comboBoxPageSize.Items.Add(PageSizeItem.BuildTemplateItem(m_oTemplateDocs, templateFile));
                    }
                    catch (Exception ex)
                    {
                        PDF.Util.PDFUtil.Report.Err(ex);
                    }
                }
            }

            List<PageSizeItem> pageSizes = new List<PageSizeItem>();
            foreach (PaperSize item in prn.PaperSizes)
            {
                pageSizes.Add(new PageSizeItem(item));
            }
            pageSizes.Sort();
            foreach (PageSizeItem psi in pageSizes)
            {
                comboBoxPageSize.Items.Add(psi);
            }
            // Selects the current-file entry first, so the boxes hold a size even if the saved
            // template name matches nothing.
            comboBoxPageSize.SelectedIndex = 0;
            if (!string.IsNullOrEmpty(defaultTemplateName))
            {
                // On this drop-down list, setting Text selects the entry whose text equals the
                // saved default template name.
                comboBoxPageSize.Text = defaultTemplateName;
            }
        }

        #region Event methods
        /// <summary>
        /// Parses the typed page number and accepts it only if it lies from 1 to the page count.
        /// Otherwise it keeps the previous value. For example, in a 10-page document typing 12 or a
        /// non-number leaves m_location unchanged, and the box is rewritten with that value.
        /// </summary>
        private void textBoxPageNumber_TextChanged(object sender, EventArgs e)
        {
            if (!bMasterabee)
            {
                int pagenum = m_location;
                try
                {
                    if (textBoxPageNumber.Text.Length > 0)
                    {
                        pagenum = int.Parse(textBoxPageNumber.Text);
                    }
                    else
                    {
                        // An empty box is left empty while typing; the Leave handler refills it.
                        return;
                    }
                }
                catch (Exception)
                {
                }
                if (pagenum <= m_doc.DocCatalog.Pages.Count && pagenum > 0)
                {
                    m_location = pagenum;
                }
                // The rewrite runs under the guard so that it does not fire this handler again.
                bMasterabee = true;
                textBoxPageNumber.Text = m_location.ToString();
                bMasterabee = false;
            }
        }

        /// <summary>
        /// Restores the box to the last accepted page number when focus leaves, which covers a box
        /// left empty.
        /// </summary>
        private void textBoxPageNumber_Leave(object sender, EventArgs e)
        {
            if (!bMasterabee)
            {
                bMasterabee = true;
                textBoxPageNumber.Text = m_location.ToString();
                bMasterabee = false;
            }
        }

        private void textBoxWidth_Leave(object sender, EventArgs e)
        {
           if(!bMasterabee)
           { 
                widthUnitCheck();
           }
        }

        private void textBoxWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            m_oRedline.UIKeyboardManager.CheckTextBox((sender as TextBox).Text, true, e);
        }

        /// <summary>
        /// The Enter key commits the width the same way that leaving the box does.
        /// </summary>
        private void textBoxWidth_OnEnterKey(TextBoxEnterKey textBox)
        {
            // We must be throw an enter key event 'cause they suck in the .NET world.
            widthUnitCheck();
        }

        /// <summary>
        /// Parses the width with the current culture, converts centimetres to inches and keeps it
        /// only from 1 to 200 inches, then redisplays the stored value. For example, metric 25.4
        /// gives 10 inches and is accepted. Metric 600 gives about 236 inches and is rejected, so
        /// the box reverts.
        /// </summary>
        private void widthUnitCheck()
        { 
            if (textBoxWidth.Text.EndsWith(m_decimalSeparator))
            {
                // Strip the trailing decimal that user probably typed but didn't mean to.
                textBoxWidth.Text = textBoxWidth.Text.Substring(0, textBoxWidth.Text.Length - m_decimalSeparator.Length);
            }
            float saveWidth = m_nwidth;
            try
            {
                if (textBoxWidth.Text.Length > 0)
                {
                    saveWidth = float.Parse(textBoxWidth.Text);
                    switch (_unit)
                    {
                        case PreferenceKeg.UnitsEnu.Inch:
                            break;
                        case PreferenceKeg.UnitsEnu.Metric:
                            saveWidth = saveWidth / 2.54f;
                            break;
                    }

                    if (saveWidth <= 200.0f && saveWidth >= 1.0f)
                    {
                        m_nwidth = saveWidth;
                    }
                }
            }
            catch
            {
                // DO NOTHING -- WIDTH IS ALREADY SET TO OLD VALUE
            }
            updateWidthField();
        }

        /// <summary>
        /// Writes the stored width back to the box in the display unit. The guard stops the write
        /// from re-entering the handlers.
        /// </summary>
        private void updateWidthField()
        {
            bMasterabee = true;

            switch (_unit)
            {
                case PreferenceKeg.UnitsEnu.Inch:
                    textBoxWidth.Text = m_nwidth.ToString();
                    break;
                case PreferenceKeg.UnitsEnu.Metric:
                    textBoxWidth.Text = (m_nwidth * 2.54f).ToString();
                    break;
            }

            bMasterabee = false;
        }

        private void textBoxHeight_Leave(object sender, EventArgs e)
        {
            if (!bMasterabee)
            {
                widthHeightChange();
            }
        }

        private void textBoxHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            m_oRedline.UIKeyboardManager.CheckTextBox((sender as TextBox).Text, true, e);
        }

        private void textBoxHeight_OnEnterKey(TextBoxEnterKey textBox)
        {
            widthHeightChange();
        }
        
        /// <summary>
        /// Applies the same parse, conversion, 1 to 200 inch range and redisplay to the height box.
        /// </summary>
        private void widthHeightChange()
        {
            if (textBoxHeight.Text.EndsWith(m_decimalSeparator))
            {
                // Strip the trailing decimal that user probably typed but didn't mean to.
                textBoxHeight.Text = textBoxHeight.Text.Substring(0, textBoxHeight.Text.Length - m_decimalSeparator.Length);
            }

            float saveHeight = m_nheight;
            try
            {
                if (textBoxHeight.Text.Length > 0)
                {
                    saveHeight = float.Parse(textBoxHeight.Text);
                    switch (_unit)
                    {
                        case PreferenceKeg.UnitsEnu.Inch:
                            break;
                        case PreferenceKeg.UnitsEnu.Metric:
                            saveHeight = saveHeight / 2.54f;
                            break;
                    }

                    if (saveHeight <= 200.0f && saveHeight >= 1.0f)
                    {
                        m_nheight = saveHeight;
                    }
                }
            }
            catch
            {
                // DO NOTHING -- HEIGHT IS ALREADY SET TO OLD VALUE
            }
            updateHeightField();
        }

        /// <summary>
        /// Writes the stored height back in the display unit, under the guard.
        /// </summary>
        private void updateHeightField()
        {
            bMasterabee = true;

            switch (_unit)
            {
                case PreferenceKeg.UnitsEnu.Inch:
                    textBoxHeight.Text = m_nheight.ToString();
                    break;
                case PreferenceKeg.UnitsEnu.Metric:
                    textBoxHeight.Text = (m_nheight * 2.54f).ToString();
                    break;
            }

            bMasterabee = false;
        }

        /// <summary>
        /// Applies the selected size and orientation to the boxes. Only the first, current-file
        /// entry allows typed dimensions, and a template entry also disables orientation and page
        /// style, since its own pages are copied. It also runs for each orientation change, through
        /// the Portrait handler.
        /// </summary>
        private void comboBoxPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!bMasterabee)
            {
                bMasterabee = true;

                if (comboBoxPageSize.SelectedIndex == 0)
                {
                    textBoxHeight.Enabled = true;
                    textBoxWidth.Enabled = true;
                }
                else
                {
                    textBoxHeight.Enabled = false;
                    textBoxWidth.Enabled = false;
                }

                PageSizeItem psi = comboBoxPageSize.SelectedItem as PageSizeItem;
                radioButtonLandscape.Enabled = !psi.IsTemplate;
                radioButtonPortrait.Enabled = !psi.IsTemplate;
                comboBoxPageStyle.Enabled = !psi.IsTemplate;
                // bSwapping records whether the width and height fields currently hold landscape
                // values. When the custom size is active, switching orientation swaps the typed
                // numbers back into the right members rather than reloading them from the item.
                // The boxes show centimetres when metric is selected, so typed values are converted
                // to inches before the update calls below scale them back by 2.54.
                if (radioButtonPortrait.Checked)
                {
                    // With typed values present, the two boxes are read back into the members. The
                    // swap undoes the landscape order that the boxes held when bSwapping was set.
                    if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
                    {
                        if (bSwapping)
                        {
                            // TryParse writes 0 when the text does not parse.
                            float.TryParse(textBoxHeight.Text, out m_nwidth);
                            float.TryParse(textBoxWidth.Text, out m_nheight);
                        }
                        else
                        {
                            float.TryParse(textBoxHeight.Text, out m_nheight);
                            float.TryParse(textBoxWidth.Text, out m_nwidth);
                        }
                        convertTypedToInches();
                    }
                    else
                    {
                        // For a listed size, the dimensions come from the item, in portrait order.
                        m_nheight = psi.Height;
                        m_nwidth = psi.Width;
                        // The check is made on the entry's display text.
                        adjustDimensionsIfISO(psi.ToString().Contains("ISO"));
                    }
                    bSwapping = false;
                }
                else
                {
                    // Example in inches: the boxes show width 8.5 and height 11 with bSwapping
                    // false. Choosing Landscape stores width 11 and height 8.5 and sets bSwapping,
                    // so the boxes then show 11 by 8.5.
                    if (textBoxWidth.Enabled && !string.IsNullOrEmpty(textBoxWidth.Text))
                    {
                        if (!bSwapping)
                        {
                            float.TryParse(textBoxHeight.Text, out m_nwidth);
                            float.TryParse(textBoxWidth.Text, out m_nheight);
                        }
                        else
                        {
                            float.TryParse(textBoxHeight.Text, out m_nheight);
                            float.TryParse(textBoxWidth.Text, out m_nwidth);
                        }
                        convertTypedToInches();
                    }
                    else
                    {
                        // Swapping Height and Width for Landscape
                        m_nheight = psi.Width;
                        m_nwidth = psi.Height;
                        adjustDimensionsIfISO(psi.ToString().Contains("ISO"));
                    }
                    bSwapping = true;
                }
                updateWidthField();
                updateHeightField();
                bMasterabee = false;
            }
        }
        /// <summary>
        /// Rounds both dimensions to whole millimetres. For example, a width of 8.27 in is 210.058
        /// mm, which becomes 210 mm, or about 8.2677 in.
        /// </summary>
        private void adjustDimensionsIfISO(bool isISO)
        {
            if (isISO)
            {
                // set the page height and width
                int adjustedWidth = (int)Math.Round((m_nwidth * 25.4f));
                m_nwidth = adjustedWidth / 25.4f;
                int adjustedHeight = (int)Math.Round((m_nheight * 25.4f));
                m_nheight = adjustedHeight / 25.4f;
            }

        }
        /// <summary>
        /// The boxes show centimetres in metric mode, so values read back from them are divided by
        /// 2.54 to get inches.
        /// </summary>
        private void convertTypedToInches()
        {
            if (_unit == PreferenceKeg.UnitsEnu.Metric)
            {
                m_nwidth = m_nwidth / 2.54f;
                m_nheight = m_nheight / 2.54f;
            }
        }
        /// <summary>
        /// Shared by the First, Last and Page buttons. The page-number box is enabled only while
        /// Page is checked.
        /// </summary>
        private void radioButtonPage_CheckedChanged(object sender, EventArgs e)
        {
            textBoxPageNumber.Enabled = radioButtonPage.Checked;
        }

        /// <summary>
        /// CheckedChanged fires when Portrait is checked and when it is cleared, so switching to
        /// Landscape also comes through here.
        /// </summary>
        private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxPageSize_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Builds the insertion index and inserts the pages. For example, in a 10-page document,
        /// Last with location index 1 gives 10 - 1 = 9, and Page 4 with index 0 gives 4.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            m_location = 0;
            if (radioButtonFirst.Checked)
            {
                m_location = 1;
            }
            else if (radioButtonLast.Checked)
            {
                m_location = m_doc.DocCatalog.Pages.Count;
            }
            else
            {
                m_location = int.Parse(textBoxPageNumber.Text);
            }
            if (comboBoxLocation.SelectedIndex == 1)
            {
                m_location--;
            }

            try
            {
                // Setting DialogResult to None keeps the form open while a size box is empty.
                if (string.IsNullOrEmpty(textBoxWidth.Text) || string.IsNullOrEmpty(textBoxHeight.Text))
                {
                    this.DialogResult = DialogResult.None;
                    return;
                }
                // Asks about the open action after the final index is known, and before the
                // transaction starts.
                checkGoToAction();
                // The size is read again from the boxes rather than from the members, and metric
                // values are converted to inches.
                float flWidth = float.Parse(textBoxWidth.Text);
                float flHeight = float.Parse(textBoxHeight.Text);
                switch (_unit)
                {
                    case PreferenceKeg.UnitsEnu.Inch:
                        break;
                    case PreferenceKeg.UnitsEnu.Metric:
                        flWidth = flWidth / 2.54f;
                        flHeight = flHeight / 2.54f;
                        break;
                }

                int pageCount = (int)numericUpDownPageCount.Value;
                PageSizeItem pageSize = comboBoxPageSize.SelectedItem as PageSizeItem;
                // Both kinds of insert run inside one transaction. The finally block ends the
                // transaction even if the insert throws.
                m_doc.TransactionStart((m_useWorkingDoc ? "*" : "") + Properties.Resources.InsertBlankPage, DocTransRebuildEnum.RebuildFull, null);
                try
                {
                    // A template insert ignores the typed size and the page style.
                    if (pageSize.IsTemplate)
                    {
                        // This is a PDF file being used as a template
                        ApplyInsertTemplatePages(m_doc, m_location, pageSize.TemplateDoc, pageCount);
                    }
                    else
                    {
                        // The style list's item order must match the enum values, because the
                        // selected index is cast directly.
                        Page.PageStyleEnum pageStyle = (Page.PageStyleEnum)comboBoxPageStyle.SelectedIndex;
                        ApplyInsertBankPages(m_doc, m_location, flWidth, flHeight, pageCount, pageStyle);
                    }
                }
                finally
                {
                    m_doc.TransactionEnd();
                }
                if (!m_useWorkingDoc)
                {
                    // The view moves only when the active tab is a PDF document tab.
                    PDFDocumentTab docTab = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    if (docTab != null)
                    {
                        docTab.ViewPane.viewportView.SetPage(m_location, true);
                    }
                }
            }
            catch
            { }
            // Closes the template documents once the insertion has been done.
            frmClosed();
        }

        /// <summary>
        /// When the document's open action is a GoTo whose target page index is at or after the
        /// insertion index, asks whether to delete that open action. Errors are reported and not
        /// rethrown, so the insertion still proceeds.
        /// </summary>
        private void checkGoToAction()
        {
            try
            {
                if (m_doc != null)
                {
                    ActionGoTo goTo = m_doc.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
                    if (goTo != null)
                    {
                        Page page = goTo.Destination.Page;
                        if (page != null && m_location <= page.Index)
                        {
                            using DialogQuestion dlg = new DialogQuestion();
                            dlg.SetRedline(m_oRedline);
                            dlg.SetupQuestion(Properties.Resources.DocumentOpenActionChangeTitle,
                                Properties.Resources.DocumentOpenActionChangeQuestion.Replace("\\r\\n", "\r\n"),
                                DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (dlg.ShowDialog(this) == DialogResult.Yes)
                            {
                                m_doc.DocCatalog.DeleteOpenAction(true);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDF.Util.PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Saves the current choices as defaults. The template name is stored only for a template
        /// entry and is cleared otherwise. The width and height come from the inch members, which
        /// populatePageSizes later uses for the current-file entry.
        /// </summary>
        private void buttonSetAsDefault_Click(object sender, EventArgs e)
        {
            PageSizeItem pageSize = comboBoxPageSize.SelectedItem as PageSizeItem;
            if (pageSize != null && pageSize.IsTemplate)
            {
                PreferenceKeg.DefaultTemplateName = pageSize.ToString();
            }
            else
            {
                PreferenceKeg.DefaultTemplateName = "";
            }
            PreferenceKeg.DefaultPageWidth = m_nwidth;
            PreferenceKeg.DefaultPageHeight = m_nheight;
            PreferenceKeg.DefaultPageStyle = (int)comboBoxPageStyle.SelectedIndex;
            PreferenceKeg.DefaultPageCount = (int)numericUpDownPageCount.Value;
        }

        /// <summary>
        /// Returns false without changing anything if the document is null, the index is outside 0
        /// to the page count inclusive, or either size is below 1, in inches as passed by OK.
        /// Insert errors are reported and also return false.
        /// </summary>
        public static bool ApplyInsertBankPages(Document pDoc, int pLocation, float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle)
        {
            try
            {
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pWidth < 1.0 || pHeight < 1.0)
                {
                    return false;
                }

                pDoc.DocCatalog.PageInsert(pLocation, pWidth, pHeight, pPageCount, pPageStyle);
            }
            catch (Exception e)
            {
                PDF.Util.PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Uses the same document and index checks, plus a non-null source document. A page count
        /// of zero or less inserts nothing and returns true.
        /// </summary>
        public static bool ApplyInsertTemplatePages(Document pDoc, int pLocation, Document pSourceDoc, int pPageCount)
        {
            try
            {
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pSourceDoc == null)
                {
                    return false;
                }

                // The template's pages are cycled until pPageCount pages are collected. Each
                // complete cycle is inserted as one batch after the previous one. With 3 template pages and
                // a count of 7, the batches are [0,1,2], [0,1,2] and a leftover [0]. An empty
                // template makes the modulo throw, which the catch below reports.
                int sourceCount = pSourceDoc.DocCatalog.Pages.Count;
                List<int> pageList = new List<int>();
                for (int i = 0; i < pPageCount; i++)
                {
                    // Loop through all the pages of the source doc (template) to get the proper number of pages. 
                    pageList.Add(i % sourceCount);
                    if ((i % sourceCount) == sourceCount-1)
                    {
                        pDoc.DocCatalog.PageInsert(pLocation, pSourceDoc, pageList, false, false, false, -1);
                        // The index advances by the batch size, so the next cycle lands directly
                        // after the pages just inserted.
                        pLocation += pageList.Count;
                        pageList.Clear();
                    }
                }
                // Inserts the partial cycle left when the count is not a multiple of the
                // template's page count.
                if (pageList.Count > 0)
                {
                    pDoc.DocCatalog.PageInsert(pLocation, pSourceDoc, pageList, false, false, false, -1);
                }
            }
            catch (Exception e)
            {
                PDF.Util.PDFUtil.Report.Err(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Also used by the set-folder menu item. On OK, the new path is stored and the list is
        /// rebuilt, which resets the selection to the first entry or the saved default template.
        /// </summary>
        private void buttonSetTemplateFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Select Template Folder";
            folderBrowserDialog.SelectedPath = m_oRedline.PreferenceManager.TemplatePath;
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                m_oRedline.PreferenceManager.TemplatePath = folderBrowserDialog.SelectedPath;
                populatePageSizes();
            }
        }

        /// <summary>
        /// Restores the default template folder and rebuilds the list.
        /// </summary>
        private void resetTemplateFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_oRedline.PreferenceManager.SetTemplatePathToDefault();
            populatePageSizes();
        }

        /// <summary>
        /// Copies each selected file into the template folder under its own name. File.Copy throws
        /// if that name already exists, which skips that file and any after it and shows the error
        /// message. The list is rebuilt in every case.
        /// </summary>
        private void buttonImportTemplates_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialogImport.ShowDialog(this) == DialogResult.OK)
                {
                    string sTemplatePath = m_oRedline.PreferenceManager.TemplatePath;
                    foreach (string fullpath in openFileDialogImport.FileNames)
                    {
                        File.Copy(fullpath, Path.Combine(sTemplatePath, Path.GetFileName(fullpath)));
                    }
                }
            }
            catch (Exception x)
            {
                m_oRedline.DoErrorMessage(x.Message);
            }
            populatePageSizes();
        }
        #endregion

        #endregion

		#region " Required Code "
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The designer container owns the context menu and the tooltip, so disposing it
				// releases both.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region " Windows Form Designer generated code "
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogInsertBlankPage));
			this.groupBoxLocation = new System.Windows.Forms.GroupBox();
			this.comboBoxLocation = new System.Windows.Forms.ComboBox();
			this.labelOfPages = new System.Windows.Forms.Label();
			this.textBoxPageNumber = new System.Windows.Forms.TextBox();
			this.radioButtonPage = new System.Windows.Forms.RadioButton();
			this.radioButtonLast = new System.Windows.Forms.RadioButton();
			this.radioButtonFirst = new System.Windows.Forms.RadioButton();
			this.groupBoxPageSize = new System.Windows.Forms.GroupBox();
			this.buttonImportTemplates = new System.Windows.Forms.Button();
			this.buttonSetTemplateFolder = new System.Windows.Forms.Button();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.setTemplateFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetTemplateFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.numericUpDownPageCount = new System.Windows.Forms.NumericUpDown();
			this.labelNumOfPages = new System.Windows.Forms.Label();
			this.comboBoxPageStyle = new System.Windows.Forms.ComboBox();
			this.labelPageStyle = new System.Windows.Forms.Label();
			this.labelUnits = new System.Windows.Forms.Label();
			this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
			this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
			this.comboBoxPageSize = new System.Windows.Forms.ComboBox();
			this.labelPageSize = new System.Windows.Forms.Label();
			this.textBoxHeight = new Mirilix.Utilities.GUI.TextBoxEnterKey();
			this.textBoxWidth = new Mirilix.Utilities.GUI.TextBoxEnterKey();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.buttonSetAsDefault = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxLocation.SuspendLayout();
			this.groupBoxPageSize.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageCount)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxLocation
			// 
			resources.ApplyResources(this.groupBoxLocation, "groupBoxLocation");
			this.groupBoxLocation.Controls.Add(this.comboBoxLocation);
			this.groupBoxLocation.Controls.Add(this.labelOfPages);
			this.groupBoxLocation.Controls.Add(this.textBoxPageNumber);
			this.groupBoxLocation.Controls.Add(this.radioButtonPage);
			this.groupBoxLocation.Controls.Add(this.radioButtonLast);
			this.groupBoxLocation.Controls.Add(this.radioButtonFirst);
			this.groupBoxLocation.Name = "groupBoxLocation";
			this.groupBoxLocation.TabStop = false;
			// 
			// comboBoxLocation
			// 
			this.comboBoxLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLocation.FormattingEnabled = true;
			this.comboBoxLocation.Items.AddRange(new object[] {
            resources.GetString("comboBoxLocation.Items"),
            resources.GetString("comboBoxLocation.Items1")});
			resources.ApplyResources(this.comboBoxLocation, "comboBoxLocation");
			this.comboBoxLocation.Name = "comboBoxLocation";
			// 
			// labelOfPages
			// 
			resources.ApplyResources(this.labelOfPages, "labelOfPages");
			this.labelOfPages.Name = "labelOfPages";
			// 
			// textBoxPageNumber
			// 
			resources.ApplyResources(this.textBoxPageNumber, "textBoxPageNumber");
			this.textBoxPageNumber.Name = "textBoxPageNumber";
			this.textBoxPageNumber.TextChanged += new System.EventHandler(this.textBoxPageNumber_TextChanged);
			this.textBoxPageNumber.Leave += new System.EventHandler(this.textBoxPageNumber_Leave);
			// 
			// radioButtonPage
			// 
			resources.ApplyResources(this.radioButtonPage, "radioButtonPage");
			this.radioButtonPage.Name = "radioButtonPage";
			this.radioButtonPage.TabStop = true;
			this.radioButtonPage.UseVisualStyleBackColor = true;
			this.radioButtonPage.CheckedChanged += new System.EventHandler(this.radioButtonPage_CheckedChanged);
			// 
			// radioButtonLast
			// 
			resources.ApplyResources(this.radioButtonLast, "radioButtonLast");
			this.radioButtonLast.Name = "radioButtonLast";
			this.radioButtonLast.TabStop = true;
			this.radioButtonLast.UseVisualStyleBackColor = true;
			this.radioButtonLast.CheckedChanged += new System.EventHandler(this.radioButtonPage_CheckedChanged);
			// 
			// radioButtonFirst
			// 
			resources.ApplyResources(this.radioButtonFirst, "radioButtonFirst");
			this.radioButtonFirst.Name = "radioButtonFirst";
			this.radioButtonFirst.TabStop = true;
			this.radioButtonFirst.UseVisualStyleBackColor = true;
			this.radioButtonFirst.CheckedChanged += new System.EventHandler(this.radioButtonPage_CheckedChanged);
			// 
			// groupBoxPageSize
			// 
			resources.ApplyResources(this.groupBoxPageSize, "groupBoxPageSize");
			this.groupBoxPageSize.Controls.Add(this.buttonImportTemplates);
			this.groupBoxPageSize.Controls.Add(this.buttonSetTemplateFolder);
			this.groupBoxPageSize.Controls.Add(this.numericUpDownPageCount);
			this.groupBoxPageSize.Controls.Add(this.labelNumOfPages);
			this.groupBoxPageSize.Controls.Add(this.comboBoxPageStyle);
			this.groupBoxPageSize.Controls.Add(this.labelPageStyle);
			this.groupBoxPageSize.Controls.Add(this.labelUnits);
			this.groupBoxPageSize.Controls.Add(this.radioButtonLandscape);
			this.groupBoxPageSize.Controls.Add(this.radioButtonPortrait);
			this.groupBoxPageSize.Controls.Add(this.comboBoxPageSize);
			this.groupBoxPageSize.Controls.Add(this.labelPageSize);
			this.groupBoxPageSize.Controls.Add(this.textBoxHeight);
			this.groupBoxPageSize.Controls.Add(this.textBoxWidth);
			this.groupBoxPageSize.Controls.Add(this.labelHeight);
			this.groupBoxPageSize.Controls.Add(this.labelWidth);
			this.groupBoxPageSize.Name = "groupBoxPageSize";
			this.groupBoxPageSize.TabStop = false;
			// 
			// buttonImportTemplates
			// 
			resources.ApplyResources(this.buttonImportTemplates, "buttonImportTemplates");
			this.buttonImportTemplates.Name = "buttonImportTemplates";
			this.toolTip1.SetToolTip(this.buttonImportTemplates, resources.GetString("buttonImportTemplates.ToolTip"));
			this.buttonImportTemplates.UseVisualStyleBackColor = true;
			this.buttonImportTemplates.Click += new System.EventHandler(this.buttonImportTemplates_Click);
			// 
			// buttonSetTemplateFolder
			// 
			this.buttonSetTemplateFolder.ContextMenuStrip = this.contextMenuStrip;
			resources.ApplyResources(this.buttonSetTemplateFolder, "buttonSetTemplateFolder");
			this.buttonSetTemplateFolder.Name = "buttonSetTemplateFolder";
			this.toolTip1.SetToolTip(this.buttonSetTemplateFolder, resources.GetString("buttonSetTemplateFolder.ToolTip"));
			this.buttonSetTemplateFolder.UseVisualStyleBackColor = true;
			this.buttonSetTemplateFolder.Click += new System.EventHandler(this.buttonSetTemplateFolder_Click);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setTemplateFolderToolStripMenuItem,
            this.resetTemplateFolderToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// setTemplateFolderToolStripMenuItem
			// 
			this.setTemplateFolderToolStripMenuItem.Name = "setTemplateFolderToolStripMenuItem";
			resources.ApplyResources(this.setTemplateFolderToolStripMenuItem, "setTemplateFolderToolStripMenuItem");
			this.setTemplateFolderToolStripMenuItem.Click += new System.EventHandler(this.buttonSetTemplateFolder_Click);
			// 
			// resetTemplateFolderToolStripMenuItem
			// 
			this.resetTemplateFolderToolStripMenuItem.Name = "resetTemplateFolderToolStripMenuItem";
			resources.ApplyResources(this.resetTemplateFolderToolStripMenuItem, "resetTemplateFolderToolStripMenuItem");
			this.resetTemplateFolderToolStripMenuItem.Click += new System.EventHandler(this.resetTemplateFolderToolStripMenuItem_Click);
			// 
			// numericUpDownPageCount
			// 
			resources.ApplyResources(this.numericUpDownPageCount, "numericUpDownPageCount");
			this.numericUpDownPageCount.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDownPageCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownPageCount.Name = "numericUpDownPageCount";
			this.numericUpDownPageCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// labelNumOfPages
			// 
			resources.ApplyResources(this.labelNumOfPages, "labelNumOfPages");
			this.labelNumOfPages.Name = "labelNumOfPages";
			// 
			// comboBoxPageStyle
			// 
			this.comboBoxPageStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageStyle.FormattingEnabled = true;
			this.comboBoxPageStyle.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageStyle.Items"),
            resources.GetString("comboBoxPageStyle.Items1"),
            resources.GetString("comboBoxPageStyle.Items2"),
            resources.GetString("comboBoxPageStyle.Items3"),
            resources.GetString("comboBoxPageStyle.Items4"),
            resources.GetString("comboBoxPageStyle.Items5"),
            resources.GetString("comboBoxPageStyle.Items6")});
			resources.ApplyResources(this.comboBoxPageStyle, "comboBoxPageStyle");
			this.comboBoxPageStyle.Name = "comboBoxPageStyle";
			// 
			// labelPageStyle
			// 
			resources.ApplyResources(this.labelPageStyle, "labelPageStyle");
			this.labelPageStyle.Name = "labelPageStyle";
			// 
			// labelUnits
			// 
			resources.ApplyResources(this.labelUnits, "labelUnits");
			this.labelUnits.Name = "labelUnits";
			// 
			// radioButtonLandscape
			// 
			resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
			this.radioButtonLandscape.Name = "radioButtonLandscape";
			this.radioButtonLandscape.TabStop = true;
			this.radioButtonLandscape.UseVisualStyleBackColor = true;
			// 
			// radioButtonPortrait
			// 
			resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
			this.radioButtonPortrait.Name = "radioButtonPortrait";
			this.radioButtonPortrait.TabStop = true;
			this.radioButtonPortrait.UseVisualStyleBackColor = true;
			this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
			// 
			// comboBoxPageSize
			// 
			this.comboBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPageSize.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxPageSize, "comboBoxPageSize");
			this.comboBoxPageSize.Name = "comboBoxPageSize";
			this.comboBoxPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxPageSize_SelectedIndexChanged);
			// 
			// labelPageSize
			// 
			resources.ApplyResources(this.labelPageSize, "labelPageSize");
			this.labelPageSize.Name = "labelPageSize";
			// 
			// textBoxHeight
			// 
			resources.ApplyResources(this.textBoxHeight, "textBoxHeight");
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Leave += new System.EventHandler(this.textBoxHeight_Leave);
			this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxHeight_KeyPress);
			this.textBoxHeight.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxHeight_OnEnterKey);
			// 
			// textBoxWidth
			// 
			resources.ApplyResources(this.textBoxWidth, "textBoxWidth");
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Leave += new System.EventHandler(this.textBoxWidth_Leave);
			this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxWidth_KeyPress);
			this.textBoxWidth.OnEnterKey += new Mirilix.Utilities.GUI.TextBoxEnterKey.EnterKeyHandler(this.textBoxWidth_OnEnterKey);
			// 
			// labelHeight
			// 
			resources.ApplyResources(this.labelHeight, "labelHeight");
			this.labelHeight.Name = "labelHeight";
			// 
			// labelWidth
			// 
			resources.ApplyResources(this.labelWidth, "labelWidth");
			this.labelWidth.Name = "labelWidth";
			// 
			// buttonSetAsDefault
			// 
			resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
			this.buttonSetAsDefault.Name = "buttonSetAsDefault";
			this.buttonSetAsDefault.UseVisualStyleBackColor = true;
			this.buttonSetAsDefault.Click += new System.EventHandler(this.buttonSetAsDefault_Click);
			// 
			// openFileDialogImport
			// 
			this.openFileDialogImport.DefaultExt = "pdf";
			this.openFileDialogImport.FileName = "openFileDialogImport";
			resources.ApplyResources(this.openFileDialogImport, "openFileDialogImport");
			this.openFileDialogImport.Multiselect = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonSetAsDefault);
			this.Controls.Add(this.groupBoxPageSize);
			this.Controls.Add(this.groupBoxLocation);
			this.Name = "DialogInsertBlankPage";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.dialog_Closed);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxLocation, 0);
			this.Controls.SetChildIndex(this.groupBoxPageSize, 0);
			this.Controls.SetChildIndex(this.buttonSetAsDefault, 0);
			this.groupBoxLocation.ResumeLayout(false);
			this.groupBoxLocation.PerformLayout();
			this.groupBoxPageSize.ResumeLayout(false);
			this.groupBoxPageSize.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageCount)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
