/*
 * Groups child elements into a nested table inside a script-defined dialog. ConstructControl gives
 * each child's control its own row, or places them all in a single row of columns when children
 * are aligned as a row or distributed. AttachForm passes the form down to every child, so result
 * buttons nested inside a view can still register as the form's accept and cancel buttons.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogViewElement : DialogControlElement
    {
        public DialogViewElement(IntPtr cx, IntPtr pMonObject, JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        protected override System.Windows.Forms.Control ConstructControl()
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Name = m_sID ?? String.Empty;

            if (ADialogElement.SHOW_DEBUG_GUIDLINES)
                panel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;

            panel.AutoSize = true;

            panel.Margin = new Padding(0, 3, 0, 3);
            // Any other alignment, or none at all, keeps one column with a new row for each child.
            bool use_rows = true;
            if (m_eAlignChildren.HasValue)
            {
                switch (m_eAlignChildren.Value)
                {
                    case DialogAlignmentEnum.align_distribute:
                    case DialogAlignmentEnum.align_row:
                        {
                            panel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                            use_rows = false;
                            break;
                        }
                }
            }

            if (m_oChildren != null)
            {
                int childIndex = 0;
                foreach (DialogControlElement child in m_oChildren)
                {
                    Control element_control = child.Control;

                    if (use_rows)
                    {
                        panel.Controls.Add(element_control, 0, childIndex++);
                    }
                    else
                    {
                        panel.Controls.Add(element_control, childIndex++, 0);
                    }
                }
            }

            return panel;
        }

        /// <summary>
        /// Forwarding is recursive through nested views, so buttons at any depth reach the form.
        /// </summary>
        internal override void AttachForm(Form pForm)
        {
            foreach (DialogControlElement child in m_oChildren)
            {
                child.AttachForm(pForm);
            }
        }
	}
}
