/*
 * A drag thumb carrying a fixed, read-only point index: 0 for the start point, otherwise one plus
 * the segment position.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows;

namespace Mirilix.Stamp.StampEditor2.Adorners
{
  public class PolyPointThumb : Thumb
  {
    private int m_iIndex;
    public PolyPointThumb(int i)
    {
      m_iIndex = i;
    }
    public int Index
    {
      get
      {
        return m_iIndex;
      }
    }
  }
}
