using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;

using User32 = Mirilix.Core.Utilities.Interop.User32;

namespace Mirilix.Framework.Support.Frame
{
	/// <summary>
	/// Used to hook a Control to permit some of the form chrome to appear underneath the control.
	/// </summary>
	public class NonClientControlHook : NativeWindow
	{
		/// <summary>
		/// Constructs a NonClientControlHook
		/// </summary>
		/// <param name="pCustomFrame">CustomFrame of the Form</param>
		/// <param name="pControl">Control to Hook and deliver non-client messages to the form</param>
		/// <param name="pMode">The method of passthrough to the form.  By default it passes all non client messages, or through the grip</param>
		public NonClientControlHook(ICustomFrame pCustomFrame, Control pControl, NonClientPassthroughMode pMode)
		{
			customFrame = pCustomFrame;
			control = pControl;
			mode = pMode;

			// Subclasses the existing handle, so the control must already have a handle, or one is
			// created here.
			AssignHandle(control.Handle);
		}

		/// <summary>
		/// Hooks the windows messages and redirects them to the form.
		/// </summary>
		/// <param name="m">Message</param>
		protected override void WndProc(ref Message m)
		{
			if (customFrame.CustomFrame == true)
			{
				switch (m.Msg)
				{
					// Returning -1 (HTTRANSPARENT) sends the hit test on to the window underneath,
					// and so up to the form's own hit testing.
					case 132: // WM_NCHITTEST
						{
							switch (mode)
							{
								// Controls that do not implement INonClientCapable are transparent
								// everywhere; otherwise only where IsNonClient says so.
								case NonClientPassthroughMode.All:
									INonClientCapable nonClient = control as INonClientCapable;
									if (nonClient != null)
									{
										IntPtr lParam = m.LParam;
										int lParam2 = lParam.ToInt32();
										short x = (short)(lParam2 & 65535);
										short y = (short)(lParam2 >> 16 & 65535);
										bool isNonClient = nonClient.IsNonClient((int)x, (int)y);
										if (isNonClient)
										{
											m.Result = new IntPtr(-1);
											return;
										}
									}
									else
									{
										m.Result = new IntPtr(-1);
										return;
									}
									break;
								case NonClientPassthroughMode.Grip:
									{
										IntPtr lParam = m.LParam;
										int lParam2 = lParam.ToInt32();
										short cursorX = (short)(lParam2 & 65535);
										short cursorY = (short)(lParam2 >> 16 & 65535);
										Rectangle rectangle = this.control.Bounds;
										rectangle = this.control.Parent != null ? this.control.Parent.RectangleToScreen(rectangle) : rectangle;
										// Transparent only in the 16x16 square at the bottom-right
										// corner of the control, so the form can resize from
										// there.
										if ((int)cursorX > rectangle.Right - 16 && (int)cursorX <= rectangle.Right && (int)cursorY > rectangle.Bottom - 16 && (int)cursorY <= rectangle.Bottom)
										{
											m.Result = new IntPtr(-1);
											return;
										}
										break;
									}
							}
							break;
						}
				}
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Method by which we pass non-client messages to the form to extend the calculated non-client region on the form.
		/// </summary>
		public enum NonClientPassthroughMode
		{
			/// <summary>
			/// Any message that is non-client will be forwarded to the form
			/// </summary>
			All,
			/// <summary>
			/// If the message is within the grip area of the form [16px from bottom-right corner] then that is forwarded.
			/// </summary>
			Grip,
		}

		/// <summary>
		/// CustomFrame of the Form
		/// </summary>
		private ICustomFrame customFrame;

		/// <summary>
		/// The hooked Control
		/// </summary>
		private Control control;

		/// <summary>
		/// The method by which messages are passed to the form.
		/// </summary>
		private NonClientPassthroughMode mode;
	}
}
