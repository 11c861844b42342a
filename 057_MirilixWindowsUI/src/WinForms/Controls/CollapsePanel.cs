/*
 * Implements a themed panel with a header strip across its top; clicking the header toggles
 * Collapsed. Collapsing stores the height, AutoSize, Fill docking and bottom anchors of children,
 * then shrinks the panel to PaddingTop. Expanding restores them. A request made before the handle
 * exists is held and applied in HandleCreated. Mouse tracking feeds hover and pressed shading of
 * the header, and ProcessEnabled switches all children while keeping each one's own enabled state
 * in its Tag.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;

namespace Mirilix.Windows.UI.WinForms.Controls;

public class CollapsePanel : Panel
{
    #region Constants
    /// <summary>
    /// Added to the header height to form PaddingTop, the space reserved above child content.
    /// </summary>
    private const int TOP_HEADER_PADDING_OFFSET = 8;
    #endregion //Constants
    #region Delegates
    /// <summary>
    /// Raised with the new collapsed value before the panel changes.
    /// </summary>
    public delegate void CollapseChangedHandler(CollapsePanel pPanel, bool pCollapsed);
	#endregion //Delegates

	#region Protected Variables
	protected int m_iHeaderHeight = 0;
	#endregion //Protected Variables

	#region Private Variables
	private ScrollableControl m_oParent;

	private bool m_bCollapsed = false;
	private bool m_bDockFill = false;
	/// <summary>
	/// Height at construction, used on expand when the stored expanded height leaves too little
	/// room below the header.
	/// </summary>
	private int m_iDefaultExpannedHeight;
    private int m_iExpandedHeight;
    private int m_iTopHeaderPaddingOffset;
	private bool m_bExpandedAutoSize;
	/// <summary>
	/// True while ProcessEnabled runs, so HandleEnabledChanged does not record those changes as a
	/// child's own state.
	/// </summary>
	private bool m_bProcessingEnabled = false;

    /// <summary>
    /// Children whose Bottom anchor was removed on collapse, with their location at that moment;
    /// they are restored on expand.
    /// </summary>
    private Dictionary<Control, Point> m_oAnchorBottomControls;

    /// <summary>
    /// Pending Collapsed value set before the handle existed, applied in
    /// CollapsePanel_HandleCreated.
    /// </summary>
    private bool m_bDelaySetCollapsed = false, m_bDelayCollapsed;

	/// <summary>
	/// Top of the panel at the last mouse down; a header click toggles only if Top is unchanged, so
	/// a click that follows a move of the panel does nothing.
	/// </summary>
	private int m_oDownTop;

	private bool _mouseIsHovering;
	private bool _mouseIsDown;
    #endregion //Private Variables

	#region Constructor(s)
	public CollapsePanel()
	{
		m_oParent = null;

        DoubleBuffered = true;
        m_oDownTop = -1;
        UpdateToCurrentTheme();
        BBTheme.ThemeChanged += BBTheme_ThemeChanged;

		// The header is at least the scaled 35 pixels and never shorter than one line of the theme
		// font.
		m_iHeaderHeight = Math.Max(FormsUtil.ScaleUIHiRes(35), DrawingUtil.GetStandardTextHeight(Font));
        m_iExpandedHeight = Height;
        m_iDefaultExpannedHeight = m_iExpandedHeight;
        m_bCollapsed = false;
        m_bDockFill = false;
        m_bProcessingEnabled = false;

        m_oAnchorBottomControls = new Dictionary<Control, Point>();

        ControlAdded += CollapsePanel_ControlAdded;
        ControlRemoved += CollapsePanel_ControlRemoved;

        m_bDelaySetCollapsed = false;
		m_bDelayCollapsed = false;
		
		HandleCreated += CollapsePanel_HandleCreated;
		
		// Going through the property also sets Padding, reserving PaddingTop for the header.
		HeaderPaddingOffset = TOP_HEADER_PADDING_OFFSET;

        SkipSuspendResumeOnCollapseChange = false;
        TogglingDockInCollapse = false;

        // Collapsed only acts, and the header is only drawn, while this is true.
        DisableCollapse = true;
	}

	#endregion //Constructor(s)
	#region Properties

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool DisableCollapse { get; set; }

	private void BBTheme_ThemeChanged(object sender, EventArgs args)
	{
		UpdateToCurrentTheme();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
			BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
		base.Dispose(disposing);
	}

	/// <summary>
	/// base.BackColor is written directly because this class's BackColor setter stores nothing.
	/// </summary>
	private void UpdateToCurrentTheme()
	{
		_themeBackColor = BBTheme.Theme.UIBackgroundColor;
		base.BackColor = _themeBackColor;
        Font = BBTheme.Theme.FontFactory.CreateMenuFont();
        Invalidate();
    }

    private Color _themeBackColor;

	/// <summary>
	/// Reads return the theme background color; the setter body is empty, so assigned values are
	/// not kept.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Color BackColor
	{
		get
		{
			return _themeBackColor;
		}
		set
		{
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Font Font
	{
		get
		{
			return base.Font;
		}
		set
		{
			base.Font = value;
		}
	}
	#endregion //Properties
	#region Event Handlers

	/// <summary>
	/// Moves the Scroll subscription from the previous parent to the new one; a parent that is not
	/// a ScrollableControl leaves no subscription.
	/// </summary>
	protected override void OnParentChanged(EventArgs e)
	{
		base.OnParentChanged(e);

		var parent = Parent as ScrollableControl;
		if (parent != m_oParent)
		{
			if (m_oParent != null)
				m_oParent.Scroll -= m_oParent_Scroll;

			m_oParent = parent;

			if (m_oParent != null)
				m_oParent.Scroll += m_oParent_Scroll;
		}
	}

	/// <summary>
	/// Only the header strip is invalidated, and Update repaints it synchronously during the
	/// scroll.
	/// </summary>
	private void m_oParent_Scroll(object sender, ScrollEventArgs e)
	{
        var r = new Rectangle(0, 0, Width, PaddingTop);

		Invalidate(r);
		Update();
	}

	/// <summary>
	/// Applies a collapse request made before the handle existed, then clears the pending flag.
	/// </summary>
	void CollapsePanel_HandleCreated(object sender, EventArgs e)
	{
		if (m_bDelaySetCollapsed)
		{
			Collapsed = m_bDelayCollapsed;
		}

		m_bDelaySetCollapsed = false;
	}

	public int HeaderPaddingOffset
	{
		get
		{
			return m_iTopHeaderPaddingOffset;
		}
		set
		{
			m_iTopHeaderPaddingOffset = value;
			UpdatePadding();
		}
	}

	/// <summary>
	/// Padding is rebuilt after scaling from the current header fields.
	/// </summary>
	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		UpdatePadding();
	}

	private void UpdatePadding()
	{
		Padding = new Padding(0, PaddingTop, 0, 0);
	}

	/// <summary>
	/// Header height plus offset, e.g. 35 + 8 = 43; this is both the top padding and the collapsed
	/// height.
	/// </summary>
	public int PaddingTop
	{
		get
		{
			return m_iHeaderHeight + m_iTopHeaderPaddingOffset;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int HeaderHeight
	{
		get
		{
			return m_iHeaderHeight;
		}
		set
		{
			m_iHeaderHeight = value;
			UpdatePadding();
		}
	}

	public int ExpandedHeight
	{
		get
		{
			return m_iExpandedHeight;
		}
	}

	/// <summary>
	/// While collapsed the height is stored for the next expand instead of being applied.
	/// </summary>
	public virtual void SetHeight(int pHeight)
	{
		if (m_bCollapsed)
			m_iExpandedHeight = pHeight;
		else
			Height = pHeight;
	}

	void CollapsePanel_ControlAdded(object sender, ControlEventArgs e)
	{
		e.Control.EnabledChanged += HandleEnabledChanged;
	}

	void CollapsePanel_ControlRemoved(object sender, ControlEventArgs e)
	{
		e.Control.EnabledChanged -= HandleEnabledChanged;
	}

	/// <summary>
	/// Records each child's own enabled state in its Tag, replacing any earlier Tag value, unless
	/// the change came from ProcessEnabled.
	/// </summary>
	void HandleEnabledChanged(object pSender, EventArgs e)
	{
		if (!m_bProcessingEnabled)
		{
			var panelControl = pSender as Control;
			if (panelControl != null)
				panelControl.Tag = panelControl.Enabled;
		}
	}

	/// <summary>
	/// Enabling restores each child to the bool kept in its Tag, or true if there is none;
	/// disabling turns every child off without touching the Tags.
	/// </summary>
	public void ProcessEnabled(bool pEnabled)
	{
		m_bProcessingEnabled = true;
		foreach (Control panelControl in Controls)
		{
			if (pEnabled)
			{
				if (panelControl.Tag != null && panelControl.Tag is bool)
					panelControl.Enabled = (bool)panelControl.Tag;
				else
					panelControl.Enabled = true;
			}
			else
				panelControl.Enabled = false;
		}
		m_bProcessingEnabled = false;
	}

	[Category("Appearance")]
	[Browsable(true)]
    public override string Text
    {
        get
        {
            return base.Text;
        }
        set
        {
            base.Text = value;
            // Refresh repaints at once so the header text updates.
            Refresh();
        }
    }

    /// <summary>
    /// this allows the collapse panel to suspend the main parent layout
    /// instead of it's parent one, when appropriate
    /// </summary>
    public bool SkipSuspendResumeOnCollapseChange { get; set; }

    /// <summary>
    /// Used to tell Dock modifications to ignore our overridden SetBounds function, which would cause us to
    /// mistakenly the Expanded Height when docking changes
    /// </summary>
    private bool TogglingDockInCollapse { get; set; }

    [Category("Appearance")]
	[Browsable(true)]
	public bool Collapsed
	{
		get
		{
			return m_bCollapsed;
		}
		set
		{
            // Nothing happens unless DisableCollapse is true.
            if (!DisableCollapse)
            {
                return;
            }
			var isHandleCreated = IsHandleCreated;

			// Before the handle exists, the pending value is compared as well. For example,
			// setting true then false before creation first stores true, then stores false,
			// because the pending value differs even though m_bCollapsed already equals false.
			if (m_bCollapsed != value || (!isHandleCreated && m_bDelayCollapsed != value))
			{
				if (!isHandleCreated)
				{
					this.m_bDelaySetCollapsed = true;
					this.m_bDelayCollapsed = value;
					return;
				}
				try
				{
					if (!SkipSuspendResumeOnCollapseChange)
					{
						// Parent must be non-null here unless SkipSuspendResumeOnCollapseChange is
						// set.
						Parent.SuspendLayout();
					}
					// Handlers run only while the panel is visible, before any size or dock
					// change.
					if (Visible)
						OnCollapseChanging?.Invoke(this, value);

					// The current state is collapsed, so this branch expands.
					if (m_bCollapsed)
					{
						// Falls back to the default height when the stored height exceeds the
						// header by less than the scaled 32 pixels, e.g. header 35, stored 60 and
						// a 32-pixel margin gives 28 < 35.
						if (m_iExpandedHeight - FormsUtil.ScaleUIHiRes(32) < m_iHeaderHeight)
							m_iExpandedHeight = m_iDefaultExpannedHeight;
						Height = m_iExpandedHeight;
						if (m_bDockFill)
						{
                            // The flag makes SetBoundsCore ignore the bounds change raised by the
                            // dock switch, so the height just set survives.
                            TogglingDockInCollapse = true;
                            Dock = DockStyle.Fill;
                            TogglingDockInCollapse = false;
						}
						if (m_bExpandedAutoSize)
							AutoSize = true;
						foreach (Control pcControl in m_oAnchorBottomControls.Keys)
						{
							pcControl.Anchor |= AnchorStyles.Bottom;
						}
					}
					else
					{
						// The collapse branch. A Fill dock is switched to Top, because a
						// Fill-docked panel cannot take a smaller height; the flag keeps the
						// current bounds.
						m_bDockFill = (Dock == DockStyle.Fill);
						if (m_bDockFill)
						{
							TogglingDockInCollapse = true;
                            Dock = DockStyle.Top;
                            TogglingDockInCollapse = false;
                        }
						// Bottom anchors are removed while the panel shrinks so those children are
						// not pulled upward, and their locations are kept for restoring.
						m_oAnchorBottomControls.Clear();
						foreach (Control pcControl in Controls)
						{
							if ((pcControl.Anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
							{
								pcControl.Anchor ^= AnchorStyles.Bottom;
								m_oAnchorBottomControls[pcControl] = pcControl.Location;
							}
						}
						// AutoSize is saved and turned off so the header-only height is not
						// resized by content.
						m_bExpandedAutoSize = AutoSize;
						m_iExpandedHeight = Height;
						AutoSize = false;
						Height = PaddingTop;
					}
					// The state flips only after all steps succeed; an exception leaves the old
					// value in place.
					m_bCollapsed = value;
					
				}
				finally
				{
					// Layout resumes without running, the saved child locations are written back,
					// and then a single PerformLayout runs, so the parent lays out once.
					if (!SkipSuspendResumeOnCollapseChange)
					{
						Parent.ResumeLayout(false);
					}
					foreach (Control pcControl in m_oAnchorBottomControls.Keys)
					{
						pcControl.Location = m_oAnchorBottomControls[pcControl];
					}
					if (!SkipSuspendResumeOnCollapseChange)
					{
						// This avoids recalculation and prevents causing the control to redraw twice on collapse/expand.
						Parent.PerformLayout();
					}
					Refresh();
					// OnResize is raised explicitly after the change.
					OnResize(new EventArgs());
					if (!SkipSuspendResumeOnCollapseChange)
					{
						Parent.Refresh();
					}
				}
			}
		}
	}
    /// <summary>
    /// While the dock is switched during a collapse change, every bounds change is dropped.
    /// </summary>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        if(TogglingDockInCollapse)
        {
            return;
        }
        base.SetBoundsCore(x, y, width, height, specified);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

		_mouseIsHovering = false;
		_mouseIsDown = false;
		Invalidate();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

		// Hover counts only inside the header strip, and the panel is repainted only when that
		// state changes.
		if (e.Y < PaddingTop)
		{
			if (!_mouseIsHovering)
			{
				_mouseIsHovering = true;
				Invalidate();
			}
		}
		else if (_mouseIsHovering)
		{
            _mouseIsHovering = false;
			Invalidate();
		}
	}

    protected override void OnMouseDown(MouseEventArgs e)
    {
		// Top is recorded on any press, but the pressed look applies only to presses in the
		// header.
		if (e.Y < PaddingTop)
		{
			_mouseIsDown = true;
		}
		m_oDownTop = Top;
        base.OnMouseDown(e);
		Invalidate();
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
		_mouseIsDown = false;
		base.OnMouseUp(e);
		Invalidate();
    }

    /// <summary>
    /// Header clicks toggle the collapse and are not passed to the base handler, so MouseClick is
    /// raised only for clicks below the header.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
	{
		if (e.Y < PaddingTop)
		{
			if (m_oDownTop == Top)
				Collapsed = !m_bCollapsed;
		}
		else
			base.OnMouseClick(e);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		DoPaint(e.Graphics);
		base.OnPaint(e);
	}

	/// <summary>
	/// The header is drawn in both the background and the paint pass.
	/// </summary>
	protected override void OnPaintBackground(PaintEventArgs e)
	{
		base.OnPaintBackground(e);
		DoPaint(e.Graphics);
	}

	/// <summary>
	/// Hovering uses the theme's hover opacity and hover while pressed uses the pressed opacity,
	/// each blending the focus color into the background; any other state uses plain background.
	/// The caller disposes the brush.
	/// </summary>
	Brush GetHeaderBrush()
	{
		if (_mouseIsHovering && !_mouseIsDown)
		{
            return new SolidBrush(_themeBackColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity));
		}
		else if (_mouseIsHovering && _mouseIsDown)
		{
			return new SolidBrush(_themeBackColor.CalculateColorBlend(BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.PressedOpacity));
		}
		return new SolidBrush(_themeBackColor);
	}

	/// <summary>
	/// The header rectangle starts at HeaderPaddingOffset and is m_iHeaderHeight tall.
	/// </summary>
	private void DoPaint(Graphics g)
	{
        var rHeader = new Rectangle(0, HeaderPaddingOffset, Width, m_iHeaderHeight);

		// With DisableCollapse false, only a thin line across the top is drawn.
		if (!DisableCollapse)
		{
			using (var p = new Pen(BBTheme.Theme.BlackColor))
				g.DrawLine(p, 0, 0, Width, 0);
			return;
		}

		var origWidth = rHeader.Width;
        var brushHeader = GetHeaderBrush();
        var brushBackground = new SolidBrush(_themeBackColor);
		var brushControlBackground = new SolidBrush(BBTheme.Theme.RecessedUIColor);

        Rectangle rHeadHeader = rHeader;

		// An ICollapsePanelContainer parent can extend the filled header and limit the background
		// fill to headers only.
		var container = Parent as ICollapsePanelContainer;

		if (container != null)
		{
			rHeadHeader.Height += container.GetHeaderOffset(this);

            if (container.BackgroundInHeadersOnly)
            {
                g.FillRectangle(brushHeader, rHeadHeader);
            }
            else
            {
                g.FillRectangle(brushBackground, ClientRectangle);
                g.FillRectangle(brushHeader, rHeadHeader);
            }
        }
        else
        {
            // Without such a container, the header is filled and a scaled one-pixel divider is
            // drawn along the top edge.
            g.FillRectangle(brushBackground, rHeader);
            g.FillRectangle(brushHeader, rHeadHeader);

			var divider = new Rectangle(0, 0, Width, FormsUtil.ScaleUIHiRes(1));
			g.FillRectangle(brushControlBackground, divider);
		}

		brushHeader.Dispose();
		brushBackground.Dispose();
		brushControlBackground.Dispose();

		// The collapse button is drawn at the left of the header; the text starts after its right
		// edge plus the spacer and is skipped when no width remains.
		var r = ExtendedGraphics.DrawCollapseButton(g, rHeader, m_bCollapsed, DrawingJustificationEnu.Left, BBTheme.Theme.PrimaryTextColor);
		if (Text != null)
		{
			var txtLeft = r.X + r.Width + ExtendedGraphics.BUTTON_SPACER;
			var txtTop = rHeader.Y;
			var txtWidth = origWidth - txtLeft;
			var txtHeight = rHeader.Height;
			if (txtWidth > 0)
			{
				var txtRect = new Rectangle(txtLeft, txtTop, txtWidth, txtHeight);
				DrawingUtil.DrawText(g, Font, Text, txtRect, BBTheme.Theme.PrimaryTextColor, true, false);
			}
		}
	}
	#endregion //Event Handlers
	#region Events
	public event CollapseChangedHandler OnCollapseChanging;
	#endregion //Events
}
