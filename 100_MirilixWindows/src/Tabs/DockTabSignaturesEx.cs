/*
 * Puts the sign, digital signature and certify buttons at the front of the signatures tab's tool
 * strip. It also gives the tab's certificate panel a right-click menu with a clear-certificate
 * command. Right-clicks on the panel or on its direct child controls go to one handler, which
 * builds the menu on first use and shows it at the click point.
 */
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Framework.User;

namespace Mirilix.Windows.Tabs
{
    public class DockTabSignaturesEx : ADockTabExtender
    {
        protected internal DockTabSignaturesEx()
        {
        }

        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            ColorUtil.MirilixToolStrip toolStrip = base.BuildToolStrip();
            FeatureManager fMgr = Framework.Redline.Core.FeatureManager;
            // Inserting at 0, 1 and 2 puts the three buttons in this order ahead of the base
            // items.
            toolStrip.Items.Insert(0, fMgr["Document.Sign"].BuildToolbarButton());
            toolStrip.Items.Insert(1, fMgr["Markup.DigitalSignature"].BuildToolbarButton());
            toolStrip.Items.Insert(2, fMgr["Document.SignatureCertify"].BuildToolbarButton());
            return toolStrip;
        }

        ContextMenuStrip _csmPanelCert;
        CollapsePanel _panelCertificate;

        protected override DockTab DoCreate()
        {
            DockTabSignatures dock = new DockTabSignatures();

            // The handler is attached to the panel and to each child present now; controls added
            // to the panel later are not hooked.
            _panelCertificate = dock.CollapsePanelCertificate;
            _panelCertificate.MouseDown += CollapsePanelSignature_MouseDown;
            foreach (Control ctrl in _panelCertificate.Controls)
                ctrl.MouseDown += CollapsePanelSignature_MouseDown;

            return dock;
        }

        /// <summary>
        /// The menu exists only after the first right-click; when it is built, it gets the same
        /// colour directly.
        /// </summary>
        public override void OnColorUpdate()
        {
            if (_csmPanelCert != null)
            {
                _csmPanelCert.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            }
        }

        void CollapsePanelSignature_MouseDown(object sender, MouseEventArgs e)
        {
            //Show a context menu on right click.
            if (e.Button == MouseButtons.Right)
            {
                //Create the context menu if it is not already created.
                if (_csmPanelCert == null)
                {
                    _csmPanelCert = new ContextMenuStrip();
                    _csmPanelCert.ImageScalingSize = new Size(20, 20);
                    _csmPanelCert.Renderer = ColorUtil.BB_RENDERER;
                    _csmPanelCert.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

                    _csmPanelCert.Items.Add(Framework.Redline.Core.FeatureManager["Signature.Clear"].BuildMenuItem(Resources.StrFeatureClearCertificate, null));
                }

                // The panel is focused and the core display refreshed before the menu appears.
                _panelCertificate.Focus();
                Framework.Redline.Core.RefreshDisplay();

                Point pt = e.Location;
                // A click on a child control gives coordinates local to that child, so the child's
                // location is added to get panel coordinates. For example, (5, 3) in a child at
                // (10, 40) becomes (15, 43).
                if (sender is CollapsePanel == false)
                {
                    pt.X = pt.X + ((Control)sender).Location.X;
                    pt.Y = pt.Y + ((Control)sender).Location.Y;
                }

                _csmPanelCert.Show(_panelCertificate, pt);
            }
        }
    }
}
