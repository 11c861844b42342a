/*
 * Draws one hatch pattern in a combo box row: a tiled swatch on the right built from the pattern's
 * elements, then its name and, in drop-down list rows, an italic description line. Texture brushes
 * are cached per foreground ARGB value for the renderer's lifetime and released by Dispose, so a
 * renderer must be disposed after use. The static DrawNone lays out the same row with an empty
 * outlined box for entries that have no pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Windows.UI.Themes;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using DradeZa.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.Support.Annotations.ComboBoxItems
{
	public class HatchPatternRenderer : IHatchPatternRenderer, IDisposable
	{
		private HatchPattern m_oHatchPattern;
		private Dictionary<int, Brush> m_oPreviewBrush;


		public HatchPatternRenderer(HatchPattern pHatchPattern)
		{
			m_oHatchPattern = pHatchPattern;
			m_oPreviewBrush = new Dictionary<int, Brush>();
		}


		public TextureBrush BuildPreviewTextureBrush(Color pForeColor)
		{
			// One tile is HatchPoints scaled per axis and clamped to at least one pixel, e.g. 8
			// points with scales 2 and 0.5 give a 16×4 tile; elements are drawn at the unclamped
			// size.
			var size = m_oHatchPattern.HatchPoints;
			var width = Math.Max((int)(size * m_oHatchPattern.ScaleX), 1);
			var height = Math.Max((int)(size * m_oHatchPattern.ScaleY), 1);

			var bmp = new System.Drawing.Bitmap(width, height);
			var g = PDFGraphicsFactoryGDI.Instance.CreatePDFGraphics(new PDFBitmapGDI(bmp), APDFGraphicsType.Normal);
			g.SmoothingMode = PDFSmoothingMode.AntiAlias;

			var pen = g.CreatePen(pForeColor.ToBBColor(), m_oHatchPattern.LineWidth);

			//draws the elements of the hatch pattern
			foreach (HatchPattern.HatchElement element in m_oHatchPattern)
			{
				element.Draw(g, pen, size * m_oHatchPattern.ScaleX, size * m_oHatchPattern.ScaleY);
			}

			pen.Dispose();
			g.Dispose();

			var textureBrush = new TextureBrush(bmp);
			bmp.Dispose();
			return textureBrush;
		}

		public void DrawItem(DrawItemEventArgs e, Font pFont, Font pFontItalic, bool pDrawBackground, bool isEnabled)
		{
			var back = isEnabled ? e.BackColor : BBTheme.Theme.UIBackgroundColor;
			var foreColor = isEnabled ? e.ForeColor : BBTheme.Theme.DisabledColor;

			if(pDrawBackground)
			{
				using (SolidBrush brush = new SolidBrush(back))
				{
					e.Graphics.FillRectangle(brush, e.Bounds);
				}
			}

			int width = e.Bounds.Width;
			int height = e.Bounds.Height;

			// The swatch and two-row layout apply only to list rows; the edit portion of the combo
			// shows the name across the full row.
			if((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
			{
				//draw hatch pattern
				var argb = e.ForeColor.ToArgb();
				Brush brush;
				if(!m_oPreviewBrush.TryGetValue(argb, out brush))
				{
					brush = BuildPreviewTextureBrush(e.ForeColor);
					m_oPreviewBrush[argb] = brush;
				}

				int padding = 3;
				int boxHeight = e.Bounds.Height - padding * 2;
				int boxWidth = boxHeight * 2;

				// For a 200×30 row at X 0: padding 3, box 24 high and 48 wide, swatch at X 149, Y
				// 3, sized 47×23; the text then gets 146 pixels wide and 15 high.
				Rectangle previewRect = new Rectangle(e.Bounds.X + e.Bounds.Width - boxWidth - padding, e.Bounds.Y + padding, boxWidth - 1, boxHeight - 1);
				e.Graphics.FillRectangle(brush, previewRect);

				Pen border = new Pen(e.ForeColor);
				e.Graphics.DrawRectangle(border, previewRect);
				border.Dispose();

				width = e.Bounds.Width - boxWidth - padding * 2;
				height = e.Bounds.Height / 2;
			}

			//draw text
			TextRenderer.DrawText(e.Graphics, m_oHatchPattern.Name, pFont,
			new Rectangle(e.Bounds.X, e.Bounds.Y, width, height), foreColor, TextFormatFlags.EndEllipsis);
			if (m_oHatchPattern.Description != null)
			{
				//if finite height, do the second row
				if (height < e.Bounds.Height)
				{
					TextRenderer.DrawText(e.Graphics, m_oHatchPattern.Description, pFontItalic,
					new Rectangle(e.Bounds.X, e.Bounds.Y + height, width, height), foreColor, TextFormatFlags.EndEllipsis);
				}
			}
		}

		public static void DrawNone(DrawItemEventArgs e, Font pFont, string pText, bool pDrawBackground)
		{
			if (pDrawBackground)
			{
				//get rid of red lines in disabled combobox
				if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
				{
					e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
				}
				else
				{
					e.DrawBackground();
				}
			}

			//pick color
			var color = e.ForeColor;
			// Selection takes precedence over the disabled gray.
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
			{
				color = SystemColors.HighlightText;
			}
			else if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled)
			{
				color = SystemColors.GrayText;
			}

			int width = e.Bounds.Width;
			int height = e.Bounds.Height;

			//draw none
			if((e.State & DrawItemState.ComboBoxEdit) != DrawItemState.ComboBoxEdit)
			{
				int padding = 3;
				int boxHeight = e.Bounds.Height - padding * 2;
				int boxWidth = boxHeight * 2;

				// Same geometry as the pattern swatch, but only the outline is drawn.
				Rectangle previewRect = new Rectangle(e.Bounds.X + e.Bounds.Width - boxWidth - padding, e.Bounds.Y + padding, boxWidth - 1, boxHeight - 1);
				Pen border = new Pen(e.ForeColor);
				e.Graphics.DrawRectangle(border, previewRect);
				border.Dispose();

				width = e.Bounds.Width - boxWidth - padding * 2;
				height = e.Bounds.Height/2;
			}
			
			//draw text
			TextRenderer.DrawText(e.Graphics, pText, pFont,
			new Rectangle(e.Bounds.X, e.Bounds.Y, width, height), color, TextFormatFlags.EndEllipsis);
		}

		public void Dispose()
		{
			foreach (Brush brush in m_oPreviewBrush.Values)
			{
				brush.Dispose();
			}
			// Clearing after disposal makes a reused renderer build new brushes instead of
			// returning disposed ones.
			m_oPreviewBrush.Clear();
		}
	}
}
