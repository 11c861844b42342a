/*
 * A tool-strip drop-down that hosts one LayersControl and turns that control's clicks into the
 * OnItemSelected and OnCreateNewLayer events. Init passes the document context down to the
 * control, OnOpened resizes the drop-down to the size the control computed, and OnClosed calls
 * Cleanup to drop the control's document subscription.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using DradeZa.OptionalContent;
using Mirilix.Framework.View;
using System.Drawing;

namespace Mirilix.Framework.Tabs.Layers
{
    public delegate void HandlerOCGroup(OCGroup pGroup);
    public class LayersDropDown : ToolStripDropDown
    {
        LayersControl lc;
        public event HandlerOCGroup OnItemSelected;
        public event Handler OnCreateNewLayer;
        

        public LayersDropDown()
        {
            Renderer = ColorUtil.BB_RENDERER;
            Padding = new Padding(0);
            Margin = new Padding(0);
            lc = new LayersControl();
            ToolStripControlHost tsch = new ToolStripControlHost(lc);
            tsch.Margin = new Padding(0);
            Items.Add(tsch);
            // A null context here only records this drop-down as the control's owner.
            lc.Init(this, null, -1);
        }

        public void Init(DocumentContext pDocumentContext, int pRowHeight)
        {
            lc.Init(this, pDocumentContext, pRowHeight);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Uses the size that LayersControl.Init computed.
            Bounds = new Rectangle(Bounds.Location, lc.Bounds.Size);
        }

        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            lc.Cleanup();
        }

        /// <summary>
        /// The event is raised only when something has subscribed to it.
        /// </summary>
        internal void GroupSelected(OCGroup pGroup)
        {
            if (OnItemSelected != null)
                OnItemSelected(pGroup);
        }

        internal void NewLayerRequested()
        {
            if (OnCreateNewLayer != null)
                OnCreateNewLayer();
        }
    }
}
