/*
 * A panel with a clickable header strip that toggles between full height and header height. Its
 * top padding, header height plus HeaderPaddingOffset, keeps children below the header. Collapsing
 * turns a Fill dock into Top and removes Bottom anchors from children while remembering their
 * locations; expanding restores the saved height, dock and anchors. A Collapsed value set before
 * the handle exists is stored and applied on HandleCreated. ProcessEnabled disables or re-enables
 * all children, restoring each child's own enabled state, which the EnabledChanged hook records in
 * its Tag.
 */
namespace Mirilix.Framework.Tabs {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Mirilix.Utilities.GUI.Support;

    public class CollapsePanel : Panel {
        public delegate void CollapseChangedHandler(CollapsePanel pPanel, bool pCollapsed);

        public event CollapseChangedHandler OnCollapseChanged;

        /// <summary>
        /// Computed from Font's standard text height at construction; it is both the collapsed
        /// height and the clickable header area.
        /// </summary>
        protected int m_iHeaderHeight;

        private ScrollableControl m_pScrollableControl;
        private bool m_bCollapsed;
        private bool m_bDockIsFill;
        /// <summary>
        /// The height restored on expand; saved at collapse time, or set through SetHeight while
        /// collapsed.
        /// </summary>
        private int m_iExpandedHeight;
        /// <summary>
        /// Height at construction, used as a fallback when the saved expanded height is too small.
        /// </summary>
        private int m_iHeight;
        private int m_iPaddingOffset;
        private bool m_bInternalEnable;
        /// <summary>
        /// Children whose Bottom anchor was removed during collapse, each with its location, so the
        /// anchor and position can be restored.
        /// </summary>
        private Dictionary<Control, Point> m_dAnchoredControls;
        /// <summary>
        /// These two hold a Collapsed value requested before the handle existed, until
        /// HandleCreated applies it.
        /// </summary>
        private bool m_bInOnLoad;
        private bool m_bLoadedCollapsed;
        /// <summary>
        /// The panel's Top at mouse down. A header click toggles only if Top is unchanged at click
        /// time, so a press that moved or scrolled the panel does not toggle it.
        /// </summary>
        private int m_iPopped;
        private bool m_bSkipSuspendResumeOnCollapseChange;
        private bool m_bInBoundsCore;

        public CollapsePanel() {
            m_pScrollableControl = null;
            DoubleBuffered = true;
            // Stays -1 until the first mouse down.
            m_iPopped = -1;
            m_iHeaderHeight = DrawingUtil.GetStandardTextHeight(Font);
            m_iExpandedHeight = Height;
            m_iHeight = m_iExpandedHeight;
            m_bCollapsed = false;
            m_bDockIsFill = false;
            m_bInternalEnable = false;
            m_dAnchoredControls = new Dictionary<Control, Point>();
            m_bInOnLoad = false;
            m_bLoadedCollapsed = false;
            // Going through the property also calls ResetPadding, so Padding.Top becomes header
            // height + 8.
            HeaderPaddingOffset = 8;

            ControlAdded += new ControlEventHandler(CollapsePanel_ControlAdded);
            ControlRemoved += new ControlEventHandler(CollapsePanel_ControlRemoved);
            HandleCreated += new EventHandler(CollapsePanel_HandleCreated);
            SkipSuspendResumeOnCollapseChange = false;

            InternalChangeDock = false;
        }

        protected override void OnParentChanged(EventArgs e) {
            base.OnParentChanged(e);

            // Moves the Scroll subscription from the old parent to the new one, only when the
            // parent is a ScrollableControl.
            var sc = Parent as ScrollableControl;
            if (sc != m_pScrollableControl) {
                if (m_pScrollableControl != null) {
                    m_pScrollableControl.Scroll -= new ScrollEventHandler(pScrollableControl_Scroll);
                }

                m_pScrollableControl = sc;

                if (m_pScrollableControl != null) {
                    m_pScrollableControl.Scroll += new ScrollEventHandler(pScrollableControl_Scroll);
                }
            }
        }

        private void pScrollableControl_Scroll(Object pSender, ScrollEventArgs pArgs) {
            // Only the header strip is invalidated, and Update paints it at once, because the
            // header drawing depends on Location during scrolling.
            var rectangle = new Rectangle(0, 0, Width, m_iHeaderHeight);
            Invalidate(rectangle);
            Update();
        }

        private void CollapsePanel_HandleCreated(Object pSender, EventArgs e) {
            if (m_bInOnLoad) {
                // The handle now exists, so the setter does the real collapse; m_bCollapsed is
                // still the constructor's false.
                Collapsed = m_bLoadedCollapsed;
            }
            m_bInOnLoad = false;
        }

