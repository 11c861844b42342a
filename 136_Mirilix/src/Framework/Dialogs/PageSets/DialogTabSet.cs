/*
 * Hosts a set of pages as tabs in a fixed-size dialog with OK, Cancel and Apply buttons. On load
 * it sizes every page's user control to the largest page, grows the form to fit, wraps each page
 * in a TabPage, then calls each page's OnLoad and enters the selected page. Tab changes drive the
 * page callbacks: Selecting calls OnEnter and updates the header text, Deselected calls OnHide and
 * Selected calls OnShow. OK and Apply go through HandleApplyRequest and EvaluateDirtyFlag from the
 * base view, and closing lets the selected page veto a cancel before every page gets OnUnLoad.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Mirilix.Framework.Dialogs.PageSets
{
    public class DialogTabSet : PageView
    {
        private IContainer components;
        private Panel panelFooter;
        private Label labelFooterSeparator;
        protected Button buttonOK;
        protected Button buttonCancel;
        protected Button buttonApply;
        private Panel panelWalkthrough;
        private Label labelDescription;
        private Label labelInstruction;
        private Label labelWalkthroughSeparator;
        public Panel panelBody;
        /// <summary>
        /// Holds one TabPage per entry in Pages, added in Pages order, so a tab index is used
        /// directly as an index into Pages.
        /// </summary>
        private TabControl tabControlPages;

        /// <summary>
        /// InitializeComponent must run first, because the fields passed to the base initializers
        /// are null until it creates the controls.
        /// </summary>
        public DialogTabSet()
        {
            this.InitializeComponent();
            this.InitializeViewComponents(this.panelWalkthrough, this.labelInstruction, this.labelDescription);
            this.InitializeTabSetComponents(this.buttonOK, this.buttonCancel, this.buttonApply);
        }

        /// <summary>
        /// Widths and heights are maximised separately, so pages of 300x200 and 250x260 both become
        /// 300x260. The form is then sized to that page size plus the space the current layout puts
        /// around the body.
        /// </summary>
        public override void AutoSizeView()
        {
            this.Walkthrough.Visible = this.WalkthroughVisible;
            this.labelFooterSeparator.Visible = this.FooterSeparatorBarVisible;
            int width = this.Pages.Max(p => p.UserControl.Width);
            int height = this.Pages.Max(p => p.UserControl.Height);

            foreach (var page in this.Pages)
            {
                page.UserControl.Size = new Size(width, height);
            }

            //Calculate difference between the size we want in the view layer vs what Win Forms see's for layout.
            int preHeight = this.panelWalkthrough.Height + this.panelBody.Height + this.panelFooter.Height;
            int preWidth = this.panelWalkthrough.Width;

            //Resize this control so that the body is a multiple of the pages.
            height += this.Height - preHeight;
            // Adds back the walkthrough and footer heights that preHeight took out; the page
            // height, paddings and tab strip then stand in for the old body height.
            height += this.panelWalkthrough != null ? this.panelWalkthrough.Height : 0;
            height += this.panelFooter.Height;

            //Padding on body panel
            height += this.panelBody.Padding.Top;
            height += this.panelBody.Padding.Bottom;

            //Take into account the tabControl
            height += this.tabControlPages.ItemSize.Height;
            height += this.tabControlPages.Padding.Y;
            height += this.tabControlPages.Padding.Y;

            //border
            height += 2;

            // Only the walkthrough panel's width is measured, so the gap added here is the form
            // width minus that panel's width.
            width += this.Width - preWidth;

            //Padding on body panel
            width += this.panelBody.Padding.Left;
            width += this.panelBody.Padding.Right;

            //Take into account tabControl
            width += this.tabControlPages.Padding.X;

            //Border
            width += 3;

            this.Size = new Size(width, height);
        }

        /// <summary>
        /// An empty Pages throws here, before AutoSizeView, whose Max calls would otherwise throw
        /// on an empty sequence. Pages are sized before their user controls go into tabs, and every
        /// page gets OnLoad before the selected page gets OnEnter.
        /// </summary>
        private void DialogTabSet_Load(object sender, EventArgs e)
        {
            if (this.DesignMode) { return; }

            if (this.Pages.Count < 1)
            {
                throw new InvalidOperationException("At least one page is required before loading the tab set.");
            }

            this.AutoSizeView();
            this.EvaluateDirtyFlag();

            foreach (var page in this.Pages)
            {
                TabPage tp = new TabPage();
                tp.Text = page.Title;
                tp.Controls.Add(page.UserControl);
                tp.BackColor = Color.White;

                // A page whose PageEnabled is false still gets a tab, but the tab's contents are
                // disabled.
                tp.Enabled = page.PageEnabled;

                this.tabControlPages.TabPages.Add(tp);
            }

            foreach (var page in this.Pages)
            {
                page.OnLoad();
            }

            // Enters the initially selected page directly, doing here what
            // tabControlPages_Selecting does on later tab changes.
            this.Pages[this.tabControlPages.SelectedIndex].OnEnter();
            this.Instruction.Text = this.Pages[this.tabControlPages.SelectedIndex].InstructionText;
            this.Description.Text = this.Pages[this.tabControlPages.SelectedIndex].DescriptionText;
        }

        /// <summary>
        /// Only a Cancel result consults a page, and only the selected one; if OnCancel returns
        /// false the dialog stays open and DialogResult is cleared. Pages are unloaded only when
        /// the close goes ahead, so a vetoed cancel leaves every page loaded.
        /// </summary>
        private void DialogTabSet_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DesignMode) { return; }

            if (this.DialogResult == DialogResult.Cancel)
            {
                if (!this.Pages[this.tabControlPages.SelectedIndex].OnCancel())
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
        /// Calls OnShow for the initially selected page once the form is visible; later pages get
        /// OnShow from tabControlPages_Selected.
        /// </summary>
        private void DialogTabSet_Shown(object sender, EventArgs e)
        {
            if (this.DesignMode || this.Pages.Count == 0) { return; }
            this.Pages[this.tabControlPages.SelectedIndex].OnShow();
        }

        private void tabControlPages_Selected(object sender, TabControlEventArgs e)
        {
            if (this.DesignMode) { return; }
            this.Pages[e.TabPageIndex].OnShow();
        }

        private void tabControlPages_Deselected(object sender, TabControlEventArgs e)
        {
            if (this.DesignMode) { return; }
            this.Pages[e.TabPageIndex].OnHide();
        }

        /// <summary>
        /// Never sets e.Cancel, so a page cannot refuse to be selected through this handler.
        /// </summary>
        private void tabControlPages_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (this.DesignMode) { return; }
            this.Pages[e.TabPageIndex].OnEnter();
            this.Instruction.Text = this.Pages[e.TabPageIndex].InstructionText;
            this.Description.Text = this.Pages[e.TabPageIndex].DescriptionText;
        }

        /// <summary>
        /// With unsaved changes the dialog closes with OK only when HandleApplyRequest returns
        /// true, otherwise it stays open; without changes it closes at once.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (this.Dirty)
            {
                if (this.HandleApplyRequest())
                {
                    this.EvaluateDirtyFlag();
                    this.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The result of HandleApplyRequest is not checked, so EvaluateDirtyFlag runs either way
        /// and the dialog stays open.
        /// </summary>
        private void buttonApplay_Click(object sender, EventArgs e)
        {
            this.HandleApplyRequest();
            this.EvaluateDirtyFlag();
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
        /// Sizes and positions come from the resource file through ApplyResources. buttonCancel is
        /// both the form's CancelButton and carries DialogResult.Cancel, so Escape reaches
        /// FormClosing on the cancel path.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogTabSet));
            this.panelFooter = new System.Windows.Forms.Panel();
            this.labelFooterSeparator = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.panelWalkthrough = new System.Windows.Forms.Panel();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelInstruction = new System.Windows.Forms.Label();
            this.labelWalkthroughSeparator = new System.Windows.Forms.Label();
            this.panelBody = new System.Windows.Forms.Panel();
            this.tabControlPages = new System.Windows.Forms.TabControl();
            this.panelFooter.SuspendLayout();
            this.panelWalkthrough.SuspendLayout();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFooter
            // 
            this.panelFooter.Controls.Add(this.labelFooterSeparator);
            this.panelFooter.Controls.Add(this.buttonOK);
            this.panelFooter.Controls.Add(this.buttonCancel);
            this.panelFooter.Controls.Add(this.buttonApply);
            resources.ApplyResources(this.panelFooter, "panelFooter");
            this.panelFooter.Name = "panelFooter";
            // 
            // labelFooterSeparator
            // 
            this.labelFooterSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.labelFooterSeparator, "labelFooterSeparator");
            this.labelFooterSeparator.Name = "labelFooterSeparator";
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApplay_Click);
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
            // panelBody
            // 
            this.panelBody.Controls.Add(this.tabControlPages);
            resources.ApplyResources(this.panelBody, "panelBody");
            this.panelBody.Name = "panelBody";
            // 
            // tabControlPages
            // 
            resources.ApplyResources(this.tabControlPages, "tabControlPages");
            this.tabControlPages.Name = "tabControlPages";
            this.tabControlPages.SelectedIndex = 0;
            this.tabControlPages.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControlPages_Selecting);
            this.tabControlPages.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlPages_Selected);
            this.tabControlPages.Deselected += new System.Windows.Forms.TabControlEventHandler(this.tabControlPages_Deselected);
            // 
            // DialogTabSet
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelWalkthrough);
            this.Controls.Add(this.panelFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogTabSet";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogTabSet_FormClosing);
            this.Load += new System.EventHandler(this.DialogTabSet_Load);
            this.Shown += new System.EventHandler(this.DialogTabSet_Shown);
            this.panelFooter.ResumeLayout(false);
            this.panelWalkthrough.ResumeLayout(false);
            this.panelWalkthrough.PerformLayout();
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
