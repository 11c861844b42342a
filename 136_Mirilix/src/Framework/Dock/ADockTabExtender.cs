/*
 * Base for objects that create a dock tab through the abstract DoCreate and keep it. Create must
 * run before BuildToolStrip or BuildContextMenu, which return null until then and afterwards pass
 * the call on to the stored tab. Create also hooks OnColorUpdate to the core's color-update event
 * when a core exists. Every other member is an empty hook or a property returning false, left for
 * subclasses to override.
 */
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using System.Xml;

namespace Mirilix.Framework.Dock
{
	public abstract class ADockTabExtender
	{
		protected DockTab m_oDockTab;

		protected abstract DockTab DoCreate();

		public DockTab Create()
		{
			m_oDockTab = this.DoCreate();
            if (Redline.Core != null)
            {
                // Each call to Create adds one more handler, so after two calls OnColorUpdate runs
                // twice per color update.
                Redline.Core.OnColorUpdate += new DradeZa.Handler(OnColorUpdate);
            }
            return m_oDockTab;
		}

		public virtual ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			if (m_oDockTab == null)
				return null;

			return m_oDockTab.BuildToolStrip();
		}	

        public virtual ContextMenuStrip BuildContextMenu()
		{
			if (m_oDockTab == null)
				return null;

			return m_oDockTab.BuildContextMenu();
		}

		public virtual void RefreshDisplay()
		{
		}

        public virtual void OnColorUpdate()
        {
        }

		public virtual void RefreshDisplayContextMenu()
		{
		}

		public virtual void Initialize()
		{
		}

		public virtual void LoadUserSettings(XmlNode pXmlNode)
		{
		}

		public virtual void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
		}

		public virtual bool InterceptMouseWheel
		{
			get { return false; }
		}
	
		public virtual void OnMouseWheel(object sender, MouseEventArgs e)
		{
		}

		public virtual bool IsPhantomTextEdit
		{
			get { return false; }
		}
	}
}
