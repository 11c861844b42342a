/*
 * Lets a form keep its title bar drawn as active while focus moves elsewhere, by filtering
 * activation messages that the host form hands to ProcessMessage. A true result means the message
 * was consumed; false tells the caller to process it as usual. The helper sits in the host's
 * Controls so that FindHelper can locate it on owner and owned forms. A counter shared between the
 * WM_ACTIVATEAPP and WM_NCACTIVATE branches lets a deactivation that the helper posts itself pass
 * through untouched.
 */
using System;
using System.Windows.Forms;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.GUI
{
	public class ActivationHelper : System.Windows.Forms.Control
	{
		public delegate void RealParentWndProcDelegate(ref Message m);
		
		/// <summary>
		/// Number of posted WM_NCACTIVATE(0) messages still to arrive that must be let through
		/// instead of being turned back into an active caption.
		/// </summary>
		private int mIgnoreActivationCount = 0;
		private System.Windows.Forms.Form mHost;
		private RealParentWndProcDelegate mRealParentWndProc;
		
		public ActivationHelper(System.Windows.Forms.Form pHost, RealParentWndProcDelegate pRealParentWndProc)
		{
			mHost = pHost;
			mRealParentWndProc = pRealParentWndProc;
		}
		
		/// <summary>
		/// Returns the first ActivationHelper among the form's direct child controls, or null for a
		/// null form or a form without one.
		/// </summary>
		internal static ActivationHelper FindHelper(System.Windows.Forms.Form pHost)
		{
			if (pHost != null)
			{
				System.Windows.Forms.Control.ControlCollection lControls = pHost.Controls;
				for (int i = 0; i < lControls.Count; i++)
				{
					ActivationHelper lActivationHelper = lControls[i] as ActivationHelper;
					if (lActivationHelper != null)
					{
						return lActivationHelper;
					}
				}
			}
			return null;
		}
		
		internal bool ProcessMessage(ref Message m)
		{
			bool lHandled = true;
			switch (m.Msg)
			{
				case 134: // WM_NCACTIVATE
					// Activation requests (non-zero WParam) are never intercepted.
					if (m.WParam != System.IntPtr.Zero)
					{
						goto default;
					}
					// Example: the app loses focus, so the WM_ACTIVATEAPP branch posts
					// WM_NCACTIVATE(0) and the count goes from 0 to 1; when that message arrives,
					// the count drops to 0 and false is returned.
					if (mIgnoreActivationCount > 0)
					{
						mIgnoreActivationCount--;
						goto default;
					}
					else if (Form.ActiveForm == mHost && mHost.Visible)
					{
						// the active form is being deactivated
						mRealParentWndProc(ref m);
						// The real window procedure has already handled the deactivation, so
						// posting an activate request repaints the caption as active afterwards.
						User32.PostMessageW(mHost.Handle, 134, new System.IntPtr(1), System.IntPtr.Zero);
						break;
					}
					else
					{
						goto default;
					}
				case 28: // WM_ACTIVATEAPP
					mRealParentWndProc(ref m);
					if (m.WParam == System.IntPtr.Zero)
					{
						// application loses activation
						User32.PostMessageW(mHost.Handle, 134, System.IntPtr.Zero, System.IntPtr.Zero);
						mIgnoreActivationCount++;
					}
					// WM_ACTIVATEAPP carries exactly 1 on activation, so any other non-zero value
					// goes through neither branch.
					if (m.WParam == new System.IntPtr(1))
					{
						// application regains activation, send fake WM_NCACTIVATE messages to all forms with an ActivationHelper
						ActivationHelper lActivationHelper;
						// Only direct owned forms and the direct owner are notified, and only if
						// they carry a helper and already have a window handle.
						foreach (System.Windows.Forms.Form lChildForm in mHost.OwnedForms)
						{
							lActivationHelper = FindHelper(lChildForm);
							if (lActivationHelper != null && lChildForm.IsHandleCreated)
							{
								User32.PostMessageW(lChildForm.Handle, 134, new System.IntPtr(1), System.IntPtr.Zero);
							}
						}
						lActivationHelper = FindHelper(mHost.Owner); // this will return null if mHost.Owner is null
						if (lActivationHelper != null && mHost.Owner.IsHandleCreated)
						{
							User32.PostMessageW(mHost.Owner.Handle, 134, new System.IntPtr(1), System.IntPtr.Zero);
						}
					}
					break;
				case 6: // WM_ACTIVATE
				case 133: // WM_NCPAINT
				default:
					lHandled = false;
					break;
			}
			// Keeps the host form reachable until the end of the method.
			System.GC.KeepAlive(mHost);
			return lHandled;
		}
	}
}
