/*
 * A batch dialog for overlaying pages, built on the shared page-match dialog, that puts a color
 * button beside each column of the matched-pages list. Each button opens a color drop-down that
 * writes one of two color fields, and RefreshDisplay paints those fields back onto the buttons.
 * DoBatchOperation reads the colors from the buttons and initialises the layer items with them
 * before the OverlayPagesManager runs the overlay. EditDefaults reloads both colors from
 * preferences once the defaults dialog is accepted.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.Layers;
using DradeZa;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Windows.Dialogs.OverlayPages
{
    public class DialogBatchOverlayPages2 : DialogBatchPageMatchBase2
    {
		/// <summary>
		/// Created last in the constructor and used only by DoBatchOperation to run the overlay.
		/// </summary>
		private OverlayPagesManager oOverlayPagesManager;
		/// <summary>
		/// Shown on buttonColorCurrent; loaded from OverlayPagesColor1 and changed by that button's
		/// drop-down.
		/// </summary>
		private Color colorOverlayTo;
		/// <summary>
		/// Shown on buttonColorNew; loaded from OverlayPagesColor2 and changed by that button's
		/// drop-down.
		/// </summary>
		private Color colorOverlayFrom;
        private IContainer components = null;

		private Button buttonColorCurrent;
		private Button buttonColorNew;

		public DialogBatchOverlayPages2(BatchMatchManager pBatchMatchManager, BatchMatchTypeEnu pMatchType, bool pSetsMode = false)
            : base(pBatchMatchManager, pMatchType)
        {
            InitializeComponent();            
            Text = Properties.Resources.StrBatch + " " + Properties.Resources.StrFeatureBatchOverlayPages;
            // The base constructor has already run at this point, so any use of m_bSetsMode inside
            // it sees the default value.
            m_bSetsMode = pSetsMode;

			// Preferences hold ARGB ints, converted through BBColor to GDI colors; the buttons
			// keep their designer colors until RefreshDisplay or EditDefaults paints them.
			colorOverlayTo = WinExtentions.ToGDIColor(BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1));
			colorOverlayFrom = WinExtentions.ToGDIColor(BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2));

			// The "New" button edits colorOverlayFrom and the "Current" button edits
			// colorOverlayTo.
			ColorDropDown.AttachButton(buttonColorNew, false, true, false, SetOverlayFromColor);
			ColorDropDown.AttachButton(buttonColorCurrent, false, true, false, SetOverlayToColor);

          	bool autoStart = false;
            if (m_bSetsMode)
            {
                // With exactly one entry in the match list, the title loses its batch prefix and
                // autoStart is passed to the manager.
                if (pBatchMatchManager.PageMatchList.Count == 1)
                {
                    Text = Properties.Resources.StrFeatureBatchOverlayPages;
                    autoStart = true;
                }

                buttonBack.Enabled = false;
                buttonBack.Visible = false;
            }
			oOverlayPagesManager = new OverlayPagesManager(pBatchMatchManager, autoStart);

        }


        /// <summary>
        /// Stacks each color button above the up, down and delete buttons of its own column next to
        /// the list.
        /// </summary>
        protected override void LayoutButtons()
		{
            FormsUtil.LayoutVerticalButtons(listViewMatchedPages
					, buttonColorCurrent
					, buttonUpCurrent
					, buttonDownCurrent
					, buttonDeleteCurrent);

            FormsUtil.LayoutVerticalButtons(listViewMatchedPages, true
					, buttonColorNew
					, buttonUpNew
					, buttonDownNew
					, buttonDeleteNew);
		}

        protected override bool DoBatchOperation()
        {
            // The colors come from the buttons' BackColor rather than the fields, in the order
            // current then new.
            m_oBatchMatchManager.InitializeDocLayerItems(buttonColorCurrent.BackColor.ToArgb(), buttonColorNew.BackColor.ToArgb());

			return oOverlayPagesManager.DoBatchOverlay(this);
        }


		protected override void EditDefaults()
		{
            using var dialog = new DialogLayerAddDefaults();
            dialog.InitDialog();

            // When InitDialogOverlayPages returns false the dialog is never shown and both colors
            // stay as they were.
            if ((dialog.InitDialogOverlayPages(true)) 
				&& (dialog.ShowDialog() == DialogResult.OK))
            {
                colorOverlayTo = WinExtentions.ToGDIColor(BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1));
                colorOverlayFrom = WinExtentions.ToGDIColor(BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2));
                buttonColorCurrent.BackColor = colorOverlayTo;
                buttonColorNew.BackColor = colorOverlayFrom;
            }
		}

		private void SetOverlayFromColor(Color color)
		{
			colorOverlayFrom = color;
			RefreshDisplay();
		}
		private void SetOverlayToColor(Color color)
		{
			colorOverlayTo = color;
			RefreshDisplay();
		}

		/// <summary>
		/// The base refresh runs first, then both buttons are repainted from the fields.
		/// </summary>
		protected override void RefreshDisplay()
		{
			base.RefreshDisplay();

			buttonColorNew.BackColor = colorOverlayFrom;
			buttonColorCurrent.BackColor = colorOverlayTo;
		}

		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchOverlayPages2));
            buttonColorCurrent = new System.Windows.Forms.Button();
            buttonColorNew = new System.Windows.Forms.Button();
            this.groupBoxMatchedPages.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewMatchedPages
            // 
            resources.ApplyResources(this.listViewMatchedPages, "listViewMatchedPages");
            // 
            // buttonUpNew
            // 
            resources.ApplyResources(this.buttonUpNew, "buttonUpNew");
            this.toolTipMatch.SetToolTip(this.buttonUpNew, resources.GetString("buttonUpNew.ToolTip"));
            // 
            // buttonDownNew
            // 
            resources.ApplyResources(this.buttonDownNew, "buttonDownNew");
            this.toolTipMatch.SetToolTip(this.buttonDownNew, resources.GetString("buttonDownNew.ToolTip"));
            // 
            // buttonDeleteCurrent
            // 
            resources.ApplyResources(this.buttonDeleteCurrent, "buttonDeleteCurrent");
            this.toolTipMatch.SetToolTip(this.buttonDeleteCurrent, resources.GetString("buttonDeleteCurrent.ToolTip"));
            // 
            // buttonDownCurrent
            // 
            resources.ApplyResources(this.buttonDownCurrent, "buttonDownCurrent");
            this.toolTipMatch.SetToolTip(this.buttonDownCurrent, resources.GetString("buttonDownCurrent.ToolTip"));
            // 
            // buttonUpCurrent
            // 
            resources.ApplyResources(this.buttonUpCurrent, "buttonUpCurrent");
            this.toolTipMatch.SetToolTip(this.buttonUpCurrent, resources.GetString("buttonUpCurrent.ToolTip"));
            // 
            // buttonDeleteNew
            // 
            resources.ApplyResources(this.buttonDeleteNew, "buttonDeleteNew");
            this.toolTipMatch.SetToolTip(this.buttonDeleteNew, resources.GetString("buttonDeleteNew.ToolTip"));
            // 
            // groupBoxMatchedPages
            // 
            this.groupBoxMatchedPages.Controls.Add(this.buttonColorCurrent);
            this.groupBoxMatchedPages.Controls.Add(this.buttonColorNew);
            resources.ApplyResources(this.groupBoxMatchedPages, "groupBoxMatchedPages");
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.listViewMatchedPages, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonUpNew, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonDownNew, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonDeleteNew, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonUpCurrent, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonDownCurrent, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonDeleteCurrent, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonColorNew, 0);
            this.groupBoxMatchedPages.Controls.SetChildIndex(this.buttonColorCurrent, 0);
            // 
            // timerRefreshDelay
            // 
            this.timerRefreshDelay.Enabled = true;
            // 
            // textBoxOutputFolder
            // 
            resources.ApplyResources(this.textBoxOutputFolder, "textBoxOutputFolder");
            // 
            // buttonBrowseOutputFolder
            // 
            resources.ApplyResources(this.buttonBrowseOutputFolder, "buttonBrowseOutputFolder");
            // 
            // labelOutputFolder
            // 
            resources.ApplyResources(this.labelOutputFolder, "labelOutputFolder");
            // 
            // buttonEditDefaults
            // 
            resources.ApplyResources(this.buttonEditDefaults, "buttonEditDefaults");
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // buttonColorCurrent
            // 
			buttonColorCurrent.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.buttonColorCurrent, "buttonColorCurrent");
            this.buttonColorCurrent.Name = "buttonColorCurrent";
            this.buttonColorCurrent.UseVisualStyleBackColor = false;
            // 
            // buttonColorNew
            // 
            resources.ApplyResources(this.buttonColorNew, "buttonColorNew");
			this.buttonColorNew.BackColor = System.Drawing.Color.Green;
            this.buttonColorNew.Name = "buttonColorNew";
            this.buttonColorNew.UseVisualStyleBackColor = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DialogBatchOverlayPages2";
            this.groupBoxMatchedPages.ResumeLayout(false);
            this.groupBoxMatchedPages.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