        public int HeaderPaddingOffset {
            get {
                return m_iPaddingOffset;
            }
            set {
                m_iPaddingOffset = value;
                ResetPadding();
            }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            base.ScaleControl(factor, specified);

            // Scaling can change bounds, so the top padding is reapplied; m_iHeaderHeight itself
            // is not recomputed here.
            ResetPadding();
        }

        private void ResetPadding() {
            // Only the top is padded, to reserve the header; the other sides are zero.
            Padding = new Padding(0, PaddingTop, 0, 0);
        }

        public int PaddingTop {
            get {
                return (m_iHeaderHeight + m_iPaddingOffset);
            }
        }

        public int HeaderHeight {
            get {
                return m_iHeaderHeight;
            }
        }

        public int ExpandedHeight {
            get {
                return m_iExpandedHeight;
            }
            set {
                m_iExpandedHeight = value;
            }
        }
            /// <summary>
            /// While collapsed, the value is stored for the next expand instead of resizing now.
            /// </summary>
            public virtual void SetHeight(int pHeight) {
            if (this.m_bCollapsed) {
                this.m_iExpandedHeight = pHeight;
            } else {
                this.Height = pHeight;
            }
        }
        private void CollapsePanel_ControlAdded(Object pSender, ControlEventArgs pArgs) {
            pArgs.Control.EnabledChanged += new EventHandler(pAddedControl_EnabledChanged);
        }

        private void CollapsePanel_ControlRemoved(Object pSender, ControlEventArgs pArgs) {
            pArgs.Control.EnabledChanged -= new EventHandler(pAddedControl_EnabledChanged);
        }

        private void pAddedControl_EnabledChanged(Object pSender, EventArgs pArgs) {
            // Changes made by ProcessEnabled are ignored, so Tag keeps the state the child last
            // had from other code; this overwrites any other use of the child's Tag.
            if (!m_bInternalEnable) {
                var control = pSender as Control;
                if (control != null) {
                    control.Tag = control.Enabled;
                }
            }
        }
        /// <summary>
        /// Example: a child disabled elsewhere has Tag false, ProcessEnabled(false) disables all
        /// children, and ProcessEnabled(true) leaves that child disabled while enabling children
        /// whose Tag is not a bool.
        /// </summary>
        public void ProcessEnabled(bool pEnabled) {
            m_bInternalEnable = true;
            foreach (Control c in this.Controls) {
                if (pEnabled) {
                    if (c.Tag != null && c.Tag is Boolean) {
                        c.Enabled = (Boolean)c.Tag;
                    } else {
                        c.Enabled = true;
                    }
                } else {
                    c.Enabled = false;
                }
            }
            m_bInternalEnable = false;
        }

