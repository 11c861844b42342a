/*
 * Builds a GroupBox holding a TableLayoutPanel that lays out the cluster's child controls, which
 * already exist at this point. Children are stacked in one column by default, or placed in one row
 * when the child alignment is align_distribute or align_row. ClusterGroupBox trims the preferred
 * height, and AttachForm passes the form down to every child.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.JavaScript;

namespace Mirilix.Framework.JavaScript.ExecDialog
{
    internal class DialogClusterElement : DialogControlElement
    {
        #region Constructor

        public DialogClusterElement(IntPtr cx, IntPtr pMonObject,JSDialog pDialog)
            : base(cx, pMonObject, pDialog)
        {
        }

        #endregion

        #region Methods

        protected override Control ConstructControl()
        {
            GroupBox ctrl = new ClusterGroupBox();
            ctrl.Text = m_sName ?? String.Empty;
            ctrl.Name = m_sID ?? String.Empty;

            //autosize ensures the width will be the width of the internal content
            ctrl.AutoSize = true;
            ctrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;


            //create a table to hold group box's zero or more controls
            TableLayoutPanel ctrlTable = new TableLayoutPanel();
            if (SHOW_DEBUG_GUIDLINES)
            {
                ctrlTable.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            }
            ctrlTable.AutoSize = true;
            ctrlTable.Margin = new Padding(0, 3, 0, 3);

            ctrlTable.Padding = new Padding(8, 8, 8, 8);
            // True means one column with a new row per child; align_distribute or align_row set it
            // to false, giving one row that adds columns. With three children, the cells are
            // (0,0), (0,1), (0,2) in a column or (0,0), (1,0), (2,0) in a row.
            bool fakeProportionalWidthChildren = true;
            if (m_eAlignChildren != null)
            {
                switch ((DialogAlignmentEnum)m_eAlignChildren)
                {
                    case DialogAlignmentEnum.align_distribute:
                    case DialogAlignmentEnum.align_row:
                        ctrlTable.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
                        fakeProportionalWidthChildren = false;
                        break;
                }
            }

            if (m_oChildren != null)
            {
                int idx = 0;
                foreach (var child in m_oChildren)
                {
                    // Child controls exist here because the base Parse parsed the children before
                    // ConstructControl was called.
                    Control group = child.Control;

                    if (fakeProportionalWidthChildren)
                    {
                        ctrlTable.Controls.Add(group, 0, idx++);
                    }
                    else
                    {
                        ctrlTable.Controls.Add(group, idx++, 0);
                    }
                }
            }
            ctrl.Controls.Add(ctrlTable);
            // The table sits 8 pixels in and 16 pixels down inside the group box. The table is
            // sized first so the box's preferred size includes it.
            ctrlTable.Location = new Point(8, 16);
            ctrlTable.Size = ctrlTable.PreferredSize;
            ctrl.Size = ctrl.PreferredSize;

            return ctrl;
        }

        /// <summary>
        /// Forwards the form to each child so nested check boxes can hook its Load event; the
        /// cluster itself adds no handler.
        /// </summary>
        internal override void AttachForm(Form pForm)
        {
            foreach (var child in m_oChildren)
            {
                child.AttachForm(pForm);
            }
        }

        /// <summary>
        /// Reports a preferred height one font height shorter than the GroupBox base computes,
        /// keeping the width. For example, a base height of 120 with a 13-pixel font gives 107.
        /// </summary>
        class ClusterGroupBox : GroupBox
        {
            public override Size GetPreferredSize(Size proposedSize)
            {
                Size s = base.GetPreferredSize(proposedSize);
                return new Size(s.Width, s.Height - this.Font.Height);
            }
        }
        #endregion
    }
}
