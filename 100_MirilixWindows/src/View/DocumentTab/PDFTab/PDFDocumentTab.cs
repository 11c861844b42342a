/*
 * Shows an open PDF as a document tab. It holds a DocumentContext that binds a Document to the
 * view manager's canvas, and it keeps the tab caption and tooltip in step with the document's
 * dirty, saved and template state through document events. SetDocument or SetDocumentContext must
 * run before most other members, because they read m_oDocumentContext without a null check. Both
 * of them subscribe to the document events, and Cleanup removes those subscriptions again.
 * PaintExtented draws a badge icon at the left edge and stores its rectangle in m_oButtonArea. The
 * mouse overrides hit-test that rectangle to drive the hover state, the hand cursor and a context
 * menu that opens from the badge.
 */
using System;
using System.ComponentModel;
using DradeZa;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.View;
using Mirilix.Utilities;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.NavBar;
using Mirilix.Framework.DocComponents;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Remote;
using Mirilix.Framework.DMS;
using Mirilix.Utilities.GUI.Support;
using System.Drawing;
using Mirilix.Windows.PDF.DocComponents;

namespace Mirilix.Windows.View.DocumentTab.PDFTab
{
    public class PDFDocumentTab : ADocumentTab
    {

        /***********************
        * Private Fields
        ***********************/
        private DocumentContext m_oDocumentContext;
        private IContainer components;
        /// <summary>
        /// Non-null only while the badge menu is open. PaintExtented reads this to draw the badge
        /// in the Active state.
        /// </summary>
        private ContextMenuStrip m_oContextMenu;
        /// <summary>
        /// Time the badge menu last closed. Button_MouseUp ignores a click that comes less than 250
        /// ms after this time. MinValue means the menu has never closed, so the first click always
        /// opens it.
        /// </summary>
        private DateTime m_dContextMenuClosed;
        /// <summary>
        /// Badge rectangle from the last paint, in tab client coordinates. It is Empty when no
        /// badge was drawn, and then every hit test against it fails.
        /// </summary>
        private Rectangle m_oButtonArea;
        /// <summary>
        /// Tracks hover over the badge. A repaint happens only when this flag changes, not on every
        /// mouse move.
        /// </summary>
        private bool m_bMouseOverButton;
        /// <summary>
        /// The four icon bitmaps are static, so all PDF tabs share them. Each one is loaded from
        /// resources the first time a paint needs it.
        /// </summary>
        private static Bitmap c_oStudioIcon12x12;
        private static Bitmap c_oPdfaIcon12x12;
        private static Bitmap c_oStampsIcon12x12;
        private static Bitmap c_oTemplateIcon12x12;

        /***********************
         * Construction
         ***********************/
        public PDFDocumentTab()
        {
            InitializeComponent();
            m_oDocumentContext = null;
            m_dContextMenuClosed = DateTime.MinValue;
            m_oContextMenu = null;
            m_oButtonArea = Rectangle.Empty;
            m_bMouseOverButton = false;
        }

        /***********************
        * Base Class Overrides
        ***********************/

        internal override void SetViewManager(ViewManager pViewManager)
        {
            // The base class is updated first. The context is then pointed at the new manager's
            // canvas, and a null manager detaches it from any canvas.
            base.SetViewManager(pViewManager);
            // The context is still null if the view manager is set before a document is assigned.
            if (m_oDocumentContext != null)
            {
                m_oDocumentContext.SetDocumentCanvas(pViewManager != null ? pViewManager.DocumentCanvas : null);
            }
        }

        /// <summary>
        /// Throws a NullReferenceException if read before a document is set, because the context is
        /// dereferenced directly.
        /// </summary>
        public Document Document
        {
            get
            {
                return m_oDocumentContext.Document;
            }
        }

        internal DocumentContext DocumentContext
        {
            get
            {
                return m_oDocumentContext;
            }
        }

        internal override string GetToolTipText()
        {
            return m_oDocumentContext.Document.ToolTip;
        }

