/*
 * A single row of a custom filter: one combo picks the test, a second picks or takes the value,
 * and an OR button on the right becomes a label once clicked. The constructor fills the value
 * combo from the supplied sub-items and sizes both combos to the first sub-item's text height. A
 * text row gets extra string tests and an editable value box. Changes in either combo raise
 * OnUpdate, the OR click raises OnOrClick, and AppendSummary renders the current choice as text.
 */
using Mirilix.Framework.Tabs.Markup.Filter;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
	public class CustomFilterOrCondition : UserControl
	{
		public delegate void CustomFilterOrConditionHandler(CustomFilterOrCondition pOrCondition);

		private IContainer components;

		private ComboBox comboBoxCondition;

		private ComboBox comboBoxValues;

		private Button buttonOR;

		private Label labelOR;

		private List<ATLSubItem> subItems;

		/// <summary>
		/// A row counts as text only when its first sub-item is a TLSubItemTextbox; a null or empty
		/// list gives false. This decides which tests the constructor offers and whether
		/// CustomValue reads typed text.
		/// </summary>
		public bool IsString
		{
			get
			{
				bool result = false;
				if (subItems != null && subItems.Count > 0 && subItems[0] is TLSubItemTextbox)
				{
					result = true;
				}
				return result;
			}
		}

		public string Test
		{
			get
			{
				return comboBoxCondition.SelectedItem as string;
			}
			set
			{
				comboBoxCondition.SelectedItem = value;
			}
		}

		public string CustomValue
		{
			// Typed text counts only in a text row while no list item is selected. Otherwise this
			// returns null and the caller falls back to Value.
			get
			{
				if (IsString && comboBoxValues.SelectedItem == null)
				{
					return comboBoxValues.Text;
				}
				return null;
			}
			set
			{
				comboBoxValues.Text = value;
			}
		}

		public ATLSubItem Value
		{
			get
			{
				return comboBoxValues.SelectedItem as ATLSubItem;
			}
			set
			{
				comboBoxValues.SelectedItem = value;
			}
		}

		public event CustomFilterOrConditionHandler OnOrClick;

		public event CustomFilterOrConditionHandler OnUpdate;

		/// <summary>
		/// subItems must be assigned before IsString is read further down, or every row would get
		/// only the equality tests. For example, with a default item height of 13 and a
		/// StandardTextHeight of 20, heightIncrease is 7: items become 20 high, the control grows
		/// by 7, and the OR button moves down by 3.
		/// </summary>
		public CustomFilterOrCondition(List<ATLSubItem> pSubItems)
		{
			InitializeComponent();
			subItems = pSubItems;
			int itemHeight = comboBoxValues.ItemHeight;
			int heightIncrease = 0;
			if (subItems != null && subItems.Count > 0)
			{
				heightIncrease = subItems[0].StandardTextHeight - itemHeight;
				itemHeight += heightIncrease;
			}
			comboBoxValues.MeasureItem += comboBox_MeasureItem;
			comboBoxValues.DrawItem += comboBoxValues_DrawItem;
			// Variable owner-draw mode is what makes the MeasureItem and DrawItem handlers hooked
			// above take effect.
			comboBoxValues.DrawMode = DrawMode.OwnerDrawVariable;
			comboBoxValues.MaxDropDownItems = 10;
			comboBoxValues.ItemHeight = itemHeight;
			if (subItems != null)
			{
				comboBoxValues.Items.AddRange(subItems.ToArray());
			}
			comboBoxCondition.MeasureItem += comboBox_MeasureItem;
			comboBoxCondition.DrawItem += comboBoxCondition_DrawItem;
			comboBoxCondition.DrawMode = DrawMode.OwnerDrawVariable;
			comboBoxCondition.MaxDropDownItems = 10;
			comboBoxCondition.ItemHeight = itemHeight;
			comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.Equals));
			comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotEquals));
			// Equals and NotEquals are always offered. Text rows also get the string tests and
			// switch the value box to DropDown so a value can be typed; other rows keep the
			// DropDownList style set in InitializeComponent.
			if (IsString)
			{
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.Contains));
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotContains));
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.BeginsWith));
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotBeginsWith));
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.EndsWith));
				comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotEndsWith));
				comboBoxValues.DropDownStyle = ComboBoxStyle.DropDown;
			}
			base.Height += heightIncrease;
			// The compound assignment both moves the button down by half the growth and supplies
			// the new Top. The label then takes the same spot, so it appears exactly where the
			// button was.
			buttonOR.Location = new System.Drawing.Point(buttonOR.Left, buttonOR.Top += heightIncrease / 2);
			labelOR.Location = buttonOR.Location;
		}

		/// <summary>
		/// Both combos share this handler and both read comboBoxValues' sizes, so condition items
		/// are as tall as value items.
		/// </summary>
		private void comboBox_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			e.ItemHeight = comboBoxValues.ItemHeight;
			e.ItemWidth = comboBoxValues.DropDownWidth;
		}

		private void comboBoxValues_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				// The index is applied to subItems, not to the combo's Items, which holds only
				// while the combo's items are the list added in the constructor, in the same
				// order.
				ATLSubItem aTLSubItem = subItems[e.Index];
				aTLSubItem.PaintPopup(e.Graphics, e.Bounds, e.ForeColor, false, false);
			}
			e.DrawFocusRectangle();
		}

		private void comboBoxCondition_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index >= 0)
			{
				DrawingUtil.DrawText(e.Graphics, comboBoxCondition.Font, comboBoxCondition.Items[e.Index] as string, e.Bounds, e.ForeColor, true, false);
			}
			e.DrawFocusRectangle();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			LayoutControls();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutControls();
		}

		private void LayoutControls()
		{
			SuspendLayout();
			buttonOR.Location = new System.Drawing.Point(base.Width - buttonOR.Width - 3, buttonOR.Top);
			labelOR.Location = new System.Drawing.Point(buttonOR.Left, labelOR.Top);
			// Space left of the OR button, less a 6-pixel gap and a 3-pixel margin, is split
			// between the two combos with 6 pixels between them. If the button's left edge is at
			// 209, availableWidth is 200 and each combo gets 97.
			int availableWidth = buttonOR.Left - 6 - 3;
			int comboWidth = (availableWidth - 6) / 2;
			comboBoxCondition.Location = new System.Drawing.Point(3, comboBoxCondition.Top);
			comboBoxCondition.Width = comboWidth;
			comboBoxValues.Location = new System.Drawing.Point(comboBoxCondition.Right + 6, comboBoxValues.Top);
			comboBoxValues.Width = comboWidth;
			ResumeLayout();
		}

		/// <summary>
		/// The row passes itself so the owner can tell which row's OR was used; nothing here shows
		/// the button again.
		/// </summary>
		private void buttonOR_Click(object sender, EventArgs e)
		{
			buttonOR.Visible = false;
			labelOR.Visible = true;
			if (this.OnOrClick != null)
			{
				this.OnOrClick(this);
			}
		}

		private void comboBoxCondition_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.OnUpdate != null)
			{
				this.OnUpdate(this);
			}
		}

		private void comboBoxValues_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.OnUpdate != null)
			{
				this.OnUpdate(this);
			}
		}

		/// <summary>
		/// TextUpdate fires as the user types into the editable text combo, so typed values also
		/// raise OnUpdate.
		/// </summary>
		private void comboBoxValues_TextUpdate(object sender, EventArgs e)
		{
			if (this.OnUpdate != null)
			{
				this.OnUpdate(this);
			}
		}

		/// <summary>
		/// Typed text wins over a selected item. A colour item uses its summary string instead of
		/// ToString. For example, Contains with typed abc gives (Contains 'abc'), and an empty test
		/// with nothing chosen gives (BLANK 'BLANK').
		/// </summary>
		internal void AppendSummary(System.Text.StringBuilder sbAppend)
		{
			sbAppend.Append('(');
			string conditionText = comboBoxCondition.Text;
			if (string.IsNullOrEmpty(conditionText))
			{
				conditionText = "BLANK";
			}
			sbAppend.Append(conditionText);
			sbAppend.Append(' ');
			string valueText = CustomValue;
			if (string.IsNullOrEmpty(valueText))
			{
				ATLSubItem value = Value;
				if (value != null)
				{
					valueText = ((!(value is TLSubItemColor)) ? value.ToString() : value.GetSummaryString(true));
				}
				else
				{
					valueText = "BLANK";
				}
			}
			sbAppend.Append('\'');
			sbAppend.Append(valueText);
			sbAppend.Append('\'');
			sbAppend.Append(')');
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// ApplyResources loads each control's layout and text from the class's resources. Both
		/// combos start as DropDownList, and the constructor overrides drawing and style only after
		/// this runs.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CustomFilterOrCondition));
			comboBoxCondition = new ComboBox();
			comboBoxValues = new ComboBox();
			buttonOR = new Button();
			labelOR = new Label();
			SuspendLayout();
			comboBoxCondition.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxCondition.FormattingEnabled = true;
			resources.ApplyResources(comboBoxCondition, "comboBoxCondition");
			comboBoxCondition.Name = "comboBoxCondition";
			comboBoxCondition.SelectedIndexChanged += new EventHandler(comboBoxCondition_SelectedIndexChanged);
			comboBoxValues.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxValues.FormattingEnabled = true;
			resources.ApplyResources(comboBoxValues, "comboBoxValues");
			comboBoxValues.Name = "comboBoxValues";
			comboBoxValues.SelectedIndexChanged += new EventHandler(comboBoxValues_SelectedIndexChanged);
			comboBoxValues.TextUpdate += new EventHandler(comboBoxValues_TextUpdate);
			resources.ApplyResources(buttonOR, "buttonOR");
			buttonOR.Name = "buttonOR";
			buttonOR.UseVisualStyleBackColor = true;
			buttonOR.Click += new EventHandler(buttonOR_Click);
			resources.ApplyResources(labelOR, "labelOR");
			labelOR.Name = "labelOR";
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(buttonOR);
			base.Controls.Add(comboBoxValues);
			base.Controls.Add(comboBoxCondition);
			base.Controls.Add(labelOR);
			base.Name = "CustomFilterOrCondition";
			ResumeLayout(performLayout: false);
		}
	}
}
