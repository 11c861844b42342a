/*
 * Edits three preferences kept on APreferences.Keg: whether the selection bounding box is shown,
 * the bounding box colour and the selection colour. The constructor copies the stored values into
 * the checkbox and the two colour buttons and attaches a colour drop-down to each button. Only
 * buttonOK_Click writes anything back, so closing by any other path leaves the preferences as they
 * were.
 */
using DradeZa;
using Mirilix.Properties;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.DropDown;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Mirilix.Framework.Dialogs
{
	public class Dialog3DSelectionSettings : Dialog
	{
		private IContainer components;

		private CheckBox checkBoxShowBoundingBox;

		private Label labelSelectionBoundingBoxColor;

		private Label labelSelectionColor;

		private Button buttonBoundingBoxColor;

		private Button buttonSelectionColor;

		public Dialog3DSelectionSettings()
		{
			this.InitializeComponent();
			this.checkBoxShowBoundingBox.Checked = APreferences.Keg.Annotation3DShowBBox;
			this.buttonBoundingBoxColor.BackColor = APreferences.Keg.Annotation3DBBoxColor.ToGDIColor();
			this.buttonSelectionColor.BackColor = APreferences.Keg.Annotation3DSelectionColor.ToGDIColor();
			// The drop-downs change the buttons only through the two callbacks, so each button's
			// BackColor holds the picked colour until buttonOK_Click converts it with ToBBColor.
			ColorDropDown.AttachButton(this.buttonBoundingBoxColor, true, true, false, this.OnBoundingBoxColorSelected);
			ColorDropDown.AttachButton(this.buttonSelectionColor, true, true, false, this.OnSelectionColorSelected);
		}

		private void OnBoundingBoxColorSelected(Color color)
		{
			this.buttonBoundingBoxColor.BackColor = color;
		}

		private void OnSelectionColorSelected(Color color)
		{
			this.buttonSelectionColor.BackColor = color;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// All three values are written together, including ones the user did not touch.
			APreferences.Keg.Annotation3DShowBBox = this.checkBoxShowBoundingBox.Checked;
			APreferences.Keg.Annotation3DBBoxColor = this.buttonBoundingBoxColor.BackColor.ToBBColor();
			APreferences.Keg.Annotation3DSelectionColor = this.buttonSelectionColor.BackColor.ToBBColor();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Dialog3DSelectionSettings));
			this.checkBoxShowBoundingBox = new CheckBox();
			this.labelSelectionBoundingBoxColor = new Label();
			this.labelSelectionColor = new Label();
			this.buttonBoundingBoxColor = new Button();
			this.buttonSelectionColor = new Button();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new EventHandler(buttonOK_Click);
			componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
			componentResourceManager.ApplyResources(this.checkBoxShowBoundingBox, "checkBoxShowBoundingBox");
			this.checkBoxShowBoundingBox.Name = "checkBoxShowBoundingBox";
			this.checkBoxShowBoundingBox.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.labelSelectionBoundingBoxColor, "labelSelectionBoundingBoxColor");
			this.labelSelectionBoundingBoxColor.Name = "labelSelectionBoundingBoxColor";
			componentResourceManager.ApplyResources(this.labelSelectionColor, "labelSelectionColor");
			this.labelSelectionColor.Name = "labelSelectionColor";
			componentResourceManager.ApplyResources(this.buttonBoundingBoxColor, "buttonBoundingBoxColor");
			this.buttonBoundingBoxColor.Name = "buttonBoundingBoxColor";
			this.buttonBoundingBoxColor.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this.buttonSelectionColor, "buttonSelectionColor");
			this.buttonSelectionColor.Name = "buttonSelectionColor";
			this.buttonSelectionColor.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this, "$this");
			base.Controls.Add(this.labelSelectionColor);
			base.Controls.Add(this.buttonSelectionColor);
			base.Controls.Add(this.checkBoxShowBoundingBox);
			base.Controls.Add(this.buttonBoundingBoxColor);
			base.Controls.Add(this.labelSelectionBoundingBoxColor);
			Name = "Dialog3DSelectionSettings";
			base.Controls.SetChildIndex(this.labelSelectionBoundingBoxColor, 0);
			base.Controls.SetChildIndex(this.buttonBoundingBoxColor, 0);
			base.Controls.SetChildIndex(this.checkBoxShowBoundingBox, 0);
			base.Controls.SetChildIndex(this.buttonSelectionColor, 0);
			base.Controls.SetChildIndex(this.labelSelectionColor, 0);
			base.Controls.SetChildIndex(this.buttonOK, 0);
			base.Controls.SetChildIndex(this.buttonCancel, 0);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
