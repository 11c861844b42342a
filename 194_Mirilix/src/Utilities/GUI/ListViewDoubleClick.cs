/*
 * A ListView that can stop a double-click from toggling an item's check box. When
 * DoubleClickDoesCheck is false and CheckBoxes is on, it watches the reflected notifications for a
 * double-click. It then answers the next hit-test message itself instead of letting the native
 * control handle it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
  public class ListViewDoubleClick : ListView
  {
    /// <summary>
    /// OCM_NOTIFY is WM_NOTIFY reflected back to the control; NM_DBLCLK is the common-control
    /// double-click notification code.
    /// </summary>
    private const int OCM_NOTIFY = 0x204E;
    private const int LVM_HITTEST = 0x1012;
    private const int NM_DBLCLK = -3;

    private bool _doubleClickDoesCheck = true;
    [
    System.ComponentModel.Description("If true, double clicking will check the item."),
    System.ComponentModel.Browsable(true),
    System.ComponentModel.DefaultValue(true),
    System.ComponentModel.Category("Behavior")
    ]
    public bool DoubleClickDoesCheck
    {
      get
      {
        return _doubleClickDoesCheck;
      }
      set
      {
        _doubleClickDoesCheck = value;
      }
    }
    /// <summary>
    /// Set by OnNotify when a double-click is seen, and cleared by the first hit test after it, so
    /// only that one hit test is answered here.
    /// </summary>
    private bool doingCheck;
    private void OnNotify(ref Message m)
    {
      if (!DoubleClickDoesCheck && CheckBoxes)
      {
        // LParam points to the notification header; only its code field is read.
        Mirilix.Core.Utilities.Interop.User32.NMHDR notifyMessage = (Mirilix.Core.Utilities.Interop.User32.NMHDR)Marshal.PtrToStructure(m.LParam, typeof(Mirilix.Core.Utilities.Interop.User32.NMHDR));
        if (notifyMessage.code == NM_DBLCLK)
        {
          doingCheck = true;
        }
      }
    }
    protected override void WndProc(ref Message m)
    {
      switch (m.Msg)
      {
        case OCM_NOTIFY:
          // OnNotify watches the reflected notifications for a double-click.
          OnNotify(ref m);
          break;
        case LVM_HITTEST:
          // After a double-click, swallow the next hit test so the
          // item's check state is not toggled.
          if (doingCheck)
          {
            doingCheck = false;
            // LVM_HITTEST returns −1 when no item is under the point, so the native control finds
            // no item to toggle.
            m.Result = new IntPtr(-1);
            return;
          }
          break;
      }
      base.WndProc(ref m);
    }
  }
}
