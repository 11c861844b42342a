/*
 * A user control that stacks CustomFilterAndCondition rows vertically and turns them into one
 * filter expression, with the resource text CustomFilterORText between rows. OnLoad creates the
 * first row. Clicking And on any row appends a new row under the last one. A resize of any row
 * re-lays every row from the top, and an update from any row raises OnUpdate. Each row receives
 * the column list when it is constructed, so SetColumnItems must run before rows are built or they
 * get null. Reset throws all rows away and starts over with a single row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Redline.Dialogs.Markup;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.Dialogs.Markup
{
	public partial class CustomFilterBuilder : UserControl
	{
        /// <summary>
        /// Backing delegate for OnUpdate. It stays null while nothing is subscribed, so it is
        /// checked before it is invoked.
        /// </summary>
        private Redline.RedlineHandler RedlineUpdate;
		/// <summary>
		/// Rows in top-to-bottom order. Both the layout pass and the expression text follow this
		/// list order.
		/// </summary>
		private List<CustomFilterAndCondition> m_oAndConditions;
		private List<ATLSubItem> m_oColumnItems;

		public CustomFilterBuilder()
		{
			InitializeComponent();
			
			m_oAndConditions = new List<CustomFilterAndCondition>();
			m_oColumnItems = null;
		}

        public event Redline.RedlineHandler OnUpdate
        {
            add { RedlineUpdate += value; }
            remove { RedlineUpdate -= value; }
        }

        #region Internal Methods for CustomFilterControl

		/// <summary>
		/// Only rows created after this call see the new list. Existing rows keep the list they
		/// were constructed with.
		/// </summary>
		internal void SetColumnItems(List<ATLSubItem> pColumnItems)
		{
			m_oColumnItems = pColumnItems;
		}

		internal List<CustomFilterAndCondition> AndConditions
		{
			get { return m_oAndConditions; }
		}

		/// <summary>
		/// Requires at least one row, because it reads the last element. On an empty list, such as
		/// before OnLoad, the indexer throws ArgumentOutOfRangeException.
		/// </summary>
		internal CustomFilterAndCondition AddAndCondition()
		{
			CustomFilterAndCondition _LastCond = m_oAndConditions[m_oAndConditions.Count - 1];

			CustomFilterAndCondition _Cond = new CustomFilterAndCondition(m_oColumnItems);
			// The new row starts at the last row's Bottom, so it sits directly beneath it.
			_Cond.Location = new Point(0, _LastCond.Bottom);
            _Cond.Width = this.Width - 24;
			_Cond.Resize += new EventHandler(OnAndConditionResize);
			_Cond.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnClickAnd);
			_Cond.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndConditionUpdate);
			m_oAndConditions.Add(_Cond);
			this.Controls.Add(_Cond);

			return _Cond;
		}

        /// <summary>
        /// Creates the first row once the control loads, sizing it from the control's Width at that
        /// moment.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.SuspendLayout();
            CustomFilterAndCondition _Cond = new CustomFilterAndCondition(m_oColumnItems);
            _Cond.Location = new Point(0, 0);
            _Cond.Width = this.Width - 24;
            _Cond.Resize += new EventHandler(OnAndConditionResize);
            _Cond.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnClickAnd);
            _Cond.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndConditionUpdate);
            m_oAndConditions.Add(_Cond);
            this.Controls.Add(_Cond);
            this.ResumeLayout();
        }

		/// <summary>
		/// A new row is always appended at the end, whichever row raised the click.
		/// </summary>
		private void OnClickAnd(CustomFilterAndCondition pCond)
		{
			this.SuspendLayout();
			AddAndCondition();
			this.ResumeLayout();
		}

		private void OnAndConditionUpdate(CustomFilterAndCondition pCond)
		{
            if (RedlineUpdate != null)
                RedlineUpdate();
		}

		/// <summary>
		/// Re-stacks all rows from the top of DisplayRectangle, so a row that grows pushes every
		/// later row down. Example: with a top of 0 and row heights 30 and 40, the rows land at Y 0
		/// and Y 30.
		/// </summary>
		private void OnAndConditionResize(object pSender, EventArgs e)
		{
			this.SuspendLayout();

			Point _Point = this.DisplayRectangle.Location;
			int _Top = _Point.Y;

			foreach (CustomFilterAndCondition _Cond in m_oAndConditions)
			{
				_Cond.Location = new Point(0, _Top);
                _Cond.Width = this.Width - 24;
				_Top += _Cond.Height;
			}

			this.ResumeLayout();
		}

		internal void Reset()
		{
			this.SuspendLayout();

            // The rows are copied into an array first, so they can still be disposed after the
            // list and Controls are cleared.
            CustomFilterAndCondition[] removedConditions = m_oAndConditions.ToArray();
            m_oAndConditions.Clear();
			// Removes every child control and disposes the old conditions.
			this.Controls.Clear();
			foreach (CustomFilterAndCondition removedCondition in removedConditions)
				removedCondition.Dispose();

			CustomFilterAndCondition _Cond = new CustomFilterAndCondition(m_oColumnItems);
			_Cond.Location = new Point(0, 0);
            _Cond.Width = this.Width - 24;
			_Cond.Resize += new EventHandler(OnAndConditionResize);
			_Cond.OnAndClick += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnClickAnd);
			_Cond.OnUpdate += new CustomFilterAndCondition.CustomFilterAndConditionHandler(OnAndConditionUpdate);
			m_oAndConditions.Add(_Cond);
			this.Controls.Add(_Cond);

			this.ResumeLayout();
		}

		/// <summary>
		/// Appends each row's expression in list order, putting the OR text with a space on each
		/// side between neighbours and never after the last row. With rows A, B, C the result is A,
		/// OR, B, OR, C. With no rows nothing is appended.
		/// </summary>
		internal void GetCurrentStringExpression(StringBuilder oStr)
		{
			for (int i = 0; i < m_oAndConditions.Count; i++)
			{
				m_oAndConditions[i].GetCurrentStringExpression(oStr);

				if (i != m_oAndConditions.Count - 1)
				{
                    oStr.Append(" " + Properties.Resources.CustomFilterORText() + " ");
				}
			}
		}
        #endregion
	}
}
