using System;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.StringMaps;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TextBoxes;
namespace Mirilix.Framework.Tabs.Markup
{
    /// <summary>
    /// A tree list view item displaying page label.
    /// </summary>
public class TLSubItemPageBox : TLSubItemTextbox
{
  #region Public Methods

  private int _pageIndex;

  /// <summary>
  /// Creates a new instance of the TLSubItemPageBox class.
  /// </summary>
  /// <param name="pPageLabel">String that represents the page label</param>
  /// <param name="pIndex">Zero-based index of the page.</param>
  public TLSubItemPageBox(string pPageLabel, int pIndex)
    : base(pPageLabel, false)
  {
    _pageIndex = pIndex;
  }
  #endregion

  #region Public Properties
  public int PageIndex { get { return _pageIndex; } }
  #endregion

  #region Overrides

  /// <summary>
  /// Sorting uses the page index, not the label text. This keeps labels such as "ii" or "10" in
  /// page order rather than alphabetical order.
  /// </summary>
  public override int CompareTo(object obj)
  {
    TLSubItemPageBox subItem = obj as TLSubItemPageBox;

    // dock this sucker to the bottom 
    if (subItem == null)
      return -1;

    return this._pageIndex.CompareTo(subItem._pageIndex);
  }
  #endregion

  #region Clonable

  public override ATLSubItem Clone()
  {
    // The clone is built from the current text, so any edit made to the source text is carried
    // over along with the page index.
    TLSubItemPageBox clone = new TLSubItemPageBox(m_sText, _pageIndex);
    clone.m_oTLView = m_oTLView;
    clone.m_oParent = null; // parent will get set when clone is assigned.
    clone.m_oLocation = m_oLocation;
    clone.m_iWidth = m_iWidth;
    clone.m_bReadOnly = m_bReadOnly;
    clone.m_oColumn = m_oColumn;
    return clone;
  }
  #endregion
}
}
