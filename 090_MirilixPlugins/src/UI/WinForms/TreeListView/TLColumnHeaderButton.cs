/*
 * A clickable icon in a column header. TLColumn.DrawHeader sets Bounds each paint and reads the
 * hover and press flags. Changing either flag repaints the owning column's header. OnMouseUp
 * clears the pressed state and starts a 10 ms WinForms timer, so OnClick runs on a later tick
 * rather than inside the mouse-up handling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
  public class TLColumnHeaderButton
  {
    public Rectangle Bounds;
    public TLColumn Column;
    public string ImageName;
    public Func<bool> VisibleCheck;
    private Timer m_oDropDownButtonShowTimer;
    public Action<TLColumn, int> OnClick;

    /// <summary>
    /// The column index captured at mouse-up and handed to OnClick when the timer fires.
    /// </summary>
    private int _clickedColumnIndex;

    private bool _mouseDown;
    private bool _mouseOver;

    internal bool MouseDown 
    { 
      get => _mouseDown; 
      set 
      { 
        if (value != _mouseDown) 
        {
          _mouseDown = value; 
          Column.Invalidate(); 
        } 
      } 
    }
    
    internal bool MouseOver 
    { 
      get => _mouseOver;
      set
      {
        if(value != _mouseOver)
        {
          _mouseOver = value;
          Column.Invalidate();
        }
      }
    }

    public TLColumnHeaderButton(TLColumn column, string imageName, Func<bool> visibleCheck)
    {
      Column = column;
      ImageName = imageName;
      VisibleCheck = visibleCheck;
      m_oDropDownButtonShowTimer = new Timer();
      m_oDropDownButtonShowTimer.Interval = 10;
      m_oDropDownButtonShowTimer.Tick += new EventHandler(m_oDropDownButtonShowTimer_Tick);
    }

    private void m_oDropDownButtonShowTimer_Tick(object sender, EventArgs e)
    {
      // Stopping the timer first makes each mouse-up produce one OnClick call.
      m_oDropDownButtonShowTimer.Stop();
      this.OnClick?.Invoke(Column, _clickedColumnIndex);
    }

    internal void OnMouseUp(int columnIndex)
    {
      this.MouseDown = false;
      _clickedColumnIndex = columnIndex;
      m_oDropDownButtonShowTimer.Start(); 
    }

  }
}
