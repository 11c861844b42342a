/*
 * Shows a modal dialog that edits the bookmark options held in a BatchData object. ProcessShow
 * keeps the batch data, and LoadSettings copies its Bookmarks values into the controls before the
 * dialog opens. SaveSettings writes them back only when the dialog closes with OK, so Cancel
 * leaves the data as it was. The dynamic text lives in a field between those two calls and is
 * changed only through a nested FormDynamicText dialog. CheckedChanged handlers keep the option
 * group and the edit button enabled in step with the enable checkbox and the dynamic radio button.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;
using SelviDex.GUI;

namespace SelviDex.Batch
{
	public class BatchBookmarksForm : System.Windows.Forms.Form
	{
		public BatchBookmarksForm()
		{
			InitializeComponent();
			LocalizeTextContent();
		}

		/// <summary>
		/// Returns true only when the user confirms with OK. Settings are loaded before ShowDialog
		/// so the controls show the current data, and they are saved only after it returns, so
		/// pBatchData is untouched on Cancel.
		/// </summary>
		internal bool ProcessShow(IWin32Window pOwner, APlugin pPlugin, BatchData pBatchData)
		{
			m_oPlugin = pPlugin;
			m_oBatchData = pBatchData;

			LoadSettings();
			
			if (ShowDialog(pOwner) == DialogResult.OK)
			{
				SaveSettings();
				return true;
			}
			else
				return false;
		}

		private void LoadSettings()
		{
			this.checkBoxEnableGlobalBookmarkOptions.Checked = m_oBatchData.Bookmarks.Enabled;
			this.groupBoxBookmarkOptions.Enabled = m_oBatchData.Bookmarks.Enabled;
			
			// The button is disabled first so it stays off for every type except Dynamic, and only
			// the Dynamic case enables it again.
			buttonEditDynamic.Enabled = false;

			// If BookmarksType matches none of these cases, this switch checks no radio button.
			switch (m_oBatchData.Bookmarks.BookmarksType)
			{
				case BatchBookmarksTypeEnu.DrawingAndLayout:
					radioButtonUseDrawingAndLayout.Checked = true;
					break;

				case BatchBookmarksTypeEnu.Drawing:
					radioButtonUseDrawingOnly.Checked = true;
					break;

				case BatchBookmarksTypeEnu.Layout:
					radioButtonUseLayout.Checked = true;
					break;

				case BatchBookmarksTypeEnu.DrawingDashLayout:
					radioButtonUseDrawingDashLayout.Checked = true;
					break;

				case BatchBookmarksTypeEnu.Dynamic:
					buttonEditDynamic.Enabled = true;
					radioButtonUseDynamic.Checked = true;
					break;
			}
			// The text is kept in a field rather than in a control, so edits made in the nested
			// dialog last until SaveSettings copies them back.
			m_sDynamicText = m_oBatchData.Bookmarks.DynamicText;
			this.checkBoxIncludePageNumbers.Checked = m_oBatchData.Bookmarks.IncludePage;
			this.checkBoxIncludeFileExtension.Checked = m_oBatchData.Bookmarks.IncludeExtension;
		}

		private void SaveSettings()
		{
			m_oBatchData.Bookmarks.Enabled = checkBoxEnableGlobalBookmarkOptions.Checked;
			
			// The chain tests the radio buttons in the same order as the switch in LoadSettings.
			// If none is checked, BookmarksType keeps its previous value.
			if (radioButtonUseDrawingAndLayout.Checked)
				m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.DrawingAndLayout;
			else if (radioButtonUseDrawingOnly.Checked)
				m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Drawing;
			else if (radioButtonUseLayout.Checked)
				m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Layout;
			else if (radioButtonUseDrawingDashLayout.Checked)
				m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.DrawingDashLayout;
			else if (radioButtonUseDynamic.Checked)
				m_oBatchData.Bookmarks.BookmarksType = BatchBookmarksTypeEnu.Dynamic;

			// DynamicText is written back whichever type is selected, so text edited while Dynamic
			// was chosen is still stored after switching to another type.
			m_oBatchData.Bookmarks.DynamicText = m_sDynamicText;
			m_oBatchData.Bookmarks.IncludePage = checkBoxIncludePageNumbers.Checked;
			m_oBatchData.Bookmarks.IncludeExtension = checkBoxIncludeFileExtension.Checked;
		}

		#region " Form Events"

		/// <summary>
		/// Disabling the group box also disables its child controls. Their values stay as they are
		/// and are still saved on OK.
		/// </summary>
		private void checkBoxEnableGlobalBookmarkOptions_CheckedChanged(object sender, System.EventArgs e)
		{
			groupBoxBookmarkOptions.Enabled = checkBoxEnableGlobalBookmarkOptions.Checked;
		}

		/// <summary>
		/// Runs both when the button is checked and when it is unchecked, so the edit button
		/// follows the radio state either way.
		/// </summary>
		private void radioButtonUseDynamic_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonEditDynamic.Enabled = radioButtonUseDynamic.Checked;
		}

		private void buttonEditDynamic_Click(object sender, System.EventArgs e)
		{
			// The using declaration disposes the nested dialog when the method exits.
			using var fdt = new FormDynamicText();
			fdt.Multiline = false;
			fdt.OnHelp += this.fdt_OnHelp;
			// Only a non-null text is passed in, so the nested dialog keeps its own initial value
			// when no dynamic text has been set.
			if (m_sDynamicText != null)
			{
				fdt.DynamicText = m_sDynamicText;
			}
			// If the nested dialog is cancelled, its edits are discarded and m_sDynamicText keeps
			// its earlier value.
			if (fdt.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				m_sDynamicText = fdt.DynamicText;
			}
		}

		private void fdt_OnHelp()
		{
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PushbuttonPub.ShowHelp(this, 425);
		}

		#endregion

		/// <summary>
		/// Runs from the constructor after InitializeComponent, so these texts replace the ones
		/// applied from resources.
		/// </summary>
		private void LocalizeTextContent()
		{
			this.Text											= CoreLoc.Translated.CheckBoxBookmarks;
			this.buttonCancel.Text								= CoreLoc.Translated.ButtonCancel;
			this.buttonEditDynamic.Text							= CoreLoc.Translated.ButtonEditDynamic;
			this.buttonHelp.Text								= CoreLoc.Translated.MenuHelp_Addin;
			this.buttonOk.Text									= CoreLoc.Translated.M_oButtonOK;
			this.checkBoxEnableGlobalBookmarkOptions.Text		= CoreLoc.Translated.CheckBoxEnableGlobalBookmarkOptions;
			this.checkBoxIncludeFileExtension.Text				= CoreLoc.Translated.CheckBoxIncludeFileExtension;
			this.checkBoxIncludePageNumbers.Text				= CoreLoc.Translated.CheckBoxIncludePageNumbers;
			this.groupBoxBookmarkOptions.Text					= CoreLoc.Translated.GroupBoxBookmarkOptions;
			this.labelTopLevelNode.Text							= CoreLoc.Translated.LabelTopLevelNode;
			this.radioButtonUseDrawingAndLayout.Text			= CoreLoc.Translated.RadioButtonUseDrawingAndLayout;
			this.radioButtonUseDrawingDashLayout.Text			= CoreLoc.Translated.RadioButtonUseDrawingDashLayout;
			this.radioButtonUseDrawingOnly.Text					= CoreLoc.Translated.RadioButtonUseDrawingOnly;
			this.radioButtonUseDynamic.Text						= CoreLoc.Translated.RadioButtonUseDynamic;
			this.radioButtonUseLayout.Text						= CoreLoc.Translated.RadioButtonUseLayout;
			this.buttonCancel.Text								= CoreLoc.Translated.ButtonCancel;
			this.buttonHelp.Text								= CoreLoc.Translated.MenuHelp_Addin;
			this.buttonOk.Text									= CoreLoc.Translated.M_oButtonOK;
		}

		/// <summary>
		/// The components container is disposed only on the explicit Dispose path, not when called
		/// with disposing false.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region " Designer"
		private System.Windows.Forms.GroupBox groupBoxBookmarkOptions;
		private System.Windows.Forms.CheckBox checkBoxIncludeFileExtension;
		private System.Windows.Forms.Button buttonEditDynamic;
		private System.Windows.Forms.RadioButton radioButtonUseDynamic;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingOnly;
		private System.Windows.Forms.CheckBox checkBoxIncludePageNumbers;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingDashLayout;
		private System.Windows.Forms.RadioButton radioButtonUseLayout;
		private System.Windows.Forms.RadioButton radioButtonUseDrawingAndLayout;
		private System.Windows.Forms.Label labelTopLevelNode;
		private System.Windows.Forms.CheckBox checkBoxEnableGlobalBookmarkOptions;
		public System.Windows.Forms.Button buttonHelp;
		public System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.Button buttonOk;
		#endregion

		#region " Variables"

		private APlugin m_oPlugin;
		private BatchData m_oBatchData;
		private string m_sDynamicText;

		private System.ComponentModel.IContainer components;

		#endregion

		#region " .NET Generated Code"

		/// <summary>
		/// ApplyResources sets each control's layout and text from the form's resources. The
		/// DialogResult values set on buttonOk and buttonCancel close the dialog and become the
		/// result that ProcessShow checks.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelviDex.Batch.BatchBookmarksForm));
			this.groupBoxBookmarkOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxIncludeFileExtension = new System.Windows.Forms.CheckBox();
			this.buttonEditDynamic = new System.Windows.Forms.Button();
			this.radioButtonUseDynamic = new System.Windows.Forms.RadioButton();
			this.radioButtonUseDrawingOnly = new System.Windows.Forms.RadioButton();
			this.checkBoxIncludePageNumbers = new System.Windows.Forms.CheckBox();
			this.radioButtonUseDrawingDashLayout = new System.Windows.Forms.RadioButton();
			this.radioButtonUseLayout = new System.Windows.Forms.RadioButton();
			this.radioButtonUseDrawingAndLayout = new System.Windows.Forms.RadioButton();
			this.labelTopLevelNode = new System.Windows.Forms.Label();
			this.checkBoxEnableGlobalBookmarkOptions = new System.Windows.Forms.CheckBox();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxBookmarkOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxBookmarkOptions
			// 
			resources.ApplyResources(this.groupBoxBookmarkOptions, "groupBoxBookmarkOptions");
			this.groupBoxBookmarkOptions.Controls.Add(this.checkBoxIncludeFileExtension);
			this.groupBoxBookmarkOptions.Controls.Add(this.buttonEditDynamic);
			this.groupBoxBookmarkOptions.Controls.Add(this.radioButtonUseDynamic);
			this.groupBoxBookmarkOptions.Controls.Add(this.radioButtonUseDrawingOnly);
			this.groupBoxBookmarkOptions.Controls.Add(this.checkBoxIncludePageNumbers);
			this.groupBoxBookmarkOptions.Controls.Add(this.radioButtonUseDrawingDashLayout);
			this.groupBoxBookmarkOptions.Controls.Add(this.radioButtonUseLayout);
			this.groupBoxBookmarkOptions.Controls.Add(this.radioButtonUseDrawingAndLayout);
			this.groupBoxBookmarkOptions.Controls.Add(this.labelTopLevelNode);
			this.groupBoxBookmarkOptions.Name = "groupBoxBookmarkOptions";
			this.groupBoxBookmarkOptions.TabStop = false;
			// 
			// checkBoxIncludeFileExtension
			// 
			resources.ApplyResources(this.checkBoxIncludeFileExtension, "checkBoxIncludeFileExtension");
			this.checkBoxIncludeFileExtension.Name = "checkBoxIncludeFileExtension";
			this.checkBoxIncludeFileExtension.UseVisualStyleBackColor = true;
			// 
			// buttonEditDynamic
			// 
			resources.ApplyResources(this.buttonEditDynamic, "buttonEditDynamic");
			this.buttonEditDynamic.Name = "buttonEditDynamic";
			this.buttonEditDynamic.UseVisualStyleBackColor = true;
			this.buttonEditDynamic.Click += new System.EventHandler(this.buttonEditDynamic_Click);
			// 
			// radioButtonUseDynamic
			// 
			resources.ApplyResources(this.radioButtonUseDynamic, "radioButtonUseDynamic");
			this.radioButtonUseDynamic.Name = "radioButtonUseDynamic";
			this.radioButtonUseDynamic.TabStop = true;
			this.radioButtonUseDynamic.UseVisualStyleBackColor = true;
			this.radioButtonUseDynamic.CheckedChanged += new System.EventHandler(this.radioButtonUseDynamic_CheckedChanged);
			// 
			// radioButtonUseDrawingOnly
			// 
			resources.ApplyResources(this.radioButtonUseDrawingOnly, "radioButtonUseDrawingOnly");
			this.radioButtonUseDrawingOnly.Name = "radioButtonUseDrawingOnly";
			this.radioButtonUseDrawingOnly.TabStop = true;
			this.radioButtonUseDrawingOnly.UseVisualStyleBackColor = true;
			// 
			// checkBoxIncludePageNumbers
			// 
			resources.ApplyResources(this.checkBoxIncludePageNumbers, "checkBoxIncludePageNumbers");
			this.checkBoxIncludePageNumbers.Name = "checkBoxIncludePageNumbers";
			// 
			// radioButtonUseDrawingDashLayout
			// 
			resources.ApplyResources(this.radioButtonUseDrawingDashLayout, "radioButtonUseDrawingDashLayout");
			this.radioButtonUseDrawingDashLayout.Name = "radioButtonUseDrawingDashLayout";
			// 
			// radioButtonUseLayout
			// 
			resources.ApplyResources(this.radioButtonUseLayout, "radioButtonUseLayout");
			this.radioButtonUseLayout.Name = "radioButtonUseLayout";
			// 
			// radioButtonUseDrawingAndLayout
			// 
			resources.ApplyResources(this.radioButtonUseDrawingAndLayout, "radioButtonUseDrawingAndLayout");
			this.radioButtonUseDrawingAndLayout.Name = "radioButtonUseDrawingAndLayout";
			// 
			// labelTopLevelNode
			// 
			resources.ApplyResources(this.labelTopLevelNode, "labelTopLevelNode");
			this.labelTopLevelNode.Name = "labelTopLevelNode";
			// 
			// checkBoxEnableGlobalBookmarkOptions
			// 
			resources.ApplyResources(this.checkBoxEnableGlobalBookmarkOptions, "checkBoxEnableGlobalBookmarkOptions");
			this.checkBoxEnableGlobalBookmarkOptions.Name = "checkBoxEnableGlobalBookmarkOptions";
			this.checkBoxEnableGlobalBookmarkOptions.UseVisualStyleBackColor = true;
			this.checkBoxEnableGlobalBookmarkOptions.CheckedChanged += new System.EventHandler(this.checkBoxEnableGlobalBookmarkOptions_CheckedChanged);
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Name = "buttonOk";
			// 
			// BatchBookmarksForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.checkBoxEnableGlobalBookmarkOptions);
			this.Controls.Add(this.groupBoxBookmarkOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchBookmarksForm";
			this.ShowInTaskbar = false;
			this.groupBoxBookmarkOptions.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}//end namespace
