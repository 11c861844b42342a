/*
 * Shows a list of subitems in a popup drop-down over a tree-list view and passes the item the user
 * picks to a callback from the caller. ShowPopup builds the drop-down, and the constructor fills a
 * BBListBox that sits in a ToolStripControlHost, sized to the requested width and the list's
 * preferred height. A selection closes the popup first and then calls the callback. The theme
 * follows the static BBTheme.ThemeChanged event, which is subscribed while the popup is open and
 * unsubscribed on close and dispose, and the current theme is applied again on each opening.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.UI.WinForms.Controls.PopupListBox
{
  public class BBListBoxDropDown : ToolStripDropDown
  {
    private ITheme _theme;
    private Controls.PopupListBox.BBListBox m_oControl;
    private Controls.PopupListBox.BBListBox.SelectedItemHandler m_oOnSelection;

    /// <summary>
    /// The constructor is private, so ShowPopup is the way to create an instance.
    /// </summary>
    private BBListBoxDropDown(TLView pTLView, List<ATLSubItem> pSubItems, int pWidth, BBListBox.SelectedItemHandler pOnSelection)
      : base()
    {
      m_oOnSelection = pOnSelection;

      m_oControl = new BBListBox();
      m_oControl.AttachTLView(pTLView);
      m_oControl.BeginUpdate();
      m_oControl.AddRange(pSubItems);
      m_oControl.EndUpdate();
      // Bounds are set after the items are added, so PreferredHeight is read once the list is
      // filled.
      m_oControl.Bounds = new System.Drawing.Rectangle(0, 0, pWidth, m_oControl.PreferredHeight);

      ToolStripControlHost lHost = new ToolStripControlHost(m_oControl);
      // With AutoSize off, the host keeps the list's size set above instead of resizing itself.
      lHost.AutoSize = false;
      this.Items.Add(lHost);
      m_oControl.OnSelectedItem += new BBListBox.SelectedItemHandler(m_oControl_OnSelectedItem);

      // _theme starts null, so the setter applies any non-null theme on this first call.
      Theme = BBTheme.Theme;
      // The handler is attached to a static event; it is detached while the drop-down is closed.
      BBTheme.ThemeChanged += BBTheme_ThemeChanged;
    }

    private void BBTheme_ThemeChanged(object sender, System.EventArgs e)
    {
      Theme = BBTheme.Theme;
    }

    protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
    {
      // Removing first keeps exactly one subscription: on the first opening the constructor's
      // subscription is still active, and removing an absent handler does nothing.
      BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
      BBTheme.ThemeChanged += BBTheme_ThemeChanged;
      // Applies any theme change that happened while the popup was closed and unsubscribed.
      Theme = BBTheme.Theme;
      base.OnOpening(e);
    }

    protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
    {
      BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
      base.OnClosed(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
      }
      base.Dispose(disposing);
    }

    private ITheme Theme
    {
      set
      {
        // A null theme is stored and invalidates, but leaves the colors and renderer as they were.
        if (!object.Equals(value, _theme))
        {
          _theme = value;
          if (_theme != null)
          {
            this.BackColor = _theme.UIForegroundColor;
            this.Renderer = new NorraReltripRenderer(_theme);
          }

          this.Invalidate();
        }
      }
    }


    private void m_oControl_OnSelectedItem(BBListBox pSender, ATLSubItem pSubItem)
    {
      // Closing before the callback runs also unsubscribes the theme handler through OnClosed.
      Close();
      if (m_oOnSelection != null)
      {
        m_oOnSelection(pSender, pSubItem);
      }
    }

    public static BBListBoxDropDown ShowPopup(TLView pTLView, List<ATLSubItem> pSubItems, Point pLocation, int pWidth, BBListBox.SelectedItemHandler pOnSelection)
    {
      BBListBoxDropDown lListBoxDropDown = new BBListBoxDropDown(pTLView, pSubItems, pWidth, pOnSelection);
      // The point is in pTLView's client coordinates, and the instance is returned so the caller
      // can close or dispose it.
      lListBoxDropDown.Show(pTLView, pLocation);
      return lListBoxDropDown;
    }
  }
}
