/*
 * Shows and edits the color, bold/italic style and title shared by a list of outline items or by
 * one BSIFlagItem. Either constructor fills the controls while m_bSettingColor is raised, then
 * ColorSet, FlagsSet and TitleSet record which values were common to the sources or were changed
 * by the user. Color, Flags and Title read the controls directly, so together with the Set flags
 * they tell a shared or edited value apart from one left blank because the items differed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Reports;
using DradeZa.Util;
using Mirilix.Redline.Renderer;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Settings;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.DropDown;
using Mirilix.Utilities.GUI;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using BSIEx;

namespace Mirilix.Redline.Dialogs.Bookmarks
{
    public class DialogBookmarkProperties : Dialog
    {
        /// <summary>
        /// True when the matching control holds a value common to every source item or one the user
        /// changed; false when the source items disagreed.
        /// </summary>
        private bool m_bColorSet, m_bFlagsSet, m_bTitleSet;
        /// <summary>
        /// Raised only while FillOutlineItems or FillFlagItem write to the controls, so
        /// textBoxTitle_TextChanged ignores those writes and leaves m_bTitleSet alone.
        /// </summary>
        private bool m_bSettingColor;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxBookmarkProperties;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.Button buttonColor;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.Label labelColor;
        private System.Windows.Forms.ToolStripButton toolStripButtonBold;
        private System.Windows.Forms.ToolStripButton toolStripButtonItalic;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelTitle;
        private Panel panelHolder;
        private Button buttonSetAsDefault;

		#region Constructors
		/// <summary>
		/// Multiple-item mode: the Set flags start false and FillOutlineItems turns each on only if
		/// all items agree; the set-as-default button is hidden.
		/// </summary>
		public DialogBookmarkProperties(List<OutlineItem> pOutlineItems)
		{
			InitializeComponent();
			toolStrip.Renderer = new FormsUtil.NorraReltripRenderer();
			toolStrip.BackColor = SystemColors.Control;
			m_bColorSet = false;
			m_bFlagsSet = false;
			m_bTitleSet = false;
			m_bSettingColor = false;
			FillOutlineItems(pOutlineItems);
			buttonSetAsDefault.Visible = false;

			ColorDropDown.AttachButton(buttonColor,false,true,false,new ColorDropDownControl.ColorHandler(DialogBookmarkProperties_ColorChanged));
		}
		/// <summary>
		/// Single-flag mode: all three values count as set from the start, and the set-as-default
		/// button shows only when the flag has no Markup.
		/// </summary>
		public DialogBookmarkProperties(BSIFlagItem pFlag)
		{
			InitializeComponent();
			toolStrip.Renderer = new FormsUtil.NorraReltripRenderer();
			toolStrip.BackColor = SystemColors.Control;
			m_bColorSet = true;
			m_bFlagsSet = true;
			m_bTitleSet = true;
			m_bSettingColor = false;
			FillFlagItem(pFlag);
			buttonSetAsDefault.Visible = (pFlag.Markup == null);

			ColorDropDown.AttachButton(buttonColor, false, true, false, new ColorDropDownControl.ColorHandler(DialogBookmarkProperties_ColorChanged));
		}
		#endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBookmarkProperties));
            this.groupBoxBookmarkProperties = new System.Windows.Forms.GroupBox();
            this.panelHolder = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonBold = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonItalic = new System.Windows.Forms.ToolStripButton();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelStyle = new System.Windows.Forms.Label();
            this.labelColor = new System.Windows.Forms.Label();
            this.buttonSetAsDefault = new System.Windows.Forms.Button();
            this.groupBoxBookmarkProperties.SuspendLayout();
            this.panelHolder.SuspendLayout();
            this.toolStrip.SuspendLayout();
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
            // groupBoxBookmarkProperties
            // 
            resources.ApplyResources(this.groupBoxBookmarkProperties, "groupBoxBookmarkProperties");
            this.groupBoxBookmarkProperties.Controls.Add(this.panelHolder);
            this.groupBoxBookmarkProperties.Controls.Add(this.textBoxTitle);
            this.groupBoxBookmarkProperties.Controls.Add(this.labelTitle);
            this.groupBoxBookmarkProperties.Controls.Add(this.buttonColor);
            this.groupBoxBookmarkProperties.Controls.Add(this.labelStyle);
            this.groupBoxBookmarkProperties.Controls.Add(this.labelColor);
            this.groupBoxBookmarkProperties.Name = "groupBoxBookmarkProperties";
            this.groupBoxBookmarkProperties.TabStop = false;
            // 
            // panelHolder
            // 
            this.panelHolder.Controls.Add(this.toolStrip);
            resources.ApplyResources(this.panelHolder, "panelHolder");
            this.panelHolder.Name = "panelHolder";
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBold,
            this.toolStripButtonItalic});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonBold
            // 
            this.toolStripButtonBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBold.Image = global::Mirilix.Redline.Properties.Resources.TextBold;
            resources.ApplyResources(this.toolStripButtonBold, "toolStripButtonBold");
            this.toolStripButtonBold.Name = "toolStripButtonBold";
            this.toolStripButtonBold.Click += new System.EventHandler(this.toolStripButtonBold_Click);
            // 
            // toolStripButtonItalic
            // 
            this.toolStripButtonItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonItalic.Image = global::Mirilix.Redline.Properties.Resources.TextItalic;
            resources.ApplyResources(this.toolStripButtonItalic, "toolStripButtonItalic");
            this.toolStripButtonItalic.Name = "toolStripButtonItalic";
            this.toolStripButtonItalic.Click += new System.EventHandler(this.toolStripButtonItalic_Click);
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // buttonColor
            // 
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.UseVisualStyleBackColor = true;
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            this.labelStyle.Name = "labelStyle";
            // 
            // labelColor
            // 
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Name = "labelColor";
            // 
            // buttonSetAsDefault
            // 
            resources.ApplyResources(this.buttonSetAsDefault, "buttonSetAsDefault");
            this.buttonSetAsDefault.Name = "buttonSetAsDefault";
            this.buttonSetAsDefault.UseVisualStyleBackColor = true;
            this.buttonSetAsDefault.Click += new System.EventHandler(this.buttonSetAsDefault_Click);
            // 
            // DialogBookmarkProperties
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonSetAsDefault);
            this.Controls.Add(this.groupBoxBookmarkProperties);
            this.Name = "DialogBookmarkProperties";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxBookmarkProperties, 0);
            this.Controls.SetChildIndex(this.buttonSetAsDefault, 0);
            this.groupBoxBookmarkProperties.ResumeLayout(false);
            this.groupBoxBookmarkProperties.PerformLayout();
            this.panelHolder.ResumeLayout(false);
            this.panelHolder.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion
		#region Public Properties/Accessors
		public bool ColorSet
		{
			get { return m_bColorSet; }
		}
		public bool FlagsSet
		{
			get { return m_bFlagsSet; }
		}
		public bool TitleSet
		{
			get { return m_bTitleSet; }
		}
		/// <summary>
		/// Read from the color button's background, which is Transparent when the outline items had
		/// differing colors.
		/// </summary>
		public Color Color
		{
			get { return buttonColor.BackColor; }
		}
		/// <summary>
		/// Maps the two toggles to a flag value, e.g. Bold checked and Italic unchecked gives Bold,
		/// both checked gives Bold | Italic.
		/// </summary>
		public OutlineItem.OutlineItemFlagEnu Flags
		{
			get
			{
				OutlineItem.OutlineItemFlagEnu i;
				if (!toolStripButtonBold.Checked && !toolStripButtonItalic.Checked)
					i = OutlineItem.OutlineItemFlagEnu.None;
				else if (toolStripButtonBold.Checked && !toolStripButtonItalic.Checked)
					i = OutlineItem.OutlineItemFlagEnu.Bold;
				else if (!toolStripButtonBold.Checked && toolStripButtonItalic.Checked)
					i = OutlineItem.OutlineItemFlagEnu.Italic;
				else
					i = OutlineItem.OutlineItemFlagEnu.Bold | OutlineItem.OutlineItemFlagEnu.Italic;
				return i;
			}
		}
		public string Title
		{
			get { return textBoxTitle.Text; }
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// For color, flags and title in turn, the first item seeds the value and sets its flag; a
		/// later item that differs clears the flag, resets the value to Transparent, None or empty
		/// and stops the scan. An empty list leaves all flags false. Example: colors red, red, blue
		/// end with ColorSet false and a Transparent button.
		/// </summary>
		private void FillOutlineItems(List<OutlineItem> pOutlineItems)
		{
			try
			{
				m_bSettingColor = true;
				Color color = Color.Transparent;
				foreach (OutlineItem i in pOutlineItems)
				{
					// Colors are compared by ARGB value, so a named color and the same color built
					// from numbers count as equal.
					Color colorTemp = i.Color;
					if (!m_bColorSet)
					{
						m_bColorSet = true;
						color = colorTemp;
					}
					else if (colorTemp.ToArgb() != color.ToArgb())
					{
						m_bColorSet = false;
						color = Color.Transparent;
						break;
					}
				}
				buttonColor.BackColor = color;

				OutlineItem.OutlineItemFlagEnu flag = OutlineItem.OutlineItemFlagEnu.None;
				foreach (OutlineItem i in pOutlineItems)
				{
					OutlineItem.OutlineItemFlagEnu flagTemp = i.Flags;
					if (!m_bFlagsSet)
					{
						m_bFlagsSet = true;
						flag = flagTemp;
					}
					else if (flag != flagTemp)
					{
						m_bFlagsSet = false;
						flag = OutlineItem.OutlineItemFlagEnu.None;
						break;
					}
				}
				// Only None, Bold, Italic and Bold | Italic have cases; any other value leaves
				// both toggles unchecked.
				switch (flag)
				{
					case OutlineItem.OutlineItemFlagEnu.Bold:
						toolStripButtonBold.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.Italic:
						toolStripButtonItalic.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.Bold | OutlineItem.OutlineItemFlagEnu.Italic:
						toolStripButtonBold.Checked = true;
						toolStripButtonItalic.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.None:
						break;
				}

				String title = "";
				foreach (OutlineItem i in pOutlineItems)
				{
					String titleTemp = i.Title;
					if (!m_bTitleSet)
					{
						m_bTitleSet = true;
						title = titleTemp;
					}
					else if (title != titleTemp)
					{
						m_bTitleSet = false;
						title = "";
						break;
					}
				}
				// Runs with m_bSettingColor still true, so the TextChanged it raises does not mark
				// the title as edited.
				textBoxTitle.Text = title;
			}
			finally
			{
				// Cleared in finally so a failure while filling cannot leave later user edits of
				// the title ignored.
				m_bSettingColor = false;
			}
		}
		private void FillFlagItem(BSIFlagItem pFlag)
		{
			try
			{
				m_bSettingColor = true;

				buttonColor.BackColor = pFlag.Color;

				switch (pFlag.FontStyle)
				{
					case OutlineItem.OutlineItemFlagEnu.Bold:
						toolStripButtonBold.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.Italic:
						toolStripButtonItalic.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.Bold | OutlineItem.OutlineItemFlagEnu.Italic:
						toolStripButtonBold.Checked = true;
						toolStripButtonItalic.Checked = true;
						break;
					case OutlineItem.OutlineItemFlagEnu.None:
						break;
				}

				textBoxTitle.Text = pFlag.Title;

			}
			finally
			{
				m_bSettingColor = false;
			}
		}

		#endregion
		#region Event Methods
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// An empty title is rejected only when the title counts as set, so a blank box left
			// over from differing titles passes. Setting DialogResult to None keeps the form open
			// after the error.
			if (m_bTitleSet && textBoxTitle.Text.Length == 0)
			{
				base.DialogResult = DialogResult.None;
				m_oRedline.DoErrorMessage(LocalizableResources.NoBookmarkTitle);
			}
		}
		/// <summary>
		/// Any user edit, including clearing the box, marks the title as set.
		/// </summary>
		private void textBoxTitle_TextChanged(Object sender, EventArgs e)
		{
			if (m_bSettingColor)
				return;
			m_bTitleSet = true;
		}
		private void DialogBookmarkProperties_ColorChanged(Color newColor)
		{
			m_bColorSet = true;
		}
		/// <summary>
		/// Checked is toggled by hand because the designer does not enable CheckOnClick; the click
		/// marks the style as set even if toggled back.
		/// </summary>
		private void toolStripButtonBold_Click(object sender, EventArgs e)
		{
			m_bFlagsSet = true;
			toolStripButtonBold.Checked = !toolStripButtonBold.Checked;

		}
		private void toolStripButtonItalic_Click(object sender, EventArgs e)
		{
			m_bFlagsSet = true;
			toolStripButtonItalic.Checked = !toolStripButtonItalic.Checked;
		}
		#endregion

		/// <summary>
		/// Saves the current color as an ARGB integer and the current style to PreferenceKeg
		/// without closing the dialog.
		/// </summary>
		private void buttonSetAsDefault_Click(object sender, EventArgs e)
		{
			PreferenceKeg.FlagsColor = Color.ToArgb();
			PreferenceKeg.FlagsFontStyle = Flags;
		}
	}
}
