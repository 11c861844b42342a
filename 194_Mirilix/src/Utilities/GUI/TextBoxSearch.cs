/*
 * Shows a search icon and grey placeholder text as a text box's background while it is unfocused
 * and empty. SearchIconWindow subclasses the parent window and answers its control-colour messages
 * for the text box's handle with a GDI pattern brush built from a cached bitmap. A TextBoxSearch
 * creates that window when it first gets a parent and moves it when reparented. ConvertToSearchBox
 * applies the same effect to an existing TextBox and adds a RepaintWindow on the box itself, and
 * the static nativeWindows list keeps both referenced.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Properties;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.GUI
{
	public class TextBoxSearch : TextBox
	{
		private static List<NativeWindow> nativeWindows = new List<NativeWindow>();
		private SearchIconWindow searchIconWindow;
		private IntPtr textBoxHandle;

		public TextBoxSearch()
		{
			this.textBoxHandle = IntPtr.Zero;
		}

		#region OVERRIDES

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// Reading Handle forces handle creation; later recreations reach the icon window
			// through OnHandleCreated.
			if (this.textBoxHandle == IntPtr.Zero)
			{
				this.textBoxHandle = Handle;
			}
			// If the first parent is null, nothing is created until a later parent change supplies
			// one.
			if (searchIconWindow == null)
			{
				if (Parent != null)
				{
					searchIconWindow = new SearchIconWindow(this, Parent, textBoxHandle);
				}
			}
			else
			{
				searchIconWindow.SetParentControl(Parent);
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			if (searchIconWindow != null)
			{
				searchIconWindow.SetTextBoxHandle(Handle);
			}
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case Messages.WM_PAINT:
					{
						Invalidate();
					}
					break;
			}
			base.WndProc(ref m);
		}

		#endregion

		#region STATIC

		public static void ConvertToSearchBox(TextBox pTextBox, string pSearchText = null)
		{
			//Catch the control color messages that get sent to the parent of the TextBox
			SearchIconWindow oBackImageWindow = new SearchIconWindow(pTextBox, pTextBox.Parent, pTextBox.Handle);
			oBackImageWindow.SearchText = pSearchText;
			TextBoxSearch.nativeWindows.Add(oBackImageWindow);

			TextBoxSearch.RepaintWindow oNoPaintWindow = new RepaintWindow(pTextBox);
			TextBoxSearch.nativeWindows.Add(oNoPaintWindow);
		}

		private class SearchIconWindow : NativeWindow
		{
			private const int WM_CTLCOLOREDIT = 0x0133;

			/// <summary>
			/// Shared by all instances and loaded lazily, at most once each.
			/// </summary>
			private static Image searchIconSmall;
			private static Image searchIconLarge;

			private TextBox textBox;
			private Control parentControl;
			private IntPtr textBoxHandle;
			private Bitmap backgroundBitmap;
			private IntPtr backgroundBrush;
			private bool lastFocused;
			private bool lastEnabled;

			public string SearchText { get; set; }

			public SearchIconWindow(TextBox pTextBoxSearch, Control pParent, IntPtr pMyHandle)
			{
				textBox = pTextBoxSearch;
				parentControl = pParent;
				textBoxHandle = pMyHandle;
				backgroundBitmap = null;
				backgroundBrush = IntPtr.Zero;
				lastFocused = false;
				lastEnabled = false;

				AssignHandle(parentControl.Handle);
			}

			public void SetTextBoxHandle(IntPtr pNewHandle)
			{
				textBoxHandle = pNewHandle;
			}

			public void SetParentControl(Control pParent)
			{
				if (pParent != parentControl)
				{
					parentControl = pParent;
					ReleaseHandle();
					if (parentControl != null)
					{
						AssignHandle(parentControl.Handle);
					}
				}
			}

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == WM_CTLCOLOREDIT || m.Msg == Messages.WM_CTLCOLORSTATIC)
				{
					if (m.LParam == textBoxHandle)
					{
						bool bFocused = textBox.Focused || !string.IsNullOrEmpty(textBox.Text);
						bool bEnabled = textBox.Enabled;
						Rectangle r = textBox.DisplayRectangle;
						int iWidth = r.Width;
						int iHeight = textBox.DisplayRectangle.Height; 

						// The bitmap and brush are rebuilt only when the focused-or-nonempty
						// state, the enabled state or the display size changes; otherwise the
						// cached brush is returned.
						if (bFocused != lastFocused || bEnabled != lastEnabled || backgroundBrush == IntPtr.Zero || backgroundBitmap == null || backgroundBitmap.Width != iWidth || backgroundBitmap.Height != iHeight)
						{
							if (backgroundBrush != IntPtr.Zero)
							{
								GDI32.DeleteObject(backgroundBrush);
								backgroundBrush = IntPtr.Zero;
							}
							if (backgroundBitmap != null)
							{
								backgroundBitmap.Dispose();
								backgroundBitmap = null;
							}
							// With zero size both are freed and default handling runs. The brush
							// then stays zero, so the next message tries to rebuild.
							if (iWidth == 0 || iHeight == 0)
							{
								base.WndProc(ref m);
								return;
							}

							lastFocused = bFocused;
							lastEnabled = bEnabled;

							//Print image to bitmap and store bitmap handle
							backgroundBitmap = new Bitmap(iWidth, iHeight);
							Graphics g = Graphics.FromImage(backgroundBitmap);
							g.Clear(textBox.BackColor);

							// A focused or non-empty box gets only its BackColor.
							if (!bFocused)
							{
								Image oPaintImage = null;
								if (searchIconSmall == null)
								{
									searchIconSmall = Resources.IMG_SEARCH_16();
								}
								oPaintImage = searchIconSmall;
								// The 32-pixel icon is used only when the 16-pixel one is taller
								// than the display height.
								if (oPaintImage.Height > iHeight)
								{
									if (searchIconLarge == null)
									{
										searchIconLarge = Resources.IMG_SEARCH_32();
									}
									oPaintImage = searchIconLarge;
								}
								// Example: height 20 with the 16-pixel icon gives ceil(4 / 2) = 2,
								// so the icon is drawn at (2, 2) and the text starts at 2 + 16 + 2
								// = 20.
								int iTopCorner = (int)(Math.Ceiling(((float)iHeight - (float)oPaintImage.Height) / 2));
								if (bEnabled)
								{
									g.DrawImage(oPaintImage, iTopCorner, iTopCorner);
								}
								else
								{
									DrawingUtil.DrawImageDisabled(g, oPaintImage, new Rectangle(iTopCorner, iTopCorner, oPaintImage.Width, oPaintImage.Height));
								}

								StringFormat oFormat = StringFormat.GenericDefault;
								oFormat.Alignment = StringAlignment.Near;
								oFormat.LineAlignment = StringAlignment.Center;
								oFormat.FormatFlags &= (~StringFormatFlags.NoWrap); //Make sure wrapping is on so there's a vertical scrollbar to appear if there is too much text
								int iLeft = iTopCorner + oPaintImage.Width + 2;
								using (SolidBrush oTextBrush = new SolidBrush(SystemColors.GrayText))
								{
									g.DrawString(string.IsNullOrEmpty(SearchText) ? Resources.BT4859() : SearchText, textBox.Font, oTextBrush, new Rectangle(iLeft, 0, iWidth - iLeft, iHeight), oFormat);
								}
							}
							g.Dispose();

							IntPtr DIBFORM = backgroundBitmap.GetHbitmap();
							backgroundBrush = GDI32.CreatePatternBrush(DIBFORM);
							GDI32.DeleteObject(DIBFORM);
						}

						// Returning a brush here makes the control use it for its background; this
						// window owns the handle and deletes it on the next rebuild.
						m.Result = backgroundBrush;
						return;
					}
				}
				base.WndProc(ref m);
			}
		}

		private class RepaintWindow : NativeWindow
		{
			private TextBox textBox;
			/// <summary>
			/// Hooks the text box's own window so that each WM_PAINT also invalidates the box.
			/// </summary>
			public RepaintWindow(TextBox pTextBox)
			{
				textBox = pTextBox;
				AssignHandle(textBox.Handle);
			}

			protected override void WndProc(ref Message m)
			{
				switch (m.Msg)
				{
					case (Messages.WM_PAINT):
						{
							textBox.Invalidate();
						}
						break;
				}
				base.WndProc(ref m);
			}
		}

		#endregion
	}
}
