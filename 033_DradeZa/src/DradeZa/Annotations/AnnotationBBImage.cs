using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	public class AnnotationBBImage : AnnotationSquare
	{
		#region Constant Members

		public const string KEY_IMAGE = "Image";
		public const string KEY_MASKCOLOR = "Mask";
		public const string KEY_MASKTOLERANCE = "MaskTolerance";
		public const string KEY_SQUAREIMAGE = "SquareImage";
		public const string NAME = "DradeZa.Annotations.AnnotationBBImage";

		#endregion

		#region Methods

		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.BBImage; }
		}

		internal AnnotationBBImage(Document pDoc, Page pPage) : base(pDoc, pPage)
		{
			_ImageType = ImageTypeEnum.Bitmap;
			mDrawImageMaskedRender = null;
		}

		internal AnnotationBBImage(Document pDoc, Page pPage, PDFDictionary pDict) : base(pDoc, pPage, pDict)
		{
			mDrawImageMaskedRender = null;
		}

		/// <summary>
		/// Releases PDFStreams, PDFDictionaries and unmanaged resources
		/// </summary>
		internal override void ProcessReleaseResources()
		{
			if (mPDFStreamImage != null)
				mPDFStreamImage.ReleaseResources();

			if (mDrawImageOriginal != null)
			{
				mDrawImageOriginal.Dispose();
				mDrawImageOriginal = null;
			}

			if (mDrawImageMaskedRender != null)
			{
				mDrawImageMaskedRender.Dispose();
				mDrawImageMaskedRender = null;
			}

			base.ProcessReleaseResources();
		}

		/// <summary>
		/// Grab Data: converts Properties to Annot Dictionary properties.
		/// </summary>
		/// <param name="pDict">PDFDictionary to read from</param>
		/// <param name="pGetDataFlgs">Flags indicating how to prepare the data</param>
		/// <returns>A string with a warning message if any information was lost</returns>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDictionaryEntry(pDict, KEY_MASKCOLOR);
			GetDictionaryEntry(pDict, KEY_MASKTOLERANCE);

			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				GetDictionaryEntry(pDict, "MirrorHorizontal");
				GetDictionaryEntry(pDict, "MirrorVertical");

				// if we're comparing, there's no need to fetch the image
				if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
				{
					GetDictionaryPointer(pDict, KEY_IMAGE);
				}
			}

			// The checksum lets compare runs match images without fetching the image stream
			// itself.
			if (((pGetDataFlgs & GetDataFlgs.ForCompare) == GetDataFlgs.ForCompare) && (mDrawImageOriginal != null))
				pDict["TempChecksum"] = new PDFString(mDrawImageOriginal.ComputeChecksum(), PDFStringEncodeEnum.LiteralStringEncoding);

			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Set Data: converts Annot Dictionary properties to Properties.
		/// </summary>
		/// <param name="pDict">PDFDictionary to write to</param>
		internal override void SetData(PDFDictionary pDict)
		{
			SetDictionaryEntry(pDict, KEY_MASKCOLOR);
			SetDictionaryEntry(pDict, KEY_MASKTOLERANCE);
			SetDictionaryEntry(pDict, "MirrorHorizontal");
			SetDictionaryEntry(pDict, "MirrorVertical");

			// ProcessSetData (called in Init() in the constructor of Annotation)
			// ...may have already processed the data and called SetRawData before calling this method.
			// So we must check if Image has been processed before calling one of the SetPointer methods.
			PDFObject obj = pDict[KEY_IMAGE];

			// A string here means the image is already held as raw data, so it is stored as
			// pointer data rather than as a pointer.
			if (obj is PDFString)
				SetDictionaryPointerData(pDict, KEY_IMAGE);
			else
				SetDictionaryPointer(pDict, KEY_IMAGE);

			base.SetData(pDict);
		}

		public bool MirrorHorizontal
		{
			get { return _MirrorHorizontal; }
		}

		public bool MirrorVertical
		{
			get { return _MirrorVertical; }
		}

		public override void Mirror(MirrorModeEnum pMode)
		{
			switch (pMode)
			{
				case MirrorModeEnum.Horizontal:
				{
					_MirrorHorizontal = !_MirrorHorizontal;
					break;
				}
				case MirrorModeEnum.Vertical:
				{
					_MirrorVertical = !_MirrorVertical;
					break;
				}
			}
		}

		/// <summary>
		/// Sets Subject to 'Image'
		/// </summary>
		/// <remarks>Subject field still exists for backwards compatibility.</remarks>
		public override void SetSubject()
		{
			m_sSubject = Mirilix.Properties.Resources.MsgSubjectImage;
			mBuildObject["Subj"] =
				new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Parse annotation data into easily-accessible members
		/// </summary>
		/// <param name="pBuildStreams">Should we build appearance streams along the way?</param>
		/// <param name="pApplyUserUnitScale">Are we going to apply UserUnit scaling to the appearance stream?</param>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			_Channels = 3;
			_BitsPerComponent = 8;
			mPDFStreamImage = m_oDoc.ObjectFromPtr(mBuildObject[KEY_IMAGE]) as PDFStream;

			if (mPDFStreamImage != null)
			{
				bool isFormatRecognized = false;
				PDFObject filter = m_oDoc.ObjectFromPtr(mPDFStreamImage["Filter"]);

				// Only the first filter of a filter chain decides the image type.
				if (filter is PDFArray)
				{
					PDFArray filterArray = (PDFArray)filter;
					filter = m_oDoc.ObjectFromPtr(filterArray[0]);
				}


				// Any other filter name falls back to Bitmap, as does a missing or non-name filter.
				switch ((filter is PDFName) ? ((PDFName)filter).Value : null)
				{
					case "FlateDecode":
						_ImageType = ImageTypeEnum.Bitmap;
						isFormatRecognized = true;
						break;

					case "DCTDecode":
						_ImageType = ImageTypeEnum.JPEG;
						isFormatRecognized = true;
						break;

					case "JPXDecode":
						_ImageType = ImageTypeEnum.JPEG2000;
						isFormatRecognized = true;
						break;

					case "CCITTFaxDecode":
						_ImageType = ImageTypeEnum.BitmapMono;
						isFormatRecognized = true;
						break;

				}

				if (!isFormatRecognized)
					_ImageType = ImageTypeEnum.Bitmap;

				_BitsPerComponent = (_ImageType == ImageTypeEnum.BitmapMono) ? 1 : 8;

				PDFName colorSpace = mPDFStreamImage[RES_KEY_COLORSPACE] as PDFName;

				if (colorSpace != null)
				{
					// Only DeviceGray gives one channel. Any other named colour space, or none,
					// keeps three.
					_Channels = (colorSpace.Value == "DeviceGray") ? 1 : 3;
				}
			}

			PDFArray colorMask = mBuildObject[KEY_MASKCOLOR] as PDFArray;

			if (colorMask != null)
			{
				// The channel count must already be known here, because the mask array is read as
				// that many components.
				_MaskColor = GetColorFromArray(colorMask, _Channels);

				PDFNumber tolerance = mBuildObject[KEY_MASKTOLERANCE] as PDFNumber;

				// specific mask tolerance to compare image colors
				_MaskTolerance = (tolerance == null) ? 0f : tolerance.ValueFloat;
			}
			else
			{
				_MaskColor = Color.Transparent;
				_MaskTolerance = 0f;
			}

			PDFBool drawSign = mBuildObject["MirrorHorizontal"] as PDFBool;
			_MirrorHorizontal = (drawSign == null) ? false : drawSign.Value;

			drawSign = mBuildObject["MirrorVertical"] as PDFBool;
			_MirrorVertical = (drawSign == null) ? false : drawSign.Value;
		}

		/// <summary>
		/// Parses image from PDF data if not exists
		/// </summary>
		private void _ParseImage()
		{
			if (mPDFStreamImage != null)
			{
				ADrawImage tDrawImage = null;
				
				// get original image from PDF data
				tDrawImage = mPDFStreamImage.CachedObj as ADrawImage;

				if (tDrawImage != null)
				{
					mDrawImageOriginal = tDrawImage;
				}
				
				// optimization, don't reprocess original obj data
				if (mDrawImageOriginal == null || _MaskColor != Color.Transparent)
				{
					PDFImage tPDFImage = new PDFImage(m_oPage, this, mPDFStreamImage);

					// img zero out the transparency as we process the PDF data
					if (mDrawImageOriginal == null)
					{
						// The first argument differs between the two GetImage calls, giving an
						// unmasked original here and a masked render below.
						mDrawImageOriginal = tPDFImage.GetImage(true, false, null);
						// save original drawImage for later use
						mPDFStreamImage.CachedObj = mDrawImageOriginal;
					}

					if (_MaskColor != Color.Transparent && mDrawImageMaskedRender == null)
					{
						mDrawImageMaskedRender = tPDFImage.GetImage(false, false, null);
					}
				}
			}
		}

		public override AnnotationPropertyEnu SupportedProperties
		{
			get { return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.ColorFill | AnnotationPropertyEnu.ColorMask | AnnotationPropertyEnu.Opacity | 
						 AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.LineEffect | 
						 AnnotationPropertyEnu.Rotation | AnnotationPropertyEnu.Encoding | AnnotationPropertyEnu.Image | 
						 AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize | AnnotationPropertyEnu.Mirror; }
		}

		// in doc space
		public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
		{
			Region result = base.GetSelectableRegion(pDocRotation, pScale, pBaseScale);

			PointF[] pp = PDFRectangle.RectangleFToPointFArray(m_rRectangle);
			ThroughTheAAMatrix(pp);

			GraphicsPath path = new GraphicsPath();

			// Joins each corner to the next. CloseFigure adds the last edge back to the first
			// corner.
			for (int i = 0; i < (pp.Length - 1); i++)
			{
				PointF p1 = pp[i];
				PointF p2 = pp[i + 1];
				path.AddLine(p1, p2);
			}

			path.CloseFigure();

			Region path2 = new Region(path);
			path.Dispose();
			result.Union(path2);
			path2.Dispose();

			return result;
		}

		public override bool FDFIncludeAPData
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets image used for Bitmap stamp (if stamp is PDF then will always return null)
		/// </summary>
		public ADrawImage DrawImage
		{
			get 
			{
				_ParseImage();

				// The masked render is preferred when present, so callers see the mask's
				// transparency.
				return (mDrawImageMaskedRender != null) ? 
					mDrawImageMaskedRender : 
					mDrawImageOriginal;
			}
			set 
			{
				// Setting a new image drops the stream, so RebuildData writes a fresh image stream
				// on the next rebuild.
				if (mDrawImageOriginal != value)
				{
					mPDFStreamImage = null;

					mDrawImageOriginal = value;
					// for bitmap stamp, we don't need to generate masked jpg image
					// we can use the same image for masked image.
					mDrawImageMaskedRender = value;

					if (mDrawImageOriginal != null)
					{
						// Indexed 1- and 8-bit formats are treated as single-channel. This count
						// decides how many components the mask colour array has.
						_Channels = (mDrawImageOriginal.PixelFormat == PixelFormat.Format1bppIndexed || mDrawImageOriginal.PixelFormat == PixelFormat.Format8bppIndexed) ? 1 : 3;
					}
				}
			}
		}

		// using points provided, create a new DrawImage cropped version of the current one
		public void CropImage(PointF p1, PointF p2)
		{
			ADrawImage image = this.DrawImage;

			if (image == null)
				return;

			// first translate the points provided from the user space into the annot space
			PointF point1Translated = this.BackThroughTheAAMatrix(p1);
			PointF point2Translated = this.BackThroughTheAAMatrix(p2);

			RectangleF bbox = m_rRectangle;
			float width = bbox.Width;
			float height = bbox.Height;

			// At 90 or 270 degrees of page rotation, the image's width runs along the rectangle's
			// height. Example: a 200x100 rectangle on a 90-degree page gives width 100 and height
			// 200.
			if (this.m_oPage.Rotate % 360 == 270 || this.m_oPage.Rotate % 360 == 90)
			{
				// dimensions are reversed
				width = bbox.Height;
				height = bbox.Width;
			}

			// scale factors needed to map image => annot space, they are not the same because
			// the image might not have the same aspect ratio
			float scaleX = width / image.Width;
			float scaleY = height / image.Height;

			// translate annot space points to image space, in image space the origin is in the
			// top left corner, we'll have this origin right at the stop left corner of the image
			// (it needs to flipped)
			Point point1Scaled;
			Point point2Scaled;
			// Each case maps annotation space, whose Y axis points up, to image pixels, whose
			// origin is top-left. Rotated pages also swap axes and mirror the matching coordinate.
			switch (this.m_oPage.Rotate % 360)
			{
				case 90:
					point1Scaled =
						new Point((int)Math.Round((point1Translated.Y - bbox.Y) / scaleX), // we swap X and Y
								  image.Height - (int)Math.Round((bbox.X + bbox.Width - point1Translated.X) / scaleY)); // we swap width and height
					point2Scaled =
						new Point((int)Math.Round((point2Translated.Y - bbox.Y) / scaleX), // we swap X and Y
								  image.Height - (int)Math.Round((bbox.X + bbox.Width - point2Translated.X) / scaleY)); // we swap width and height
					break;
				case 180:
					point1Scaled = new Point(image.Width - (int)Math.Round((point1Translated.X - bbox.X) / scaleX),
											 (int)Math.Round((point1Translated.Y - bbox.Y) / scaleY));
					point2Scaled = new Point(image.Width - (int)Math.Round((point2Translated.X - bbox.X) / scaleX),
											 (int)Math.Round((point2Translated.Y - bbox.Y) / scaleY));
					break;
				case 270:
					point1Scaled =
						new Point(image.Width - (int)Math.Round((point1Translated.Y - bbox.Y) / scaleX), // we swap X and Y
								  image.Height - (int)Math.Round((point1Translated.X - bbox.X) / scaleY)); // we swap width and height
					point2Scaled =
						new Point(image.Width - (int)Math.Round((point2Translated.Y - bbox.Y) / scaleX), // we swap X and Y
								  image.Height - (int)Math.Round((point2Translated.X - bbox.X) / scaleY)); // we swap width and height
					break;
				default:
					point1Scaled = new Point((int)Math.Round((point1Translated.X - bbox.X) / scaleX),
											 image.Height - (int)Math.Round((point1Translated.Y - bbox.Y) / scaleY));
					point2Scaled = new Point((int)Math.Round((point2Translated.X - bbox.X) / scaleX),
											 image.Height - (int)Math.Round((point2Translated.Y - bbox.Y) / scaleY));
					break;
			}

			// Built with min and abs so the two points can be picked in any order. A zero-width or
			// zero-height pick leaves the image unchanged.
			Rectangle rect = new Rectangle(Math.Min(point1Scaled.X, point2Scaled.X), Math.Min(point1Scaled.Y, point2Scaled.Y),
										   Math.Abs(point1Scaled.X - point2Scaled.X), Math.Abs(point1Scaled.Y - point2Scaled.Y));

			if (rect.Width > 0 && rect.Height > 0)
			{
				ADrawImage att = image.CopyRectangle(rect);

				// replace image
				if (att != null)
					this.DrawImage = att;
			}

			// update bounding box
			ControlPointData data = this.ControlPointData;
			// The bounding box below is replaced even when no crop happened, so the annotation
			// always shrinks to the picked area.
			data.AnchorPoint = data.ControlPointLowerLeft;

			// The box is set from the picked points, not from the pixel rectangle, so rounding in
			// pixel space does not move the edges.
			m_rRectangle = GraphicUtil.FindBoundingBoxPoints(new PointF[] { point1Translated, point2Translated });
		}

		/// <summary>
		/// Gets or sets image type for faded stamp (if stamp is PDF then will always return non-cachable type)
		/// </summary>
		public ImageTypeEnum ImageType
		{
			get 
			{
				return _ImageType;
			}
			set 
			{
				if (_ImageType != value)
				{
					// called to store current DrawImageOriginal before resetting mPDFStreamImage
					_ParseImage();
					mPDFStreamImage = null;

					_ImageType = value;
					_BitsPerComponent = (_ImageType == ImageTypeEnum.BitmapMono) ? 1 : 8;
				}
			}
		}

		public Color MaskColor
		{
			get { return _MaskColor; }
			set
			{
				if (_MaskColor != value)
				{
					// called to store current DrawImageOriginal before resetting mPDFStreamImage
					_ParseImage();
					// force regeneration on next image parse process
					mPDFStreamImage = null;
					_MaskColor = value;
				}
			}
		}

		public float MaskTolerance
		{
			get { return _MaskTolerance; }
			set
			{
				if (!PDFUtil.CompareFloat(_MaskTolerance, value))
				{
					// called to store current DrawImageOriginal before resetting mPDFStreamImage
					_ParseImage();
					// force regeneration on next image parse process
					mPDFStreamImage = null;
					_MaskTolerance = value;
				}
			}
		}
		
		public int Channels
		{
			get{ return _Channels; }
		}

		public int BitsPerComponent
		{
			get { return _BitsPerComponent; }
		}

		/// <summary>
		/// Rebuild annotation data based on class object settings
		/// </summary>
		/// <remarks>Derived classes should first call BaseRebuild</remarks>
		protected override void RebuildData()
		{
			mBuildObject["Subtype"] = new PDFName(LE_SQUARE, false);
			mBuildObject["IT"] = new PDFName(KEY_SQUAREIMAGE, false);

			// The mask entries are written only when a mask colour is set. A zero tolerance is
			// left out, which ParseData reads back as 0.
			if (!Color.Transparent.Equals(_MaskColor))
			{
				mBuildObject[KEY_MASKCOLOR] = GetArrayFromColor(_MaskColor, _Channels);

				if (!PDFUtil.CompareFloat(_MaskTolerance, 0f))
				{
					mBuildObject[KEY_MASKTOLERANCE] = new PDFNumber(_MaskTolerance);
				}
				else
					mBuildObject.Remove(KEY_MASKTOLERANCE);
			}
			else
			{
				mBuildObject.Remove(KEY_MASKCOLOR);
				mBuildObject.Remove(KEY_MASKTOLERANCE);
			}

			if (_MirrorHorizontal)
				mBuildObject["MirrorHorizontal"] = new PDFBool(_MirrorHorizontal);
			else
				mBuildObject.Remove("MirrorHorizontal");

			if (_MirrorVertical)
				mBuildObject["MirrorVertical"] = new PDFBool(_MirrorVertical);
			else
				mBuildObject.Remove("MirrorVertical");

			bool updateContentStream;
			FormObject fo = RebuildBase(out updateContentStream);
			PDFContentBuilder oContents = new PDFContentBuilder();

			// An opacity of exactly 1 writes no graphics state. Any other value goes through the
			// extended state named "BBGS".
			if (m_fOpacity != 1.0f)
			{
				PDFExtendedGraphicsState egs = GetExtendedGraphicsState(fo);
				egs.AlphaFill = m_fOpacity;
				egs.AlphaStroke = m_fOpacity;
				oContents.SetGraphicsState("BBGS");
			}

			oContents.SetStrokeRGB(m_oColor);
			oContents.SetLineWidth(m_fBorderWidth);

			if (m_eBorderStyle == BorderStyleEnu.Dashed)
				oContents.SetDashPattern(m_fBorderPatternUnscaled);

			if (!Color.Transparent.Equals(m_oInteriorColor))
				oContents.SetFillRGB(m_oInteriorColor);

			if (IsCloudy)
				RebuildCloud(oContents, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, false, !Color.Transparent.Equals(m_oInteriorColor));
			else
			{
				// The rectangle is inset by half the border width so the stroke's outer edge lies
				// on the annotation rectangle.
				oContents.Rectangle(m_rRectangle.X + m_fBorderWidth / 2, m_rRectangle.Y + m_fBorderWidth / 2, m_rRectangle.Width - m_fBorderWidth, m_rRectangle.Height - m_fBorderWidth);

				// With no border, only a fill is drawn, and only when an interior colour is set.
				// With neither, nothing is painted.
				if (m_fBorderWidth == 0f)
				{
					if (!Color.Transparent.Equals(m_oInteriorColor))
						oContents.Fill();
				}
				else
				{
					if (Color.Transparent.Equals(m_oInteriorColor))
						oContents.Stroke();
					else
						oContents.FillStroke();
				}
			}

			PDFArray ret = new PDFArray();
			RectangleF oPath;

			// The RD entry stores the gap between the rectangle and the drawn path on each side:
			// left, top, right and bottom.
			if (IsCloudy)
			{
				oPath = oContents.GetBoundingBox(m_fBorderWidth);
				// Example: a path box at x 8 with width 120, around a rectangle at x 10 with width
				// 100, gives left 2 and right 18.
				float left = m_rRectangle.X - oPath.X;
				float top = m_rRectangle.Y - oPath.Y;
				float right = oPath.Width - left - m_rRectangle.Width;
				float bottom = oPath.Height - top - m_rRectangle.Height;

				ret.Add(new PDFNumber(left));
				ret.Add(new PDFNumber(top));
				ret.Add(new PDFNumber(right));
				ret.Add(new PDFNumber(bottom));
			}
			else
			{
				oPath = m_rRectangle;
				// Without clouds, the stroke extends half the border width past the path on every
				// side. Example: border 3 gives 1.5 on each side.
				float lw05 = m_fBorderWidth / 2f;
				oPath.Inflate(lw05, lw05);

				ret.Add(new PDFNumber(lw05));
				ret.Add(new PDFNumber(lw05));
				ret.Add(new PDFNumber(lw05));
				ret.Add(new PDFNumber(lw05));
			}

			mBuildObject[KEY_RD] = ret;

			// For efficiency, we'll only create the PDFStreamImage when we set the DrawImage property.
			// We assume that all the other data will also change when we set the DrawImage property.
			_ParseImage();
			ADrawImage oDrawImg = mDrawImageOriginal;

			if (oDrawImg != null)
			{
				// A null stream means the image, type or mask changed, so a new image stream is
				// written with the current mask settings.
				if (mPDFStreamImage == null)
				{
					m_oDoc.RegisterObject(fo.Dictionary.Ptr);

					mPDFStreamImage = m_oDoc.ObjectFromPtr(
						m_oDoc.UpdateStreamData(fo, oDrawImg, KEY_IMAGE, _ImageType, _MaskColor, _MaskTolerance)
						) as PDFStream;

					// copy original image to get the original reference
					if (_MaskColor != Color.Transparent)
					{
						mDrawImageOriginal = oDrawImg;
						// copy data so we don't mess with this one when applying Mask Colors
						mDrawImageMaskedRender = oDrawImg.Clone(true);
						// apply mask color here to mDrawImageMaskedRender so the next time Bitblet is
						//  called Mask colors are already set
						PDFArray colorMask = m_oDoc.ObjectFromPtr(mPDFStreamImage[KEY_MASKCOLOR]) as PDFArray;
						if( colorMask != null )
						{
						  HashSet<int> colorKeyMask = PDFImage.ProcessColorKeyMask( colorMask, _Channels );
						  mDrawImageMaskedRender.ApplyMaskColors( colorKeyMask );
						}
					}
					else
						mDrawImageOriginal = mDrawImageMaskedRender = oDrawImg;

					mPDFStreamImage.CachedObj = mDrawImageOriginal;

					mBuildObject[KEY_IMAGE] = mPDFStreamImage.Ptr;
				}
				else
				{
					PDFObject objImg = mBuildObject[KEY_IMAGE];

					// A direct stream object is shared and turned into a reference before being
					// registered as the XObject resource.
					if (objImg is PDFStream)
					{
						// In some cases, we're using the existing PDFStreamImage so we're crossing into new documents
						// Threfore, END doc share has to be set to True for PDFStreamImage
						m_oDoc.ShareObject(objImg);
						mBuildObject[KEY_IMAGE] = objImg.Ptr;
					}

					fo.SetResourcesXObject(RES_KEY_XOBJECT, KEY_IMAGE, mBuildObject[KEY_IMAGE] as PDFXRefPtr);
				}

				oContents.Push();

				System.Drawing.Drawing2D.Matrix oMatrix = new System.Drawing.Drawing2D.Matrix();
				// Maps the unit image square onto the rectangle inset by the border width on each
				// side. Example: a 100x50 rectangle with border 2 gives a 96x46 image area
				// starting 2 units in.
				oMatrix.Translate(m_rRectangle.Left + m_fBorderWidth, m_rRectangle.Top + m_fBorderWidth);
				oMatrix.Scale(m_rRectangle.Width - m_fBorderWidth * 2, m_rRectangle.Height - m_fBorderWidth * 2);
				// Rotation and mirroring are applied about the centre of the unit square (0.5,
				// 0.5), so the image stays inside its box. Without the translate pair, a -1 scale
				// would flip it outside the rectangle.
				oMatrix.Translate(0.5f, 0.5f);
				oMatrix.Rotate(m_oPage.Rotate);

				oMatrix.Scale(_MirrorHorizontal ? -1f : 1f, _MirrorVertical ? -1f : 1f);
				oMatrix.Translate(-0.5f, -0.5f);

				PDFMatrix pdfMatrix = new PDFMatrix(oMatrix);
				oContents.TransformMatrix(pdfMatrix.A, pdfMatrix.B, pdfMatrix.C, pdfMatrix.D, pdfMatrix.E, pdfMatrix.F);
				oContents.Do(KEY_IMAGE);
				oContents.Pop();
			}

			RebuildContent(fo, updateContentStream, oContents, oPath);
			BaseRebuild();
		}

		/// <summary>
		/// Draw a the annot to a provided graphics object if an the annotation has no appearance stream
		/// </summary>
		/// <param name="g">APDFGraphics to draw into</param>
		/// <param name="pRectangleF">area to draw within</param>
		/// <param name="pProgressID">Opaque value that the worker passed us that should be the first parameter on all IProgress calls.</param>
		/// <param name="pDrawParams">Flags that might warrant alterations in how we draw.</param>
		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			if (mDrawImageOriginal == null)
				_ParseImage();

			if (mDrawImageOriginal != null)
			{
                RectangleF oFlipRect = m_rRectBox;
                //treat image as a unit square with an up axis of (0, 1)
                oFlipRect.Height = -oFlipRect.Height;//flip image
                oFlipRect.Y = oFlipRect.Y - oFlipRect.Height; //compensate for left handed y axis
				g.DrawImage(mDrawImageOriginal, oFlipRect, true);
			}

			base.DrawNoApStream(g, pRectangleF, pProgressID, pDrawParams);
		}

		#endregion

		#region Member Variables

		// Original image pixel data built from the mPDFStreamImage
		private ADrawImage mDrawImageOriginal;
		// Masked pixels are made transparent in this image
		private ADrawImage mDrawImageMaskedRender;

		// po directly embed image to PDF file.
		private PDFStream mPDFStreamImage;
		private ImageTypeEnum _ImageType;
		private int _Channels;
		private int _BitsPerComponent;

		private Color _MaskColor;
		private float _MaskTolerance;

		private bool _MirrorHorizontal;
		private bool _MirrorVertical;

		#endregion
	}
}
