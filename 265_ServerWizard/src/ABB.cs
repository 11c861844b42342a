// It holds what the pages and the wizard window use: the shared SrvWizData (m_oData), the page's title label and
// its Back/Next/Cancel buttons (the window hooks their clicks), the page tree (AddChild, Children, GetParent) and
// the page that Next goes to (GetChild: the child named by m_sTargetChild, or the only child when no target is
// named), and UpdateData, which each page overrides to copy its controls into m_oData.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Server_Wizard
{
	public class ABB : UserControl
	{
		protected SrvWizData m_oData;
		protected string m_sTargetChild;
		protected internal Label labelTitle;
		protected internal Button buttonBack;
		protected internal Button buttonNext;
		protected internal Button buttonCancel;

		private readonly ABB m_oParent;
		private readonly List<ABB> m_oChildren = new List<ABB>();

		public ABB() : this(null, null)
		{
		}

		public ABB(ABB pParent, SrvWizData pData)
		{
			m_oParent = pParent;
			m_oData = pData;
			Size = new Size(424, 270);
			Dock = DockStyle.Fill;

			labelTitle = new Label { Dock = DockStyle.Top, Height = 32, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold) };
			buttonCancel = new Button { Text = "Cancel", Size = new Size(75, 23), Location = new Point(340, 240), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			buttonNext = new Button { Text = "Next >", Size = new Size(75, 23), Location = new Point(255, 240), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			buttonBack = new Button { Text = "< Back", Size = new Size(75, 23), Location = new Point(175, 240), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			Controls.Add(labelTitle);
			Controls.Add(buttonBack);
			Controls.Add(buttonNext);
			Controls.Add(buttonCancel);
		}

		public virtual void UpdateData()
		{
		}

		public void AddChild(ABB pChild)
		{
			m_oChildren.Add(pChild);
		}

		public IList<ABB> Children
		{
			get { return m_oChildren; }
		}

		public ABB GetParent
		{
			get { return m_oParent; }
		}

		public ABB GetChild
		{
			get
			{
				if (m_sTargetChild == null)
					return m_oChildren.Count > 0 ? m_oChildren[0] : null;
				foreach (ABB child in m_oChildren)
					if (child.Name == m_sTargetChild)
						return child;
				return null;
			}
		}
	}
}