        /// <summary>
        /// Every PDF tab returns the same PDF nav bar, which belongs to the application's document
        /// view manager.
        /// </summary>
        internal override ANavBar NavBar
        {
            get
            {
                return Revu.Application.DockContainer.DocumentViewManager.PDFNavBar;
            }
        }

        internal override bool CanSplit
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Builds a new context on the current view manager's canvas, so m_oViewManager must
        /// already be set. The template flag is refreshed from persistent settings before the title
        /// is built. The cast result is used without a check, so the document must carry an
        /// ATitleBuilderDocComponent.
        /// </summary>
        internal void SetDocument(Document pDocument, PageLayoutEnum pLayout)
        {
            m_oDocumentContext = new DocumentContext(m_oViewManager.DocumentCanvas, pDocument, pLayout);
            m_oDocumentContext.Tag = this;
            pDocument.IsTemplate = Revu.Application.PersistentSettings.IsTemplate(pDocument);
            var title = pDocument.GetComponent<ITitleBuilderDocComponent>() as ATitleBuilderDocComponent;
            Text = title.BuildDocumentDisplayTitle(pDocument.IsDirty);
            UpdateToolTip();
            RegisterEvents();
        }

        internal void SetDocumentContext(DocumentContext pDocumentContext)
        {
            // The dirty marker is left out of the title for remote documents. The given context is
            // cloned against this tab's canvas rather than stored as it is.
            Text = pDocumentContext.Document.GetComponent<ITitleBuilderDocComponent>().BuildDocumentDisplayTitle(pDocumentContext.Document.IsDirty && !pDocumentContext.Document.IsRemote);
            m_oDocumentContext = pDocumentContext.Clone(m_oViewManager.DocumentCanvas);
            m_oDocumentContext.Tag = this;
            UpdateToolTip();
            RegisterEvents();
        }

        /// <summary>
        /// Hooks the dirty, dirty-update, saved and template-changed events of the current
        /// document. If the document is already dirty, the title is updated here, because no dirty
        /// event will come for a change made before the tab existed.
        /// </summary>
        private void RegisterEvents()
        {
            m_oDocumentContext.Document.OnDocDirty += new HandlerDocument(OnDocOpenDirty);
            m_oDocumentContext.Document.OnDocDirtyUpdate += new HandlerDocumentBoolBool(OnDocOpenDirtyUpdate);
            m_oDocumentContext.Document.OnDocSaved += new HandlerDocument(OnDocSaved);
            m_oDocumentContext.Document.OnIsTemplateChanged += new HandlerBool(OnDocIsTemplateChanged);
            if (m_oDocumentContext.Document.IsDirty)
            {
                UpdateDocTitle(true, false);
            }
        }

        /// <summary>
        /// Removing new delegate instances works because C# delegate equality compares target and
        /// method. This must run while m_oDocumentContext still holds the same document that
        /// RegisterEvents used.
        /// </summary>
        private void UnRegisterEvents()
        {
            m_oDocumentContext.Document.OnDocDirty -= new HandlerDocument(OnDocOpenDirty);
            m_oDocumentContext.Document.OnDocDirtyUpdate -= new HandlerDocumentBoolBool(OnDocOpenDirtyUpdate);
            m_oDocumentContext.Document.OnDocSaved -= new HandlerDocument(OnDocSaved);
            m_oDocumentContext.Document.OnIsTemplateChanged -= new HandlerBool(OnDocIsTemplateChanged);
        }

        /// <summary>
        /// The active page's close processing runs before the base cleanup. The document events are
        /// unhooked last.
        /// </summary>
        internal override void Cleanup()
        {
            var page = m_oDocumentContext.ActivePage;
            if (page != null)
            {
                page.TriggerPage.ProcessClose();
            }

            base.Cleanup();
            UnRegisterEvents();
        }

        private void OnDocSaved(Document pDocument)
        {
            UpdateDocTitle(false, true);
        }

