using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Spaces;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs.Spaces
{
	/// <summary>
	/// Edits the name, colour and opacity of the selected spaces of every page at once. A field
	/// shows the value all selected spaces share, and is blank where they differ; only the fields
	/// that are shared or that the user changed are reported as set, so the caller leaves the
	/// others as each space has them.
	/// </summary>
	public class DialogSpaceProperties : Dialog
	{
		private readonly IShowMessage _messageManager;

		private bool m_bNameSet, m_bColorSet, m_bOpacitySet;
		private bool m_bFilling;

		private GroupBox groupBoxSpaceProperties;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelColor;
		private Button buttonColor;
		private Label labelOpacity;
		private NumericUpDown numericUpDownOpacity;

		#region Constructors

		public DialogSpaceProperties(Dictionary<Page, List<Space>> pSelectedSpaces, IShowMessage messageManager)
		{
			_messageManager = messageManager ?? throw new ArgumentNullException(nameof(messageManager));

			InitializeComponent();
			FillSpaces(pSelectedSpaces);

			ColorDropDown.AttachButton(buttonColor, false, true, false, DialogSpaceProperties_ColorChanged);
		}

		#endregion

		#region Designer Code

		private void InitializeComponent()
		{
			this.groupBoxSpaceProperties = new GroupBox();
			this.labelName = new Label();
			this.textBoxName = new TextBox();
			this.labelColor = new Label();
			this.buttonColor = new Button();
			this.labelOpacity = new Label();
			this.numericUpDownOpacity = new NumericUpDown();
			this.groupBoxSpaceProperties.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).BeginInit();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new Point(12, 24);
			this.labelName.Name = "labelName";
			this.labelName.Text = CoreLoc.Translated.StrNameColon;
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new Point(96, 21);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new Size(196, 20);
			this.textBoxName.TextChanged += new EventHandler(this.textBoxName_TextChanged);
			// 
			// labelColor
			// 
			this.labelColor.AutoSize = true;
			this.labelColor.Location = new Point(12, 56);
			this.labelColor.Name = "labelColor";
			this.labelColor.Text = CoreLoc.Translated.StrColorColon;
			// 
			// buttonColor
			// 
			this.buttonColor.Location = new Point(96, 51);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new Size(48, 23);
			this.buttonColor.UseVisualStyleBackColor = false;
			// 
			// labelOpacity
			// 
			this.labelOpacity.AutoSize = true;
			this.labelOpacity.Location = new Point(12, 88);
			this.labelOpacity.Name = "labelOpacity";
			this.labelOpacity.Text = CoreLoc.Translated.StrOpacityColon;
			// 
			// numericUpDownOpacity
			// 
			this.numericUpDownOpacity.Location = new Point(96, 85);
			this.numericUpDownOpacity.Maximum = 100;
			this.numericUpDownOpacity.Minimum = 0;
			this.numericUpDownOpacity.Name = "numericUpDownOpacity";
			this.numericUpDownOpacity.Size = new Size(64, 20);
			this.numericUpDownOpacity.ValueChanged += new EventHandler(this.numericUpDownOpacity_ValueChanged);
			// 
			// groupBoxSpaceProperties
			// 
			this.groupBoxSpaceProperties.Controls.Add(this.labelName);
			this.groupBoxSpaceProperties.Controls.Add(this.textBoxName);
			this.groupBoxSpaceProperties.Controls.Add(this.labelColor);
			this.groupBoxSpaceProperties.Controls.Add(this.buttonColor);
			this.groupBoxSpaceProperties.Controls.Add(this.labelOpacity);
			this.groupBoxSpaceProperties.Controls.Add(this.numericUpDownOpacity);
			this.groupBoxSpaceProperties.Location = new Point(12, 12);
			this.groupBoxSpaceProperties.Name = "groupBoxSpaceProperties";
			this.groupBoxSpaceProperties.Size = new Size(306, 120);
			this.groupBoxSpaceProperties.TabStop = false;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new Point(162, 142);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new Point(243, 142);
			// 
			// DialogSpaceProperties
			// 
			this.ClientSize = new Size(330, 177);
			this.Controls.Add(this.groupBoxSpaceProperties);
			this.Name = "DialogSpaceProperties";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = Resources.StrSpaceProperties;
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.groupBoxSpaceProperties, 0);
			this.groupBoxSpaceProperties.ResumeLayout(false);
			this.groupBoxSpaceProperties.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpacity)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Public Properties

		public bool NameSet
		{
			get { return m_bNameSet; }
		}

		public bool ColorSet
		{
			get { return m_bColorSet; }
		}

		public bool OpacitySet
		{
			get { return m_bOpacitySet; }
		}

		public string SpaceName
		{
			get { return textBoxName.Text; }
		}

		public Color Color
		{
			get { return buttonColor.BackColor; }
		}

		/// <summary>
		/// The opacity as a space stores it, from 0.0 to 1.0 (the box shows a percentage).
		/// </summary>
		public float SpaceOpacity
		{
			get { return (float)numericUpDownOpacity.Value / 100f; }
		}

		#endregion

		#region Private Methods

		private void FillSpaces(Dictionary<Page, List<Space>> pSelectedSpaces)
		{
			try
			{
				m_bFilling = true;

				string name = string.Empty;
				Color color = Color.Transparent;
				float opacity = 1f;
				bool first = true;
				bool sameName = true, sameColor = true, sameOpacity = true;

				foreach (List<Space> spaces in pSelectedSpaces.Values)
				{
					foreach (Space space in spaces)
					{
						Color spaceColor = space.Color.ToGDIColor();
						if (first)
						{
							name = space.Title;
							color = spaceColor;
							opacity = space.Opacity;
							first = false;
							continue;
						}

						sameName &= String.Equals(name, space.Title);
						sameColor &= spaceColor.ToArgb() == color.ToArgb();
						sameOpacity &= opacity == space.Opacity;
					}
				}

				m_bNameSet = !first && sameName;
				m_bColorSet = !first && sameColor;
				m_bOpacitySet = !first && sameOpacity;

				textBoxName.Text = m_bNameSet ? name : string.Empty;
				buttonColor.BackColor = m_bColorSet ? color : Color.Transparent;
				numericUpDownOpacity.Value = m_bOpacitySet ? (decimal)Math.Round(Math.Max(0f, Math.Min(1f, opacity)) * 100f) : 100;
			}
			finally
			{
				m_bFilling = false;
			}
		}

		#endregion

		#region Event Methods

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// A name that is set to all spaces may not be blank.
			if (m_bNameSet && textBoxName.Text.Trim().Length == 0)
			{
				base.DialogResult = DialogResult.None;
				_messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSpaceCannotBeBlank, this);
			}
		}

		private void textBoxName_TextChanged(object sender, EventArgs e)
		{
			if (m_bFilling)
				return;
			m_bNameSet = true;
		}

		private void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
		{
			if (m_bFilling)
				return;
			m_bOpacitySet = true;
		}

		private void DialogSpaceProperties_ColorChanged(Color newColor)
		{
			m_bColorSet = true;
		}

		#endregion
	}
}
