/*
 * A tool strip popup that hosts a PageSetPreviewControl for one item and sets that item's
 * IsPreviewed flag while the item is shown. Clicks and keys are forwarded to the owning
 * PageSetView, and a 60 ms timer, running only while the popup is open, calls the view's
 * DoMouseMove on each tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Tabs.PageSet
{
  class PageSetPreviewDropDown : ToolStripDropDown
  {
    private PageSetView pageSetView;     // Our Owner
    private PageSetPreviewControl target;// The target
    private Timer mouseTimer;            // Checking the mouse and closing once outside our bounds

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="pPSI"></param>
    /// <param name="pView"></param>
    public PageSetPreviewDropDown(PageSetItem pPSI,PageSetView pView)
    {
      this.Renderer = ColorUtil.BB_RENDERER;
      this.Padding = new Padding(0);
      this.Margin = new Padding(0);
      pageSetView = pView;
      target = new PageSetPreviewControl(pPSI);

      // Set the previewed flag
      pPSI.IsPreviewed = true;

      target.Click += new EventHandler(target_Click);
      ToolStripControlHost host = new ToolStripControlHost(target);
      host.Margin = new Padding(0);
      this.Items.Add(host);

      // the timer
      mouseTimer = new Timer();
      mouseTimer.Interval = 60;
      mouseTimer.Tick += new EventHandler(mouseTimer_Tick);
    }

    public PageSetItem PageSetItem
    {
        get { return target.PageSetItem; }
        set
        {
            if (target.PageSetItem != null)
                target.PageSetItem.IsPreviewed = false;
            target.PageSetItem = value;
            // The preview control resizes itself when it gets a new item, so the popup takes on
            // its new size.
            this.Bounds = new Rectangle(this.Bounds.Location, target.Bounds.Size);
            target.PageSetItem.IsPreviewed = true;
        }
    }

    protected override void OnOpened(EventArgs e)
    {
      base.OnOpened(e);
      // The popup is resized to the hosted control whenever it opens.
      this.Bounds = new Rectangle(this.Bounds.Location, target.Bounds.Size);
      // The timer runs only between OnOpened and OnClosed.
      mouseTimer.Enabled = true;
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      base.OnClosed(e);
      mouseTimer.Enabled = false;
    }

    void mouseTimer_Tick(object sender, EventArgs e)
    {
      pageSetView.DoMouseMove();
    }

    /// <summary>
    /// This method tells you if the mouse cursor is over us
    /// </summary>
    public bool IsMouseOver
    {
      get
      {
        Point mouse = Control.MousePosition;
        // The hit area is extended to the left by the gap between the view's right edge and the
        // item's selection box; for example, with a view Right of 800 and a box Right of 620, X
        // drops by 180 and Width grows by 180.
        int delta = pageSetView.Right - this.PageSetItem.SelectionBox.Right;
        Rectangle bounds = this.Bounds;
        bounds.X -= delta;
        bounds.Width += delta;
        if (bounds.Contains(mouse))
          return true;
        else
          return false;
      }
    }

    private void target_Click(object sender, EventArgs e)
    {
      pageSetView.PreviewClicked();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      pageSetView.DoKeyDown(e);
    }

    protected override bool ProcessCmdKey(ref Message m, Keys keyData)
    {
      // Every command key goes to the view and is reported as handled, so the drop-down does not
      // process these keys itself.
      pageSetView.DoKeyDown(new KeyEventArgs(keyData));
      return true;
    }
  }
}