        [Browsable(true)]
        [Category("Appearance")]
        public override string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
                // Refresh repaints at once so the header shows the new text.
                Refresh();
            }
        }

        public bool SkipSuspendResumeOnCollapseChange {
            get {
                return m_bSkipSuspendResumeOnCollapseChange;
            }
            set {
                m_bSkipSuspendResumeOnCollapseChange = value;
            }
        }

        /// <summary>
        /// While true, SetBoundsCore is skipped, so changing Dock does not move or resize the
        /// panel.
        /// </summary>
        private bool InternalChangeDock {
            get {
                return m_bInBoundsCore;
            }
            set {
                m_bInBoundsCore = value;
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        public bool Collapsed {
            get {
                return m_bCollapsed;
            }
            set {
                bool isHandleCreated = IsHandleCreated;
                // Before the handle exists, the pending value is compared too, so a later request
                // can change an earlier one that was not yet applied.
                if (m_bCollapsed != value || (!isHandleCreated && m_bLoadedCollapsed != value)) {
                    if (!isHandleCreated) {
                        m_bInOnLoad = true;
                        m_bLoadedCollapsed = value;
                    } else {
                        try {
                            if (!SkipSuspendResumeOnCollapseChange) {
                                // Parent is dereferenced here, so a panel with a handle must have
                                // a parent when Collapsed changes.
                                Parent.SuspendLayout();
                            }
                            // A true m_bCollapsed means this call expands the panel.
                            if (m_bCollapsed) {

                                // Guards against restoring a height that barely clears the header:
                                // with ScaleUIHiRes(32) returning 32 and a header of 20, a saved
                                // 40 gives 8 < 20, so the construction height is used.
                                if ((m_iExpandedHeight - FormsUtil.ScaleUIHiRes(32)) < m_iHeaderHeight) {
                                    m_iExpandedHeight = m_iHeight;
                                }
                                Height = m_iExpandedHeight;

                                // Restores the Fill dock that collapsing switched to Top.
                                if (m_bDockIsFill) {
                                    InternalChangeDock = true;
                                    Dock = DockStyle.Fill;
                                    InternalChangeDock = false;
                                }
                                foreach (Control c in m_dAnchoredControls.Keys) {
                                    c.Anchor |= AnchorStyles.Bottom;
                                }
                            } else {
                                // Collapse path: Fill would stretch the panel, so it is switched
                                // to Top and remembered for the expand.
                                m_bDockIsFill = (Dock == DockStyle.Fill);
                                if (m_bDockIsFill) {
                                    InternalChangeDock = true;
                                    Dock = DockStyle.Top;
                                    InternalChangeDock = false;
                                }

                                // A Bottom-anchored child would be shrunk or moved when the panel
                                // drops to header height, so the anchor is removed (the XOR clears
                                // the bit just tested) and the location saved.
                                m_dAnchoredControls.Clear();
                                foreach (Control c in Controls) {
                                    if ((c.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom) {
                                        c.Anchor ^= AnchorStyles.Bottom;
                                        m_dAnchoredControls[c] = c.Location;
                                    }
                                }

                                // Saved before shrinking so the expand can restore it.
                                m_iExpandedHeight = Height;
                                Height = m_iHeaderHeight;
                            }
                            m_bCollapsed = value;
                            if (OnCollapseChanged != null) {
                                // Raised after the state is updated but before the parent's layout
                                // is resumed.
                                OnCollapseChanged(this, m_bCollapsed);
                            }
                        }
                        finally {
                            if (!SkipSuspendResumeOnCollapseChange) {
                                Parent.ResumeLayout(false);
                            }
                            // Runs after layout resumes, putting the recorded children back where
                            // they were in case layout moved them.
                            foreach (Control c in m_dAnchoredControls.Keys) {
                                c.Location = m_dAnchoredControls[c];
                            }
                            if (!SkipSuspendResumeOnCollapseChange) {
                                Parent.PerformLayout();
                            }
                            Refresh();
                            OnResize(new EventArgs());
                            if (!SkipSuspendResumeOnCollapseChange) {
                                Parent.Refresh();
                            }
                        }
                    }
                }
            }
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
            // The whole bounds update is skipped, so the Dock change leaves bounds alone and
            // Height is set separately.
            if (InternalChangeDock) {
                return;
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            m_iPopped = Top;
            base.OnMouseDown(e);
        }
        protected override void OnMouseClick(MouseEventArgs e) {
            // Header clicks toggle and are not forwarded as MouseClick; clicks below the header go
            // to base.
            if (e.Y < m_iHeaderHeight) {
                if (m_iPopped == Top) {
                    Collapsed = !m_bCollapsed;
                }
            } else {
                base.OnMouseClick(e);
            }
        }
        protected override void OnPaint(PaintEventArgs e) {
            DrawHeader(e.Graphics);

            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
            // The header is drawn in both the background and paint passes, so whatever base paints
            // still has the header on it.
            DrawHeader(e.Graphics);
        }

        private void DrawHeader(Graphics pGraphics) {
            var rectangle = new Rectangle(0, 0, Width, m_iHeaderHeight);
            var iStartJustifyOffset = rectangle.Width;
            // With an ICollapsePanelContainer parent, the container decides between filling only
            // the header (plus its offset) or the whole client area. It also gets a 2-pixel slider
            // line at the top when the panel sits below the container's TopOffset. Any other
            // parent gets the default header.
            var pParent = Parent as ICollapsePanelContainer;
            if (pParent != null) {
                if (pParent.BackgroundInHeadersOnly) {
                    var fillRect = rectangle;
                    fillRect.Height += pParent.GetHeaderOffset(this);
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushPanelBackground, fillRect);
                } else {
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushPanelBackground, ClientRectangle);
                }

                if (Location.Y > pParent.TopOffset) {
                    var rect = new Rectangle(0, 0, Width, 2);
                    pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, rect);
                }
            } else {
                DrawingUtil.DrawHeader(pGraphics, rectangle);
            }
            Rectangle buttonRectangle = DrawingUtil.DrawCollapseButton(pGraphics, rectangle, m_bCollapsed, DrawingUtil.DrawingJustificationEnu.Left);
            if (Text != null) {
                int x = buttonRectangle.X + buttonRectangle.Width + DrawingUtil.BUTTON_SPACER;
                int y = rectangle.Y;
                // Text takes the width right of the button: on a 200-wide panel with the button
                // ending at 20 and a spacer of 4, text starts at 24 and gets 176; no text is drawn
                // if nothing is left.
                int width = iStartJustifyOffset - x;
                int height = rectangle.Height;
                if (width > 0) {
                    var rect = new Rectangle(x, y, width, height);
                    DrawingUtil.DrawText(pGraphics, Font, Text, rect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, true);
                }
            }
        }
    }
}
