using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using System.Xml;

namespace Mirilix.Framework.Dock
{
    /// <summary>
    /// Class for easy extending the functionality of a docktab in the secundary windowtabs.
    /// The first tab is fixed and created by the SetDockTab method and the extender is added by the
    /// AddExtender method. The extra tabs after the first one are the ADockTabExtender objects calling their Create() methods.
    /// </summary>
    public abstract class ADockTabExtender
    {
        /// <summary>
        /// DockTab field that is managablefor the extender class.
        /// The docktab is returned by the Create() method. If it is an other object than this field! (like clone)
        /// Then make sure that this object is destroyed, to avoid memory leaks!
        /// </summary>
        protected DockTab m_oDockTab;

        /// <summary>
        /// This method is called by the DockTabExtender class its Create() method.
        /// </summary>
        /// <returns>Instance of an object of the based class DockTab</returns>
        protected abstract DockTab DoCreate();

        /// <summary>
        /// Create the instance linked to this extender class of the DockTab class.
        /// </summary>
        /// <returns>Instance of an object of the based class DockTab.</returns>
        public DockTab Create()
        {
            // The result is stored before the handler is hooked, so that the overrides of
            // OnColorUpdate and the Build methods can rely on it.
            m_oDockTab = DoCreate();
            // The color handler is added on every Create call, so calling Create more than once
            // adds it again.
            if( Redline.Core != null )
                Redline.Core.OnColorUpdate += new Mirilix.Utilities.Handler(OnColorUpdate);
            return m_oDockTab;
        }

        /// <summary>
        /// Creates a ColorUtil MirilixToolStrip theme toolstrip.
        /// </summary>
        /// <returns>A specified implemented toolstrip or null if none.</returns>
        public virtual ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // With no tab created yet, there is no toolstrip and this returns null.
            if (m_oDockTab != null)
            {
                return m_oDockTab.BuildToolStrip();
            }
            return null;
        }

        /// <summary>
        /// Creates a context menu linked to the dock tab.
        /// </summary>
        /// <returns>A specified implemented context menu or null if none.</returns>
        public virtual ContextMenuStrip BuildContextMenu()
        {
            if (m_oDockTab != null)
            {
                return m_oDockTab.BuildContextMenu();
            }
            return null;
        }
        
        /// <summary>
        /// Inherited tabs may override this virtual function. 
        /// This function is called anytime we need to refresh the graphical display of a tab
        /// </summary>
        public virtual void RefreshDisplay()
        {
            
        }
        
        /// <summary>
        /// Inherited tabs may override this virtual function. 
        /// This function is called automatically anytime a color is changed
        /// </summary>
        public virtual void OnColorUpdate()
        {   
        }

        /// <summary>
        /// Refreshes the context menu of the tab.
        /// </summary>
        public virtual void RefreshDisplayContextMenu()
        {
            
        }

        /// <summary>
        /// Initialisiation of the contextual tab
        /// </summary>
        public virtual void Initialize()
        {
            //Do whatever you need to do to initialize the contextual tab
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
