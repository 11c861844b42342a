/*
 * Represents a shading operator whose painted area is given by a clip path, and lets redaction
 * decide whether the shading stays. The bounds come from the untransformed clip path, so every
 * clip here uses the identity matrix. Redact drops the item when an area covers the bounds or the
 * bounds fall outside the clip rectangle. Otherwise it cuts each overlapping area out of the
 * stored clip path and drops the item once nothing is left.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.Util.Clipping;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemShading : ParseCommandItemShape
	{
		private PDFPath m_oClipPath;

		public ParseCommandItemShading( PDFBlockStream pResName, PDFPath pClipPath) :
			base((int)OperatorEnum.sh, pClipPath.GetBounds(), pResName.ToString())
		{
			m_oClipPath = pClipPath.Clone();
		}

		internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, BBRectangleF pClipRect)
		{
			bool bNeedsRedaction = false;
			bool bNeedsClip = false;

			if (pRedactList != null)
			{
				foreach (RedactItem oRedactItem in pRedactList)
				{
					if (oRedactItem.Contains(m_oBBox))
					{
						m_bDroppable = true;
						m_oClipPath = null;
						return;
					}

					if (!bNeedsRedaction)
						bNeedsRedaction = oRedactItem.IntersectsWith(m_oBBox);
				}
			}

			if (!pClipRect.IsEmpty)
			{
				bNeedsClip = pClipRect.IntersectsWith(m_oBBox);

				if (!bNeedsClip)
				{
					m_bDroppable = true;
					m_oClipPath = null;
					return;
				}
				else if (pClipRect.Contains(m_oBBox) && !bNeedsRedaction)
				{
					return;
				}
			}

			// Each intersecting area is cut from the clip path in turn; the shading is dropped
			// once the areas together remove the whole clip path, and the cut result is stored.
			if (bNeedsRedaction && m_oClipPath != null)
			{
				foreach (RedactItem oRedactItem in pRedactList)
				{
					if (oRedactItem.IntersectsWith(m_oBBox))
					{
						PDFPath newClipPath = Polygon.Clip(m_oClipPath, BBMatrix.Identity, oRedactItem.PolygonClip, PolygonClipModeEnu.AMinusB);

						if (m_bDroppable || newClipPath == null || newClipPath.CommandCount == 0)
						{
							m_bDroppable = true;
							m_oClipPath = null;
							return;
						}

						m_oClipPath = newClipPath;
					}
				}
			}

			if (bNeedsClip && m_oClipPath != null)
			{
				// The intersection serves only to test whether any of the clip path lies inside
				// the rectangle; a null or empty result drops the shading.
				PDFPath newClipPath = Polygon.Clip(m_oClipPath, BBMatrix.Identity, Polygon.FromRectangle(pClipRect), PolygonClipModeEnu.Intersection);

				if (m_bDroppable || newClipPath == null || newClipPath.CommandCount == 0)
				{
					m_bDroppable = true;
					m_oClipPath = null;
					return;
				}
			}
		}
	}
}
