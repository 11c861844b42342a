/*
 * Handles an inline image command (image data written directly in the content stream between BI
 * and EI) during redaction. Redact drops the whole command when a redaction area covers the
 * image's bounding box or the box misses the clip rectangle. When the box only overlaps, Redact
 * passes the image to RedactPDFImage and then calls ValidateDuplicate. WriteData writes the image
 * back unless the item was dropped, and the two RemoveFilter methods store the decoded image again
 * without a filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Fonts;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    internal class ParseCommandItemInLine : ParseCommandItemImageBase
    {
        #region Start - Additional Constructors for ParseCommandItemInLine

        //This command should result in the PDFImage being cloned
        public ParseCommandItemInLine(  PDFInlineImage  pInLineImage,
                                        Matrix          pMatrix,
                                        Region          pIncludeRegion)
            : base( Consts.PDFOperator.BI,
                    pInLineImage,
                    pMatrix,
                    pIncludeRegion)
        {
        }

        /// <summary>
        /// Returns null when the held image is not a PDFInlineImage.
        /// </summary>
        public PDFInlineImage PDFInlineImage
        {
            get     {
                        return m_oPDFImage as PDFInlineImage;
                    }
        }

        /// <summary>
        /// A dropped item writes nothing, which removes the image from the output stream.
        /// </summary>
        internal override void WriteData(System.IO.Stream pOutStream)
        {
            if(m_bDroppable)
            {
                return;
            }
            PDFInlineImage.WriteInlineImage(pOutStream);
        }

        #endregion  End - Additional Constructors for ParseCommandItemInLine

        #region Start - Redact

        /// <summary>
        /// Only the first overlapping redaction area is needed to set bIntersects; after that,
        /// later areas are tested only for full containment.
        /// </summary>
        internal override void Redact(  List<ParseCommandItem>     pCmdList,
                                        int                         pCmdIndex,
                                        List<RedactItem>            pRedactList,
                                        RectangleF                  pClipRect)
        {
            bool                bIntersects = false;
            bool                bContained  = false;

            if(pRedactList != null && pRedactList.Count != 0)
            {
                foreach(RedactItem reditem in pRedactList)
                {
                    if(reditem.Contains(m_oBBox))
                    {
                        // The image data is part of the command itself, so setting Droppable is
                        // enough to remove it; no resource has to be released.
                        Droppable    = true;
                        CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
                        return;
                    }
                    else if(!bIntersects)
                    {
                        bIntersects = reditem.IntersectsWith(m_oBBox);
                    }
                }
            }

            // An empty clip rectangle skips this test and leaves bContained false.
            if(!pClipRect.IsEmpty)
            {
                bContained = pClipRect.IntersectsWith(m_oBBox);
                if(!bContained)
                {
                    Droppable    = true;
                    CheckForDropableGraphicsStack(pCmdList, pCmdIndex);

                    return;
                }
            }

            // Cutting needs both the image and its transform; without either, the item is left as
            // parsed.
            if((bIntersects || bContained) && m_oPDFImage != null && m_oMatrix != null)
            {
                // The image's own ImageMask value is passed in the mask slot, and no resource name
                // is given because an inline image has none.
                RedactPDFImage( pCmdList, pCmdIndex, m_oPDFImage, m_oPDFImage.ImageMask, null,
                                pRedactList, pClipRect, false, false);

                ValidateDuplicate();
            }
        }

        #endregion                          //End Redact

        #region Start - Public methods
        /// <summary>
        /// Decodes the image through LoadDrawImage and stores it again with a null filter, keeping
        /// its image type; ValidateDuplicate then runs on the new data.
        /// </summary>
        internal void RemoveFilter()
        {
            LoadDrawImage(false);
            // remove filter
            m_oPDFImage.SetImage(m_oDrawImage, null, m_oPDFImage.ImageType, false);
            ValidateDuplicate();
        }

        /// <summary>
        /// Same as RemoveFilter, but the image type is forced to Bitmap.
        /// </summary>
        internal void RemoveFilterToBitmap()
        {
            LoadDrawImage(false);
            // remove filter
            m_oPDFImage.SetImage(m_oDrawImage, null, DradeZa.PDFTypes.ImageTypeEnum.Bitmap, false);
            ValidateDuplicate();
        }

        #endregion  End - Public methods
    }
} // end namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
