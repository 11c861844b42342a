/*
 * Runs a preferences dialog: a list box of page titles on the left picks which page's UserControl
 * is shown in the settings panel on the right. On Load, each page gets OnLoad, the Apply button is
 * enabled or disabled from the pages' dirty flags, the form is sized, and the page controls are
 * added with only the selected one visible. Changing the selection hides the old page and enters
 * and shows the new one. OK and Apply save through the base class's apply request, and closing the
 * form unloads every page.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Mirilix.Framework.Dialogs.PageSets {
	public class DialogPreferenceSet : PageView {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelFooter;
		private System.Windows.Forms.Label labelFooterSeparator;
		protected System.Windows.Forms.Button buttonOK;
		protected System.Windows.Forms.Button buttonCancel;
		protected System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Panel panelWalkthrough;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelInstruction;
		private System.Windows.Forms.Label labelWalkthroughSeparator;
		public System.Windows.Forms.Panel panelBody;
		private System.Windows.Forms.Panel panelPreferenceListBox;
		private System.Windows.Forms.ListBox listBoxPreferences;
		private System.Windows.Forms.Panel panelSettings;

		public DialogPreferenceSet() {
			InitializeComponent();
			InitializeViewComponents(panelWalkthrough, labelInstruction, labelDescription);
			// Registers the buttons with the base class; EvaluateDirtyFlag reads Apply, so this
			// must run before Load.
			InitializeTabSetComponents(buttonOK, buttonCancel, buttonApply);
		}

		/// <summary>
		/// Index of the page currently visible; starting at 0 makes the first page the one shown on
		/// load.
		/// </summary>
		private int m_nLastSelectedPage = 0;

		/// <summary>
		/// Method designed to auto size the{
		/// view to the largest of the pages.
		/// </summary>
		public override void AutoSizeView() {
			Walkthrough.Visible = WalkthroughVisible;
			labelFooterSeparator.Visible = FooterSeparatorBarVisible;

			// Max throws on an empty Pages list, which OnLoad rules out before calling this.
			int nX = Pages.Max(pPage => pPage.UserControl.Width);
			int nY = Pages.Max(pPage => pPage.UserControl.Height);

			foreach (Page pPage in Pages) {
				pPage.UserControl.Size = new Size(nX, nY);
			}

			int bottomPanelHeight = panelWalkthrough.Height + panelBody.Height + panelFooter.Height;
			int bottomPanelWidth = panelWalkthrough.Width;
			// Height minus the three panels' heights gives the form's non-panel overhead, which is
			// added back because Size, not ClientSize, is set.
			nY += (Walkthrough != null ? Walkthrough.Height : 0) + panelFooter.Height + (Height - bottomPanelHeight) +
				panelSettings.Padding.Top + panelSettings.Padding.Bottom + 1;
			// Example: largest page 400 wide, Width 416 and walkthrough panel 400 give 16 of
			// overhead; with a 120-wide list and 8+8 padding, the form becomes 552 wide.
			nX += (Width - bottomPanelWidth) + panelPreferenceListBox.Width + panelSettings.Padding.Left + panelSettings.Padding.Right;
			Size = new Size(nX, nY);
		}

		private void OnDrawItem(object sender, DrawItemEventArgs e) {
			if (DesignMode) return;

			BufferedGraphicsContext context = BufferedGraphicsManager.Current;
			// The item is drawn into an off-screen buffer and copied to the screen with one Render
			// call.
			BufferedGraphics buffer = context.Allocate(e.Graphics, e.Bounds);
			string s = listBoxPreferences.Items[e.Index].ToString();
			Brush b = new SolidBrush(e.ForeColor);
			StringFormat sf = StringFormat.GenericDefault;
			sf.LineAlignment = StringAlignment.Center;
			buffer.Graphics.Clear(e.BackColor);
			buffer.Graphics.DrawString(s, e.Font, b, e.Bounds, sf);
			buffer.Render(e.Graphics);
			b.Dispose();
			sf.Dispose();
			buffer.Dispose();
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e) {
			if (DesignMode) return;

			// Holds the previously shown page's index, which is replaced just below.
			int nNewIndex = m_nLastSelectedPage;
			m_nLastSelectedPage = listBoxPreferences.SelectedIndex;
			if (nNewIndex != m_nLastSelectedPage) {
				Pages[m_nLastSelectedPage].UserControl.Visible = true;
				Pages[nNewIndex].UserControl.Visible = false;
				Pages[nNewIndex].OnHide();
				Pages[m_nLastSelectedPage].OnEnter();
				labelInstruction.Text = Pages[m_nLastSelectedPage].InstructionText;
				labelDescription.Text = Pages[m_nLastSelectedPage].DescriptionText;
				Pages[m_nLastSelectedPage].OnShow();
			}
		}

		private void OnLoad(object sender, EventArgs e) {
			if (DesignMode) return;

			if (Pages.Count < 1)
				throw new InvalidOperationException("At least one page is required before loading the preference set.");

			foreach (Page pPage in Pages) {
				pPage.OnLoad();
			}

			// Apply is enabled only if at least one page is dirty.
			EvaluateDirtyFlag();

			// Sizing runs before the controls are added, so every page already has the common size
			// when placed.
			AutoSizeView();

			foreach (Page pPage in Pages) {
				listBoxPreferences.Items.Add(pPage.Title);
				panelSettings.Controls.Add(pPage.UserControl);
				pPage.UserControl.Location = new Point(panelSettings.Padding.Left, panelSettings.Padding.Top);
				pPage.UserControl.Visible = false;
			}

			// The index equals m_nLastSelectedPage, so the change handler swaps nothing; the next
			// lines show and enter the first page themselves, and OnShow waits for the Shown
			// event.
			listBoxPreferences.SelectedIndex = m_nLastSelectedPage;
			Pages[m_nLastSelectedPage].UserControl.Visible = true;
			Pages[m_nLastSelectedPage].OnEnter();
			labelInstruction.Text = Pages[m_nLastSelectedPage].InstructionText;
			labelDescription.Text = Pages[m_nLastSelectedPage].DescriptionText;
		}

		private void OnClosing(object sender, FormClosingEventArgs e) {
			if (DesignMode) return;

			foreach (Page pPage in Pages) {
				pPage.OnUnLoad();
			}
		}

		private void OK_Click(object sender, EventArgs e) {
			// With unsaved changes, the dialog closes only if every page's OnApply returns true.
			if (Dirty) {
				if (HandleApplyRequest())
					DialogResult = DialogResult.OK;
			} else
				DialogResult = DialogResult.OK;
		}

		private void Cancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		private void Apply_Click(object sender, EventArgs e) {
			// Saves without closing the dialog; a failed apply leaves every page's dirty flag as
			// it was.
			HandleApplyRequest();
		}

		private void OnShown(object sender, EventArgs e) {
			if (DesignMode)
				return;

			//Let the page know it is visible
			Pages[m_nLastSelectedPage].OnShow();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls from resources and wires the click, draw, selection, load, shown and
		/// closing handlers the methods above depend on.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPreferenceSet));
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
			this.panelSettings = new System.Windows.Forms.Panel();
			this.panelPreferenceListBox = new System.Windows.Forms.Panel();
			this.listBoxPreferences = new System.Windows.Forms.ListBox();
			this.panelFooter.SuspendLayout();
			this.panelWalkthrough.SuspendLayout();
			this.panelBody.SuspendLayout();
			this.panelPreferenceListBox.SuspendLayout();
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
			this.buttonOK.Click += new System.EventHandler(this.OK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.Apply_Click);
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
			this.panelBody.Controls.Add(this.panelSettings);
			this.panelBody.Controls.Add(this.panelPreferenceListBox);
			resources.ApplyResources(this.panelBody, "panelBody");
			this.panelBody.Name = "panelBody";
			// 
			// panelSettings
			// 
			resources.ApplyResources(this.panelSettings, "panelSettings");
			this.panelSettings.Name = "panelSettings";
			// 
			// panelPreferenceListBox
			// 
			this.panelPreferenceListBox.Controls.Add(this.listBoxPreferences);
			resources.ApplyResources(this.panelPreferenceListBox, "panelPreferenceListBox");
			this.panelPreferenceListBox.Name = "panelPreferenceListBox";
			// 
			// listBoxPreferences
			// 
			resources.ApplyResources(this.listBoxPreferences, "listBoxPreferences");
			this.listBoxPreferences.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBoxPreferences.FormattingEnabled = true;
			this.listBoxPreferences.Name = "listBoxPreferences";
			this.listBoxPreferences.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawItem);
			this.listBoxPreferences.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
			// 
			// DialogPreferenceSet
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
			this.Name = "DialogPreferenceSet";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.Shown += new System.EventHandler(this.OnShown);
			this.panelFooter.ResumeLayout(false);
			this.panelWalkthrough.ResumeLayout(false);
			this.panelWalkthrough.PerformLayout();
			this.panelBody.ResumeLayout(false);
			this.panelPreferenceListBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
