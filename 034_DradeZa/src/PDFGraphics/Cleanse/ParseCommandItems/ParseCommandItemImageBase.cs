using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Properties;
using DradeZa.PDFTypes.Extended;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	/// <summary>
	/// The shared base for XObject and inline images. The bounding box is the unit square mapped
	/// through the placement matrix.
	/// </summary>
	internal class ParseCommandItemImageBase : ParseCommandItemShape
	{
		protected PDFImage m_oPDFImage;
		protected PDFBitmap m_oPDFBitmap;
        protected BBMatrix m_oMatrix;
        protected bool m_bGSHasTransparency = false;

        public ParseCommandItemImageBase(Keywords pCmd, PDFImage pPDFImage, BBMatrix pMatrix, IHitTester pIncludeRegion) :
			base(pCmd, PDFRectangle.TransformRectangle(pMatrix, BBRectangleF.UnitRect))
		{
            // An image that misses the include region is forgotten, except for inline images.
            // Those keep their data so it can still be written, but get no matrix, so they are
            // never redacted.
            if (pIncludeRegion != null)
            {
                if (pIncludeRegion.HitTest(m_oBBox))
                {
                    m_oPDFImage = pPDFImage;
                    m_oMatrix = pMatrix.Clone();
                }
                else if(pPDFImage is PDFInlineImage)
                {
                    m_oPDFImage = pPDFImage;
                }
                else
                {
                    m_oPDFImage = null;
                }
            }
            else
            {
                m_oPDFImage = pPDFImage;
                m_oMatrix = pMatrix.Clone();
            }
			m_oPDFBitmap = null;


		}

		internal bool GSHasTransparency
		{
			get { return m_bGSHasTransparency; }
			set { m_bGSHasTransparency = value; }
		}

		internal PDFImage PDFImage
		{
			get { return m_oPDFImage; }
		}

        /// <summary>
        /// Loads the image stored in m_oPDFimage as a PDFBitmap and stores it in m_OPDFBitmap, This bitmap is also returned to the caller.
        /// </summary>
        internal PDFBitmap LoadImage(bool pApplyMask)
        {
            // The bitmap is cached after the first load, so a later call with a different
            // pApplyMask still returns the first result.
            if (m_oPDFBitmap == null)
            {
                m_oPDFBitmap = LoadImage(m_oPDFImage, pApplyMask);
            }
            return m_oPDFBitmap;
        }

        /// <summary>
        /// Converts the image stored in pPDFImage to a PDFBitmap, this is returned to the caller.
        /// </summary>
        internal PDFBitmap LoadImage(PDFImage pPDFImage, bool pApplyMask)
        {
            PDFBitmap bitmap = new PDFBitmapBuilder().GetImage(pPDFImage, pApplyMask);
            bitmap.IsDisposable = true;
            return bitmap;
        }


		/// <summary>
		/// Converts this PDFimage to a bitmap with out applying the mask.
		/// </summary>
		internal PDFBitmap LoadBitmap(PDFImage pPDFImage)
		{
			PDFBitmap bitmap = LoadImage(pPDFImage, false);
			bitmap.IsDisposable = true;

			return bitmap;
		}

		internal int Rotation
		{
			get { return GraphicUtil.MatrixRotationBy90(m_oMatrix); }
		}

		internal virtual void DropResource()
		{
			return;
		}

		internal void UnloadImage()
		{
			m_oPDFBitmap = null;
		}

		/// <summary>
		/// Setting false is ignored, so an item can never be made undroppable again.
		/// </summary>
		public override bool Droppable
		{
			set
			{
				if (value)
				{
					m_oPDFImage = null;
					m_oPDFBitmap = null;
					m_bDroppable = true;
				}
			}
		}

		/// <summary>
		/// Marks the image and its enclosing q...Q pair droppable. This only happens when q lies at
		/// most 3 commands before the image, Q at most 2 after, and everything between only sets
		/// graphics state or marked content.
		/// </summary>
		protected void CheckForDropableGraphicsStack(List<ParseCommandItem> pCmdList, int pCmdIndex)
		{
			// First verify the current item is this image,
			if (pCmdList[pCmdIndex] != this)
                return;

			// Look Back 3 commands for a q
			int iLimit = 4;
			int iIndex = pCmdIndex - 1;
			bool bQfound = false;
			// The loop runs down to index 0, so a q at the very start of the list is found.
			while (iIndex >= 0 && bQfound == false && --iLimit > 0)
			{
				switch (pCmdList[iIndex].Command)
				{
					case Keywords.q:
						{
							bQfound = true;
							continue;
						}
					case Keywords.Q:
						{
							// A Q met first means the image is not in its own group, so the search
							// gives up.
							iLimit = -1;		// Instant error
							continue;
						}
				}
				--iIndex;
			}

			if (iLimit <= 0 || !bQfound)
			{
				PDFUtil.Report.Msg("Redact Image", "Found non-conventional Image layout in stream: q limit");
				return;
			}

			// Now look forward
			int iIndex2 = pCmdIndex + 1;
			iLimit = 3;
			bQfound = false;
			// Reaching the end of the list without a Q stops the search.
			while (iIndex2 < pCmdList.Count && bQfound == false && --iLimit > 0)
			{
				switch (pCmdList[iIndex2].Command)
				{
					case Keywords.Q:
						{
							bQfound = true;
							continue;
						}
					case Keywords.q:
						{
							iLimit = -1;		// Instant error
							continue;
						}
				}
				++iIndex2;
			}
			if (iLimit <= 0 || !bQfound)
			{
				PDFUtil.Report.Msg("Redact Image", "Found non-conventional Image layout in stream: Q limit");
				return;
			}

			// The scan covers only the commands strictly between q and Q. Any other operator, such
			// as a path or text command, stops the drop.
			for (int i = iIndex + 1; i < iIndex2; ++i)
			{
				if (i != pCmdIndex)
				{
					switch (pCmdList[i].Command)
					{
						case Keywords.G: continue;
						case Keywords.J: continue;
						case Keywords.K: continue;
						case Keywords.M: continue;
						case Keywords.d: continue;
						case Keywords.g: continue;
						case Keywords.i: continue;
						case Keywords.j: continue;
						case Keywords.k: continue;
						case Keywords.w: continue;
						case Keywords.CS: continue;
						case Keywords.Do: continue;
						case Keywords.MP: continue;
						case Keywords.RG: continue;
						case Keywords.SC: continue;
						case Keywords.cm: continue;
						case Keywords.cs: continue;
						case Keywords.gs: continue;
						case Keywords.rg: continue;
						case Keywords.ri: continue;
						case Keywords.sc: continue;
						case Keywords.sh: continue;
						case Keywords.BDC: continue;
						case Keywords.BMC: continue;
						case Keywords.EMC: continue;
						case Keywords.SCN: continue;
						case Keywords.scn: continue;
						default:
							PDFUtil.Report.Msg("Redact Image", "Found non-conventional Image layout in stream: non droppable command");
							return;
					}
				}
			}

			for (int i = iIndex; i <= iIndex2; ++i)
			{
				pCmdList[i].Droppable = true;
			}

		}

        protected void RedactPDFImage(List<ParseCommandItem> pCmdList, int pCmdIndex, PDFImage pPDFImage, bool pMask, PDFName pResName, List<RedactItem> pRedactList, BBRectangleF pClipRect, bool pIsSecondaryImage, bool pOnlySetImageIfSmaller = false)
        {
            try
            {
                // First redact the image, then do the clipping maths since those might fail!
                BBPointF[] bboxPoints = new BBPointF[3];
                PDFBitmap pdfBitmap = null;
                if (pRedactList != null)
                {
                    //Load the image if we're going to do redaction
                    pdfBitmap = LoadBitmap(pPDFImage);
                    // A 1x1 bitmap is left unchanged.
                    if (pdfBitmap.Width == 1 && pdfBitmap.Height == 1)
                    {
                        //Don't cut into really tiny images
                        return;
                    }

                    //We need to generate a transform that converts values in the unit rect to image space so
                    // we can apply our redaction
                    bboxPoints = new BBPointF[3]
                        {
                            new BBPointF(0, 1),
                            new BBPointF(1, 1),
                            new BBPointF(0, 0)
                        };

                    GraphicUtil.TransformPoints(m_oMatrix, bboxPoints);
                    BBMatrix imgSpaceTransform = new BBMatrix(new BBRectangleF(0, 0, pPDFImage.Width, pPDFImage.Height), bboxPoints);
                    imgSpaceTransform.Invert();

                    foreach (RedactItem ri in pRedactList)
                    {
                        BBColor color = ri.Color;
                        // Masks and transparent redaction colours are painted white. Mono bitmaps
                        // only allow white or black.
                        if (color.ToArgb() == BBColor.Transparent.ToArgb() | pMask)
                        {
                            color = BBColor.White;
                        }
                        if (pPDFImage.ImageType == ImageTypeEnum.BitmapMono && color.ToArgb() != BBColor.White.ToArgb())
                        {
                            color = BBColor.Black;
                        }

                        if (ri.IntersectsWith(m_oBBox))
                        {
                            PDFPath path = ri.GetPDFPath(imgSpaceTransform, true);
                            pdfBitmap.FillPath(color, path, PDFFactory.Worker.GetUIGraphicsFactory());
                        }
                    }
                }

                //Create a new image from the image interior
				int width = 0;
				int height = 0;
                // Cropping happens only when a clip exists and does not fully contain the image.
                if(!pClipRect.IsEmpty && !pClipRect.Contains(m_oBBox))
                {
                    BBRectangleF clipLocal = pClipRect;
                    clipLocal.Intersect(m_oBBox);

                    // Ensure that the image was loaded, whether or not this was
                    // done during redaction.
                    if(pdfBitmap == null)
                    {
                        pdfBitmap = LoadBitmap(pPDFImage);
                    }

                    //Now create a matrix to convert the Clip Rectangle into image space

                    // Sample box in Item Space
                    bboxPoints[0] = new BBPointF(0, 0);
                    bboxPoints[1] = new BBPointF(1, 0);
                    bboxPoints[2] = new BBPointF(0, 1);

                    // Translate to page space
                    GraphicUtil.TransformPoints(m_oMatrix, bboxPoints);
                    // check to see if the image cleanly maps to the page
                    if (PDFRectangle.GetOrthogonalEnum(bboxPoints) != OrthogonalEnum.None)
                    {
                        // Our item space is proper, so we can intersect the clipping rectangle without 
                        // having issues with the page coordinates.
                        BBRectangleF pageSpaceRect = PDFRectangle.GetBoundingRectFOrthogonal(bboxPoints);
                        pageSpaceRect.Intersect(pClipRect);

                        //Convert it back into local type space
                        BBMatrix invertedMatrix = m_oMatrix.Clone();
                        invertedMatrix.Invert();

                        // Create the points now in item space
                        bboxPoints = PDFRectangle.RectangleFToPointFArray(pageSpaceRect);
                        GraphicUtil.TransformPoints(invertedMatrix, bboxPoints);

                        //Note these are *not* the indexes of the top left corner of our bitmap; to 
                        // get those you need to multiply the width and height of these values by the
                        // size of the image in image space
                        width = (int)(Math.Abs(bboxPoints[2].X - bboxPoints[0].X) * pPDFImage.Width + .5f);
                        height = (int)(Math.Abs(bboxPoints[2].Y - bboxPoints[0].Y) * pPDFImage.Height + .5f);

                        // Check for the case that the clipping region is too small (AKA
                        // it's a line). In such a case, the image should be dropped.
                        if (width > 0 && height > 0)
                        {
                            BBRectangleF boundingRect = PDFRectangle.FindBoundingBox(bboxPoints);
                            bboxPoints = new BBPointF[] {
                            boundingRect.Location,
                            new BBPointF(boundingRect.Location.X + boundingRect.Width, boundingRect.Location.Y),
                            new BBPointF(boundingRect.Location.X, boundingRect.Location.Y + boundingRect.Height)
                        };

                            // Image rows run top-down while unit space runs bottom-up, so the row
                            // is flipped. For example, with height 100, y=0.2 and a crop of 50
                            // rows, the start row is (1-0.2-0.5)*100=30.
                            BBPoint imgSpaceIdx = new BBPoint((int)(boundingRect.X * pPDFImage.Width), (int)((1 - boundingRect.Y - ((float)height) / ((float)pPDFImage.Height)) * pPDFImage.Height));

                            // A failed copy leaves no image to write back
                            pdfBitmap = pdfBitmap.CopyRectangle(new BBRectangle(imgSpaceIdx, new BBSize(width, height)));
                        }
                        else
                        {
                            Droppable = true;
                            CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
                        }
                    }
                    else if (pRedactList == null)
                    {
                        pdfBitmap = null;
                    }
                }


                if (pdfBitmap != null)
                {
					//Write it back to the image
					bool success = true;
					if (pOnlySetImageIfSmaller)
					{
						success = pPDFImage.SetImageIfSmaller(pdfBitmap, pResName, pPDFImage.ImageType,
																false, -1, -1);
					}
					else
					{
						pPDFImage.SetImage(pdfBitmap, pResName, pPDFImage.ImageType, false);
					}


					// now clip the interior if it existed
					if ((width > 0 && height > 0) && success && !pIsSecondaryImage)
					{
                        var newItems = new List<ParseCommandItem>();
                        var matrix = new BBMatrix(new BBRectangleF(0F, 0F, 1F, 1F), bboxPoints);
						newItems.Add(new ParseCommandItem(Keywords.q));             // Isolate the graphics stack, no image clipping should extends to nested content stream commands outside this region
						newItems.Add(new ParseCommandItemMatrix(Keywords.cm, matrix, true));
						newItems.Add(pCmdList[pCmdIndex]);
						newItems.Add(new ParseCommandItem(Keywords.Q));         // Restore when we leave this level
						ParseCommandItemInsertCmds commandItem = new ParseCommandItemInsertCmds(newItems);
						pCmdList[pCmdIndex] = commandItem;

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so one bad image does not stop the cleanse.
                // The item is left as far as it got.
                if(m_oPDFImage != null && m_oPDFImage.DocObject != null)
                {
                    m_oPDFImage.DocObject.Document.Documents.DoError(Resources.StrErrorProcessingImages + ex.Message);
                }
                PDFUtil.Report.Err(ex);
            }
        }


        internal bool ContainsTransparentcy()
        {
            return m_oPDFImage != null && m_oPDFImage.HasTransparency();
        }

        /// <summary>
        /// This returns false when no image is held.
        /// </summary>
        internal bool FlipTransparentcy(BBColor pColorFill, BBColor pColorBack)
        {
            if (m_oPDFImage != null)
            {
                return m_oPDFImage.FlattenImageTransparency(pColorFill, pColorBack);
            }
            return false;
        }
	}
}
