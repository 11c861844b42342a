#define TRACE
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Consts;
using DradeZa.Fonts;
using DradeZa.Util;
using DradeZa.Util.Clipping;


namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    /// <summary>
    /// Redaction command for an image XObject painted with Do. A shared static count per resource
    /// name decides when the image resource may be released.
    /// </summary>
    internal class ParseCommandItemImage : ParseCommandItemImageBase
    {
        #region Start - Static and Internal Methods for detecting duplicated images on a page
        // These static and internal members are intended to deal with the following condition:
        // An XForm appears twice on a single page. That XForm has an image which appears once on the
        // XForm. The Image will only appear once in a page redact of the XForm's content stream. This will
        // cause the XForms content stream to be flipped. The Form Local Image Dictionary does not contain
        // a mask or SMask so a request to find the mask of this image will fail, thinking the mask does
        // not exist. The XForm content stream will be incorrectly flipped while the mask wont be. The second
        // occurence of the Xform on a page will call to flip the XForm again, not remembering that the mask
        // for this particular content stream has already been flipped.
        // In this case we only flip the XObject once. We put the information into the PDF that the redaction
        // occured due to a mask needing redacting unless a colorspace is set. Using the colorspace also
        // used by the spec, the mask is never redacted (rasterized) and can be ignored in the red rect drawing,
        // only the content stream regions will be drawn. If we want the redacted rect to cover both the applied
        // instance as well as the unapplied instance, we need to raster the mask to make both appear the
        // same (and I don't see any problem with this). This can be done by simply returning when a colorspace
        // has been found in the mask.
        private static Dictionary<string, int> m_oImageRefCounts;
        /// <summary>
        /// Must be called before any ParseCommandItemImage is built for a page. With true, each
        /// constructor counts a use of its image name. With false, counting is off and every drop
        /// deletes at once.
        /// </summary>
        internal static void InitDuplicateTracking(bool bPreCalcDuplicates)
        {
            if (bPreCalcDuplicates)
            {
                m_oImageRefCounts = new Dictionary<string, int>();
            }
            else
            {
                // With null, both the constructor and DropResource skip all counting.
                m_oImageRefCounts = null;

            }
        }
        #endregion   End - Static and Internal Methods

        #region Start - Instance variables

        //These Members have been added to allow for the following situations
        //  An image is clipped out of a page content stream, resulting in the XForm having a redaction applied,
        //      but not the clip region being inverted.
        //  An XForm is being recalculated for redaction due to a redaction event on an Annot + Shit of Dimensions.
        //  An XForm is being re-redacted on a second pass (Pan Center, for instance, which also has no line drawn
        //      around target redaction rects).
        private PDFName m_oImageName;
        /// <summary>
        /// Passed through to RedactPDFImage for the mask, the soft mask and the image itself.
        /// </summary>
        private bool m_bOnlySetImageIfSmaller;

        #endregion  End - Instance Variables


        #region Start - Additional Constructors for ParseCommandItemImage

        //This command should result in the PDFImage being cloned
        public ParseCommandItemImage(   PDFImage    pPDFImage,
                                        PDFBlock    pResName,
                                        Matrix      pMatrix,
                                        Region      pIncludeRegion,
                                        bool        pOnlySetImageIfSmaller = false)
            : base( Consts.PDFOperator.Do,
                    pPDFImage,
                    pMatrix,
                    pIncludeRegion)
        {
            m_oParams    = new PDFBlock [1] {pResName};
            // The name is kept apart from m_oParams so DropResource can delete the resource by the
            // same key the constructor counted.
            m_oImageName = new PDFName(m_oParams[0].ToString(), true);
            m_bOnlySetImageIfSmaller = pOnlySetImageIfSmaller;
            // Counting one use per constructed command lets DropResource release the resource only
            // when the last command that uses this name drops it.
            if(m_oImageRefCounts != null)
            {
                string sName = m_oImageName.Value;
                if(m_oImageRefCounts.ContainsKey(sName))
                {
                    Dictionary<string, int> dic = m_oImageRefCounts;

                    dic[sName] = dic[sName] + 1;
                }
                else
                {
                    m_oImageRefCounts[sName] = 1;
                }
            }
        }

        #endregion  End - Additional Constructors for ParseCommandItemImage


        #region Start - DropResource

        /// <summary>
        /// Releases the image resource. This happens only when the shared count for this name
        /// reaches zero, or at once when counting is off.
        /// </summary>
        internal override void DropResource()
        {
            //This is to prevent the image from being redacted twice. This is bandage
            //that will need to be refactored at a later date. The boolen should take
            //care of the issue that this method was designed to resolve. However, the
            //boolen is currently not refreshing and causing the image to be dropped from
            //the 2nd instance.
            if (m_oImageName != null)
            {
                if (m_oImageRefCounts != null)
                {
                    Dictionary<string, int> dic = m_oImageRefCounts;

                    string sName = m_oImageName.Value;

                    // Decrements the count and tests it in one step. Two uses give 2, then 1, then
                    // 0, so only the second drop deletes. A name never counted throws
                    // KeyNotFoundException here.
                    if ((dic[sName] = dic[sName] - 1) <= 0)
                    {
                            m_oPDFImage.Delete(m_oImageName);
                    }
                }
                else
                {
                    //No image without a mask results in memory leaks in XForm with the same content stream appearing
                    //multiple times on a page. 602.
                    m_oPDFImage.Delete(m_oImageName);
                }
            }
        }

        #endregion  End - Drop Resource


       #region Start - Redact

        /// <summary>
        /// Drops the image when any redaction area holds its whole box, or when the box lies fully
        /// outside a non-empty clip rect. Otherwise it redacts the masks and the image if either
        /// the redaction areas or the clip rect touch it.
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
                    // The first area that holds the whole box wins. The image is dropped and the
                    // rest of the list is never checked.
                    if(reditem.Contains(m_oBBox))
                    {
                        m_bDroppable = true;

                        if(m_oPDFImage != null)
                        {
                            DropResource();
                        }
                        m_oPDFImage = null;
                        // Dropping this command may leave its enclosing graphics-state commands
                        // with nothing to draw, so they are checked as well.
                        CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
                        return;
                    }
                    else if(!bIntersects)
                    {
                        // Stops testing once any area is found to intersect. Containment is still
                        // checked for every item.
                        bIntersects = reditem.IntersectsWith(m_oBBox);
                    }
                }
            }

            if(!pClipRect.IsEmpty)
            {
                // A non-empty clip rect that misses the box means the image is never visible, so
                // it is dropped just like a contained one.
                bContained = pClipRect.IntersectsWith(m_oBBox);
                if(!bContained)
                {
                    m_bDroppable = true;

                    if(m_oPDFImage != null)
                    {
                        DropResource();
                    }
                    m_oPDFImage = null;
                    CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
                    return;
                }
            }

            // An empty clip rect leaves bContained false, so in that case only a redaction overlap
            // triggers work here.
            if((bIntersects || bContained) && m_oPDFImage != null)
            {
                PDFImage    relatedImg;

                //21347 - Mask/window image needs to be explicitly redacted if smaller than
                //main image even if redact rectangle is larger.  We still need to check
                //for intersection with the mask or SMask again after this because it may
                //not be contained by itself.

                relatedImg = m_oPDFImage.MaskPDFImage;
                // Masks are redacted before the image. The trailing true is passed for both masks,
                // while the image call passes false.
                if(relatedImg!= null)
                {
                    RedactPDFImage( pCmdList, pCmdIndex, relatedImg, true, null,
                                    pRedactList, pClipRect, true, m_bOnlySetImageIfSmaller);
                }
                relatedImg = m_oPDFImage.SMaskPDFImage;
                if(relatedImg!= null)
                {
                    RedactPDFImage( pCmdList, pCmdIndex, relatedImg, true, null,
                                    pRedactList, pClipRect, true, m_bOnlySetImageIfSmaller);
                }

                // The image is written under the same resource name the Do operand uses.
                PDFName tempName = new PDFName(m_oParams[0].ToString(), true );

                // Checked again after the mask calls, which get the same command list and index.
                if(m_oPDFImage != null)
                {
                    RedactPDFImage( pCmdList, pCmdIndex, m_oPDFImage, false, tempName,
                                    pRedactList, pClipRect, false, m_bOnlySetImageIfSmaller);
                }

                ValidateDuplicate();
            }
        }

        #endregion                          //End Redact

    }
} // end namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
