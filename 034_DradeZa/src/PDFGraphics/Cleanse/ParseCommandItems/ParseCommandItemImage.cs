/*
 * Represents a Do operator that paints an image XObject and applies redaction and clipping to it.
 * It keeps a static per-name use count, separate from the form-object one, so a shared image
 * resource is deleted only when its last Do is dropped. Redact either drops the item, possibly
 * with its surrounding q...Q block through CheckForDropableGraphicsStack, or repaints the mask,
 * the soft mask and then the image itself via RedactPDFImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Properties;
using DradeZa.PDFTypes.Extended;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemImage : ParseCommandItemImageBase
	{
		private static Dictionary<string, int> RESOURCE_COUNTER = null;
		private PDFName m_oResKey;
        /// <summary>
        /// Passed to RedactPDFImage so the rewritten image replaces the old one only through
        /// SetImageIfSmaller.
        /// </summary>
        private bool m_bOnlySetImageIfSmaller = false;

		internal static void ResetResourceCounter(bool pStart)
		{
			if (pStart)
			{
				RESOURCE_COUNTER = new Dictionary<string, int>();
			}
			else
			{
				RESOURCE_COUNTER = null;
			}
		}	// end of ResetResourceCounter

        public ParseCommandItemImage(PDFImage pPDFImage, PDFBlockStream pResName, BBMatrix pMatrix, IHitTester pIncludeRegion, bool pOnlySetImageIfSmaller = false) :
			base(Keywords.Do, pPDFImage, pMatrix, pIncludeRegion)
		{
			// The base constructor sets no operands, so the resource name is attached here as the
			// single operand of Do.
			m_oParams = new PDFBlockStream[]{pResName};
			m_oResKey = new PDFName(m_oParams[0].ToString(), true);

            m_bOnlySetImageIfSmaller = pOnlySetImageIfSmaller;
   
            if (RESOURCE_COUNTER != null)
            {
                string key = m_oResKey.Value;
                if (RESOURCE_COUNTER.ContainsKey(key))
                {
                    RESOURCE_COUNTER[key]++;
                }
                else
                {
                    RESOURCE_COUNTER[key] = 1;
                }
            }
		}


		internal override void DropResource()
		{
			if (m_oResKey != null)
			{
				if (RESOURCE_COUNTER != null)
				{
					string key = m_oResKey.Value;
					int value = RESOURCE_COUNTER[key] - 1;
					RESOURCE_COUNTER[key] = value;
					if (value <= 0)
					{
						m_oPDFImage.Delete(m_oResKey);
					}
				}
				else
				{
					m_oPDFImage.Delete(m_oResKey);
				}
			}
		}

		internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, BBRectangleF pClipRect)
		{
			bool intersectFound = false;
			bool clipIntersectFound = false;

			if (pRedactList != null)
			{
				foreach (RedactItem ri in pRedactList)
				{
					// A single item that fully covers the image is enough; no redaction options
					// are checked here.
					if (ri.Contains(m_oBBox))
					{
						m_bDroppable = true;
						if (m_oPDFImage != null)
						{
							DropResource();
						}
						m_oPDFImage = null;
						CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
						return;
					}
					if (!intersectFound)
					{
						intersectFound = ri.IntersectsWith(m_oBBox);
					}
				}
			}

			if (!pClipRect.IsEmpty)
			{
				// When the clip is non-empty and the code continues past this test, the flag is
				// true, so clipping alone can trigger the rewrite below.
				clipIntersectFound = pClipRect.IntersectsWith(m_oBBox);
				if (!clipIntersectFound)
				{
					m_bDroppable = true;
					if (m_oPDFImage != null)
					{
						DropResource();
					}
					m_oPDFImage = null;
					CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
					return;
				}
			}

			if ((intersectFound | clipIntersectFound) && m_oPDFImage != null)
			{
                PDFImage mask = m_oPDFImage.MaskPDFImage;
                if (mask != null)
                {
                    // Masks are passed with pMask true, so redacted areas are painted white, and
                    // as secondary images, so no q/cm/Q wrapper is added for them.
                    RedactPDFImage(pCmdList, pCmdIndex, mask, true, null, pRedactList, pClipRect, true, m_bOnlySetImageIfSmaller);
                }

                PDFImage softMask = m_oPDFImage.GetSMaskImage();
                if (softMask != null)
                {
                    RedactPDFImage(pCmdList, pCmdIndex, softMask, true, null, pRedactList, pClipRect, true, m_bOnlySetImageIfSmaller);
                }


                PDFName xKey = new PDFName(m_oParams[0].ToString(), true);
                if (m_oPDFImage != null)
                {
                    // Only the main image gets its resource name, and only it can be wrapped in a
                    // q, cm, Do, Q group when clipped.
                    RedactPDFImage(pCmdList, pCmdIndex, m_oPDFImage, false, xKey, pRedactList, pClipRect, false, m_bOnlySetImageIfSmaller);
                }
				// Drops the cached bitmap so the decoded pixels are not kept after the rewrite.
				UnloadImage();
			}
		}
	} 
}
