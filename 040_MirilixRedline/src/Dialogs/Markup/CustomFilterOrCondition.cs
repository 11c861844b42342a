/*
 * One condition row of a custom markup filter: a condition drop-down of filter test names and a
 * value drop-down listing the given ATLSubItem objects, both drawn by the owner. The constructor
 * sizes items from the first sub-item's text height. When that first sub-item is a text-box item,
 * it adds the string tests and allows typed values. Any change to either drop-down raises
 * OnUpdate, and the OR button swaps itself for a label and raises OnOrClick. OnResize lays the row
 * out, and AppendDescription writes the row as "(test 'value')".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.DockTabs.Markup.Filter;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.Dialogs.Markup
{
    public class CustomFilterOrCondition : UserControl
    {
        private IContainer components;
        private ComboBox comboBoxCondition;
        private ComboBox comboBoxValues;
        private Button buttonOR;
        private Label labelOR;

        /// <summary>
        /// Both events pass the row that raised them, so one handler can serve many rows.
        /// </summary>
        public delegate void CustomFilterOrConditionHandler(CustomFilterOrCondition pOrCondition);
        private CustomFilterOrConditionHandler m_OnOrClick;
        private CustomFilterOrConditionHandler m_OnUpdate;

        /// <summary>
        /// Backs comboBoxValues: DrawItem indexes this list by item index, so it must stay in the
        /// same order as the drop-down's items, which are copied from it.
        /// </summary>
        private List<ATLSubItem> m_SubItems;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFilterOrCondition));
            this.comboBoxCondition = new System.Windows.Forms.ComboBox();
            this.comboBoxValues = new System.Windows.Forms.ComboBox();
            this.buttonOR = new System.Windows.Forms.Button();
            this.labelOR = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxCondition
            // 
            this.comboBoxCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCondition.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxCondition, "comboBoxCondition");
            this.comboBoxCondition.Name = "comboBoxCondition";
            this.comboBoxCondition.SelectedIndexChanged += new System.EventHandler(this.comboBoxCondition_SelectedIndexChanged);
            // 
            // comboBoxValues
            // 
            this.comboBoxValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValues.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxValues, "comboBoxValues");
            this.comboBoxValues.Name = "comboBoxValues";
            this.comboBoxValues.SelectedIndexChanged += new System.EventHandler(this.comboBoxValues_SelectedIndexChanged);
            this.comboBoxValues.TextUpdate += new System.EventHandler(this.comboBoxValues_TextUpdate);
            // 
            // buttonOR
            // 
            resources.ApplyResources(this.buttonOR, "buttonOR");
            this.buttonOR.Name = "buttonOR";
            this.buttonOR.UseVisualStyleBackColor = true;
            this.buttonOR.Click += new System.EventHandler(this.buttonOR_Click);
            // 
            // labelOR
            // 
            resources.ApplyResources(this.labelOR, "labelOR");
            this.labelOR.Name = "labelOR";
            // 
            // CustomFilterOrCondition
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonOR);
            this.Controls.Add(this.comboBoxValues);
            this.Controls.Add(this.comboBoxCondition);
            this.Controls.Add(this.labelOR);
            this.Name = "CustomFilterOrCondition";
            this.ResumeLayout(false);
        }

        public event CustomFilterOrConditionHandler OnOrClick
        {
            // Synchronized accessors lock on the instance while the handler is combined or
            // removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_OnOrClick += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_OnOrClick -= value; }
        }

        public event CustomFilterOrConditionHandler OnUpdate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_OnUpdate += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_OnUpdate -= value; }
        }

        public CustomFilterOrCondition(List<ATLSubItem> pSubItems)
        {
            InitializeComponent();

            m_SubItems = pSubItems;

            int itemHeight = comboBoxValues.ItemHeight;
            int heightAdjust = 0;
            // With no sub-items the standard combo height is kept. Otherwise the difference is
            // applied: ItemHeight 13 and StandardTextHeight 17 give heightAdjust 4 and itemHeight
            // 17. A smaller text height makes the adjustment negative.
            if ((m_SubItems != null) && (m_SubItems.Count > 0))
            {
                heightAdjust = m_SubItems[0].StandardTextHeight - itemHeight;
                itemHeight += heightAdjust;
            }

            // values
            comboBoxValues.MeasureItem += delegate(object sender, MeasureItemEventArgs e)
            {
                // Every item gets the same height, the one set further down from itemHeight, and
                // the full drop-down width.
                e.ItemHeight = comboBoxValues.ItemHeight;
                e.ItemWidth = comboBoxValues.DropDownWidth;
            };

            comboBoxValues.DrawItem += delegate(object sender, DrawItemEventArgs e)
            {
                e.DrawBackground();

                if (e.Index >= 0)
                {
                    // Each sub-item paints itself, so the list shows values as the sub-item
                    // renders them, not as plain text.
                    ATLSubItem drawSubItem = m_SubItems[e.Index];
                    drawSubItem.PaintPopup(e.Graphics, e.Bounds, e.ForeColor, false, false);
                }

                e.DrawFocusRectangle();
            };

            // Handlers are attached before the draw mode switches to owner-drawn, so the first
            // measure and draw calls already reach them.
            comboBoxValues.DrawMode = DrawMode.OwnerDrawVariable;
            comboBoxValues.MaxDropDownItems = 10;
            comboBoxValues.ItemHeight = itemHeight;

            if (m_SubItems != null)
            {
                comboBoxValues.Items.AddRange(m_SubItems.ToArray());
            }

            // conditions
            comboBoxCondition.MeasureItem += delegate(object sender, MeasureItemEventArgs e)
            {
                // Measures against comboBoxValues on purpose, so both drop-downs share one item
                // height and width.
                e.ItemHeight = comboBoxValues.ItemHeight;
                e.ItemWidth = comboBoxValues.DropDownWidth;
            };

            comboBoxCondition.DrawItem += delegate(object sender, DrawItemEventArgs e)
            {
                e.DrawBackground();

                if (e.Index >= 0)
                {
                    // Condition items are plain strings, so they are drawn as text in the combo's
                    // font.
                    string drawString = comboBoxCondition.Items[e.Index] as string;
                    DrawingUtil.DrawText(e.Graphics, comboBoxCondition.Font, drawString, e.Bounds, e.ForeColor, true, false);
                }

                e.DrawFocusRectangle();
            };

            comboBoxCondition.DrawMode = DrawMode.OwnerDrawVariable;
            comboBoxCondition.MaxDropDownItems = 10;
            comboBoxCondition.ItemHeight = itemHeight;

            comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.Equals));
            comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotEquals));

            // Only the first sub-item decides whether the string tests are offered.
            bool bIsString = this.IsString;
            if (bIsString)
            {
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.Contains));
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotContains));
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.BeginsWith));
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotBeginsWith));
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.EndsWith));
                comboBoxCondition.Items.Add(MarkupFilter.MarkupFilterTestToString(MarkupFilterTestEnum.NotEndsWith));

                // A typeable drop-down lets the user enter free text, which CustomValue returns
                // and TextUpdate reports.
                comboBoxValues.DropDownStyle = ComboBoxStyle.DropDown;
            }

            // The control grows by the same amount as the items, and the button moves down by half
            // of it in integer steps: an adjustment of 4 adds 4 to the height and 2 to the
            // button's Top. The label takes the button's position so the later swap shows it in
            // the same place.
            this.Height += heightAdjust;
            buttonOR.Location = new Point(buttonOR.Left, buttonOR.Top += heightAdjust / 2);
            labelOR.Location = buttonOR.Location;
        }

        public bool IsString
        {
            get
            {
                // True only for a non-empty list whose first item is a TLSubItemTextbox.
                if (m_SubItems != null && m_SubItems.Count > 0 && m_SubItems[0] is TLSubItemTextbox)
                {
                    return true;
                }

                return false;
            }
        }

        public string Test
        {
            get
            {
                // Returns null while no condition is selected.
                return comboBoxCondition.SelectedItem as string;
            }
            set
            {
                comboBoxCondition.SelectedItem = value;
            }
        }

        public string CustomValue
        {
            get
            {
                // Typed text counts only for string rows with no list item selected. Otherwise the
                // result is null and Value carries the choice.
                if (IsString && comboBoxValues.SelectedItem == null)
                {
                    return comboBoxValues.Text;
                }

                return null;
            }
            set
            {
                // Setting Text on a typeable drop-down fills in a custom value.
                comboBoxValues.Text = value;
            }
        }

        public ATLSubItem Value
        {
            get
            {
                // Null when nothing is selected or the row holds only typed text.
                return comboBoxValues.SelectedItem as ATLSubItem;
            }
            set
            {
                comboBoxValues.SelectedItem = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout runs on load as well as on resize, so the first display already uses the real
            // width.
            OnResize();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            OnResize();
        }

        private void OnResize()
        {
            this.SuspendLayout();

            // Worked layout for Width 300 and a button 50 wide: the button goes to 247,
            // lastItemWidth is 247-6-3=238, and multiWidth is (238-6)/2=116. The condition box
            // spans 3 to 119, and the value box spans 125 to 241, leaving a 6-pixel gap before the
            // button.
            buttonOR.Location = new Point((this.Width - buttonOR.Width) - 3, buttonOR.Top);
            labelOR.Location = new Point(buttonOR.Left, labelOR.Top);

            int lastItemWidth = buttonOR.Left - 6 - 3;

            int multiWidth = (lastItemWidth - 6) / 2;

            // left elements
            comboBoxCondition.Location = new Point(3, comboBoxCondition.Top);
            comboBoxCondition.Width = multiWidth;

            // right element
            comboBoxValues.Location = new Point(comboBoxCondition.Right + 6, comboBoxValues.Top);
            comboBoxValues.Width = multiWidth;

            this.ResumeLayout();
        }

        private void buttonOR_Click(object sender, EventArgs e)
        {
            // The swap goes one way: nothing in this control shows the button again, so each row
            // raises OnOrClick at most once through the button.
            buttonOR.Visible = false;
            labelOR.Visible = true;

            if (m_OnOrClick != null)
            {
                m_OnOrClick(this);
            }
        }

        /// <summary>
        /// A new test, a new selected value or a typed value each raise OnUpdate, so listeners can
        /// refresh after any edit.
        /// </summary>
        private void comboBoxCondition_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_OnUpdate != null)
            {
                m_OnUpdate(this);
            }
        }

        private void comboBoxValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_OnUpdate != null)
            {
                m_OnUpdate(this);
            }
        }

        private void comboBoxValues_TextUpdate(object sender, EventArgs e)
        {
            if (m_OnUpdate != null)
            {
                m_OnUpdate(this);
            }
        }

        /// <summary>
        /// Appends one row as "(test 'value')". With condition text C and typed text abc it appends
        /// (C 'abc'). A row with nothing chosen gives (BLANK 'BLANK').
        /// </summary>
        internal void AppendDescription(System.Text.StringBuilder pBuilder)
        {
            pBuilder.Append('(');

            string conditionString = comboBoxCondition.Text;
            if (string.IsNullOrEmpty(conditionString))
            {
                conditionString = "BLANK";
            }

            pBuilder.Append(conditionString);
            pBuilder.Append(' ');

            // Typed text takes priority. Without it, color items are described by their summary
            // string and other items by ToString.
            string valueString = this.CustomValue;
            if (string.IsNullOrEmpty(valueString))
            {
                ATLSubItem valueSubItem = this.Value;
                if (valueSubItem != null)
                {
                    if (valueSubItem is TLSubItemColor)
                    {
                        valueString = valueSubItem.GetSummaryString();
                    }
                    else
                    {
                        valueString = valueSubItem.ToString();
                    }
                }
                else
                {
                    valueString = "BLANK";
                }
            }

            pBuilder.Append('\'');
            pBuilder.Append(valueString);
            pBuilder.Append('\'');

            pBuilder.Append(')');
        }
    }
}
