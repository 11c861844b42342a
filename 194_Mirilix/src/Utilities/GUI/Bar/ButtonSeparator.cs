/*
 * Provides a spacer item that cannot be selected, because TrySetActive always returns Skip.
 * Attaching it to a group gives it a 36-pixel width and the bar's preferred height, and
 * UpdateWidth can replace that width later. The Expander flag is only stored here.
 */
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Bar
{
	public class ButtonSeparator : AButtonItem
	{

		private bool m_bExpander;
		public const int SEPARATOR_WIDTH = 36;

		#region c-tor

		public ButtonSeparator()
			:
			this(false)
		{
		}

		public ButtonSeparator(bool pExpander)
			:
			base(string.Empty)
		{
			m_bExpander = pExpander;
		}

		public ButtonSeparator(string pKey, bool pExpander)
			:
			base(pKey)
		{
			m_bExpander = pExpander;
		}

		#endregion

		#region Layout

		internal override void AttachParent(ButtonGroup pParent)
		{
			base.AttachParent(pParent);
			ButtonBar oButtonBar = m_oParent.ButtonBar;

			// Attaching again resets the width to SEPARATOR_WIDTH and discards any value set
			// through UpdateWidth.
			m_oSize = new Size(SEPARATOR_WIDTH, oButtonBar.PreferredHeight);
		}

		#endregion

		public bool Expander
		{
			get { return m_bExpander; }
			set { m_bExpander = value; }
		}

		public void UpdateWidth(int pWidth)
		{
			m_oSize = new Size(pWidth, m_oSize.Height);
		}

		public override ActiveReturnVal TrySetActive(bool pAlreadyActive, bool pForward)
		{
			return ActiveReturnVal.Skip;
		}

	}
}
