/*
 * Draws a toolbar button as an image with an optional caption underneath. UpdateLayout runs when
 * the button is attached to a group or its text changes. It measures the caption, scales the image
 * to the bar's fixed image height, and makes the item as wide as the larger of the image area and
 * the caption. Paint and GetButtonLayout both center the image area and the text inside that
 * width. Subclasses widen the image area through ButtonBasedWidth and change highlighting through
 * the virtual Draw* properties. DoExecute can close an enclosing ButtonBarDock before it performs
 * the click.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.Bar
{
	public class ButtonNormal : AButtonItem
	{
		protected string m_sText;
		protected Image m_oImage;
		protected Size m_oTextSize;
		protected Size m_oImageSize;
		protected string m_sShortcutString;
		protected bool m_bHideText;

		public ButtonNormal(string pKey, string pText, Image pImage) : base(pKey)
		{
			m_sText = pText;
			m_sShortcutString = null;
			m_oImage = pImage;
			m_oTextSize = Size.Empty;
			m_bHideText = false;
		}

		public string Text
		{
			get { return m_sText; }
			set 
			{ 
				// The layout is redone only once the button has a parent, and the bar repaints
				// only when this button's group is the bar's Active one.
				m_sText = value;
				if (m_oParent != null)
				{
					UpdateLayout();
					if (m_oParent.ButtonBar.Active == m_oParent)
						m_oParent.ButtonBar.Invalidate();
				}
			}
		}

		public string ShortcutString
		{
			get { return m_sShortcutString; }
			set { m_sShortcutString = value; }
		}

		public Image Image
		{
			get { return m_oImage; }
		}

		public Size TextSize
		{
			get { return m_oTextSize; }
		}

		public bool HideText
		{
			get { return m_bHideText; }
			set { m_bHideText = value; }
		}

		#region Size, Layout

		internal override void AttachParent(ButtonGroup pParent)
		{
			base.AttachParent(pParent);
			UpdateLayout();
		}

		internal void UpdateLayout()
		{
			if (m_oParent == null)
				return;
            ButtonBar oButtonBar = m_oParent.ButtonBar;

			// Our size
			if (m_oParent.ButtonBar.ShouldShowCaptions() && !m_bHideText)
			{
				Size oTextSize = TextRenderer.MeasureText(m_sText, oButtonBar.FontSmall);
				// TabRowPadding is added above and below the caption. When captions are off, the
				// text size is empty and the width comes from the image area alone.
				m_oTextSize = new Size(oTextSize.Width, oTextSize.Height + 2 * ButtonBar.TabRowPadding);
			}
			else
			{
				m_oTextSize = Size.Empty;
			}

			// image height is forced
			int iHeight = oButtonBar.ImageHeight;
			// The image keeps its aspect ratio at the forced height, and the int cast truncates.
			// For example, a 48x32 image with ImageHeight 24 gives 24 / 32 * 48 = 36.
			int iWidth = (int)((float)iHeight / (float)m_oImage.Height * (float)m_oImage.Width);
			m_oImageSize = new Size(iWidth, iHeight);

			int iButtonBasedWidth = ButtonBasedWidth;
			int iTextBasedWidth = m_oTextSize.Width;

			// The item takes the wider of the two; for example, a 36-pixel image area and a
			// 50-pixel caption give a width of 50. The height is always the bar's PreferredHeight.
			int iWidthFinal = Math.Max(iButtonBasedWidth, iTextBasedWidth);				
			m_oSize = new Size(iWidthFinal, oButtonBar.PreferredHeight);
		}

		protected virtual int ButtonBasedWidth
		{
			get { return m_oImageSize.Width; }
		}

		#endregion

		protected virtual bool DrawActive
		{
			get { return false; }
		}

		protected virtual bool DrawTextAsEnabled
		{
			get { return m_bEnabled; }
		}

		private static readonly Pen oActivePen = new Pen(ColorUtil.BB_BLUE10, 1);

		protected virtual Pen ActivePen
		{
			get { return oActivePen; }
		}

		protected virtual bool DrawBackgroundDepressed
		{
			get { return Checked; }
		}

		protected virtual void PaintBackground(Graphics pGraphics, Rectangle pRect)
		{
			// Inflate changes only this copy of the rectangle, so the frame and fill extend 2
			// pixels beyond the button area on every side.
			pRect.Inflate(2, 2);

			if (DrawBackgroundDepressed)
			{
				System.Drawing.Drawing2D.LinearGradientBrush oGradient = new System.Drawing.Drawing2D.LinearGradientBrush(
					new Point(pRect.X, pRect.Y), new Point(pRect.X, pRect.Y + pRect.Height),
					ColorUtil.BB_COLOR_TABLE.GradientEnd, ColorUtil.BB_COLOR_TABLE.GradientBegin);
				pGraphics.FillRectangle(oGradient, pRect);
				oGradient.Dispose();
			}
			pGraphics.DrawRectangle(ActivePen, pRect);
		}

		internal override void Paint(Graphics pGraphics, int pX, bool pActive)
		{
			if (m_bHidden)
				return;

			// Layout
			Rectangle oButton, rcImage, rcText;
			GetButtonLayout(pX, out oButton, out rcImage, out rcText);

			// The background is drawn when the button is hot, checked, or when a subclass reports
			// DrawActive, for example while a drop-down is open.
			if (pActive || Checked || DrawActive)
				PaintBackground(pGraphics, oButton);

			// Draw Image
			if (m_bEnabled)
				pGraphics.DrawImage(m_oImage, rcImage);
			else
				DrawingUtil.DrawImageDisabled(pGraphics, m_oImage, rcImage);

			// Text Color
			Color oColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
			if (!DrawTextAsEnabled)
				oColor = SystemColors.GrayText;

			if (m_oParent.ButtonBar.ShouldShowCaptions() && !m_bHideText)
			{
				// Create Flags. Hide prefix defaults to off, NoPrefix discards &.
				TextFormatFlags eFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                // The mnemonic underline shows only while the bar reports IsDropped. NoPrefix is
                // never set, so the '&' is never drawn literally.
                if (!m_oParent.ButtonBar.IsDropped())
					eFlags |= TextFormatFlags.HidePrefix;

				// Draw Text
				TextRenderer.DrawText(pGraphics, m_sText, m_oParent.ButtonBar.FontSmall, rcText, oColor, eFlags);
			}
		}

		protected void GetButtonLayout(int pX, out Rectangle pButtonBounds, out Rectangle pImageBounds, out Rectangle pTextBounds)
		{
			int i_width = m_oSize.Width;
			int iButtonBasedWidth = ButtonBasedWidth;

			// Bounding Box
			pImageBounds = new Rectangle(new Point(pX + (i_width - iButtonBasedWidth) / 2, ButtonBar.ItemPadding), m_oImageSize);
			// The button bounds share the image origin and height but use ButtonBasedWidth, so any
			// extra width a subclass adds sits to the right of the image.
			pButtonBounds = new Rectangle(pImageBounds.X, pImageBounds.Y, iButtonBasedWidth, m_oImageSize.Height);
			pTextBounds = new Rectangle(pX + (i_width - m_oTextSize.Width) / 2, ButtonBar.ItemPadding + m_oImageSize.Height + ButtonBar.TextGap, m_oTextSize.Width, m_oTextSize.Height);
		}

		protected override bool CloseDockOnClick
		{
			get { return true; }
		}

		public override string ToolTip
		{
			get
			{

				// With text "&Save..." and shortcut "Ctrl+S", the result is null when the caption
				// shows and there is no shortcut, "Ctrl+S" when the caption shows, and "Save
				// (Ctrl+S)" when it is hidden.
				bool bTextShown = m_oParent.ButtonBar.ShouldShowCaptions() && !m_bHideText;

				// case: text shown, no shortcut
				if (bTextShown && String.IsNullOrEmpty(m_sShortcutString))
					return null;

				// case: tooltip with text, no shortcut
				if (String.IsNullOrEmpty(m_sShortcutString))
					return CleanString;

				// case: shortcut only, text is shown
				if (bTextShown)
					return m_sShortcutString;

				// case: tooltip with text and shorcut
				StringBuilder oString = new StringBuilder();
				oString.Append(CleanString);
				oString.Append(" (");
				oString.Append(m_sShortcutString);
				oString.Append(")");
				return oString.ToString();
			}
		}

        public string CleanString
        {
            get
            {
                StringBuilder oString = new StringBuilder();
                if (!String.IsNullOrEmpty(m_sText))
                {
                    int len = m_sText.Length;
                    for (int i = 0; i < len; i++)
                    {
                        char cChar = m_sText[i];
                        switch (cChar)
                        {
                            // Every '.' is dropped, wherever it appears.
                            case '.':
                                break;
                            case '&':
                                // An '&' is kept only when a space follows it, so "A & B" stays as
                                // it is while "&Save" becomes "Save".
                                if (i < len - 1 && m_sText[i + 1] == ' ')
                                    oString.Append(cChar);
                                break;
                            default:
                                oString.Append(cChar);
                                break;
                        }
                    }
                }
                return oString.ToString();
            }
        }

		protected override void DoExecute(ExecuteModeEnum pMode)
		{
			if (!m_bEnabled)
				return;
			// close dock on executed button
			if (CloseDockOnClick && m_oParent != null)
			{
				// Subclasses can turn CloseDockOnClick off; ButtonDropDown does so while its
				// drop-down is open.
				ButtonBarDock oButtonBarDock = m_oParent.ButtonBar.Parent as ButtonBarDock;
				if (oButtonBarDock != null)
					oButtonBarDock.Close();
			}
			// The click is performed even when the button has no parent.
			PerformClick();
		}
	}
}
