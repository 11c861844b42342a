/*
 * Base for shape-like operators: it holds the item's bounding box and a default Redact that can
 * only keep or drop the item.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemShape : ParseCommandItem
	{
		protected BBRectangleF m_oBBox;

		public BBRectangleF BBox
		{
			get { return m_oBBox; }
		}

		public ParseCommandItemShape(int pCmd, BBRectangleF pBBox)
			: base(pCmd)
		{
			m_oBBox = pBBox;

			// A zero-width box is widened by 0.5 so a vertical line can still intersect areas.
			// Width is tested first, so a box with no width and no height gets only the width
			// change.
			if (m_oBBox.Width == 0.00f)
				m_oBBox.Inflate(0.5f, 0.00f);
			else if (m_oBBox.Height == 0.00f)
				m_oBBox.Inflate(0.00f, 0.5f);
		}

		public ParseCommandItemShape(int pCmd, BBRectangleF pBBox ,params string[] pParams)
			: base(pCmd, pParams)
		{
			m_oBBox = pBBox;

			if (m_oBBox.Width == 0.00f)
			{
				m_oBBox.Inflate(0.5f, 0.00f);
			}
			else if (m_oBBox.Height == 0.00f)
			{
				m_oBBox.Inflate(0.00f, 0.5f);
			}			
		}

		/// <summary>
		/// Base redaction.
		/// </summary>
		internal virtual void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRectangleList, BBRectangleF pClipRect)
		{
			PDFUtil.Report.Msg("Redact", "Unknown type");

			// Any overlap drops the item, not only full cover, because no partial cut is done
			// here.
			if (pRectangleList != null)
			{
				foreach (RedactItem oRedact in pRectangleList)
				{
					if (oRedact.IntersectsWith(m_oBBox))
					{
						m_bDroppable = true;
						break;
					}
				}
			}

			if (!pClipRect.IsEmpty && !pClipRect.IntersectsWith(m_oBBox))
			{
				m_bDroppable = true;
			}
		}
	}
}
