/*
 * Shows a search prompt inside an empty, unfocused text box by subclassing the box's parent window
 * through NativeWindow. Before painting its background, the edit box sends its parent a
 * control-color message. When that message names this box's handle, the code returns a cached
 * pattern brush holding the search icon and prompt text instead of the default colors.
 * TextBoxSearch sets this up itself when it gains a parent. ConvertToSearchBox attaches the same
 * hooks to any existing TextBox, and also adds a hook that invalidates the box on each WM_PAINT.
 */
namespace Mirilix.Windows.UI.WinForms.Controls.Utilities {
	using Mirilix.Core.Localization;
	using Mirilix.Core.Utilities.Interop;
	using Mirilix.Core.Utilities.UI.Support;
	using Mirilix.Windows.UI.Themes;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	public class TextBoxSearch : TextBox {
		/// <summary>
		/// We maintain references to the subclassed controls, because the WinForms NativeWindow is unmanaged. 
		/// Unless we are maintaining this list, these objects could get destructed, causing us to drop the window handle.
		/// </summary>
		private static List<NativeWindow> s_oStaticNativeWindowReferences = new List<NativeWindow>();
		private NativeParent m_oNativeParent;
		private IntPtr m_iHandle;

		public TextBoxSearch() {
			this.m_iHandle = IntPtr.Zero;
		}
		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);

			// Reading Handle creates the window if needed. It is captured once here so
			// NativeParent can recognise this box in the messages its parent receives.
			if (this.m_iHandle == IntPtr.Zero) {
				this.m_iHandle = Handle;
			}

