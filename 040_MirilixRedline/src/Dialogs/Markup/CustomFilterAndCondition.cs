/*
 * A user control that stacks CustomFilterOrCondition rows one under another, with an And button
 * beneath the last row. OnLoad places the first row. Clicking any row's Or button appends a new
 * row at the bottom, moves the button and its label down and grows the control, and row updates
 * are forwarded through OnUpdate. Clicking And swaps the button for a label and raises OnAndClick.
 * AppendXPath renders all rows as one bracketed predicate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Mirilix.Redline.Properties;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.Dialogs.Markup
{
	public class CustomFilterAndCondition : UserControl
	{
		public event CustomFilterAndConditionHandler OnAndClick;
		public event CustomFilterAndConditionHandler OnUpdate;
		public delegate void CustomFilterAndConditionHandler(CustomFilterAndCondition pAndCondition);

		List<CustomFilterOrCondition> m_oConditions = new List<CustomFilterOrCondition>();
		public List<CustomFilterOrCondition> OrConditions
		{
			get { return m_oConditions; }
		}

		private List<ATLSubItem> m_oSubItems;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button m_oAndButton;
		private System.Windows.Forms.Label m_oAndLabel;

		public CustomFilterAndCondition(List<ATLSubItem> pSubItems)
		{
			InitializeComponent();

			m_oSubItems = pSubItems;
			m_oConditions = new List<CustomFilterOrCondition>();
		}

		/// <summary>
		/// Creates the first row, which AddOrCondition later needs as its predecessor. Before this
		/// runs the list is empty, and AddOrCondition's lookup of the last row would throw.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.SuspendLayout();

			CustomFilterOrCondition poOrCondition = new CustomFilterOrCondition(m_oSubItems);
			poOrCondition.Location = new Point(0, 0);
			poOrCondition.Width = this.Width;

			poOrCondition.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(AddOrCondition);
			poOrCondition.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnOrConditionUpdate);

			m_oConditions.Add(poOrCondition);
			this.Controls.Add(poOrCondition);

			m_oAndButton.Location = new Point(0, poOrCondition.Height);
			m_oAndLabel.Location = m_oAndButton.Location;

			// Leaves a 3 pixel gap under the button; for example, a 30 pixel row and a 23 pixel
			// button give a button bottom of 53 and a control height of 56.
			this.Height = m_oAndButton.Bottom + 3;
			this.ResumeLayout();
		}

		/// <summary>
		/// Returns the new row so a caller can fill it. Each new row goes under the current last
		/// row, whichever row raised the click.
		/// </summary>
		internal CustomFilterOrCondition AddOrCondition()
		{
			CustomFilterOrCondition poPrevOrCondition = m_oConditions[m_oConditions.Count - 1];

			CustomFilterOrCondition poOrCondition = new CustomFilterOrCondition(m_oSubItems);
			poOrCondition.Location = new Point(0, poPrevOrCondition.Bottom);
			poOrCondition.Width = this.Width;

			poOrCondition.OnOrClick += new CustomFilterOrCondition.CustomFilterOrConditionHandler(AddOrCondition);
			poOrCondition.OnUpdate += new CustomFilterOrCondition.CustomFilterOrConditionHandler(OnOrConditionUpdate);

			m_oConditions.Add(poOrCondition);
			this.Controls.Add(poOrCondition);

			m_oAndButton.Location = new Point(0, poOrCondition.Bottom);
			m_oAndLabel.Location = m_oAndButton.Location;

			this.Height = m_oAndButton.Bottom + 3;


			// Raised after the height is updated, so listeners see the new size.
			if (OnUpdate != null)
			{
				OnUpdate(this);
			}

			return poOrCondition;
		}

		/// <summary>
		/// Matches the row's click delegate signature. The clicking row is ignored, and layout is
		/// suspended around the add.
		/// </summary>
		private void AddOrCondition(CustomFilterOrCondition pOrCondition)
		{
			this.SuspendLayout();

			AddOrCondition();

			this.ResumeLayout();
		}

		private void OnOrConditionUpdate(CustomFilterOrCondition pOrCondition)
		{
			if (OnUpdate != null)
			{
				OnUpdate(this);
			}
		}

		/// <summary>
		/// Hides the button rather than removing it, so the label shows in its place at the same
		/// location.
		/// </summary>
		private void OnAndClickInternal(object sender, EventArgs e)
		{
			m_oAndButton.Visible = false;
			m_oAndLabel.Visible = true;

			if (OnAndClick != null)
			{
				OnAndClick(this);
			}
		}

		internal void AppendXPath(StringBuilder pBuilder)
		{
			pBuilder.Append('[');

			// Example: rows A and B give "[A or B]"; one row gives "[A]"; no
			// rows give "[]".
			for (int i = 0; i < m_oConditions.Count; ++i)
			{
				m_oConditions[i].AppendXPath(pBuilder);

				if (i != m_oConditions.Count - 1)
				{
					pBuilder.Append(" or ");
				}
			}

			pBuilder.Append(']');
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFilterAndCondition));
			this.m_oAndButton = new System.Windows.Forms.Button();
			this.m_oAndLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonAnd
			// 
			resources.ApplyResources(this.m_oAndButton, "buttonAnd");
			this.m_oAndButton.Name = "buttonAnd";
			this.m_oAndButton.UseVisualStyleBackColor = true;
			this.m_oAndButton.Click += new System.EventHandler(this.OnAndClickInternal);
			// 
			// labelAnd
			// 
			resources.ApplyResources(this.m_oAndLabel, "labelAnd");
			this.m_oAndLabel.Name = "labelAnd";
			// 
			// CustomFilterAndCondition
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_oAndButton);
			this.Controls.Add(this.m_oAndLabel);
			this.Name = "CustomFilterAndCondition";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
