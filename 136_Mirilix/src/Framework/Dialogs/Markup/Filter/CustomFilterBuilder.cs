/*
 * Builds a custom filter as a vertical stack of AND groups and forwards their changes as one
 * parameterless OnUpdate. SetupSubItems must run before OnLoad or Reset, since every group is
 * created with m_vSubItems, which is null after construction. OnLoad and Reset each create one
 * group. An AND click in any group appends a new group at the bottom. Whenever a group resizes,
 * MoveLoc restacks every group. BuildString joins the groups' bracketed OR lists with the AND
 * word.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Properties;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
    public partial class CustomFilterBuilder : UserControl
    {
        public event Handler OnUpdate;

        // The ATLSubItems that this will be filtering off of
        private List<ATLSubItem> m_vSubItems;
        /// <summary>
        /// Kept in display order. MoveLoc and BuildString both walk this list, so its order sets
        /// both the layout and the text.
        /// </summary>
        private List<CustomFilterAndCondition> m_vAndConditions;

        public CustomFilterBuilder()
        {
            InitializeComponent();
            m_vAndConditions = new List<CustomFilterAndCondition>();
            m_vSubItems = null;
        }

        internal void SetupSubItems(List<ATLSubItem> pSubItems)
        {
            m_vSubItems = pSubItems;
        }

        internal List<CustomFilterAndCondition> AndConditions
        {
            get { return m_vAndConditions; }
        }

        /// <summary>
        /// Needs at least one existing group; an empty list makes the index Count - 1 equal to -1,
        /// so the lookup throws. Each group's width is the builder's width minus 24, the same as in
        /// OnLoad, Reset and MoveLoc.
        /// </summary>
        internal CustomFilterAndCondition AddCondition()
        {
            // Get the last condition
            CustomFilterAndCondition lastCondition = m_vAndConditions[m_vAndConditions.Count - 1];
            CustomFilterAndCondition newCondition = new CustomFilterAndCondition(m_vSubItems);
            newCondition.Location = new Point(0, lastCondition.Bottom);
            newCondition.Width = Width - 24;
            // Hooking Resize lets a group that grows when OR rows are added push the groups below
            // it down, through MoveLoc.
            newCondition.Resize += new EventHandler(MoveLoc);
            newCondition.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnNewCondition);
            newCondition.OnUpdate +=new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnUpdateHandler);
            m_vAndConditions.Add(newCondition);
            Controls.Add(newCondition);

            return newCondition;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SuspendLayout();

            CustomFilterAndCondition andCondition = new CustomFilterAndCondition(m_vSubItems);
            andCondition.Location = new Point(0, 0);
            andCondition.Width = Width - 24;
            andCondition.Resize += new EventHandler(MoveLoc);
            andCondition.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnNewCondition);
            andCondition.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnUpdateHandler);
            // Add it to the list
            m_vAndConditions.Add(andCondition);
            Controls.Add(andCondition);

            ResumeLayout();
        }

        /// <summary>
        /// Ignores which group was clicked and always appends after the last one.
        /// </summary>
        private void OnNewCondition(CustomFilterAndCondition pAndCondition)
        {
            SuspendLayout();
            AddCondition();
            ResumeLayout();
        }

        private void OnUpdateHandler(CustomFilterAndCondition pAndCondition)
        {
            if(OnUpdate != null)
                OnUpdate();
        }

        /// <summary>
        /// Places the groups one after another from DisplayRectangle.Y and resets their widths. For
        /// example, heights 56 and 86 with Y = 0 give tops of 0 and 56.
        /// </summary>
        private void MoveLoc(object pSender, EventArgs e)
        {
            SuspendLayout();
            int currY = DisplayRectangle.Y;
            foreach (CustomFilterAndCondition condition in m_vAndConditions)
            {
                condition.Location = new Point(0, currY);
                condition.Width = Width - 24;
                currY += condition.Height;
            }

            ResumeLayout();
        }

        /// <summary>
        /// The groups are copied to an array before the list and Controls are cleared, so each one
        /// is disposed after it has been detached. Afterwards exactly one new, empty group remains,
        /// wired the same way as in OnLoad.
        /// </summary>
        internal void Reset()
        {
            SuspendLayout();
            // First clear the list
            CustomFilterAndCondition[] removedConditions = m_vAndConditions.ToArray();
            m_vAndConditions.Clear();
            Controls.Clear();
            foreach (CustomFilterAndCondition removedCondition in removedConditions)
                removedCondition.Dispose();

            CustomFilterAndCondition andCondition = new CustomFilterAndCondition(m_vSubItems);
            andCondition.Location = new Point(0, 0);
            andCondition.Width = Width - 24;
            andCondition.Resize += new EventHandler(MoveLoc);
            andCondition.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnNewCondition);
            andCondition.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnUpdateHandler);
            // Add it to the list
            m_vAndConditions.Add(andCondition);
            Controls.Add(andCondition);

            ResumeLayout();
        }

        /// <summary>
        /// With groups G1 and G2, this appends "[..] AND [..]", where the AND word comes from
        /// Resources.StrBoolAND. No separator follows the last group, and nothing is appended when
        /// there are no groups.
        /// </summary>
        internal void BuildString(StringBuilder pOutput)
        {
            for (int x = 0; x < m_vAndConditions.Count; x++)
            {
                m_vAndConditions[x].BuildString(pOutput);
                
                // Check to see if this is the last item
                if (x != m_vAndConditions.Count - 1)
                    pOutput.Append(" " + Resources.StrBoolAND + " ");
            }
        }
    }
}
