/*
 * One AND group in a custom filter: a vertical stack of OR rows followed by an AND button and a
 * label that share one spot. OnLoad creates the first OR row. Each OR click appends a row under
 * the last one, moves the button and label down, grows the control's Height and raises OnUpdate.
 * Clicking AND swaps the button for the label and raises OnAndClick so the owner can add the next
 * group. BuildString renders the rows as a bracketed OR list.
 */
using System;
using System.Text;
using System.Drawing;
using Mirilix.Properties;
using System.Windows.Forms;
using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
    public partial class CustomFilterAndCondition : UserControl
    {
        public delegate void CustomFilterAndConditionHandler(CustomFilterAndCondition pAndCondition);
        public event CustomFilterAndConditionHandler OnAndClick;
        public event CustomFilterAndConditionHandler OnUpdate;
        private List<CustomFilterOrCondition> m_vOrConditions = new List<CustomFilterOrCondition>();
        public List<CustomFilterOrCondition> OrConditions
        {
            get { return m_vOrConditions; }
        }
        private List<ATLSubItem> m_vSubItems;
        /// <summary>
        /// pSubItems is passed on to every OR row this group creates.
        /// </summary>
        public CustomFilterAndCondition(List<ATLSubItem> pSubItems)
        {
            InitializeComponent();
            m_vSubItems = pSubItems;
            m_vOrConditions = new List<CustomFilterOrCondition>();
        }

        // Execute this when the control is loaded
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SuspendLayout();
            CustomFilterOrCondition orCondition = new CustomFilterOrCondition(m_vSubItems);
            orCondition.Location = new Point(0, 0);
            orCondition.Width = Width;
            orCondition.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnOrClickHandler);
            orCondition.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnUpdateHandler);
            m_vOrConditions.Add(orCondition);
            Controls.Add(orCondition);

            // Now Move the AND button and Label accordingly
            m_andButton.Location = new Point(0, orCondition.Height);
            m_andLabel.Location = m_andButton.Location;

            // The control's height is the button's bottom plus 3. For example, with a 30-pixel row
            // and a 23-pixel button, the button sits at y=30 and Height becomes 56. A change in
            // Height raises Resize for any owner listening.
            Height = m_andButton.Bottom + 3;

            ResumeLayout();
        }

        /// <summary>
        /// Needs at least one row, so OnLoad must have run first; with an empty list, the index
        /// Count - 1 is -1 and the lookup throws. The new row goes under the last row, whichever
        /// row raised the click.
        /// </summary>
        internal CustomFilterOrCondition OnOrClickHandler()
        {
            // First get the last CustomFilterOrCondition
            CustomFilterOrCondition orCondition = m_vOrConditions[m_vOrConditions.Count - 1];

            CustomFilterOrCondition newOrCondition = new CustomFilterOrCondition(m_vSubItems);
            newOrCondition.Location = new Point(0, orCondition.Bottom);
            newOrCondition.Width = Width;
            newOrCondition.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnOrClickHandler);
            newOrCondition.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnUpdateHandler);
            m_vOrConditions.Add(newOrCondition);
            Controls.Add(newOrCondition);

            // Now Move the AND button and Label accordingly
            m_andButton.Location = new Point(0, newOrCondition.Bottom);
            m_andLabel.Location = m_andButton.Location;

            Height = m_andButton.Bottom + 3;

            if (OnUpdate != null)
                OnUpdate(this);

            return newOrCondition;
        }

        /// <summary>
        /// Ignores which row was clicked and wraps the append in a single layout pass.
        /// </summary>
        private void OnOrClickHandler(CustomFilterOrCondition pOrCondition)
        {
            SuspendLayout();
            OnOrClickHandler();
            ResumeLayout();
        }

        private void OnUpdateHandler(CustomFilterOrCondition pOrCondition)
        {
            if (OnUpdate != null)
                OnUpdate(this);
        }

        /// <summary>
        /// One-way: no code in this class shows the AND button again.
        /// </summary>
        private void OnAndClickHandler(object pSender, EventArgs e)
        {
            // Hide the AND button and show the AND label
            m_andButton.Visible = false;
            m_andLabel.Visible = true;

            // Notify the listeners
            if (OnAndClick != null)
                OnAndClick(this);
        }

        /// <summary>
        /// With rows A and B, this appends "[A OR B]", where the OR word comes from
        /// Resources.StrBoolOR. With no rows, it appends "[]".
        /// </summary>
        internal void BuildString(StringBuilder pOutput)
        {
            pOutput.Append('[');
            for (int x = 0; x < m_vOrConditions.Count; x++)
            {
                m_vOrConditions[x].AppendSummary(pOutput);
                if (x != m_vOrConditions.Count - 1)
                    pOutput.Append(" " + Resources.StrBoolOR + " ");
            }
            pOutput.Append(']');
        }
    }
}
