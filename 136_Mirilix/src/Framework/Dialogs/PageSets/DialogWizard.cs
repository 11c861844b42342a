/*
 * Steps through a list of pages one at a time in a fixed-size dialog with Back, Next and Cancel
 * buttons. On load it sizes every page to the largest one, places all user controls in the body
 * panel, calls each page's OnLoad and shows the page at index 0. Next and Back first ask the
 * current page through OnNext or OnBack, skip pages whose PageEnabled is false, call OnHide on the
 * page being left and then NewCurrentPage for the new one. Next on the last position closes with
 * OK, and closing lets the current page veto a cancel before every page gets OnUnLoad.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Mirilix.Framework.Dialogs.PageSets
{
    public class DialogWizard : PageView
    {
        private IContainer components;
        private Panel panelFooter;
        protected Button buttonCancel;
        protected Button buttonBack;
        private Label labelFooterSeparator;
        protected Button buttonNext;
        public Panel panelBody;
        private Panel panelWalkthrough;
        private Label labelDescription;
        private Label labelInstruction;
        private Label labelWalkthroughSeparator;
        /// <summary>
        /// Index into Pages of the page now shown; only Back and Next change it, and they move it
        /// only to a page whose PageEnabled was true at that moment.
        /// </summary>
        private int currentPageIndex = 0;

        public DialogWizard()
        {
            this.InitializeComponent();
            this.InitializeViewComponents(this.panelWalkthrough, this.labelInstruction, this.labelDescription);
            this.InitializeWizardComponents(this.buttonNext, this.buttonBack, this.buttonCancel);
        }

        private bool AtTheBeginning()
        {
            return this.currentPageIndex == 0;
        }

        private bool AtTheEnd()
        {
            // Tests the last position in Pages regardless of PageEnabled, so disabled pages after
            // the current one keep this false.
            return this.currentPageIndex == this.Pages.Count - 1;
        }

        private bool InTheMiddle()
        {
            // True only with a page on both sides; with one or two pages it is never true.
            return this.currentPageIndex > 0 && this.currentPageIndex < this.Pages.Count - 1;
        }

        /// <summary>
        /// Sizes pages as the tab set does, every page taking the largest width and the largest
        /// height. The form height is the page height plus the walkthrough and footer heights, plus
        /// the form height outside its panels, plus 1. No body padding or tab strip is counted,
        /// since the pages sit directly in panelBody.
        /// </summary>
        public override void AutoSizeView()
        {
            this.Walkthrough.Visible = this.WalkthroughVisible;
            this.labelFooterSeparator.Visible = this.FooterSeparatorBarVisible;
            int width = Pages.Max(p => p.UserControl.Width);
            int height = Pages.Max(p => p.UserControl.Height);

            foreach (var page in Pages)
            {
                page.UserControl.Size = new Size(width, height);
            }

            //Calculate difference between the size we want in the view layer vs what Win Forms see's for layout.
            int preHeight = this.panelWalkthrough.Height + this.panelBody.Height + this.panelFooter.Height;
            int preWidth = this.panelWalkthrough.Width;

            //Resize this control so that the body is a multiple of the pages.
            height += this.Walkthrough != null ? this.Walkthrough.Height : 0;
            height += this.panelFooter.Height;
            height += this.Height - preHeight;
            height += 1;

            width += this.Width - preWidth;

            this.Size = new Size(width, height);
        }

        /// <summary>
        /// Enters the current page.
        /// </summary>
        private void NewCurrentPage()
        {
            // OnEnter runs before the header text is read, so the labels show whatever text the
            // page holds after OnEnter.
            this.Pages[this.currentPageIndex].OnEnter();

            // Layout stays suspended while one control is shown and the rest are hidden; OnShow
            // runs only after layout resumes.
            this.SuspendLayout();

            this.Pages[this.currentPageIndex].UserControl.Visible = true;
            this.Instruction.Text = this.Pages[this.currentPageIndex].InstructionText;
            this.Description.Text = this.Pages[this.currentPageIndex].DescriptionText;

            foreach (var page in this.Pages)
            {
                // Compares by reference, so only the current page's control stays visible.
                if (page != this.Pages[this.currentPageIndex])
                {
                    page.UserControl.Visible = false;
                }
            }

            this.ResumeLayout();

            this.Pages[this.currentPageIndex].OnShow();
        }

        /// <summary>
        /// Uses the same veto rule as the tab set, asking the page at currentPageIndex.
        /// </summary>
        private void DialogWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DesignMode) { return; }

            if (this.DialogResult == DialogResult.Cancel)
            {
                if (!this.Pages[this.currentPageIndex].OnCancel())
                {
                    e.Cancel = true;
                    this.DialogResult = DialogResult.None;
                }
            }

            if (!e.Cancel)
            {
                foreach (var page in this.Pages)
                {
                    page.OnUnLoad();
                }
            }
        }

        /// <summary>
        /// User controls are added to panelBody only after AutoSizeView has sized them.
        /// NewCurrentPage shows page 0 even when its PageEnabled is false, since this method does
        /// not check it.
        /// </summary>
        private void DialogWizard_Load(object sender, EventArgs e)
        {
            if (this.DesignMode) { return; }

            if (this.Pages.Count < 1)
            {
                throw new InvalidOperationException("At least one page is required before loading the wizard.");
            }

            this.AutoSizeView();

            foreach (var page in this.Pages)
            {
                this.panelBody.Controls.Add(page.UserControl);
            }

            foreach (var page in this.Pages)
            {
                page.OnLoad();
            }

            this.NewCurrentPage();
        }

        /// <summary>
        /// If OnBack returns false the wizard stays put. Otherwise it walks back to the nearest
        /// enabled page and throws if there is none. Example: at index 3 with page 2 disabled, it
        /// calls OnHide on page 3 and moves to 1.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            int indx = this.currentPageIndex;
            if (this.Pages[indx].OnBack())
            {
                while (--indx >= 0)
                {
                    if (this.Pages[indx].PageEnabled)
                    {
                        // currentPageIndex still names the old page here, so OnHide goes to the
                        // page being left.
                        this.Pages[currentPageIndex].OnHide(); 
                        this.currentPageIndex = indx;
                        this.NewCurrentPage();

                        return;
                    }
                }

                throw new InvalidOperationException("There are no more \"Back\" pages. Make sure that the wizard has a" +
                    " start page with it's \"Back\" button disabled or hidden.");
            }
        }

        /// <summary>
        /// On the last position, an accepted OnNext closes with OK instead of moving. Otherwise it
        /// scans forward for an enabled page. Example: with four pages, at index 1 with pages 2 and
        /// 3 disabled, it throws, because AtTheEnd is false at index 1.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            int indx = this.currentPageIndex;
            if (this.Pages[indx].OnNext())
            {
                if (this.AtTheEnd())
                {
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    while (++indx < this.Pages.Count)
                    {
                        if (this.Pages[indx].PageEnabled)
                        {
                            this.Pages[currentPageIndex].OnHide(); 
                            this.currentPageIndex = indx;
                            this.NewCurrentPage();

                            return;
                        }
                    }
                 
                    throw new InvalidOperationException("There are no more \"Next\" pages. Make sure that the wizard" + 
                        " has a \"Final\" page.");
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes come from the resource file. This method sets no AcceptButton or CancelButton and
        /// wires no Shown handler, since NewCurrentPage calls OnShow itself.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogWizard));
            this.panelFooter = new System.Windows.Forms.Panel();
            this.labelFooterSeparator = new System.Windows.Forms.Label();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelBody = new System.Windows.Forms.Panel();
            this.panelWalkthrough = new System.Windows.Forms.Panel();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelInstruction = new System.Windows.Forms.Label();
            this.labelWalkthroughSeparator = new System.Windows.Forms.Label();
            this.panelFooter.SuspendLayout();
            this.panelWalkthrough.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFooter
            // 
            this.panelFooter.Controls.Add(this.labelFooterSeparator);
            this.panelFooter.Controls.Add(this.buttonBack);
            this.panelFooter.Controls.Add(this.buttonNext);
            this.panelFooter.Controls.Add(this.buttonCancel);
            resources.ApplyResources(this.panelFooter, "panelFooter");
            this.panelFooter.Name = "panelFooter";
            // 
            // labelFooterSeparator
            // 
            this.labelFooterSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelFooterSeparator, "labelFooterSeparator");
            this.labelFooterSeparator.Name = "labelFooterSeparator";
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelBody
            // 
            resources.ApplyResources(this.panelBody, "panelBody");
            this.panelBody.Name = "panelBody";
            // 
            // panelWalkthrough
            // 
            this.panelWalkthrough.BackColor = System.Drawing.Color.White;
            this.panelWalkthrough.Controls.Add(this.labelDescription);
            this.panelWalkthrough.Controls.Add(this.labelInstruction);
            this.panelWalkthrough.Controls.Add(this.labelWalkthroughSeparator);
            resources.ApplyResources(this.panelWalkthrough, "panelWalkthrough");
            this.panelWalkthrough.Name = "panelWalkthrough";
            // 
            // labelDescription
            // 
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Name = "labelDescription";
            // 
            // labelInstruction
            // 
            resources.ApplyResources(this.labelInstruction, "labelInstruction");
            this.labelInstruction.Name = "labelInstruction";
            // 
            // labelWalkthroughSeparator
            // 
            this.labelWalkthroughSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelWalkthroughSeparator, "labelWalkthroughSeparator");
            this.labelWalkthroughSeparator.Name = "labelWalkthroughSeparator";
            // 
            // DialogWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelFooter);
            this.Controls.Add(this.panelWalkthrough);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogWizard_FormClosing);
            this.Load += new System.EventHandler(this.DialogWizard_Load);
            this.panelFooter.ResumeLayout(false);
            this.panelWalkthrough.ResumeLayout(false);
            this.panelWalkthrough.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
