/*
 * A WinForms control that paints one page set item's cached image inside a 2-pixel border, sized
 * to the cache's image bounds, or to 400×300 when the item has no cache.
 */
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{
  class PageSetPreviewControl : Control
  {
    private PageSetItem pageSetItem;  // The target

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pPSI"></param>
    public PageSetPreviewControl(PageSetItem pPSI)
    {
      this.pageSetItem = pPSI;
      // Takes its size from the cache's target size at the moment it is constructed.
      if (this.pageSetItem.ImageCache != null)
        this.Bounds = this.pageSetItem.ImageCache.ImageBounds;
      else
        this.Bounds = new Rectangle(0, 0, 400, 300);
    }

    /// <summary>
    /// Resets our target
    /// </summary>
    public PageSetItem PageSetItem
    {
      get
      {
        return pageSetItem;
      }
      set
      {
        // Assigning a new item resizes the control the same way as the constructor and then
        // repaints it.
        pageSetItem = value;
        if (this.pageSetItem.ImageCache != null)
          this.Bounds = this.pageSetItem.ImageCache.ImageBounds;
        else
          this.Bounds = new Rectangle(0, 0, 400, 300);
        Invalidate();
      }
    }

    /// <summary>
    /// This methods draws our control
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      e.Graphics.Clear(ColorUtil.BB_COLOR_TABLE.ControlDark);

      Pen pen = new Pen(ColorUtil.BB_BLUE10, 2);
      e.Graphics.DrawRectangle(pen, 1, 1, Width - 2, Height - 2);
      pen.Dispose();

      // The image area is inset by 2 pixels on each side; for example, a 404×304 control draws the
      // image at (2,2) with a size of 400×300.
      Rectangle bounds = new Rectangle(2, 2, Width - 4, Height - 4);

      // The cache's Draw paints a placeholder when no bitmap is available.
      if (pageSetItem.ImageCache != null)
        pageSetItem.ImageCache.Draw(e.Graphics, bounds);
    }
  }
}
