namespace Mirilix.Windows.Tabs.PropertyPanels
{
  using Mirilix.Framework;
  using Mirilix.Framework.Tabs;
  using Mirilix.Utilities.GUI.Support;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Displays group panels that can be expanded and collapsed with mouse scroll wheel support.
  /// </summary>
  public class ScrollPanel : Panel, ICollapsePanelContainer
  {
    #region Constructors

    /// <summary>
    /// Initializes ScrollPanel
    /// </summary>
    public ScrollPanel()
    {
      // With the Opaque style the system skips background erasing, so OnPaint must fill every
      // clipped area itself or stale pixels remain.
      SetStyle(ControlStyles.Opaque, true);
      // The color-update subscription is only made when the core exists; a panel created without
      // it never repaints on theme changes.
      if (Redline.Core != null)
      {
        Redline.Core.OnColorUpdate += FormerControl_OnColorUpdate;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a value indicating whether gets if the background is only painted if the header is collapsed.
    /// This is the old default behavior.
    /// </summary>
    public bool BackgroundInHeadersOnly
    {
      get { return true; }
    }

    /// <summary>
    /// Gets the top offset.
    /// </summary>
    /// <returns>The top offset.</returns>
    public int TopOffset
    {
      get { return 0; }
    }

    #endregion

    /// <summary>
    /// Gets the header offset.
    /// </summary>
    /// <param name="pCollapsePanel">pCollapsePanel parameter</param>
    /// <returns>Returns the header offset.</returns>
    public int GetHeaderOffset(Mirilix.Framework.Tabs.CollapsePanel pCollapsePanel)
    {
      return 0;
    }

    /// <summary>
    /// Paints the panel
    /// </summary>
    /// <param name="e">Supplies information required for painting</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      // Fills only the clip rectangle with the themed panel brush, before the base paint, so child
      // drawing lands on top of the background.
      e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushPanelBackground, e.ClipRectangle);
      base.OnPaint(e);
    }

    private void FormerControl_OnColorUpdate()
    {
      // Repaints with the new theme colors on the next paint cycle.
      Invalidate();
    }

    /// <summary>
    /// Releases the color-update subscription made by the constructor.
    /// </summary>
    /// <param name="disposing">True when called from Dispose.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && Redline.Core != null)
      {
        Redline.Core.OnColorUpdate -= FormerControl_OnColorUpdate;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Handles mouse wheel events only when the mouse location lies within the panel bounds.
    /// </summary>
    /// <param name="e">The mouse event which triggered the mouse wheel event.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      // ClientRectangle and e.Location are both client-relative, so the wheel is only passed on
      // when the point falls inside the panel.
      if (ClientRectangle.Contains(e.Location))
      {
        base.OnMouseWheel(e);
      }
    }

    /// <summary>OnMouseWheel wrapper</summary>
    internal void OnMouseWheelWrapper(MouseEventArgs e) { OnMouseWheel(e); }
  }
}
