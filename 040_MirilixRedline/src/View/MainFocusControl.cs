/*
 * A borderless control that passes key down, key up and key press events to the input manager of
 * the Redline given through SetRedline. Its user settings load and save methods do nothing.
 */
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Redline.View
{
	using Redline = Mirilix.Framework.Redline;

	public partial class MainFocusControl : UserControl, IRedlineControl
	{
        /// <summary>
        /// Null until SetRedline is called. The key handlers read it directly, so it must be set
        /// before the control receives keys.
        /// </summary>
        Redline m_RL;
		public MainFocusControl()
		{
			InitializeComponent();
            m_RL = null;
		}

		#region Keyboard Processors

		protected override void OnKeyDown(KeyEventArgs e)
		{
			m_RL.InputManager.KeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			m_RL.InputManager.KeyUp(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			m_RL.InputManager.KeyPress(e);
		}

		#endregion

        #region IRedlineControl

        public void SetRedline(Redline pRedline)
        {
            m_RL = pRedline;
        }

        public void LoadUserSettings(System.Xml.XmlNode pXmlNode)
        {
        }

        public void SaveUserSettings(System.Xml.XmlTextWriter pXmlTextWriter)
        {
        }

        #endregion
    }
}
