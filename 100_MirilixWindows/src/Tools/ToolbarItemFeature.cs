/*
 * Toolbar entry backed by a feature looked up by name, building a plain button or a split button
 * for each toolbar that shows it. Build records the created strip item per toolbar and registers
 * sticky plain buttons with the application's toolbar manager. Free undoes both for one toolbar.
 * Text, image and view-mode locking are read from the feature.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Framework.User;
using Mirilix.Windows.User;

namespace Mirilix.Windows.Tools
{
   using Redline = Mirilix.Framework.Redline;

   public class ToolbarItemFeature : AToolbarItem
   {
       /// <summary>
       /// Looked up once in the constructor by feature name; every property and build call reads
       /// from it.
       /// </summary>
       private Feature m_oFeature = null;
       /// <summary>
       /// Strip items keyed by the toolbar they were built for; stays null until the first Build.
       /// </summary>
       private Dictionary<Toolbar, ToolStripItem> m_oItems = null;
       private FeatureTypeEnu m_eType = FeatureTypeEnu.Button;
       /// <summary>
       /// Interaction name for sticky behaviour; null means not sticky, which IsSticky, Build and
       /// Free all test.
       /// </summary>
       private string m_sStickyInteraction = null;
       /// <summary>
       /// Passed only to plain button builds; split buttons ignore it.
       /// </summary>
       private object m_oParameter = null;

       public enum FeatureTypeEnu
       {
           Button,
           SplitButton
       }

       #region Construction
       internal ToolbarItemFeature (string pCategory, string pFeature)
               : this (pCategory, pFeature, FeatureTypeEnu.Button, null, null)
       {
       }

       internal ToolbarItemFeature (string pCategory, string pFeature, string pStickyInteraction)
               : this (pCategory, pFeature, FeatureTypeEnu.Button, pStickyInteraction, null)
       {
       }

       internal ToolbarItemFeature (
               string pCategory, string pFeature,
               FeatureTypeEnu pType, string pStickyInteraction,
               object pParameter)
           : base (pCategory, pFeature)
       {
            m_oFeature = Redline.Core.FeatureManager[pFeature];
           m_eType = pType;
           m_oItems = null;
           m_sStickyInteraction = pStickyInteraction;
           m_oParameter = pParameter;
       }
		#endregion


       #region Properties
       internal bool IsLockedInViewMode
       {
           get { return m_oFeature.IsLockedInViewMode; }
       }

       internal bool IsSticky
       {
           get { return null != m_sStickyInteraction; }
       }

       internal override string Text
       {
           get { return ( null != m_oFeature ) ? m_oFeature.CleanString : m_oFeature.DisplayString; }
       }

       internal override System.Drawing.Image Image
       {
           get { return m_oFeature.ActiveIcon; }
       }
        public string ImageName { get { return m_oFeature.ImageName; } }

       internal override IEnumerable<KeyValuePair<Toolbar, ToolStripItem>> TItems
       {
           // Never returns null: before any Build an empty dictionary is handed out, so callers
           // can enumerate without a check.
           get { return m_oItems ?? new Dictionary<Toolbar, ToolStripItem>(); }
       }
       #endregion


       #region Methods
       internal override ToolStripItem Build (Toolbar pToolbar)
       {
           _toolbar = pToolbar;
           if (null == m_oItems)
           {
               m_oItems = new Dictionary<Toolbar, ToolStripItem>();
           }

           ToolStripItem item = null;
           switch (m_eType)
           {
           case FeatureTypeEnu.SplitButton:
               item = m_oFeature.BuildToolStripSplitButton();
               break;

           default:
               item = m_oFeature.BuildToolbarButton (m_oParameter);
               // Sticky registration applies only to plain buttons; a split button is never
               // registered even when an interaction name was given.
               if (null != m_sStickyInteraction)
               {
                   Revu.Application.ToolbarManager.RegisterSticky (item as ToolStripButton, m_sStickyInteraction);
               }
               break;
           }

           // Only the first item built for a toolbar is stored; a later Build for the same toolbar
           // returns its new item without recording it.
           if (!m_oItems.ContainsKey (_toolbar))
           {
               m_oItems.Add (_toolbar, item);
           }
           return item;
       }

        internal override void Free (Toolbar pToolbar)
        {
            ToolStripItem item;
            // Does nothing when the toolbar was never built or has already been freed.
            if (null != m_oItems && m_oItems.TryGetValue (pToolbar, out item))
            {
                m_oFeature.Free (item);
                m_oItems.Remove (pToolbar);

                if (null != m_sStickyInteraction)
                {
                    Revu.Application.ToolbarManager.UnregisterSticky (item as ToolStripButton);
                }
            }
        }
        #endregion


        #region Properties
        internal override bool CanDuplicate
        {
            get
            {
                bool bDuplicatable = true;
                switch (m_eType)
                {
                // Split buttons cannot be duplicated; every other type can.
                case FeatureTypeEnu.SplitButton:
                    bDuplicatable = false;
                    break;

                }

                return bDuplicatable;
            }
        }
        #endregion
    }
}
