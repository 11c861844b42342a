/*
 * A base panel control adapts its layout to a localization offset and relays color changes from a
 * bound Redline object. PostInit reads the offset from the resource string and, if it is nonzero,
 * widens the controls subclasses put in the left list and shifts the left-anchored ones in the
 * right list. SetRedline subscribes to the Redline color event, which reaches the overridable
 * OnColorUpdate through RebuildColorMenus, and Dispose removes that subscription.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;


namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using Redline = Mirilix.Framework.Redline;

    public class PropertyPanel : UserControl, IRedlineControl
    {
        private IContainer components;
        protected Redline m_oRedline;

        protected override void Dispose(bool disposing)
        {
            // Removing the handler added in SetRedline stops the Redline event from holding a
            // reference to this disposed panel.
            if (disposing && m_oRedline != null)
            {
                m_oRedline.OnColorUpdate -= RebuildColorMenus;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
        }

        public PropertyPanel()
        {
            InitializeComponent();
        }

        protected int LocalizationOffset
        {
            get
            {
                int offset;
                // A missing or non-numeric resource string yields 0, which makes PostInit return
                // without changing any layout.
                if (int.TryParse(Properties.Resources.LocalizationOffset, out offset))
                    return offset;
                else
                    return 0;
            }
        }

        internal virtual void PostInit()
        {
            int offset = LocalizationOffset;
            if (0 == offset)
                return;

            List<Control> leftControls = new List<Control>();
            List<Control> rightControls = new List<Control>();

            // Subclasses fill both lists through these overrides, so PostInit only adjusts
            // controls that already exist when it is called.
            BuildLeftControls(leftControls);
            BuildRightControls(rightControls);

            foreach (Control c in leftControls)
                c.Width += offset;

            foreach (Control c in rightControls)
            {
                // With an offset of 20, a control at Left 150 anchored left and right moves to 170
                // and becomes 20 narrower, so its right edge stays put. A control without the left
                // anchor is not moved.
                if (0 != (AnchorStyles.Left & c.Anchor))
                {
                    c.Left += offset;
                    if (0 != (AnchorStyles.Right & c.Anchor))
                        c.Width -= offset;
                }
            }
        }

        protected virtual void BuildLeftControls(List<Control> pLeftControls)
        {
        }

        protected virtual void BuildRightControls(List<Control> pRightControls)
        {
        }

        #region IRedlineControl implementation

        public virtual void RefreshDisplay()
        {
        }

        public virtual void OnColorUpdate()
        {
        }

        public virtual void SetRedline(Redline pRedline)
        {
            m_oRedline = pRedline;
            m_oRedline.OnColorUpdate += new DradeZa.Handler(RebuildColorMenus);
        }

        /// <summary>
        /// Forwards the Redline color event to the overridable OnColorUpdate.
        /// </summary>
        private void RebuildColorMenus()
        {
            OnColorUpdate();
        }

        public virtual void LoadUserSettings(XmlNode pXmlNode)
        {
        }

        public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
        }

        #endregion
    }
}
