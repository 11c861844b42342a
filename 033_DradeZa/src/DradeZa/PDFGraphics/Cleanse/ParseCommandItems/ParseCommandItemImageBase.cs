using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Framework.Redline.Core;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.PDFGraphics.DrawImage;

namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
	internal class ParseCommandItemImageBase : ParseCommandItemShape
	{
        /// <summary>
        /// The image data
        /// </summary>
        protected PDFImage m_oPDFImage;

        /// <summary>
        /// DrawImage object
        /// </summary>
        protected ADrawImage m_oDrawImage;

        /// <summary>
        /// transformation matrix
        /// </summary>
        protected Matrix m_oMatrix;

		protected Boolean m_bGSHasTransparency;

        /// <summary>
        /// the bounding box of the image is the default image box transformed by pMatrix
        /// </summary>
        /// <param name="pMatrix"></param>
        public ParseCommandItemImageBase(Int32 pCmd, PDFImage pPDFImage, Matrix pMatrix, Region pIncludeRegion)
            : base(pCmd, PDFRectangle.TransformRectangle(pMatrix, PDFImageData.ImageBox_Default))
        {
			m_bGSHasTransparency = false;

            // When a region is given, images outside it are not kept; inline images are kept
            // anyway, and m_oMatrix stays null for them.
            if (pIncludeRegion != null)
            {
                if (pIncludeRegion.IsVisible(m_oBBox))
                {
                    this.m_oPDFImage = pPDFImage;
                    this.m_oMatrix = pMatrix.Clone();
                }
                else
                {
                    if(pPDFImage is PDFInlineImage)
                        this.m_oPDFImage = pPDFImage;
                    else
                        this.m_oPDFImage = null;
                }
            }
            else
            {
                this.m_oPDFImage = pPDFImage;
                this.m_oMatrix = pMatrix.Clone();
            }

            m_oDrawImage = null;
        }

		internal Boolean GetGSHasTransparency()
		{
			return m_bGSHasTransparency;
		}

		internal void SetGSHasTransparency(Boolean pValue)
		{
			m_bGSHasTransparency = pValue;
		}
		
		internal PDFImage GetPDFImage()
		{
			return m_oPDFImage;
		}

		/// <summary>
		/// Get image data
		/// </summary>
		internal ADrawImage GetDrawImage( Boolean pCleanse)
		{
			// Only the first call's pCleanse takes effect; the image is then cached until
			// ClearImageData.
			if (m_oDrawImage == null)
				m_oDrawImage = GetDrawImage( m_oPDFImage, pCleanse);
			return m_oDrawImage;
		}

		/// <summary>
		/// Get image based on a PDFImage and pCleanse
		/// </summary>
		/// <param name="pCleanse">if true load image data with PDFImageMask removed</param>
		internal ADrawImage GetDrawImage(PDFImage pPDFImage, Boolean pCleanse)
		{
			ADrawImage lDrawImage = pPDFImage.GetImage(pCleanse, false, null);
			lDrawImage.IsDisposable = true;
			return lDrawImage;
		}

		internal ADrawImage GetDrawImage(PDFImage pPDFImage, Boolean pCleanse, Boolean pSoftMask)
		{
			ADrawImage lDrawImage = pPDFImage.GetImage(pCleanse, pSoftMask, null);
			lDrawImage.IsDisposable = true;
			return lDrawImage;
		}


        /// <summary>
        /// Get image data for the image without PDFImageMask
        /// </summary>
        internal ADrawImage GetDrawImage(PDFImage pPDFImage)
        {
            ADrawImage lDrawImage = GetDrawImage(pPDFImage, false);
            lDrawImage.IsDisposable = true;
            return lDrawImage;
        }

        /// <summary>
        /// the chang of rotation
        /// </summary>
        internal Int32 GetImageRotation
        {
            get { return GraphicUtil.MatrixRotationBy90(this.m_oMatrix); }
        }

        internal virtual void DropResource()
        {
        }

		/// <summary>
		/// Clear image data
		/// </summary>
		internal void ClearImageData()
		{
			m_oDrawImage = null;
		}

		public override Boolean Droppable
		{
			set
			{
				if (value)
				{
					// Setting false is ignored, so a command once dropped cannot be restored.
					m_oPDFImage = null;
					m_oDrawImage = null;
					this.m_bDroppable = true;
				}
			}
		}

		/// <summary>
		/// This function is as result of JIRA-47219
		/// </summary>
		protected void CheckForDropableGraphicsStack(List<ParseCommandItem> pCmdList, Int32 pCmdIndex)
		{
			// Drops the whole q ... Q block around the image, but only when q is at most 2
			// commands before it, Q is right after it, and every command between them is a state
			// or paint command that is harmless to lose.
			if (pCmdList[pCmdIndex] == this)
			{
				Int32 lPSItemsLoop = 0; //emergency Items in Loop, if found to many, break the loop
				Int32 qCmdIndex = pCmdIndex - 1;
				lPSItemsLoop = 4;
				Boolean lFound = false;
				// The pre-decrement allows at most 3 iterations. Finding Q first sets the counter
				// to -1, which is read as failure.
				while (qCmdIndex >= 0 && !lFound && --lPSItemsLoop > 0)
				{
					switch (pCmdList[qCmdIndex].Command)
					{
						case Constants.ID_Q: lPSItemsLoop = -1; break;
						case Constants.ID_q: lFound = true; break;
						default: qCmdIndex--; break;
					}
				}

				if (lPSItemsLoop <= 0 || !lFound)
				{
					PDFUtil.Report.MsgSilent("Redact Image", "Found non-conventional Image layout in stream: q limit");
					return;
				}

				Int32 QCmdIndex = pCmdIndex + 1;
				lPSItemsLoop = 3;
				lFound = false;
				while (QCmdIndex < pCmdList.Count && !lFound && --lPSItemsLoop > 0)
				{
					switch (pCmdList[QCmdIndex].Command)
					{
						case Constants.ID_q: lPSItemsLoop = -1; break;
						case Constants.ID_Q: lFound = true; break;
						default: QCmdIndex++; break;
					}
				}

				if (lPSItemsLoop <= 0 || !lFound)
				{
					PDFUtil.Report.MsgSilent("Redact Image", "Found non-conventional Image layout in stream: Q limit");
					return;
				}

				//check that the area between q and Q only holds commands that can be dropped together with the image
				for (Int32 i = qCmdIndex + 1; i < QCmdIndex; i++)
				{
					if (i != pCmdIndex)
					{
						switch (pCmdList[i].Command)
						{
							case Constants.ID_G:		//Set Gray For Stroke
							case Constants.ID_J:		//Set Line Cap
							case Constants.ID_K:		//Set CMYK Color For Stroke
							case Constants.ID_M:		//Set Miter Limit
							case Constants.ID_d:		//Set Line Dash Pattern
							case Constants.ID_g:		//Set Gray For Fill
							case Constants.ID_i:		//Set Flatness
							case Constants.ID_j:		//Set Line Join
							case Constants.ID_k:		//Set CMYK Color For Fill
							case Constants.ID_w:		//Set Line Width
							case Constants.ID_CS:		//Set color Space For Stroking
							case Constants.ID_Do:		//Paint XObject
							case Constants.ID_MP:		//Designates A Marked-Content Point
							case Constants.ID_RG:		//Set RGB Color For Stroke
							case Constants.ID_SC:		//Set Color For Stroke
							case Constants.ID_cm:		//Concatenate Matrix
							case Constants.ID_cs:		//Set color Space For Filling
							case Constants.ID_gs:		//Set Graphic State Parameters
							case Constants.ID_rg:		//Set RGB Color For Fill
							case Constants.ID_ri:		//Set Color Rendering
							case Constants.ID_sc:		//Set Color For Fill
							case Constants.ID_sh:		//Paint Shading
							case Constants.ID_BDC:		//Begin Marked Content With Property List
							case Constants.ID_BMC:		//Begin Marked Content
							case Constants.ID_EMC:		//End Marked Content
							case Constants.ID_SCN:		//Set Color (For Patter, Separation, etc..) For Stroke
							case Constants.ID_scn:		//Set Color (For Patter, Separation, etc..) For Fill
								break;
							default:
								PDFUtil.Report.MsgSilent("Redact Image", "Found non-conventional Image layout in stream: non droppable command");
								return;
						}
					}
				}

				// The range includes the q and Q themselves, so the graphics state stays balanced.
				for (Int32 i = qCmdIndex; i <= QCmdIndex; i++)
					pCmdList[i].Droppable = true;
			}
		}

		protected void RedactPDFImage( List<ParseCommandItem> pCmdList, Int32 pCmdIndex, PDFImage pPDFImage, Boolean pMask, PDFName pResName, 
            List<RedactItem> pRedactList, RectangleF pClipRect, Boolean pIsSecondaryImage, Boolean pOnlySetImageIfSmaller = false)
		{
			try
			{
				PointF[] lPStart = new PointF[3];

				UInt32 OpX = 0, OpY = 0;
				ADrawImage lDrawImage = null;
                System.Drawing.Imaging.PixelFormat lFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                
                if (pRedactList != null)
                {
                    lDrawImage = GetDrawImage(pPDFImage);

					// JIRA-44790 - We don't want to redact images that are only 1 pixel that does exist, writing 
                    // anythign to that image is incredibly slow for some unknown reason.
					if (lDrawImage is DrawImageTiny1x1)
						return;

					try
					{
						lFormat = lDrawImage.PixelFormat;

						lPStart = new PointF[3];
						// This maps the unit square, with its y axis flipped, onto the page; the
						// inverse then turns page redaction paths into pixel coordinates.
						lPStart[0] = new PointF(0, 1);
						lPStart[1] = new PointF(1, 1);
						lPStart[2] = new PointF(0, 0);

						GraphicUtil.TransformPoints(m_oMatrix, lPStart);
						Matrix lInvMatrix = new Matrix(new RectangleF(0, 0, pPDFImage.Width, pPDFImage.Height), lPStart);
						lInvMatrix.Invert();

						foreach (RedactItem rect in pRedactList)
						{
							Color lClr = rect.Color;
							// Mask images, and areas with a transparent color, are filled white.
							if ((lClr.ToArgb() == Color.Transparent.ToArgb()) || pMask)
								lClr = Color.White;

							if (pPDFImage.ImageType == ImageTypeEnum.BitmapMono && lClr.ToArgb() != Color.White.ToArgb())
								lClr = Color.Black;

							if (rect.IntersectsWith(this.m_oBBox))
							{
								GraphicsPath lPath = rect.GetGraphicsPath(lInvMatrix, true);
								lDrawImage.FillPath(lClr, lPath);
								lPath.Dispose();
							}
						}
					}
					finally
					{
						// Runs even when a fill throws, so the bitmap is never left locked.
						lDrawImage.UnlockBits();
					}
				}

				// JIRA-41044 server can't finish the page preview processing, this is caused by a huge black image high is 2951 width is 141
				// in the document, since the image is huge , the WriteImageClipped take too much time. this function will reduce the clip size on the 
				// x axis to improve performance
				if (pClipRect.IsEmpty == false && !pClipRect.Contains(m_oBBox))
				{
					//Copy/Crop/Clip the image and set the new image back to the PDF file

					//find lClipRect in Image units
					RectangleF lClipRect = pClipRect;
					// lClipRect is not used afterward; the crop uses lpClipRect, computed below.
					lClipRect.Intersect(m_oBBox);
					if (lDrawImage == null)
					{
						lDrawImage = GetDrawImage(pPDFImage);
						if (lDrawImage != null)
							lFormat = lDrawImage.PixelFormat;
					}

					lPStart[0] = new PointF(0, 0);
					lPStart[1] = new PointF(1, 0);
					lPStart[2] = new PointF(0, 1);
					GraphicUtil.TransformPoints(m_oMatrix, lPStart);

					OrthogonalEnum lOrientation = PDFRectangle.GetOrthogonalEnum(lPStart);
					// Cropping is possible only when the image is axis-aligned; for a rotated or
					// skewed image lDrawImage is reset unless it carries the redaction fills
					// above, which are then saved uncropped.
					if (lOrientation != OrthogonalEnum.None)
					{
						RectangleF lB0 = PDFRectangle.GetBoundingRectFOrthogonal(lPStart);
						RectangleF lpClipRect = lB0;
						lpClipRect.Intersect(pClipRect);
						Matrix lTransformMatrix = m_oMatrix.Clone();
						lTransformMatrix.Invert();

						lPStart = PDFRectangle.RectangleFToPointFArray(lpClipRect);
                        
						GraphicUtil.TransformPoints(lTransformMatrix, lPStart);
						// The crop size in pixels comes from the clip's share of the unit square.
						// Example: a span of 0.5 on a 200-pixel-wide image gives OpX = 100. The
						// +0.5 rounds the result.
						OpX = (UInt32)(Math.Abs(lPStart[2].X - lPStart[0].X) * pPDFImage.Width + 0.5f);
						OpY = (UInt32)(Math.Abs(lPStart[2].Y - lPStart[0].Y) * pPDFImage.Height + 0.5f);

                        if (OpX > 0 && OpY > 0)
                        {
                            RectangleF lClipBox0 = PDFRectangle.FindBoundingBox(lPStart);	//this is the box where we clip in the Image unit

                            //at this point, lPStart also represent 3 corners of lClipBox0 in Image unit
                            lPStart = new PointF[3];
                            lPStart[0] = lClipBox0.Location;
                            lPStart[1] = new PointF(lClipBox0.Location.X + lClipBox0.Width, lClipBox0.Location.Y);
                            lPStart[2] = new PointF(lClipBox0.Location.X, lClipBox0.Location.Y + lClipBox0.Height);

                            Point lOrigin = new Point(
                                (Int32)(lClipBox0.X * pPDFImage.Width),
                                (Int32)((1 - lClipBox0.Y - (Single)OpY / (Single)pPDFImage.Height) * pPDFImage.Height));

                            ADrawImage lNewDrawImage = lDrawImage.CopyRectangle(new Rectangle(lOrigin, new Size((Int32)OpX, (Int32)OpY)));

                            if (lNewDrawImage == null)
                                lDrawImage = null;
                            else
                                lDrawImage = lNewDrawImage;
                        }
                        else
                        {
                            // A clip that rounds to zero pixels means nothing is visible, so the
                            // image and its surrounding state block are dropped.
                            this.Droppable = true;
                            //Image is not visible, drop all related commands from content:
                            this.CheckForDropableGraphicsStack(pCmdList, pCmdIndex);
                            lDrawImage = null;
                        }
                        
					}
					else if (pRedactList == null)
					{
						//JIRA-36696 move the reset of lDrawImage to outside the scope of last if, fixed the NullException for this JIRA.
						lDrawImage = null;
					}
				}

				//save the imageStream with other page data
				if (lDrawImage != null)
				{
					if (pIsSecondaryImage)
						lDrawImage.ConvertPixelFormat(lFormat);

                    Boolean lImageSet = true;

                    if (pOnlySetImageIfSmaller)
                        lImageSet = GetPDFImage().SetImageIfSmaller(lDrawImage, pResName, GetPDFImage().ImageType, false, -1, -1);
                    else
					    pPDFImage.SetImage(lDrawImage, pResName, pPDFImage.ImageType, false);

                    if (OpX > 0 && OpY > 0)
                    {
                        // After a crop, the command is wrapped in q, cm, Do, Q. lScale maps the
                        // unit square onto the clip box in image units, so the smaller bitmap
                        // lands on the same page area.
                        if (lImageSet && !pIsSecondaryImage)
                        {
                            //ps related to JIRA - 41415
                            List<ParseCommandItem> lCmdItems = new List<ParseCommandItem>();
                            Matrix lScale = new Matrix(new RectangleF(0, 0, 1, 1), lPStart);

                            lCmdItems.Add(new ParseCommandItem(Constants.ID_q));
                            lCmdItems.Add(new ParseCommandItemMatrix(Constants.ID_cm, lScale, true));
                            lCmdItems.Add(pCmdList[pCmdIndex]); //the original image command
                            lCmdItems.Add(new ParseCommandItem(Constants.ID_Q));

                            ParseCommandItemInsertCmds lPSItems = new ParseCommandItemInsertCmds(lCmdItems);

                            pCmdList[pCmdIndex] = lPSItems; //the original image command
                        }
                    }
				}
			}
			catch (Exception ex)
			{
				// Any failure is reported and leaves the original image unchanged, so redaction
				// carries on with the other items.
				Documents.ShowError(Mirilix.Properties.Resources.StrErrorProcessingImages + ex.Message);
				PDFUtil.Report.Err(ex);
			}

		}

		internal Boolean ImageHasTransparency()
		{
			return m_oPDFImage != null && m_oPDFImage.HasTransparency();
		}

		internal Boolean ColorsHaveAlphaChannel(Color pFillColor, Color pStrokeColor)
		{
			return  m_oPDFImage != null && m_oPDFImage.ColorsHaveAlphaChannel(pFillColor, pStrokeColor);
		}
	}
}
