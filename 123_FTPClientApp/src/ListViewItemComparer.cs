using System;
using System.Collections;
using System.Windows.Forms;
using Mirilix.Utilities;

namespace FTPClientApp
{
  /// <summary>
  /// Orders the remote list: folders before files, then by the clicked column (size and date by
  /// value, the others by text), ascending or descending.
  /// </summary>
  public class ListViewItemComparer : IComparer
  {
    private int  m_column;
    private bool m_ascending;

    public ListViewItemComparer(bool pAscending) : this(0, pAscending)
    {
    }

    public ListViewItemComparer(int pColumn, bool pAscending)
    {
      m_column    = pColumn;
      m_ascending = pAscending;
    }

    public int Compare(object x, object y)
    {
      ListViewItem a = (ListViewItem)x;
      ListViewItem b = (ListViewItem)y;
      FTPClientItem fa = a as FTPClientItem;
      FTPClientItem fb = b as FTPClientItem;
      int result;
      if (fa != null && fb != null && fa.IsDir != fb.IsDir)
        return fa.IsDir ? -1 : 1;
      if (fa != null && fb != null && m_column == (int)PanelFTPClient.Columns.REMOTE_SIZE)
        result = fa.Size.CompareTo(fb.Size);
      else if (fa != null && fb != null && m_column == (int)PanelFTPClient.Columns.REMOTE_DATE)
        result = fa.DTStamp.CompareTo(fb.DTStamp);
      else
        result = string.Compare(Text(a), Text(b), StringComparison.CurrentCultureIgnoreCase);
      return m_ascending ? result : -result;
    }

    private string Text(ListViewItem pItem)
    {
      return m_column < pItem.SubItems.Count ? pItem.SubItems[m_column].Text : "";
    }
  }
}