			if (this.m_oNativeParent == null) {
				if (this.Parent != null) {
					// The first non-null parent creates the subclass. Any later parent change,
					// including to null, goes through UpdateParent instead.
					this.m_oNativeParent = new NativeParent(this, this.Parent, this.m_iHandle);
				}
			} else {
				this.m_oNativeParent.UpdateParent(this.Parent);
			}
		}

		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);

			if (this.m_oNativeParent != null) {
				// A recreated window gets a new handle. Without this update, the LParam check in
				// NativeParent.WndProc would no longer match and the prompt would stop drawing.
				this.m_oNativeParent.UpdateHandle(this.Handle);
			}
		}

		protected override void WndProc(ref Message m) {
			if (m.Msg == (int)WindowMessages.WM_PAINT) {
				this.Invalidate();
			}

			base.WndProc(ref m);
		}

		public static void ConvertToSearchBox(TextBox pTextBox, string pSearchText = null) {
			// subclass handling the background for our parent
			var nativeParent = new NativeParent(pTextBox, pTextBox.Parent, pTextBox.Handle);
			// A null or empty pSearchText falls back to a localized prompt.
			nativeParent.SearchText = string.IsNullOrEmpty(pSearchText) ? CoreLoc.Translated.StrAutoCompleteCategorySearch : pSearchText;
			s_oStaticNativeWindowReferences.Add(nativeParent);

			// drawing the search image
			var textBox = new NativeTextBox(pTextBox);
			s_oStaticNativeWindowReferences.Add(textBox);
		}

		private class NativeParent : NativeWindow {
			// windows messages
			private const int WM_CTLCOLOREDIT = 0x133;
			/// <summary>
			/// An editable box sends WM_CTLCOLOREDIT, while a read-only or disabled one sends
			/// WM_CTLCOLORSTATIC, so both messages are handled.
			/// </summary>
			private const int WM_CTLCOLORSTATIC = 0x138;

			public string SearchText {
				get; set;
			}

			private TextBox m_oTextBoxSearch = null;
			private Control m_oControl = null;
			private IntPtr m_iMyHandle = IntPtr.Zero;
			private Bitmap m_oBitmap = null;
			private IntPtr m_iHBrush = IntPtr.Zero;
			private Color m_oBackColor = Color.Empty;
			/// <summary>
			/// m_oBackColor, m_bIsEnabled and the bitmap size record what m_iHBrush was built from,
			/// and any mismatch triggers a rebuild.
			/// </summary>
			private bool m_bIsEnabled = false;

			public NativeParent(TextBox pTextBoxSearch, Control pParent, IntPtr pMyHandle) {
				this.m_oTextBoxSearch = pTextBoxSearch;
				this.m_oControl = pParent;
				this.m_iMyHandle = pMyHandle;
				this.m_oBitmap = null;
				this.m_iHBrush = IntPtr.Zero;
				this.m_bIsEnabled = false;
				this.AssignHandle(this.m_oControl.Handle);
			}

			public void UpdateHandle(IntPtr pMyHandle) {
				this.m_iMyHandle = pMyHandle;
			}

			public void UpdateParent(Control pNewParent) {
				if (pNewParent != this.m_oControl) {
					this.m_oControl = pNewParent;

					// The subclass moves to the new parent. With a null parent it stays released.
					this.ReleaseHandle();
					if (this.m_oControl != null) {
						this.AssignHandle(this.m_oControl.Handle);
					}
				}
			}

			protected override void WndProc(ref Message m) {
				if (m.Msg == WM_CTLCOLOREDIT || m.Msg == WM_CTLCOLORSTATIC) {
					// LParam carries the handle of the child asking for colors, so other children
					// of the same parent get default handling.
					if (m.LParam == this.m_iMyHandle) {
						// checking if search is active
						var isSearch = !this.m_oTextBoxSearch.Focused && string.IsNullOrEmpty(this.m_oTextBoxSearch.Text);

						// checking if search needs to be redrawn
						var backColor = BBTheme.Theme.UIBackgroundColor;
						var isEnabled = this.m_oTextBoxSearch.Enabled;
						var width = this.m_oTextBoxSearch.DisplayRectangle.Width;
						var height = this.m_oTextBoxSearch.DisplayRectangle.Height;

						if (isSearch == false) {
							base.WndProc(ref m);
						} else {
							// The brush is rebuilt when the theme color, enabled state or display
							// size has changed, or when no brush exists yet. Otherwise the cached
							// brush is returned again.
							if (backColor != this.m_oBackColor || isEnabled != this.m_bIsEnabled || this.m_iHBrush == IntPtr.Zero || this.m_oBitmap == null || this.m_oBitmap.Width != width || this.m_oBitmap.Height != height) {
								if (this.m_iHBrush != IntPtr.Zero) {
									GDI32.DeleteObject(this.m_iHBrush);
									this.m_iHBrush = IntPtr.Zero;
								}

								if (this.m_oBitmap != null) {
									this.m_oBitmap.Dispose();
									this.m_oBitmap = null;
								}

								if (width == 0 || height == 0) {
									base.WndProc(ref m);
								} else {
									// store the data we are using to draw
									this.m_oBackColor = backColor;
									this.m_bIsEnabled = isEnabled;

									// drawing the background
									this.m_oBitmap = new Bitmap(width, height);

									var bitmapGraphics = Graphics.FromImage(this.m_oBitmap);
									bitmapGraphics.Clear(BBTheme.Theme.UIBackgroundColor);

									// drawing the search image
									var searchImage = BBTheme.Theme.Images.Search;
									var searchImageSize = FormsUtil.ImageScalingSizeSmall;

									// Centres the icon vertically and uses the same offset from
									// the left. For example, a height of 20 and an icon height of
									// 16 give ceil(4 / 2) = 2.
									var offset = (int)Math.Ceiling(((float)height - (float)searchImageSize.Height) / 2);
									if (isEnabled) {
										bitmapGraphics.DrawImage(searchImage, offset, offset, searchImageSize.Width, searchImageSize.Height);
									} else {
										DrawingUtil.DrawImageDisabled(bitmapGraphics, searchImage, new Rectangle(offset, offset, searchImageSize.Width, searchImageSize.Height));
									}

									// drawing the text
									var stringFormat = StringFormat.GenericDefault;
									stringFormat.Alignment = StringAlignment.Near;
									stringFormat.LineAlignment = StringAlignment.Center;
									stringFormat.FormatFlags &= ~StringFormatFlags.NoFontFallback;

									// The text starts after the icon plus a scaled gap and fills
									// the remaining width, centred vertically.
									var left = offset + searchImageSize.Width + FormsUtil.ScaleUIHiRes(2);
									var color = isEnabled ? BBTheme.Theme.PrimaryTextColor : BBTheme.Theme.DisabledColor;
									using (var textBrush = new SolidBrush(color)) {
										bitmapGraphics.DrawString(this.SearchText, this.m_oTextBoxSearch.Font, textBrush, new Rectangle(left, 0, width - left, height), stringFormat);
									}
									bitmapGraphics.Dispose();

									// GetHbitmap returns a new GDI bitmap that must be released
									// with DeleteObject. The pattern brush is kept in m_iHBrush
									// and deleted before the next rebuild.
									var bitmapHandle = this.m_oBitmap.GetHbitmap();
									this.m_iHBrush = GDI32.CreatePatternBrush(bitmapHandle);
									GDI32.DeleteObject(bitmapHandle);
								}
							}

							// Returning the brush as the message result makes the edit box paint
							// its background with the prompt image.
							m.Result = this.m_iHBrush;
						}
					} else {
						base.WndProc(ref m);
					}
				} else {
					base.WndProc(ref m);
				}
			}
		}

		private class NativeTextBox : NativeWindow {
			private TextBox m_oTextBox = null;

			public NativeTextBox(TextBox pTextBox) {
				this.m_oTextBox = pTextBox;
				this.AssignHandle(this.m_oTextBox.Handle);
			}

			protected override void WndProc(ref Message m) {
				if (m.Msg == (int)WindowMessages.WM_PAINT) {
					this.m_oTextBox.Invalidate();
				}

				base.WndProc(ref m);
			}
		}
	}
}
