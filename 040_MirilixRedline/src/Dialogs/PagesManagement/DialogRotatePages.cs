/*
 * A rotate-pages dialog built on DialogPageManBase. Init picks the direction entry from an earlier
 * rotation in degrees, sets defaults for the filter combos and draws the preview label. The
 * navigation buttons, the batch button and the range link each change the base class's current
 * document item or page choice, then call RefreshDisplay. On OK, Rotate copies the combo choices
 * into the current item's filters and stops if no item has any pages. If temporary documents are
 * present it asks for confirmation first, then turns the listed pages of each non-empty item
 * inside a document transaction and a priority lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Mirilix.Redline.Tools.Support;
using DradeZa;
using Mirilix.Publish;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    /// <summary>
    /// DialogRotatePages
    /// </summary>
    public class DialogRotatePages : DialogPageManBase
    {
        private System.ComponentModel.IContainer components;
        private static int kAppUniqueID = DradeZa.UniqueID.Get();

        /// <summary>
        /// Numbered as quarter turns; RotatePages turns a page by 90, 180 or 270 degrees for the
        /// non-zero members, while Degrees0 matches no case there and leaves pages as they are.
        /// </summary>
        public enum PageRotationEnum { Degrees0 = 0, Degrees90 = 1, Degrees180 = 2, Degrees270 = 3 };

        #region Windows Form Designer generated code

        private Label labelDirection;
        private ComboBox comboBoxDirection;
        private GroupBox groupBoxPageRange;
        private ComboBox comboBoxPageOrientation;
        private ComboBox comboBoxEvenOdd;
        private Label labelPageRotate;
        private GroupBox groupBoxPageFilter;
        private Label labelPreviewFileName;
        private LinkLabel linkLabelPreviewPageRange;
        private Panel panelNavigation;
        private System.Windows.Forms.ToolStrip toolStripNavigation;
        private ToolStripButton toolStripButtonFirst;
        private ToolStripButton toolStripButtonLast;
        private ToolTip m_oToolTip;
        private Button buttonBatch;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides building this dialog's own controls, it applies resources to controls inherited
        /// from the base class and wires the inherited OK button to buttonOK_Click. Each
        /// SetChildIndex(..., 0) call moves that control to the front of the z-order, so the last
        /// control moved ends up in front of the others.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogRotatePages));
            this.labelDirection = new System.Windows.Forms.Label();
            this.comboBoxDirection = new System.Windows.Forms.ComboBox();
            this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
            this.labelPreviewFileName = new System.Windows.Forms.Label();
            this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
            this.panelNavigation = new System.Windows.Forms.Panel();
            this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
            this.comboBoxPageOrientation = new System.Windows.Forms.ComboBox();
            this.comboBoxEvenOdd = new System.Windows.Forms.ComboBox();
            this.labelPageRotate = new System.Windows.Forms.Label();
            this.groupBoxPageFilter = new System.Windows.Forms.GroupBox();
            this.m_oToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonBatch = new System.Windows.Forms.Button();
            this.groupBoxPageRange.SuspendLayout();
            this.panelNavigation.SuspendLayout();
            this.toolStripNavigation.SuspendLayout();
            this.groupBoxPageFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPagesOf
            // 
            resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
            // 
            // textBoxEndPage
            // 
            resources.ApplyResources(this.textBoxEndPage, "textBoxEndPage");
            // 
            // labelPageTo
            // 
            resources.ApplyResources(this.labelPageTo, "labelPageTo");
            // 
            // textBoxStartPage
            // 
            resources.ApplyResources(this.textBoxStartPage, "textBoxStartPage");
            // 
            // radioButtonPages
            // 
            resources.ApplyResources(this.radioButtonPages, "radioButtonPages");
            // 
            // radioButtonSelectedPages
            // 
            resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
            // 
            // radioButtonAllPages2
            // 
            resources.ApplyResources(this.radioButtonAllPages2, "radioButtonAllPages2");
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
            // labelDirection
            // 
            resources.ApplyResources(this.labelDirection, "labelDirection");
            this.labelDirection.Name = "labelDirection";
            // 
            // comboBoxDirection
            // 
            this.comboBoxDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDirection.FormattingEnabled = true;
            this.comboBoxDirection.Items.AddRange(new object[] {
            resources.GetString("comboBoxDirection.Items"),
            resources.GetString("comboBoxDirection.Items1"),
            resources.GetString("comboBoxDirection.Items2")});
            resources.ApplyResources(this.comboBoxDirection, "comboBoxDirection");
            this.comboBoxDirection.Name = "comboBoxDirection";
            // 
            // groupBoxPageRange
            // 
            this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
            this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
            this.groupBoxPageRange.Controls.Add(this.panelNavigation);
            this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
            this.groupBoxPageRange.Controls.Add(this.textBoxEndPage);
            this.groupBoxPageRange.Controls.Add(this.labelPageTo);
            this.groupBoxPageRange.Controls.Add(this.textBoxStartPage);
            this.groupBoxPageRange.Controls.Add(this.radioButtonPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
            this.groupBoxPageRange.Controls.Add(this.radioButtonAllPages2);
            resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
            this.groupBoxPageRange.Name = "groupBoxPageRange";
            this.groupBoxPageRange.TabStop = false;
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonAllPages2, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonPages, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.textBoxStartPage, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPageTo, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.textBoxEndPage, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPagesOf, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.panelNavigation, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.linkLabelPreviewPageRange, 0);
            this.groupBoxPageRange.Controls.SetChildIndex(this.labelPreviewFileName, 0);
            // 
            // labelPreviewFileName
            // 
            this.labelPreviewFileName.AutoEllipsis = true;
            resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
            this.labelPreviewFileName.Name = "labelPreviewFileName";
            // 
            // linkLabelPreviewPageRange
            // 
            resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
            this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
            this.linkLabelPreviewPageRange.TabStop = true;
            this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelPageRange_LinkClicked);
            // 
            // panelNavigation
            // 
            this.panelNavigation.Controls.Add(this.toolStripNavigation);
            resources.ApplyResources(this.panelNavigation, "panelNavigation");
            this.panelNavigation.Name = "panelNavigation";
            // 
            // toolStripNavigation
            // 
            resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
            this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
            this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonFirst,
            this.toolStripButtonLast});
            this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripNavigation.Name = "toolStripNavigation";
            this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonFirst
            // 
            this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFirst.Image = global::Mirilix.Redline.Properties.Resources.GoFirstPage;
            resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
            this.toolStripButtonFirst.Name = "toolStripButtonFirst";
            this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
            // 
            // toolStripButtonLast
            // 
            this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLast.Image = global::Mirilix.Redline.Properties.Resources.GoLastPage;
            resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
            this.toolStripButtonLast.Name = "toolStripButtonLast";
            this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
            // 
            // comboBoxPageOrientation
            // 
            this.comboBoxPageOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPageOrientation.FormattingEnabled = true;
            this.comboBoxPageOrientation.Items.AddRange(new object[] {
            resources.GetString("comboBoxPageOrientation.Items"),
            resources.GetString("comboBoxPageOrientation.Items1"),
            resources.GetString("comboBoxPageOrientation.Items2")});
            resources.ApplyResources(this.comboBoxPageOrientation, "comboBoxPageOrientation");
            this.comboBoxPageOrientation.Name = "comboBoxPageOrientation";
            // 
            // comboBoxEvenOdd
            // 
            this.comboBoxEvenOdd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEvenOdd.FormattingEnabled = true;
            this.comboBoxEvenOdd.Items.AddRange(new object[] {
            resources.GetString("comboBoxEvenOdd.Items"),
            resources.GetString("comboBoxEvenOdd.Items1"),
            resources.GetString("comboBoxEvenOdd.Items2")});
            resources.ApplyResources(this.comboBoxEvenOdd, "comboBoxEvenOdd");
            this.comboBoxEvenOdd.Name = "comboBoxEvenOdd";
            // 
            // labelPageRotate
            // 
            resources.ApplyResources(this.labelPageRotate, "labelPageRotate");
            this.labelPageRotate.Name = "labelPageRotate";
            // 
            // groupBoxPageFilter
            // 
            this.groupBoxPageFilter.Controls.Add(this.comboBoxPageOrientation);
            this.groupBoxPageFilter.Controls.Add(this.comboBoxEvenOdd);
            this.groupBoxPageFilter.Controls.Add(this.labelPageRotate);
            resources.ApplyResources(this.groupBoxPageFilter, "groupBoxPageFilter");
            this.groupBoxPageFilter.Name = "groupBoxPageFilter";
            this.groupBoxPageFilter.TabStop = false;
            // 
            // buttonBatch
            // 
            resources.ApplyResources(this.buttonBatch, "buttonBatch");
            this.buttonBatch.Name = "buttonBatch";
            this.buttonBatch.UseVisualStyleBackColor = true;
            this.buttonBatch.Click += new System.EventHandler(this.buttonBatch_Click);
            // 
            // DialogRotatePages
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonBatch);
            this.Controls.Add(this.labelDirection);
            this.Controls.Add(this.comboBoxDirection);
            this.Controls.Add(this.groupBoxPageRange);
            this.Controls.Add(this.groupBoxPageFilter);
            this.Name = "DialogRotatePages";
            this.Controls.SetChildIndex(this.groupBoxPageFilter, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
            this.Controls.SetChildIndex(this.radioButtonCurrentPage, 0);
            this.Controls.SetChildIndex(this.groupBoxPageRange, 0);
            this.Controls.SetChildIndex(this.comboBoxDirection, 0);
            this.Controls.SetChildIndex(this.labelDirection, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonBatch, 0);
            this.groupBoxPageRange.ResumeLayout(false);
            this.groupBoxPageRange.PerformLayout();
            this.panelNavigation.ResumeLayout(false);
            this.panelNavigation.PerformLayout();
            this.toolStripNavigation.ResumeLayout(false);
            this.toolStripNavigation.PerformLayout();
            this.groupBoxPageFilter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region DialogRotatePages

        public DialogRotatePages()
        {
            InitializeComponent();

            // Applied after InitializeComponent so these values override the designer's System
            // render mode; assigning a Renderer switches the ToolStrip to custom rendering.
            toolStripNavigation.BackColor  = Color.FromKnownColor(KnownColor.Control);
            toolStripNavigation.Renderer = new Mirilix.Utilities.GUI.Support.FormsUtil.NorraReltripRenderer();
        }

        /// <summary>
        /// Returns false after calling CleanUp if the base Init rejects the arguments; otherwise it
        /// fills the combos and draws the preview, then returns true.
        /// </summary>
        internal bool Init(Redline pRedline, DradeZa.Document pDocument, int pPageCount, List<int> pPageList, int pRotateBy)
        {
            if (!base.Init(pRedline, pDocument, pPageCount, pPageList))
            {
                CleanUp();
                return false;
            }
            Text = Mirilix.Redline.Properties.Resources.RotatePages;

            // Adding 360 before the modulo brings small negative rotations into range: -90 becomes
            // 270 and selects index 2, and 450 becomes 90. Below -360 the result stays negative,
            // so -450 gives -90, falls to default, and selects 90 degrees.
            switch ((pRotateBy + 360) % 360)
            {
                case 90:
                    comboBoxDirection.SelectedIndex = 0;
                    break;
                case 180:
                    comboBoxDirection.SelectedIndex = 1;
                    break;
                case 270:
                    comboBoxDirection.SelectedIndex = 2;
                    break;
                default:
                    comboBoxDirection.SelectedIndex = 0;
                    break;
            }

            // These defaults line up with Rotate, where even/odd index 0 and orientation index 2
            // both fall through to All and Both.
            comboBoxEvenOdd.SelectedIndex = 0;
            comboBoxPageOrientation.SelectedIndex = 2;

            // With no page list, the all-pages choice starts checked.
            if (pPageList == null)
                radioButtonAllPages2.Checked = true;

            RefreshDisplay();

            return true;
        }

        protected override void RefreshDisplay()
        {
            StringBuilder tmpStringBuild = new StringBuilder();
            tmpStringBuild.Append(Mirilix.Redline.Properties.Resources.LabelPreview);
            tmpStringBuild.Append(" [ ");
            tmpStringBuild.Append(DocItemIndex + 1);
            tmpStringBuild.Append(' ');
            tmpStringBuild.Append(Mirilix.Redline.Properties.Resources.LabelOf);
            tmpStringBuild.Append(' ');
            tmpStringBuild.Append(DocItemListCount);
            tmpStringBuild.Append(" ] :  ");
            tmpStringBuild.Append(Path.GetFileName(m_oCurrentDocItem.FileName));

            linkLabelPreviewPageRange.Text = Mirilix.Utilities.GUI.Support.FormsUtil.ParsePageListToRanges(m_oCurrentDocItem.Pages, Mirilix.Redline.Properties.Resources.LabelPage, ")");
            labelPreviewFileName.Text = tmpStringBuild.ToString();
            m_oToolTip.SetToolTip(labelPreviewFileName, m_oCurrentDocItem.FileName);

            // The buttons follow the base class's position in the item list, so at either end the
            // button for that direction is greyed out.
            toolStripButtonFirst.Enabled = DocItemListCanGoPrevious;
            toolStripButtonLast.Enabled = DocItemListCanGoNext;

            base.RefreshDisplay();
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open when Rotate refuses.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (!Rotate())
                DialogResult = DialogResult.None;
        }

        /// <summary>
        /// Returns true only after rotating every non-empty item. It returns false, with
        /// DialogResult set to None, when there are no pages or the temporary-file warning is not
        /// confirmed.
        /// </summary>
        internal bool Rotate()
        {
            //Set rotation
            PageRotationEnum tmpRotationFlag = PageRotationEnum.Degrees0;
            // Index 0/1/2 maps to 90/180/270, and the value is saved as LastPageRotation in the
            // same degrees that Init's switch accepts. With no selection (-1) the flag stays
            // Degrees0 and no page is turned.
            switch (comboBoxDirection.SelectedIndex)
            {
                case 0: // 90 deg
                    tmpRotationFlag = PageRotationEnum.Degrees90;
                    DradeZa.PreferenceKeg.LastPageRotation = 90;
                    break;
                case 1: // 180 deg
                    tmpRotationFlag = PageRotationEnum.Degrees180;
                    DradeZa.PreferenceKeg.LastPageRotation = 180;
                    break;
                case 2: // 270 deg
                    tmpRotationFlag = PageRotationEnum.Degrees270;
                    DradeZa.PreferenceKeg.LastPageRotation = 270;
                    break;
            }

            //Set odd/even/all
            m_oCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.All;
            // The filter is reset to All first, so index 0 or no selection keeps every page.
            switch (comboBoxEvenOdd.SelectedIndex)
            {
                case 1: // Even pages
                    m_oCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Even;
                    break;
                case 2: // Odd pages
                    m_oCurrentDocItem.PageRangeFilter = PageRangeDocItem.PageRangeFilterEnum.Odd;
                    break;
            }

            //Set LSP/Size
            m_oCurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Both;
            // Index 0 is Landscape and 1 is Portrait; any other index leaves Both.
            switch (comboBoxPageOrientation.SelectedIndex)
            {
                case 0: // Landscape
                    m_oCurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Landscape;
                    break;
                case 1: // Portrait
                    m_oCurrentDocItem.PageRangeFilterSize = PageRangeDocItem.PageRangeFilterSizeEnum.Portrait;
                    break;
            }

            #region Calc number of pages
            // Sums pages over all items. For example, items holding 3 and 0 pages give 3, so
            // rotation goes ahead and the empty item is skipped in the loop below.
            int tmpNumberOfPages = 0;
            foreach (PageRangeDocItem tmpDocItem in DocItemList)
            {
                tmpNumberOfPages += tmpDocItem.Pages.Count;
            }

            #endregion
            #region If no pages at all, alert user and return false
            if (tmpNumberOfPages == 0)
            {
                DialogMessage tmpDlg = new DialogMessage(m_oRedline, DialogMessage.DialogMessageEnum.Msg);
                tmpDlg.Statement = Mirilix.Redline.Properties.Resources.DlgMsgNoPagesForRot;

                // A visible dialog owns the message. Otherwise the Redline window owns it and
                // CleanUp runs before returning.
                if (this.Visible)
                {
                    tmpDlg.ShowDialog(this);
                }
                else
                {
                    tmpDlg.ShowDialog(m_oRedline);
                    CleanUp();
                }
                tmpDlg.Dispose();

                DialogResult = DialogResult.None;

                return false;
            }
            #endregion

            #region Changes to temporary files warning
            // Only an OK answer to the shared warning lets rotation continue; any other answer
            // leaves the dialog open.
            if (TmpDocuments.Count > 0)
            {
                DialogResult tmpDialogResult =
                    m_oRedline.DialogManager.ShowDialog(
                        DialogMessage.DialogMessageEnum.Msg,
                        Mirilix.Redline.Properties.Resources.TmpDocumentNotUpdatedWarning,
                        "RotateMuiltiModMsg", true);

                if (tmpDialogResult != DialogResult.OK)
                {
                    DialogResult = DialogResult.None;
                    return false;
                }
            }
            #endregion

            foreach (PageRangeDocItem tmpDocItem in DocItemList)
            {
                if (tmpDocItem.Pages.Count == 0)
                    continue;

                DradeZa.Document tmpDoc = tmpDocItem.Document;
                List<int> tmpPageList = tmpDocItem.Pages;
                string name = Mirilix.Redline.Properties.Resources.RotatePages;

                // The finally block ends the transaction even if RotatePages throws, so a failure
                // never leaves a document with an open transaction.
                tmpDoc.TransactionStart(name, DocTransRebuildEnum.DOC_TRANS_REBUILD_FONTS);

                try
                {
                    RotatePages(tmpDoc, tmpPageList, tmpRotationFlag);
                }
                finally
                {
                    tmpDoc.TransactionEnd();
                }
            }

            CleanUp();

            return true;
        }

        /// <summary>
        /// Does nothing for a null document. It takes the priority lock over the listed pages and
        /// releases it in finally with the same value. Pages the Pages indexer returns as null are
        /// skipped, and each page is turned relative to its current rotation.
        /// </summary>
        private static void RotatePages(DradeZa.Document pDocument, List<int> pPageList, PageRotationEnum pRotationFlag)
        {
            if (pDocument == null) return;

            DradeZa.Pages pPages = pDocument.DocCatalog.Pages;

            try
            {
                pDocument.PriorityLockEnter(1f, pPageList, true);

                DradeZa.Page tmpPage;
                foreach (int pageNum in pPageList)
                {
                    tmpPage = pPages[pageNum];
                    if (tmpPage == null)
                        continue;

                    switch (pRotationFlag)
                    {
                        case PageRotationEnum.Degrees90:
                            tmpPage.RotateBy(90);
                            break;
                        case PageRotationEnum.Degrees180:
                            tmpPage.RotateBy(180);
                            break;
                        case PageRotationEnum.Degrees270:
                            tmpPage.RotateBy(270);
                            break;
                    }
                }
            }
            finally
            {
                pDocument.PriorityLockExit(1f);
            }
        }

        /// <summary>
        /// The button steps back one item through DocItemPrevious, not to the first item, then
        /// redraws.
        /// </summary>
        private void toolStripButtonFirst_Click(object sender, EventArgs e)
        {
            DocItemPrevious();
            RefreshDisplay();
        }

        /// <summary>
        /// The button steps forward one item through DocItemNext, not to the last item.
        /// </summary>
        private void toolStripButtonLast_Click(object sender, EventArgs e)
        {
            DocItemNext();
            RefreshDisplay();
        }

        /// <summary>
        /// Calls ShowPageRange with its first flag true, then refreshes so the label, link text and
        /// buttons match the result.
        /// </summary>
        private void buttonBatch_Click(object sender, EventArgs e)
        {
            ShowPageRange(this, true, false);
            RefreshDisplay();
        }

        /// <summary>
        /// Same as the batch button, except ShowPageRange gets false as its first flag.
        /// </summary>
        private void linkLabelPageRange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowPageRange(this, false, false);
            RefreshDisplay();
        }
        #endregion
    }
}