        /// <summary>
        /// Document events can be raised off the UI thread. BeginInvoke queues the title update
        /// onto the control's thread without blocking the thread that raised the event.
        /// </summary>
        void OnDocOpenDirtyUpdate(Document pDocument, bool pDirty, bool pUpdateToolTip)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerBoolBool(UpdateDocTitle), new object[] { pDirty, pUpdateToolTip });
            }
            else
            {
                UpdateDocTitle(pDirty, pUpdateToolTip);
            }
        }

        /// <summary>
        /// A plain dirty event always means dirty with no tooltip refresh, so it maps to
        /// UpdateDocTitle(true, false).
        /// </summary>
        void OnDocOpenDirty(Document pDocument)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerBoolBool(UpdateDocTitle), new object[] { true, false });
            }
            else
            {
                UpdateDocTitle(true, false);
            }
        }

        /// <summary>
        /// A change to the template flag changes which badge is drawn, so the badge is repainted
        /// and the form caption refreshed.
        /// </summary>
        void OnDocIsTemplateChanged(bool obj)
        {
            RefreshBadgeImage();
            m_oViewManager.UpdateFormCaption();
        }

        /// <summary>
        /// Treats a trailing asterisk in Text as the dirty marker. If the marker already matches
        /// the requested state and no tooltip refresh is asked for, the method returns without
        /// touching the caption. For example, with Text "plan.pdf*", the call (true, false) returns
        /// at once. After a save, the call (false, true) rebuilds the title, resets the tooltip and
        /// updates the form caption.
        /// </summary>
        internal void UpdateDocTitle(bool pDirty, bool pUpdateToolTip)
        {
            var rdoc = m_oDocumentContext.Document.RemoteDocument as StudioRemoteDocument;
            if (rdoc != null)
            {
                return; // We are titled as a checkout so all changes are still made to the underlying checkout, the RemoteDocument is a phatom that needs to be closed.
            }

            if (pDirty)
            {
                // The tab is already marked dirty and nothing else was requested, so the caption
                // is left unchanged.
                if (!pUpdateToolTip && Text.EndsWith("*"))
                {
                    return;
                }

                Text = m_oDocumentContext.Document.GetComponent<ITitleBuilderDocComponent>().BuildDocumentDisplayTitle(pDirty);
            }
            else
            {
                // The tab is already clean. A save passes pUpdateToolTip true, so the title is
                // rebuilt even in this case.
                if (!pUpdateToolTip && !Text.EndsWith("*"))
                {
                    return;
                }

                Text = m_oDocumentContext.Document.GetComponent<ITitleBuilderDocComponent>().BuildDocumentDisplayTitle(pDirty);
            }



            if (pUpdateToolTip)
            {
                ToolTip.SetToolTip(this, this.GetToolTipText());
            }

            // The window caption can depend on the active tab's title, so it is refreshed after
            // any change to the title.
            m_oViewManager.UpdateFormCaption();
        }

        internal override void DoFocus()
        {
            m_oViewManager.DocumentView.Focus();
        }

        protected override void MouseMoveExtented(MouseEventArgs e)
        {
            // Entering the badge switches to the hand cursor and clears the tab tooltip, so the
            // document tooltip does not appear over the badge.
            bool bMouseOverButtonNew = m_oButtonArea.Contains(e.Location);
            if ((bMouseOverButtonNew == true)
                && (this.Cursor != Cursors.Hand))
            {
                this.Cursor = Cursors.Hand;
                ToolTip.SetToolTip(this, "");
            }

            if (bMouseOverButtonNew != m_bMouseOverButton)
            {
                m_bMouseOverButton = bMouseOverButtonNew;
                this.Invalidate();
            }
        }

        protected override void MouseUpExtended(MouseEventArgs e)
        {
            // Only a left-button release inside the badge rectangle opens or closes the menu. The
            // tab is repainted so the badge background follows the menu state.
            if (m_oButtonArea.Contains(e.Location) && e.Button == MouseButtons.Left)
            {
                Button_MouseUp(this, e);
                this.Invalidate();
            }
        }

        protected override void MouseLeaveExtended(EventArgs e)
        {
            // Leaving the tab drops the hover highlight. Without this, the badge would stay
            // highlighted after the mouse has gone.
            if (m_bMouseOverButton == true)
            {
                m_bMouseOverButton = false;
                this.Invalidate();
            }
        }

        protected override bool IsOverExtended(Point pMouseLocation)
        {
            // True only for points inside the badge as drawn in the last paint, so a tab without a
            // badge never reports a hit.
            return (m_oButtonArea.Contains(pMouseLocation));
        }

        /// <summary>
        /// Reserves LEADING_IMAGE_OFFSET extra pixels ahead of the caption when a badge applies.
        /// That is the case for templates, stamps, Studio remote documents, documents with a DMS
        /// document, and documents with a non-empty PDFArchiveFormat. Before a document is set,
        /// only the base offset is returned.
        /// </summary>
        protected override int LeadingOffset
        {
            get
            {
                int offset = base.LeadingOffset;

                if (m_oDocumentContext != null)
                {
                    if (m_oDocumentContext.Document.IsTemplate ||
                        m_oDocumentContext.Document.IsStamp)
                    {
                        return LEADING_IMAGE_OFFSET + offset;
                    }

                    var studioDoc = m_oDocumentContext.Document.RemoteDocument as StudioRemoteDocument;
                    if (studioDoc != null)
                    {
                        return LEADING_IMAGE_OFFSET + offset;
                    }

                    if (m_oDocumentContext.Document.DMSDocument != null)
                    {
                        return LEADING_IMAGE_OFFSET + offset;
                    }

                    if (!String.IsNullOrEmpty(m_oDocumentContext.Document.DocCatalog.PDFArchiveFormat))
                    {
                        return LEADING_IMAGE_OFFSET + offset;
                    }
                }

                return offset;
            }
        }

        protected override void PaintExtented(Graphics g, bool pActive)
        {
            // An open menu takes priority over hover. The badge is drawn Active while its menu is
            // shown, and Selected only when it is hovered with no menu open.
            var tabButtonBackgroundMode = ButtonBackgroundMode.None;
            if (m_oContextMenu != null)
            {
                tabButtonBackgroundMode = ButtonBackgroundMode.Active;
            }
            else if (m_bMouseOverButton)
            {
                tabButtonBackgroundMode = ButtonBackgroundMode.Selected;
            }

            // The badge is shifted six DPI-scaled units to the left of its justified position.
            var alignmentOffset = -FormsUtil.ScaleUIHiRes(6);
            // Only one badge is drawn. The order of precedence is template, then stamp, then
            // Studio remote document, then DMS document, then archive format.
            if (m_oDocumentContext.Document.IsTemplate)
            {
                if (c_oTemplateIcon12x12 == null)
                {
                    c_oTemplateIcon12x12 = Resources.template_12x12;
                }

                m_oButtonArea = DrawingUtil.DrawJustifiedButton(
                    g,
                    c_oTemplateIcon12x12,
                    new Rectangle(0, 0, this.Width, this.Height),
                    DrawingUtil.DrawingJustificationEnu.Left,
                    alignmentOffset,
                    tabButtonBackgroundMode);
            }
            else if (m_oDocumentContext.Document.IsStamp)
            {
                if (c_oStampsIcon12x12 == null)
                {
                    c_oStampsIcon12x12 = Resources.stamps_12x12;
                }

                m_oButtonArea = DrawingUtil.DrawJustifiedButton(
                    g,
                    c_oStampsIcon12x12,
                    new Rectangle(0, 0, this.Width, this.Height),
                    DrawingUtil.DrawingJustificationEnu.Left,
                    alignmentOffset,
                    tabButtonBackgroundMode);
            }
            else
            {
                var studioDoc = m_oDocumentContext.Document.RemoteDocument as StudioRemoteDocument;
                if (studioDoc != null)
                {
                    if (c_oStudioIcon12x12 == null)
                    {
                        c_oStudioIcon12x12 = Resources.studio_12x12;
                    }

                    DrawingUtil.DrawJustifiedButton(
                        g,
                        c_oStudioIcon12x12,
                        new Rectangle(0, 0, this.Width, this.Height),
                        DrawingUtil.DrawingJustificationEnu.Left,
                        alignmentOffset,
                        tabButtonBackgroundMode);
                }
                else
                {
                    // For DMS documents, the lock badge icon comes from the document's context
                    // menu builder, so the icon can change with the DMS state.
                    var pkgdoc = m_oDocumentContext.Document.DMSDocument as ADMSDocument;
                    if (pkgdoc != null)
                    {
                        var cmb = m_oDocumentContext.Document.GetComponent<IContextMenuBuilderDocComponent>() as AContextMenuBuilderDocComponent;
                        var badgeImage = cmb.BadgeIcon;

                        m_oButtonArea = DrawingUtil.DrawLockButton(g,
                            new Rectangle(0, 0, this.Width, this.Height),
                            DrawingUtil.DrawingJustificationEnu.Left,
                            badgeImage,
                            alignmentOffset,
                            tabButtonBackgroundMode);
                    }
                    else if (!String.IsNullOrEmpty(m_oDocumentContext.Document.DocCatalog.PDFArchiveFormat))
                    {
                        if (c_oPdfaIcon12x12 == null)
                        {
                            c_oPdfaIcon12x12 = Resources.pdfa_12x12;
                        }

                        m_oButtonArea = DrawingUtil.DrawJustifiedButton(
                            g,
                            c_oPdfaIcon12x12,
                            new Rectangle(0, 0, this.Width, this.Height),
                            DrawingUtil.DrawingJustificationEnu.Left,
                            alignmentOffset,
                            tabButtonBackgroundMode);
                    } else
                    {
                        // With no badge, the Empty rectangle turns off hover, cursor and click
                        // handling until a later paint draws one.
                        m_oButtonArea = Rectangle.Empty;
                    }
                }
            }
        }

        #region /// BadgeCxtMenu ///

        /// <summary>
        /// Acts as a toggle. If the menu is open, it is hidden, and context_Closed then clears the
        /// field. If the menu closed less than 250 ms ago, the click is ignored, so a click that
        /// has just dismissed the menu does not reopen it at once.
        /// </summary>
        private void Button_MouseUp(object sender, MouseEventArgs e)
        {
            if ((m_oContextMenu != null) || ((DateTime.Now - m_dContextMenuClosed).TotalMilliseconds < 250))
            {
                if (m_oContextMenu != null)
                {
                    m_oContextMenu.Hide();
                }
            }
            else
            {
                // The document's context menu builder supplies the items, and FormsUtil and
                // ColorUtil style the strip to match the application.
                var cmb = m_oDocumentContext.Document.GetComponent<IContextMenuBuilderDocComponent>() as AContextMenuBuilderDocComponent;
                var menuItems = cmb.BuildDocumentTabBadgeMenu(m_oDocumentContext, this);

                m_oContextMenu = FormsUtil.BuildContextMenu();
                m_oContextMenu.Items.AddRange(menuItems.ToArray());
                ColorUtil.UpdateContextMenu(m_oContextMenu);

                var button = sender as Control;
                m_oContextMenu.Closed += new ToolStripDropDownClosedEventHandler(context_Closed);
                // The menu opens just below the badge, 2 pixels under its bottom edge, in tab
                // coordinates.
                m_oContextMenu.Show(button, new Point(m_oButtonArea.Left, m_oButtonArea.Bottom + 2));
            }
        }

        void context_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The close time is recorded before the field is cleared, so the 250 ms window in
            // Button_MouseUp starts at this point.
            m_dContextMenuClosed = DateTime.Now;
            var closedMenu = sender as ContextMenuStrip;
            m_oContextMenu = null;
            this.Invalidate();
            if (closedMenu != null)
            {
                if (IsHandleCreated)
                {
                    // Disposal is queued with BeginInvoke so the strip is not disposed inside its
                    // own Closed event. If the tab has no window handle, BeginInvoke cannot be
                    // used, so the strip is disposed at once.
                    BeginInvoke(new MethodInvoker(closedMenu.Dispose));
                }
                else
                {
                    closedMenu.Dispose();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // class release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PDFDocumentTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.Name = "PDFDocumentTab";
            this.Size = new System.Drawing.Size(188, 30);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
