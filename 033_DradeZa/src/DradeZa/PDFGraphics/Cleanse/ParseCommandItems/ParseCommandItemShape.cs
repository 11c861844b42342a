using System;
using System.Collections.Generic;
using System.Drawing;

using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemShape : ParseCommandItem
	{
		protected RectangleF m_oBBox;

		public RectangleF BBox { get { return m_oBBox; } }

		public ParseCommandItemShape(Int32 pCmd, RectangleF pBBox)
			: base(pCmd)
		{
			// A zero-width or zero-height box would never intersect anything, so lines would
			// escape redaction. Inflating by 0.5 on each side gives width 1.
			m_oBBox = pBBox;

			// Due to the horrible nature of floating point numbers, we will sometimes get a Precise representation of a 
			// rectangle with a width or height of zero, when mathematically it should be 0.001 or the like.

			if (m_oBBox.Width == 0)
				m_oBBox.Inflate(0.5f, 0);
			else if (m_oBBox.Height == 0)
				m_oBBox.Inflate(0.0f, 0.5f);

		}


		public ParseCommandItemShape(Int32 pCmd, RectangleF pBBox, params String[] pParams)
			: base(pCmd, pParams)
		{
			m_oBBox = pBBox;

            // Due to the horrible nature of floating point numbers, we will sometimes get a Precise representation of a 
            // rectangle with a width or height of zero, when mathematically it should be 0.001 or the like.

            if (m_oBBox.Width == 0)
                m_oBBox.Inflate(0.5f, 0);
            else if (m_oBBox.Height == 0)
                m_oBBox.Inflate(0.0f, 0.5f);
		}

		/// <summary>
		/// Base fallback for shapes with no specific handler: any overlap with a redaction area
		/// drops the whole command, and so does lying fully outside a non-empty clip.
		/// </summary>
		internal virtual void Redact(List<ParseCommandItem> pCmdList, Int32 pCmdIndex, List<RedactItem> pRectangleList, RectangleF pClipRect)
		{
			PDFUtil.Report.MsgSilent("Redact", "Unknown type");

			if (pRectangleList != null)
				foreach (RedactItem rect in pRectangleList)
				{
					if (rect.IntersectsWith(m_oBBox))
					{
						m_bDroppable = true;
						break;
					}
				}

			if (!pClipRect.IsEmpty && !pClipRect.IntersectsWith(m_oBBox))
			{
				m_bDroppable = true;
			}
		}
	}
}
