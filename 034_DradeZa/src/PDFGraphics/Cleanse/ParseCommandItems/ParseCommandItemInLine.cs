/*
 * Represents an inline image (BI ... EI) and redacts, clips, re-encodes or drops it in place.
 * Unlike the Do items it has no resource to count or delete; dropping only stops WriteData from
 * emitting the image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using System.IO;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemInLine : ParseCommandItemImageBase
    {
        public ParseCommandItemInLine(PDFInlineImage pInLineImage, BBMatrix pMatrix, IHitTester pIncludeRegion) :
			base(Keywords.BI, pInLineImage, pMatrix, pIncludeRegion)
		{
		}

		public PDFInlineImage PDFInlineImage
		{
			get { return m_oPDFImage as PDFInlineImage; }
		}

		internal override void WriteData(Stream pOutStream)
		{
			if (m_bDroppable == true)
			{
			   return;
			}

            //Kinda gross, but if we're inline then the command doesn't have data set aside for it
			PDFInlineImage.ToPDFStream(pOutStream);

		}

		internal override void Redact(List<ParseCommandItem> pCmdList, int pCmdIndex, List<RedactItem> pRedactList, BBRectangleF pClipRect)
		{
			bool intersectFound = false;
			bool clipIntersectFound = false;

			if(pRedactList != null)
			{
				foreach (RedactItem ri in pRedactList)
				{

					if(ri.Contains(m_oBBox))
					{
                        Droppable = true;
						CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
						return;
					}
					if(!intersectFound)
					{
						intersectFound = ri.IntersectsWith(m_oBBox);
					}
				}
			}

            if(!pClipRect.IsEmpty)
			{
				clipIntersectFound = pClipRect.IntersectsWith(m_oBBox);
				if(!clipIntersectFound)
				{
					Droppable = true;
					CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
					return;
				}
			}

            // m_oMatrix is null for an inline image that the base constructor kept although it
            // fell outside the include region, so such images are not redacted.
            if ((intersectFound | clipIntersectFound) && m_oPDFImage != null && m_oMatrix != null)
			{
                // The image's own ImageMask flag decides pMask, so stencil masks are painted white
                // instead of the redaction colour.
                RedactPDFImage(pCmdList, pCmdIndex, m_oPDFImage, m_oPDFImage.ImageMask, null, pRedactList, pClipRect, false, false);
				UnloadImage();
			}
		}

		/// <summary>
		/// Decodes without applying the mask and writes the pixels back with the same image type.
		/// </summary>
		internal void ConvertToRGB()
		{
			LoadImage(false);
			m_oPDFImage.SetImage(m_oPDFBitmap, null, m_oPDFImage.ImageType, false);
			UnloadImage();
		}

		/// <summary>
		/// Same as ConvertToRGB but writes the pixels back as a plain Bitmap type.
		/// </summary>
		internal void RemoveCompression()
		{
			LoadImage(false);
			m_oPDFImage.SetImage(m_oPDFBitmap, null, ImageTypeEnum.Bitmap, false);
			UnloadImage();
		}
    }
}
