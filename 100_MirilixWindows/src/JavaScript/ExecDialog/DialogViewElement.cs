/*
 * Groups child elements into a nested table inside the dialog. It arranges them in one row when
 * aligned left or right and in one column otherwise, the same way the root form lays out its own
 * children. AttachForm passes the form down to every child so nested controls can still register
 * with it.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.JavaScript.ExecDialog
{
    class DialogViewElement : DialogControlElement
    {
        public DialogViewElement(Microsoft.ClearScript.ScriptObject pMonObject, JSDialog pDialog) : base(pMonObject, pDialog)
        {
        }

        protected override System.Windows.Forms.Control ConstructControl()
        {
            System.Windows.Forms.TableLayoutPanel oView = new TableLayoutPanel();
            oView.Name = m_sID ?? string.Empty;

            if (SHOW_DEBUG_GUIDLINES)
            {
                oView.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            }

            oView.AutoSize = true;
            oView.Margin = new Padding(0, 3, 0, 3);
            bool bVertical = true; 
            if (m_eAlignChildren.HasValue)
            {
                switch (m_eAlignChildren.Value)
                {
                    case DialogAlignmentEnum.align_left:
                    case DialogAlignmentEnum.align_right:
                        oView.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                        bVertical = false;
                        break;
                }
            }

            if (m_oChildren != null)
            {
                // Children are placed by explicit index, so rowIdx counts columns when the layout
                // is horizontal.
                int rowIdx = 0;
                foreach (DialogControlElement p in m_oChildren)
                {
                    Control oCtrl = p.Control;
                    if (bVertical)
                    {
                        oView.Controls.Add(oCtrl, 0, rowIdx++);
                    }
                    else
                    {
                        oView.Controls.Add(oCtrl, rowIdx++, 0);
                    }
                }
            }

            return oView;
        }

        /// <summary>
        /// Without this forwarding, result buttons or radios inside a view would never set the
        /// form's accept and cancel buttons or hook its Load event.
        /// </summary>
        internal override void AttachForm(System.Windows.Forms.Form pForm)
        {
            foreach (DialogControlElement oChild in m_oChildren)
            {
                oChild.AttachForm(pForm);
            }
        }
    }
}
