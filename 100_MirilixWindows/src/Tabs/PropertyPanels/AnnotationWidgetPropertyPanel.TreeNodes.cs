/*
 * Keeps the panel's editors sized to the panel as it resizes, and defines small types that pair
 * display text with an action, a trigger id or an index. The resize handler sets each control to a
 * DPI-scaled maximum or to the room left to the right of its left edge, whichever is smaller. The
 * nested types let tree and list controls carry data alongside their labels.
 */
using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Actions;

namespace Mirilix.Windows.Tabs.PropertyPanels
{
    using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;
    public partial class AnnotationWidgetPropertyPanel : AnnotationPropertyPanel
	{
        private void panelMain_Resize(object sender, EventArgs args)
        {
            // Worked example at 100% scaling: client width 200 and Left 80 give min(250, 200 - 80
            // - 5) = 115, so the box stops 5 pixels short of the right edge.
            comboBoxFontSize.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), panelMain.ClientRectangle.Width - comboBoxFontSize.Left - FormsUtil.ScaleUIHiRes(5));
            comboBoxFont.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), panelMain.ClientRectangle.Width - comboBoxFont.Left - FormsUtil.ScaleUIHiRes(5));
            comboBoxField.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), panelMain.ClientRectangle.Width - comboBoxField.Left - FormsUtil.ScaleUIHiRes(5));
            textBoxName.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), panelMain.ClientRectangle.Width - textBoxName.Left - FormsUtil.ScaleUIHiRes(5));
            textBoxTooltip.Width = Math.Min(FormsUtil.ScaleUIHiRes(250), panelMain.ClientRectangle.Width - textBoxTooltip.Left - FormsUtil.ScaleUIHiRes(5));
            // The trigger combo and the add-action button use a smaller cap of 150 instead of 250.
            comboBoxTrigger.Width = Math.Min(FormsUtil.ScaleUIHiRes(150), panelMain.ClientRectangle.Width - comboBoxTrigger.Left - FormsUtil.ScaleUIHiRes(5));
            buttonAddWidgetAction.Width = Math.Min(FormsUtil.ScaleUIHiRes(150), panelMain.ClientRectangle.Width - buttonAddWidgetAction.Left - FormsUtil.ScaleUIHiRes(5));

            // Caps the combo-box collapse panel so it ends a scaled 10 pixels below its commit
            // checkbox, measured from the layout's top; this only shrinks the height and never
            // grows it.
            if (collapsePanelComboBox.Height > bbTableLayout5.Top + checkBoxComboBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10))
            {
                collapsePanelComboBox.Height = bbTableLayout5.Top + checkBoxComboBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10);
            }

            // Same cap for the list-box collapse panel, based on its own layout and checkbox.
            if (collapsePanelListBox.Height > bbTableLayout8.Top + checkBoxListBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10))
            {
                collapsePanelListBox.Height = bbTableLayout8.Top + checkBoxListBoxCommitImediatelly.Bottom + FormsUtil.ScaleUIHiRes(10);
            }

            // The format group boxes cap at a scaled 400 and measure from panelMain.Width rather
            // than the client width, with no right margin.
            groupBoxFormatNone.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatNone.Left);
            groupBoxFormatCustom.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatCustom.Left);
            groupBoxFormatPercentage.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatPercentage.Left);
            groupBoxFormatTime.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatTime.Left);
            groupBoxFormatDate.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatDate.Left);
            groupBoxFormatSpecial.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatSpecial.Left);
            groupBoxFormatNumber.Width = Math.Min(FormsUtil.ScaleUIHiRes(400), panelMain.Width - groupBoxFormatNumber.Left);
        }

        public class TreeNodeAction : TreeNode
        {
			public AAction Action;

            public TreeNodeAction(string text, AAction action) : base(text)
            {
                Action = action;
            }
        }

        public class TreeNodeTrigger : TreeNode
        {
			public AAction Action;
			/// <summary>
			/// Starts at -1, but the constructor always overwrites it with the passed id.
			/// </summary>
			public int ID = -1;

            public TreeNodeTrigger(string text, AAction action, int id) : base(text)
            {
                Action = action;
                ID = id;
            }
        }

        public class SelectionItem
        {
			public int Index;
			public string Text = string.Empty;

            public SelectionItem(string text, int index)
            {
                Text = text;
                Index = index;
            }
            /// <summary>
            /// WinForms list and combo controls show an item's ToString, so Text is what appears
            /// while Index travels with it.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }
        }
    }
}
