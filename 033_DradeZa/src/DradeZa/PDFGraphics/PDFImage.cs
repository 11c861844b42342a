using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.DrawImage;

namespace DradeZa.PDFGraphics
{
	/// <summary>
	/// Represents a single PDFImage.
	/// </summary>
	internal class PDFImage
	{
        public static int SMALL_PIXEL_COUNT = 20 * 20;
        public static int TINY_PIXEL_COUNT = 10 * 10;

        private static ColorPalette m_pMonoColorPalette;

		protected const string KEY_DECODE_INLINE = "D";
		protected const string KEY_INTERPOLATE_INLINE = "I";

		static PDFImage()
		{
			Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format1bppIndexed);
			m_pMonoColorPalette = bitmap.Palette;
			bitmap.Dispose();
			m_pMonoColorPalette.Entries[0] = Color.Black;
			m_pMonoColorPalette.Entries[1] = Color.Transparent;
		}

		#region Data Members

		/// <summary>
		/// The backing image stream. May be null when the image is Inline.
		/// </summary>
		protected PDFStream m_oStream;

		/// <summary>
		/// The document containing the PDFImage.
		/// </summary>
		protected Document m_oDoc;

		/// <summary>
		/// The page containing the PDFImage. May be null.
		/// </summary>
		protected Page m_oPage;

		/// <summary>
		/// The DocObject containing the PDFImage. May be null for inline images.
		/// </summary>
		private DocObject m_pDocObject;

		/// <summary>
		/// The image type of this image.
		/// </summary>
		protected ImageTypeEnum m_eImageType;

		/// <summary>
		/// True if the image is an image mask/stencil mask
		/// </summary>
		private bool m_bImageMask;

		/// <summary>
		/// True if the Interpolate flag is set.
		/// </summary>
		private bool m_bInterpolate;

		/// <summary>
		/// Width of the image
		/// </summary>		
		protected int m_iWidth;

		/// <summary>
		/// Height of the image.
		/// </summary>
		protected int m_iHeight;

		#endregion

		#region Factory

		/// <summary>
		/// Constructed with a backing image stream.
		/// </summary>
		/// <param name="pPage">The page this image lives on.</param>
		/// <param name="pDocObj">The container holding this Image.</param>
		/// <param name="pDrawImage">The ADrawImage containing the image data.</param>
		/// <param name="pName">The name of the image. May be empty or null in the case of inline images.</param>
		/// <param name="pImageType">The ImageType of the stored ADrawImage.</param>
		/// <param name="pIsMask">True if the ADrawImage is a Image Mask/Stencil Mask.</param>
		public PDFImage(
			Page pPage,
			DocObject pDocObj,
			ADrawImage pDrawImage,
			string pName,
			ImageTypeEnum pImageType,
			bool pIsMask
			)
		{
			m_oPage = pPage;
			m_pDocObject = pDocObj;
			m_oDoc = pDocObj.Document;
			m_oStream = new PDFStream();
			PDFName m_pName = null;
			if (!String.IsNullOrEmpty(pName))
			{
				m_pName = new PDFName(pName, false);
			}
			SetImage(pDrawImage, m_pName, pImageType, null, pIsMask);
		}

		internal PDFImage(
			Page pPage,
			DocObject pDocObj,
			ADrawImage pDrawImage,
			string pName,
			ImageTypeEnum pImageType,
			PDFObject pImageColorSpace,
			bool pIsMask)
		{
			m_oPage = pPage;
			m_pDocObject = pDocObj;
			m_oDoc = pDocObj.Document;
			m_oStream = new PDFStream();

			SetImage(pDrawImage, new PDFName(pName, false), pImageType, pImageColorSpace, pIsMask);
		}

		/// <summary>
		/// Construct a PDFImage from an existing image stream.
		/// </summary>
		/// <param name="pPage">The page this image lives on.</param>
		/// <param name="pDocObj">The container holding this Image.</param>
		/// <param name="pStream">The existing Image Stream.</param>
		public PDFImage(Page pPage, DocObject pDocObj, PDFStream pStream)
		{
			m_oPage = pPage;
			m_pDocObject = pDocObj;
			m_oDoc = pDocObj.Document;
			m_oStream = pStream;
			m_eImageType = ImageTypeEnum.Bitmap;
		}

		public PDFImage(Document pDocument, PDFStream pStream)
		{
			m_oPage = null;
			m_pDocObject = null;
			m_oDoc = pDocument;
			m_oStream = pStream;
			m_eImageType = ImageTypeEnum.Bitmap;
		}

		/// <summary>
		/// Construct a PDFImage which is an inline image.
		/// </summary>
		/// <param name="pPage">The Page this Image lives on.</param>
		/// <param name="pDocObj">The container holding this Image.</param>
		internal PDFImage(Page pPage, DocObject pDocObj)
		{
			m_oPage = pPage;
			m_oStream = null;
			m_pDocObject = pDocObj;
			m_oDoc = pDocObj.Document;
			m_eImageType = ImageTypeEnum.Bitmap;
		}

		internal void InvalidateImage()
		{
			m_oPage = null;
			m_oStream = null;
			m_pDocObject = null;
			m_oDoc = null;
		}

		#endregion

		#region Delete

		/// <summary>
		/// Deletes the PDFImage. This does not delete any referenced masks.
		/// This will free all resources held by this instance.
		/// </summary>
		/// <param name="pResName">The PDFName of the image in the pContainer Resources.</param>
		/// <returns>True on successful deletion of image.</returns>
		public bool Delete(PDFName pResName)
		{
			if (m_pDocObject != null)
			{
				m_pDocObject.RemoveResource("XObject", pResName.Value);
				m_oStream = null;
				m_oDoc = null;
				m_pDocObject = null;
				m_eImageType = ImageTypeEnum.None;
				m_bImageMask = false;
				m_bInterpolate = false;
				m_iWidth = 0;
				m_iHeight = 0;
			}
			return true;
		}

		#endregion

		#region Getters and Setters

		/// <summary>
		/// Gets or sets the Mask entry (a color key mask array or a stencil mask stream).
		/// </summary>
		public PDFObject MaskColor
		{
			get
			{
				return (m_oDoc.Dereference(m_oStream["Mask"]));
			}
			set
			{
				m_oDoc.MarkXREFForUpdate(m_oStream.XRef);
				if (value == null)
				{
					m_oStream.Remove("Mask");
					return;
				}
				m_oStream["Mask"] = value;
				m_oStream.InvalidateCachedImage();
			}
		}

		/// <summary>
		/// Gets if the image is an image mask
		/// </summary>
		public bool ImageMask
		{
			get { return m_bImageMask; }
		}

		public bool CheckImageMask()
		{
			PDFBool image_mask = m_oStream["IM"] as PDFBool;
			if (image_mask == null)
			{
				image_mask = m_oStream["ImageMask"] as PDFBool;
			}

			if (image_mask != null)
			{
				m_bImageMask = image_mask.Value;
			}
			else
			{
				m_bImageMask = false;
			}

			return m_bImageMask;
		}

		/// <summary>
		/// If Interpolate flag is set (true) then, interpolate during upsampling. Predicted results
		/// are statistically based on some surrounding information. If Interpolate flag is not set (false),
		/// then pixels are replicated.
		/// </summary>
		public virtual bool Interpolate
		{
			get
			{

				return m_bInterpolate;
			}
			set
			{
				if (value != m_bInterpolate)
				{
					m_oDoc.MarkXREFForUpdate(m_oStream);
					m_bInterpolate = value;
					if (m_bInterpolate)
					{
						m_oStream["Interpolate"] = new PDFBool(true);
					}
					else
					{
						m_oStream["Interpolate"] = new PDFBool(value);
					}
				}
			}
		}

		/// <summary>
		/// The name of the image
		/// </summary>
		/// <remarks>
		/// Seems to only appear when used in a mask
		/// </remarks>
		public string Name
		{
			get
			{
				PDFName name = m_oStream["Name"] as PDFName;
				if (name != null)
				{
					return name.Value;
				}
				return null;
			}
		}

		/// <summary>
		/// ID string. If present this string maybe used to identify the source of the PDF image data.
		/// </summary>
		public string ID
		{
			get
			{
				PDFObject tmpobj = m_oStream["ID"];
				if (tmpobj != null)
				{
					tmpobj = m_oDoc.Dereference(tmpobj);
					if (tmpobj is PDFString)
					{
						return (tmpobj as PDFString).Value;
					}
					return null;
				}
				return null;
			}
		}

		/// <summary>
		/// (Optional; PDF 1.4) A metadata stream containing metadata for the image.
		/// </summary>
		public PDFStream MetaData
		{
			get
			{
				PDFObject tmpobj = m_oStream["Metadata"];
				if (tmpobj != null)
				{
					tmpobj = m_oDoc.Dereference(tmpobj);
					return (tmpobj as PDFStream);
				}
				return null;
			}
		}

		/// <summary>
		/// (Optional; PDF 1.5) An optional content group or optional content membership dictionary,
		/// specifying the optional content properties for this image XObject. 
		/// Before the image is processed, its visibility is determined.
		/// </summary>
		public PDFDictionary OC
		{
			get
			{
				PDFObject tmpobj = m_oStream["OC"];
				if (tmpobj != null)
				{
					tmpobj = m_oDoc.Dereference(tmpobj);
					if (tmpobj is PDFDictionary)
					{
						return (tmpobj as PDFDictionary);
					}
					return null;
				}
				return null;
			}
		}

		/// <summary>
		/// (Optional; PDF 1.3) The integer key of the image’s entry in the structural parent tree. 
		/// At most one of the following entries— StructParent or StructParents—may be present in an XObject dictionary.
		/// </summary>
		public PDFNumber StructParent
		{
			get
			{
				return (m_oStream["StructParent"] as PDFNumber);
			}
		}

		/// <summary>
		/// (Optional) A dictionary with information used in the prepress workflow in that it identifies
		/// an alternate image to be used in place of this image for purposes such as low-resolution 
		/// proofing. Details on OPI can be found in the OPI documentation.
		/// </summary>
		public PDFDictionary OPI
		{
			get
			{
				PDFObject tmpobj = m_oStream["OPI"];
				tmpobj = m_oDoc.Dereference(tmpobj);
				if (tmpobj is PDFDictionary)
				{
					return (tmpobj as PDFDictionary);
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the backing PDFStream.
		/// </summary>
		public PDFStream PDFStream
		{
			get
			{
				return m_oStream;
			}
		}

		public DocObject DocObject
		{
			get
			{
				return m_pDocObject;
			}
		}

		#endregion

		#region Transparency

		public bool HasTransparency()
		{
			return m_oStream.Contains("ImageMask") ||
				m_oStream.Contains("IM") ||
				m_oStream.Contains("SMask") ||
				m_oStream.Contains("Mask");
		}

		public bool HasTransparencyNotIL(ADrawImage pDrawImage)
		{
			if (m_oStream.Contains("SMask") || m_oStream.Contains("Mask"))
			{
				return true;
			}
			else if(m_oStream.Contains("ImageMask"))
			{
				if (pDrawImage.CheckImageMaskForTransparency())
				{
					return true;
				}
			}

			return false;
		}

        public bool HasTransparencyInline()
        {
            return m_oStream.Contains("IM");
        }

        internal static bool HasTransparency(PDFStream pStream)
		{
			return pStream.Contains("ImageMask") || pStream.Contains("IM") || pStream.Contains("SMask") || 
				pStream.Contains("Mask");
		}

		public PDFImage MaskPDFImage
		{
			get
			{
				PDFStream mstream = m_oDoc.Dereference(m_oStream["Mask"]) as PDFStream;
				if (mstream != null)
				{
					return new PDFImage(m_oPage, m_pDocObject, mstream);
				}
				return null;
			}
		}

		public PDFImage SMaskPDFImage
		{
			get
			{
				PDFXRefPtr ptr = m_oStream["SMask"] as PDFXRefPtr;
				if (ptr != null)
				{
					PDFStream mstream = m_oDoc.GetObject(ptr) as PDFStream;
					if (mstream != null)
					{
						return new PDFImage(m_oPage, m_pDocObject, mstream);
					}
				}
				return null;
			}
		}

		public void AddResourceMask(Page pPage)
		{
			PDFStream mstream = m_oDoc.Dereference(m_oStream["Mask"]) as PDFStream;
			if (mstream == null)
			{
				mstream = m_oDoc.Dereference(m_oStream["SMask"]) as PDFStream;
			}
			if (mstream != null)
			{
				pPage.AddResource(mstream);
			}

		}

		public ADrawImage SMaskADrawImage
		{
			get
			{
				PDFXRefPtr ptr = m_oStream["SMask"] as PDFXRefPtr;
				if (ptr != null)
				{
					PDFStream mstream = m_oDoc.GetObject(ptr) as PDFStream;
					ADrawImage image = mstream != null ? mstream.CachedObj as ADrawImage : null;
					if (image != null)
					{
						return image;
					}
					if (mstream != null)
					{
						PDFImage pdfimage = null;
						if (m_pDocObject != null)
						{
							pdfimage = new PDFImage(m_oPage, m_pDocObject, mstream);
						}
						else
						{
							pdfimage = new PDFImage(m_oDoc, mstream);
						}
						
						image = pdfimage.GetImage(false);
						if (image != null && m_oPage != null)
						{
							mstream.CachedObj = image;
							return image;
						}
					}
				}
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Gets the XRef for this image
		/// </summary>
		/// <remarks>
		/// If the object was inline, it returns null
		/// </remarks>
		public PDFXRef XRef
		{
			get
			{
				return (m_oDoc.XRefNear(m_oStream.XRef));
			}
		}

		/// <summary>
		/// Gets the color space of this image
		/// </summary>
		/// <returns>The color space, or null if none is set</returns>
		internal PDFObject ColorSpace()
		{
			if (m_oStream.Contains("CS"))
			{
				return m_oDoc.Dereference(m_oStream["CS"]);
			}
			return m_oDoc.Dereference(m_oStream["ColorSpace"]);
		}

        //
        // The type of Image this is.
        //
        public ImageTypeEnum ImageType
        {
            get
            {
                return m_eImageType;
            }
        }

		/// <summary>
		/// Gets the height of this image
		/// </summary>
		public int Height 
		{ 
			get 
			{
				return m_iHeight;
			} 
		}

		/// <summary>
		/// Get the width of this image
		/// </summary>
		public int Width 
		{
			get 
			{
				return m_iWidth;
			} 
		}

		#region GetImage

		/// <summary>
		/// Get a Image repesentation of this image
		/// </summary>
		/// <remarks>
		/// This method consumes both the blend and mask
		/// </remarks>
		/// <param name="pAllowStripping">Allow the DeCompress method to attempt to strip pixels out of the image if the caller does not need them</param>
		/// <returns>The PdfImage, or null if it failed</returns>
		public ADrawImage GetImage(bool pAllowStripping)
		{
			return GetImage(true, pAllowStripping);
		}

		public bool Parse()
		{
			try
			{
				PDFNumber width = m_oDoc.Dereference(m_oStream["W"]) as PDFNumber;
				if (width == null)
				{
					width = m_oDoc.Dereference(m_oStream["Width"]) as PDFNumber;
				}
				PDFNumber height = m_oDoc.Dereference(m_oStream["H"]) as PDFNumber;
				if (height == null)
				{
					height = m_oDoc.Dereference(m_oStream["Height"]) as PDFNumber;
				}
				m_iWidth = width.ValueInt;
				m_iHeight = height.ValueInt;

				PDFBool image_mask = m_oStream["IM"] as PDFBool;
                if (image_mask == null)
                {
                    image_mask = m_oStream["ImageMask"] as PDFBool;
                }
                
                if (image_mask != null)
				{
					m_bImageMask = image_mask.Value;
				}
				else
				{
					m_bImageMask = false;
				}
                if (image_mask != null && image_mask.Value)
                {
                    m_eImageType = ImageTypeEnum.BitmapMono;
                }

                PDFBool interpolate = m_oStream["I"] as PDFBool;
                if (interpolate == null)
                {
                    interpolate = m_oStream["Interpolate"] as PDFBool;
                }

				if (interpolate != null)
				{
					m_bInterpolate = interpolate.Value;
				}
				else
				{
					m_bInterpolate = m_iHeight > 512 && m_iWidth > 512;
				}
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex, "Parse() Threw Exception");
				return false;
			}
		}

		/// <summary>
		/// Get a Image repesentation of this image
		/// </summary>
		/// <param name="pApplyMask">True if transparency masks should be applied to the returned ADrawImage.</param>
		/// <param name="pApplySMask">True if the soft mask should be applied to the returned ADrawImage.</param>
		/// <param name="pAllowStripping">Allow the DeCompress method to attempt to strip pixels out of the image if the caller does not need them</param>
		/// <returns>The PdfImage, or null if it failed</returns>
		public ADrawImage GetImage(bool pApplyMask, bool pApplySMask, bool pAllowStripping, PDFContent pPDFContent = null)
		{
			Parse();
			return TryGetImage(pApplyMask, pApplySMask, pAllowStripping, true, pPDFContent);
		}

		/// <summary>
		/// Get a Image repesentation of this image
		/// </summary>
		/// <remarks>
		/// This method consumes both the blend and mask
		/// </remarks>
		/// <param name="pApplyMask">True if transparency masks and transparency mask should be applied to return ADrawImage.</param>
		/// <param name="pAllowStripping">Allow the DeCompress method to attempt to strip pixels out of the image if the caller does not need them</param>
		/// <returns>The PdfImage, or null if it failed</returns>
		public ADrawImage GetImage(bool pApplyMask, bool pAllowStripping, PDFContent pPDFContent = null)
		{
			Parse();
            return TryGetImage(pApplyMask, true, pAllowStripping, true, pPDFContent);
		}

		public ADrawImage TryGetImage(bool pApplyMask, bool pApplySMask, bool pAllowStripping, bool pFirstTry, PDFContent pPDFContent = null)
		{
			try
			{
				if (pFirstTry)
				{
					m_oStream.TrimToLength(m_oDoc, false);
				}
				else
				{
					m_oStream.ForceIncorrectLength();
				}

				AColorSpace colorSpace = null;

				// Get Image Params            
				PDFObject pMask = m_oDoc.Dereference(m_oStream["Mask"]);

				//Alpha ImageMask
				// only 1 channel (i.e. transparency channel) with 256 gray scales or 1 bit in this case.
				ADrawImage pMaskDrawImage = SMaskADrawImage;

				PDFNumber sMaskInData = m_oStream["SMaskInData"] as PDFNumber;
				if (sMaskInData != null)
				{
					PDFUtil.Report.MsgSilent("Image\\SMaskInData", "Value = " + sMaskInData.ValueInt.ToString());
				}

				PDFArray alternative = m_oStream["Alternates"] as PDFArray;
				if (alternative != null)
				{
					PDFUtil.Report.MsgSilent("Image\\Alternate", "Found Length = " + alternative.Length);
				}

				// Decode matrix.  This is used for inverting bits in the mask.
				PDFArray decodeArray = m_oStream["D"] as PDFArray;

				if (decodeArray == null)
				{
					decodeArray = m_oStream["Decode"] as PDFArray;
				}

				PDFObject pColorSpace = m_oStream["CS"];

				if (pColorSpace == null)
				{
					pColorSpace = m_oStream["ColorSpace"];
				}

				//Drawn image.
				ADrawImage pDrawImage = null;

				pAllowStripping = pAllowStripping && (pMaskDrawImage == null);

				if (pMaskDrawImage != null)
				{
					if (pMaskDrawImage.Width > 8 || pMaskDrawImage.Height > 8)
					{
						m_bInterpolate = true;
					}
				}

				Stream outStream = m_oStream.DeCompress(m_oDoc, 
					AColorSpace.IsDataRaw(m_oDoc, pColorSpace),
					ref m_eImageType);

				using (outStream)
				{
					if (outStream != null)
					{
						switch (m_eImageType)
						{
							case ImageTypeEnum.JPEG:
								colorSpace = AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, pColorSpace, decodeArray, 8);
								if (((colorSpace is DeviceRGB) && outStream.Length != m_iWidth * m_iHeight * 3)
									|| ((colorSpace is DeviceCMYK) && outStream.Length != m_iWidth * m_iHeight * 4)
									|| ((colorSpace is DeviceGray) && outStream.Length != m_iWidth * m_iHeight))
								{
									PDFUtil.Report.Err("colorSpace does not match streamed data");
									if (outStream.Length == m_iWidth * m_iHeight * 3)
									{
										colorSpace =
											AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, new PDFName("DeviceRGB"), decodeArray, 8);
									}
									else if (outStream.Length == m_iWidth * m_iHeight * 4)
									{
										colorSpace =
											AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, new PDFName("DeviceCMYK"), decodeArray, 8);
									}
									else if (outStream.Length == m_iWidth * m_iHeight)
									{
										colorSpace =
											AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, new PDFName("DeviceGray"), decodeArray, 8);
									}
								}

								pAllowStripping = ((pMask != null) && (pApplyMask == true)) ? false : pAllowStripping;
								if (colorSpace == null)
								{
									return null;
								}

								if (pMask != null)
								{
									if (pApplyMask == true)
									{
										ApplyColorSpaceMask(colorSpace, pMask);
									}
								}

								pDrawImage = colorSpace.GetImage(m_oPage, outStream, pPDFContent, m_iWidth, m_iHeight, 8, pAllowStripping, m_bInterpolate);

								outStream.SetLength(0);
								outStream.Close();

								if (pMask != null && pApplyMask == true)
								{
									pDrawImage = ApplyImageMaskPDFObject(pDrawImage, colorSpace, pMask);
								}
								break;
							case ImageTypeEnum.JPEG2000:
								PDFNumber BPC = m_oStream["BPC"] as PDFNumber;
								if (BPC == null)
								{
									BPC = m_oStream["BitsPerComponent"] as PDFNumber;
								}
								int bitsPerComponent = (BPC != null) ? BPC.ValueInt : 8;						
								
								if (pColorSpace != null)
								{
									colorSpace = AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, pColorSpace, decodeArray, bitsPerComponent);
								}

								if (colorSpace == null)
								{
									colorSpace = new DeviceRGB(decodeArray);
								}

								pAllowStripping = (pMask != null && pApplyMask == true) ? false : pAllowStripping;

								if (pMask != null)
								{
									if (pApplyMask == true)
									{
										ApplyColorSpaceMask(colorSpace, pMask);
									}
								}

								if (colorSpace is Indexed)
								{
									pDrawImage = (colorSpace as Indexed).AlternateColorSpace.GetImage(m_oPage, outStream, pPDFContent, m_iWidth, m_iHeight, bitsPerComponent, pAllowStripping, m_bInterpolate);
								}
								else
								{
									pDrawImage = colorSpace.GetImage(m_oPage, outStream, pPDFContent, m_iWidth, m_iHeight, bitsPerComponent, pAllowStripping, m_bInterpolate);
								}
								outStream.Close();

								if (pMask != null && pApplyMask == true)
								{
									pDrawImage = ApplyImageMaskPDFObject(pDrawImage, colorSpace, pMask);
								}
								break;
							case ImageTypeEnum.BitmapMono:
								if (pColorSpace != null)
								{
									colorSpace = AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, pColorSpace, decodeArray, 1);
								}
								if (colorSpace == null)
								{
									colorSpace = new DeviceGray(decodeArray);
								}
								pDrawImage = colorSpace.GetImage(m_oPage, outStream, pPDFContent, m_iWidth, m_iHeight, 1, pAllowStripping, m_bInterpolate);
								outStream.Close();

								if (pMask != null && pApplyMask == true)
								{
									pDrawImage = ApplyImageMaskPDFObject(pDrawImage, colorSpace, pMask);
								}

								break;
							case ImageTypeEnum.Bitmap:
							case ImageTypeEnum.Bitmap_TIFF:
							case ImageTypeEnum.Bitmap_PNG:
							case ImageTypeEnum.Bitmap_ZIP:
								PDFNumber BPC2 = m_oStream["BPC"] as PDFNumber;
								if (BPC2 == null)
								{
									BPC2 = m_oStream["BitsPerComponent"] as PDFNumber;
								}
								int bitsPerComponent2 = (BPC2 != null) ? BPC2.ValueInt : 1;

								pAllowStripping = (pMask != null && pApplyMask == true) ? false : pAllowStripping;

								colorSpace = AColorSpace.FromPDFObject(m_oDoc, m_pDocObject, pColorSpace, decodeArray, bitsPerComponent2);
								if (pMask != null)
								{
									if (pApplyMask == true)
									{
										ApplyColorSpaceMask(colorSpace, pMask);
									}
								}
								pDrawImage = colorSpace.GetImage(m_oPage, outStream, pPDFContent, m_iWidth, m_iHeight, bitsPerComponent2, pAllowStripping, m_bInterpolate);
								outStream.Close();

								if (pMask != null)
								{
									if (pApplyMask == true)
									{
										pDrawImage = ApplyImageMaskPDFObject(pDrawImage, colorSpace, pMask);
									}
								}
								break;
						}
					}
				}

				if (pMaskDrawImage != null && pDrawImage != null)
				{
					if (pApplySMask)
					{
						pDrawImage = ApplyImageMaskADrawImage(m_oPage, pDrawImage, pMaskDrawImage);
					}
				}
				return pDrawImage;
			}
			catch (Exception ex)
			{
				if (pFirstTry)
				{
					return TryGetImage(pApplyMask, pApplySMask, pAllowStripping, false, null);
				}
				
				PDFUtil.Report.Err(ex, "GetImage() Threw Exception");
				return null;
			}
		}

		#endregion
			
		#region SetImage

		/// <summary>
		/// Sets an image in place of this image.  The instance is updated to point to the new ADrawImage.
		/// Internally determines image type and color space, as well as subsampling, compression and 
		/// jpeg quality.
		/// </summary>
		/// <remarks>
		/// The instance will be updated to reflect the new image.  Equivalent to setting pMonoReverse
		/// to false.
		/// </remarks>
		/// <param name="pDrawImage">The Image.</param>
		/// <param name="pName">The Name of the image. May be empty or null for inline images.</param>
		/// <param name="pImageType">The ImageType for the image data.</param>
		/// <param name="pIsMask">True, if the image is a MASK.</param>
		public virtual void SetImage(
			ADrawImage pDrawImage, 
			PDFName pName,
			ImageTypeEnum pImageType,
			bool pIsMask)
		{
			SetImage(pDrawImage, pName, pImageType, null, pIsMask, false, -1, -1, false);
		}

		/// <summary>
		/// Sets an image in place of this image.  The instance is updated to point to the new ADrawImage.
		/// Internally determines image type and color space, as well as subsampling, compression and 
		/// jpeg quality.
		/// </summary>
		/// <remarks>
		/// The instance will be updated to reflect the new image.
		/// </remarks>
		/// <param name="pDrawImage">The Image.</param>
		/// <param name="pName">The Name of the image. May be empty or null for inline images.</param>
		/// <param name="pImageType">The ImageType for the image data.</param>
		/// <param name="pIsMask">True, if the image is a MASK.</param>
		/// <param name="pMonoReverse">If true, inverts the colorspace when setting bitonal images.</param>
		public virtual void SetImage(
			ADrawImage pDrawImage, 
			PDFName pName,
			ImageTypeEnum pImageType,
			bool pIsMask,
			bool pMonoReverse)
		{
			SetImage(pDrawImage, pName, pImageType, null, pIsMask, pMonoReverse, -1, -1, false);
		}
			
		internal virtual void SetImage(
			ADrawImage pDrawImage, 
			PDFName pName,
			ImageTypeEnum pImageType,
			PDFObject pImageColorSpace,
			bool pIsMask)
		{
			SetImage(pDrawImage, pName, pImageType, pImageColorSpace, pIsMask, false, -1, -1, false);
		}

		internal virtual bool SetImageIfSmaller(
			ADrawImage pDrawImage,
			PDFName pName,
			ImageTypeEnum pImageType,
			bool pIsMask,
			int pDPI,
			int pImageQuality)
		{
			return SetImage(pDrawImage, pName, pImageType, null, pIsMask, false, pDPI, pImageQuality, true);
		}

		/// <summary>
		/// Sets an image in place of this image.  The instance is updated to point to the new ADrawImage.
		/// Internally determines image type and color space, as well as subsampling, compression and 
		/// jpeg quality.
		/// </summary>
		/// <remarks>
		/// The instance will be updated to reflect the new image.
		/// </remarks>
		/// <param name="pDrawImage">The Image.</param>
		/// <param name="pName">The Name of the image. May be empty or null for inline images.</param>
		/// <param name="pImageType">The ImageType for the image data.</param>
		/// <param name="pImageColorSpace">Indicates the current colorspace of an image to avoid reallocating an image into another colorspace.
		/// This null values causes the setting of the image to default to "DeviceGray".  This parameter is ignored if the image is a mask.</param>
		/// <param name="pIsMask">True, if the image is a MASK.</param>
		/// <param name="pMonoReverse">Indicates on whether to reverse the colorspace when setting bitonal images.</param>
		/// <param name="pDPI">Int for new DPI size of image. If <= 0, no resampling will be performed.</param>
		/// <param name="pImageQuality">Quality of the jpeg encoding, specify -1 for no override.</param>
		/// <param name="pSkipIfSizeIncreased">(False by default) If true then the Image is replaced only if the resulting
		/// image is smaller than the input image.</param>
		internal virtual bool SetImage(
			ADrawImage pDrawImage,
			PDFName pName,
			ImageTypeEnum pImageType,
			PDFObject pImageColorSpace,
			bool pIsMask,
			bool pMonoReverse,
			int pDPI,
			int pImageQuality,
			bool pSkipIfSizeIncreased = false
			)
		{
			PDFXRef oldxref = m_oDoc.XRefNear(m_oStream.XRef);
            
            if (pDrawImage.Width * pDrawImage.Height < SMALL_PIXEL_COUNT)
            {
                m_eImageType = ImageTypeEnum.Bitmap;
                m_iWidth = pDrawImage.Width;
                m_iHeight = pDrawImage.Height;
                m_oStream["Type"] = new PDFName("XObject");
		        m_oStream["Subtype"] = new PDFName("Image");
                m_oStream["Width"] = new PDFNumber(m_iWidth);
		        m_oStream["Height"] = new PDFNumber(m_iHeight);

                if (pDrawImage.PixelFormatIsGrayscale())
                {
                    m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                    m_oStream["BitsPerComponent"] = new PDFNumber(8);
                }
                else if (pDrawImage.IsMono())
                {
                    m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                    m_oStream["BitsPerComponent"] = new PDFNumber(1);
                }
                else
                {
                    pDrawImage.ConvertPixelFormat(PixelFormat.Format24bppRgb);
                    m_oStream["ColorSpace"] = new PDFName("DeviceRGB");
                    m_oStream["BitsPerComponent"] = new PDFNumber(8);
                }

                m_oStream.Remove("Decode");
                m_oStream.Remove("Alternates");
                
                if (m_iWidth * m_iHeight < TINY_PIXEL_COUNT)
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.NONE, null);
                }
                else
                {
                    m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                }
                
                m_oStream.Compress(m_oDoc, pDrawImage, pDPI, pImageQuality, false);

                if (oldxref == null)
                {
                    if (pName == null)
                    {
                        m_oDoc.AddXRef(m_oStream);
                    }
                    else
                    {
                        m_pDocObject.AddResource("XObject", pName.Value, m_oStream);
                    }
                }

                return true;
            }

            PDFStream oldstream = m_oStream.Clone() as PDFStream;
			ImageTypeEnum oldimagetype = m_eImageType;
			int oldwidth = m_iWidth;
			int oldheight = m_iHeight;
			PDFObject olddecodearms = m_oStream["DecodeParms"];
			

			try
			{
				if (oldxref != null)
				{
					m_oDoc.UndoXRef(oldxref.GetXRefPtr());
				}
				m_oStream.InvalidateCachedImage();

				// 8bpp indexed images requested as bitonal are stored as flate bitmaps instead.
				if (pImageType == ImageTypeEnum.BitmapMono && pDrawImage.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					pImageType = ImageTypeEnum.Bitmap_PNG;
				}
				m_eImageType = pImageType;
				m_iWidth = pDrawImage.Width;
				m_iHeight = pDrawImage.Height;

				m_oStream["Type"] = new PDFName("XObject");
				m_oStream["Subtype"] = new PDFName("Image");
				m_oStream["Width"] = new PDFNumber(m_iWidth);
				m_oStream["Height"] = new PDFNumber(m_iHeight);
				m_oStream["ColorSpace"] = new PDFName("DeviceRGB");

				m_oStream.Remove("Decode");
				m_oStream.Remove("Alternates");
                
                // if an SMask exists then remove its Matte entry.
                ResetSmaskMatte(m_oDoc, m_oStream);

				// If we havent set an image type, we set it now (the reason we do it now is that
				// we need the SetImage infrastructure to be completed or we will cause an infinite loop).
				switch(m_eImageType)
				{
					case ImageTypeEnum.None:
					case ImageTypeEnum.Bitmap:
					case ImageTypeEnum.Bitmap_TIFF:
					case ImageTypeEnum.Bitmap_PNG:
					case ImageTypeEnum.Bitmap_ZIP:
                        switch(pDrawImage.PixelFormat)
                        {
                            case PixelFormat.Format1bppIndexed:
                                m_eImageType = ImageTypeEnum.BitmapMono;
                                m_oStream["BitsPerComponent"] = new PDFNumber(1);
                                break;
                            case PixelFormat.Format24bppRgb:
                            case PixelFormat.Format8bppIndexed:
						        m_eImageType = ImageTypeEnum.Bitmap;
						        m_oStream["BitsPerComponent"] = new PDFNumber(8);
						        break;
                            case PixelFormat.Format32bppArgb:
                                if (pDrawImage as DrawImageTiny != null)
                                {
                                    var pSMask = (pDrawImage as DrawImageTiny).GetSMask();
                                    if (pSMask != null)
                                    {
                                        m_oStream["SMask"] = m_oDoc.CreatePDFImage(m_pDocObject, pSMask, (string)null, ImageTypeEnum.Bitmap, Color.Transparent).GetXRefPtr();
                                    }
                                }
                                m_eImageType = ImageTypeEnum.Bitmap;
                                m_oStream["BitsPerComponent"] = new PDFNumber(8);
                                break;
                        }
                        break;
					case ImageTypeEnum.BitmapMono:
					case ImageTypeEnum.JBIG2:
						m_oStream["BitsPerComponent"] = new PDFNumber(1);
						break;
					case ImageTypeEnum.JPEG:
					case ImageTypeEnum.JPEG2000:
						m_oStream["BitsPerComponent"] = new PDFNumber(8);
						break;
				}
							
				switch(m_eImageType)
				{
					case ImageTypeEnum.JPEG:
					case ImageTypeEnum.JPEG2000:
						if (pDrawImage.PixelFormatIsGrayscale())
						{
							m_oStream["ColorSpace"] = new PDFName("DeviceGray");
						}
						break;
				}

				switch(m_eImageType)
				{
					case ImageTypeEnum.JPEG:
						if (oldimagetype == ImageTypeEnum.JPEG && pImageQuality == -1)
						{ 
                            Int64 ib = (Int64)oldstream.DeCompress().Length;
							Int64 idd=(Int64)(oldwidth * oldheight * 3);
							pImageQuality = (int)((((float)ib / idd)*((float)ib/idd))* 65000);
							if (pImageQuality < 30)
							{
								pImageQuality = 30;
							}
							if (pImageQuality > 100)
							{
								pImageQuality = 100;
							}
						}
						m_oStream.SetFilter(PDFStream.FilterEnum.DCT_FULLNAME, null);
						break;
					case ImageTypeEnum.JPEG2000:
						m_oStream.SetFilter(PDFStream.FilterEnum.JPX_FULLNAME, null);
						break;
					case ImageTypeEnum.JBIG2:
						if (pImageColorSpace != null)
						{
							m_oStream["ColorSpace"] = pImageColorSpace;
						}
						else
						{
							m_oStream["ColorSpace"] = new PDFName("DeviceGray");
						}
						m_oStream.SetFilter(PDFStream.FilterEnum.JBIG2_FULLNAME, null);
                        if (pIsMask)
                        {
                            m_oStream["ImageMask"] = new PDFBool(true);
                        }
						break;
					case ImageTypeEnum.BitmapMono:

						PDFDictionary ccittparams = new PDFDictionary();
						ccittparams["K"] = new PDFNumber(-1);
						ccittparams["Columns"] = new PDFNumber(pDrawImage.Width);
                        if (pDrawImage.IsMono())
                        {
                            if (pImageColorSpace == null)
                            {
                                m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                            }
                            else
                            {
                                m_oStream["ColorSpace"] = pImageColorSpace;
                            }
                        }
                        else
                        {
                            var colorSpace = pDrawImage.ConvertToMonoImageMask(pMonoReverse);
                            if (colorSpace != null)
                            {
                                m_oStream["ColorSpace"] = colorSpace;
                                m_oStream.Remove("ImageMask");
                            }
                            else
                            {
                                if (pImageColorSpace == null)
                                {
                                    m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                                }
                                else
                                {
                                    m_oStream["ColorSpace"] = pImageColorSpace;
                                }
                            }
                        }
                        if (pIsMask)
                        {
                            m_oStream["ImageMask"] = new PDFBool(true);
                        }
						m_oStream.SetFilter(PDFStream.FilterEnum.CCITT_FAX_FULLNAME, ccittparams);
						break;
					case ImageTypeEnum.Bitmap:
					case ImageTypeEnum.Bitmap_TIFF:
					case ImageTypeEnum.Bitmap_PNG:
					case ImageTypeEnum.Bitmap_ZIP:
						PDFDictionary flateparams = new PDFDictionary();
						flateparams["Predictor"] = new PDFNumber(15);
                        if (pDrawImage.PixelFormat == PixelFormat.Format8bppIndexed)
                        {
                            if (pDrawImage.TryParseGrayScale())
                            {
                                m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                            }
                            else
                            {
                                var pColorSpace = pDrawImage.ConvertToMonoImageMask(pMonoReverse);
                                if (pColorSpace != null)
                                {
                                    m_oStream["ColorSpace"] = pColorSpace;
                                    m_oStream.Remove("ImageMask");
                                }
                                else
                                {
                                    m_oStream["ColorSpace"] = new PDFName("DeviceGray");
                                }
                            }
							flateparams["Colors"] = new PDFNumber(1);
						}
						else
						{
							flateparams["Colors"] = new PDFNumber(3);
						}
						flateparams["Columns"] = new PDFNumber(pDrawImage.Width);
						m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, flateparams);
						break;
				}

				bool success = m_oStream.Compress(m_oDoc, pDrawImage, pDPI, pImageQuality, pSkipIfSizeIncreased);

				switch(m_eImageType)
				{
					case ImageTypeEnum.BitmapMono:
						if (m_oStream.DeCompress().Length > pDrawImage.Stride * pDrawImage.Height * .5f)
						{

							// Well, it didnt compress as well as we would like... give flate another chance
							PDFDictionary flatedecode = new PDFDictionary();
							flatedecode["Colors"] = new PDFNumber(1);
							flatedecode["Columns"] = new PDFNumber(pDrawImage.Width);
							flatedecode["BitsPerComponent"] = new PDFNumber(1);
							m_oStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, flatedecode);
							success |= m_oStream.Compress(m_oDoc, pDrawImage, pDPI, pImageQuality, pSkipIfSizeIncreased);
						}
						break;
				}


				if (success == false)
				{
					// restore to old settings
					m_eImageType = oldimagetype;
					m_iWidth = oldwidth;
					m_iHeight = oldheight;

					if (olddecodearms == null)
					{
						PDFObject tmpobj = m_oStream["DecodeParms"];
						if (tmpobj != null)
						{
							m_oStream.Remove("DecodeParms");
						}
					}
					else
					{
						m_oStream["DecodeParms"] = olddecodearms;
					}
					m_oStream.Update(oldstream, true);
				}

				if (oldxref == null)
				{
					if (pName == null)
					{
						m_oDoc.AddXRef(m_oStream);
					}
					else
					{			
						m_pDocObject.AddResource("XObject", pName.Value, m_oStream);
					}
				}
                return success;
            }
            catch(Exception ex)
            {
                // restore to old settings
			    m_eImageType = oldimagetype;
			    m_iWidth = oldwidth;
			    m_iHeight = oldheight;

                if (olddecodearms == null)
				{
					PDFObject tmpobj = m_oStream["DecodeParms"];
					if (tmpobj != null)
					{
						m_oStream.Remove("DecodeParms");
					}
				}
				else
				{
					m_oStream["DecodeParms"] = olddecodearms;
				}
				m_oStream.Update(oldstream, true);
			    if (oldxref == null)
			    {
					if (pName == null)
					{
						m_oDoc.AddXRef(m_oStream);
					}
					else
					{			
						m_pDocObject.AddResource("XObject", pName.Value, m_oStream);
					}
			    }

                PDFUtil.Report.Err(ex, "SetImage() Threw Exception");
                return false;
            }
        }

		#endregion

		internal void ApplyColorSpaceMask(AColorSpace pColorSpace, PDFObject pMask)
		{
			if (pMask is PDFArray && pColorSpace is Indexed)
			{
				(pColorSpace as Indexed).ChangeColorTable(pMask as PDFArray);
			}
		}

		/// <summary>
		/// Applies an image mask (singular array mask or a stencil mask) to a PDFObject,
		/// <see cref="ProcessColorKeyMask(AColorSpace, PDFArray)"/>
		/// </summary>
		/// <param name="pDrawImage">The image to consume.</param>
		/// <param name="pColorSpace">The ColorSpace of the Image being consumed.</param>
		/// <param name="pMask">Either a PDFStream or PDFArray (singular array mask only).</param>
		internal ADrawImage ApplyImageMaskPDFObject(ADrawImage pDrawImage, AColorSpace pColorSpace, PDFObject pMask)
		{
			if (pMask is PDFArray && pColorSpace != null)
			{
				HashSet<int> mask = this.ProcessColorKeyMask(pColorSpace, pMask as PDFArray);
				pDrawImage.ApplyMaskColors(mask);
			}
			else if (pMask is PDFStream)
			{
				PDFObject pImageMask = (pMask as PDFStream)["ImageMask"];
				if ((pImageMask == null ||
					((pImageMask as PDFBool).Value) == false))
				{
					PDFUtil.Report.Msg("Image\\Mask", "Mask not monochrome!!");
				}
				PDFImage maskImage = new PDFImage(m_oPage, m_pDocObject, pMask as PDFStream);
				ApplyImageMask(pDrawImage, maskImage, Color.Black);
			}
			else
			{
				PDFUtil.Report.Msg("Image\\Mask", "Not a Stream: " + pMask.GetType().ToString());
			}
			return pDrawImage;
		}

		private ADrawImage ApplyImageMaskADrawImage(Page pPage, ADrawImage pDrawImage, ADrawImage pMaskImage)
		{
			if (pMaskImage == null)
			{
				return null;
			}
            if (pMaskImage.IsMask())
			{
				// Mask Application
				pDrawImage.ApplyImageMask(pMaskImage, Color.White);
				return pDrawImage;
			}
			// Alpha ImageMask Application
			return pDrawImage.ApplySMask(pPage, pMaskImage);
		}

		/// <summary>
		/// Applies an image mask (stencil mask) to a pdfImage
		/// </summary>
		/// <param name="pSrcDrawImage">The image to mask.</param>
		/// <param name="pPDFImageMask">The mask</param>
		/// <param name="pColor">The color to apply</param>
		public void ApplyImageMask(ADrawImage pSrcDrawImage,
			PDFImage pPDFImageMask,
			Color pColor)
		{
			if (pPDFImageMask == null)
			{
				return;
			}

			ADrawImage maskDrawImage = pPDFImageMask.GetImage(false);
			pSrcDrawImage.ApplyImageMask(maskDrawImage, pColor);
		}

		public static HashSet<int> ProcessColorKeyMask(PDFArray pArray, 
			int pChannels)
		{
			HashSet<int> set = new HashSet<int>();

			if (pChannels == 1)
			{
				int start = (int)(pArray[0] as PDFNumber).ValueInt;
				int end = (int)(pArray[1] as PDFNumber).ValueInt;
				if (start < 0
					|| start > 255
					|| end < 0
					|| end > 255
					|| start > end)
				{
					return set;
				}
				byte E;
				for (int i = start; i <= end; i++)
				{
					E = (byte)i;
					set.Add(unchecked((int)0xFF000000 | ((E << 8 | E) << 8 | E)));
				}
				return set;
			}

			int[] tempvalues = new int[3];
			int numpossibilities = 1;
			int[] minvalues = new int[3];
			int[] maxvalues = new int[3];
			for (int j = 0; j < 3; j++)
			{
				minvalues[j] = (pArray[j * 2] as PDFNumber).ValueInt;
				maxvalues[j] = (pArray[j * 2 + 1] as PDFNumber).ValueInt;
				if (minvalues[j] < 0
					|| minvalues[j] > 255
					|| maxvalues[j] < 0
					|| maxvalues[j] > 255
					|| minvalues[j] > maxvalues[j])
				{
					return set;
				}
				tempvalues[j] = minvalues[j];
				numpossibilities *= (maxvalues[j] - minvalues[j] + 1);
			}
			int k;
			for (int i = 0; i < numpossibilities; i++)
			{
				set.Add((int)(0xFF000000
					| (((byte)tempvalues[0] << 8 | (byte)tempvalues[1]) << 8 | (byte)tempvalues[2])));
				for (k = 0; k < 3; k++)
				{
					tempvalues[k]++;
					if (tempvalues[k] <= maxvalues[k])
					{
						break;
					}
					tempvalues[k] = minvalues[k];
				}
			}
			return set;
		}

		public HashSet<int> ProcessColorKeyMask(AColorSpace pColorSpace, PDFArray pArray)
		{
			HashSet<int> set = new HashSet<int>();

			int channels = pColorSpace.ComponentCount;
			int[] tempvalues = new int[channels];
			float[] tmp = new float[channels];
			int numpossibilities = 1;
			int[] minvalues = new int[channels];
			int[] maxvalues = new int[channels];
			for (int j = 0; j < channels; j++)
			{
				minvalues[j] = (int)(pArray[j * 2] as PDFNumber).ValueInt;
				maxvalues[j] = (int)(pArray[j * 2 + 1] as PDFNumber).ValueInt;
				if (minvalues[j] < 0
					|| minvalues[j] > 255
					|| maxvalues[j] < 0
					|| maxvalues[j] > 255
					|| minvalues[j] > maxvalues[j])
				{
					return set;
				}
				tempvalues[j] = minvalues[j];
				numpossibilities *= (maxvalues[j] - minvalues[j] + 1);
			}
			if (pColorSpace.IsSimpleColorSpace)
			{
				int k;
				for (int i = 0; i < numpossibilities; i++)
				{
					set.Add(pColorSpace.ParseColorSimpleInt(tempvalues));
					for (k = 0; k < channels; k++)
					{
						tempvalues[k]++;
						if (tempvalues[k] <= maxvalues[k])
						{
							break;
						}
						tempvalues[k] = minvalues[k];
					}
				}
			}
			else
			{
				float divisor = ((pColorSpace is DradeZa.PDFGraphics.ColorSpace.Indexed)
						? 1 : 0.003921569f);
				int j;
				for (int i = 0; i < numpossibilities; i++)
				{
					for (j = 0; j < channels; j++)
					{
						tmp[j] = tempvalues[j] * divisor;
					}
					set.Add(pColorSpace.ParseColorInt(tmp));
					for (j = 0; j < channels; j++)
					{
						tempvalues[j]++;
						if (tempvalues[j] <= maxvalues[j])
						{
							break;
						}
						tempvalues[j] = minvalues[j];
					}
				}
			}
			return set;
		}

		/// <summary>
		/// Returns an ADrawImage of the indicated with and height 
		/// </summary>
		/// <remarks>
		/// The image is filled with hot pink so that an image that failed to load is easy to spot.
		/// </remarks>
		/// <param name="width">The new width</param>
		/// <param name="height">The new height</param>
		/// <returns>The pink image</returns>
		internal static unsafe ADrawImage GetPinkRectangleDrawImage(int width, int height)
		{
			PDFUtil.Report.Msg("Image\\Problem", "Pink Rectangle Drawn!");
			DrawImageNormal2 res = new DrawImageNormal2(width, height, PixelFormat.Format24bppRgb);
			try
			{
				fixed (byte* initialAddress = res.LockBits(PixelFormat.Format24bppRgb))
				{
					Bitmap temp = res.GetBitmap(new IntPtr(initialAddress));
					Graphics graphics = Graphics.FromImage(temp);
					graphics.Clear(Color.HotPink);
					graphics.Dispose();
					temp.Dispose();
				}
			}
			finally
			{
				res.UnlockBits();
			}
			return res;
		}

		#region Helpers

		/// <summary>
		/// Gets if the given image is a stencil mask
		/// </summary>
		/// <remarks>
		/// Hasn't been validated against the spec in several years
		/// </remarks>
		/// <returns>True if the image has one bit per component, otherwise false</returns>
		internal static bool IsMask(PDFDictionary pDictionary)
		{
			PDFNumber tmp = pDictionary["BitsPerComponent"] as PDFNumber;
			if (tmp == null)
			{
				tmp = pDictionary["BPC"] as PDFNumber;
			}
			return (tmp != null) && (tmp.ValueInt == 1);
		}

		/// <summary>
		/// Tries to convert a image mask (2 color replacement map) into a color key map
		/// </summary>
		/// <param name="pBackup1">The first color</param>
		/// <param name="pBackup2">The second color</param>
		/// <returns>Whether the conversion succeeded</returns>
		internal bool TryMergeStencilMask(Color pBackup1, Color pBackup2)
		{
			PDFBool im = m_oStream["ImageMask"] as PDFBool;
			if (im != null && im.Value)
			{
				return false;
			}
			im = m_oStream["IM"] as PDFBool;
			if (im != null && im.Value)
			{
				bool invert = false;
				PDFArray decode = m_oStream["D"] as PDFArray;
				if (decode != null)
				{
					invert = (decode[0] as PDFNumber).ValueInt == 1;
				}
				// We are not allowed to execute the image mask if and only if the mask will be rendered transparent
				if ((pBackup1.ToArgb() == -1 &&
					pBackup2.ToArgb() == unchecked((int)0xFF000000) &&
					invert == false) ||
					(pBackup2.ToArgb() == -1 &&
					pBackup1.ToArgb() == unchecked((int)0xFF000000) &&
					invert != false))
				{
					// The mask is already being specified correctly
					PDFArray newDecode = new PDFArray();
					newDecode.Add(new PDFNumber(1));
					newDecode.Add(new PDFNumber(0));
					m_oStream["D"] = newDecode;
				}
				else if (pBackup1.ToArgb() != -1 ||
						pBackup2.ToArgb() != unchecked((int)0xFF000000) ||
						pBackup2.ToArgb() != -1 ||
						pBackup1.ToArgb() != unchecked((int)0xFF000000))
				{
					// Redefine the image mask in color key mask form
					m_oStream.Remove("D");
					PDFArray tmp = new PDFArray();
					tmp.Add(new PDFName("I", false));
					tmp.Add(new PDFName("RGB", false));
					tmp.Add(new PDFNumber(1));
					int blue, green, red;
					StringBuilder data = new StringBuilder();
					int[] argb = new int[] { pBackup1.ToArgb(), pBackup2.ToArgb() };
					foreach (int color in argb)
					{
						blue = color & 0xFF;
						green = (color >> 8) & 0xFF;
						red = (color >> 16) & 0xFF;
						data.Append((char)red);
						data.Append((char)green);
						data.Append((char)blue);
					}
					PDFString output = new PDFString(data.ToString(), PDFStringEncodeEnum.NONE);
					output.EncodeEnum = PDFStringEncodeEnum.HEX;
					tmp.Add(output);
					m_oStream["CS"] = tmp;
				}
				if (!m_oStream.Contains("CS"))
				{
					m_oStream["CS"] = new PDFName("G", false);
				}
				m_oStream.Remove("IM");
				return true;
			}
			return false;
		}

		private bool CurrentColorSpaceRawParse()
		{
			PDFObject pColorSpace = m_oStream["CS"];

			if (pColorSpace == null)
			{
				pColorSpace = m_oStream["ColorSpace"];
			}
			return AColorSpace.IsRawParse(m_oDoc, pColorSpace);
		}

		private bool CurrentColorSpaceIsIndexed()
		{
			PDFObject pColorSpace = m_oStream["CS"];

			if (pColorSpace == null)
			{
				pColorSpace = m_oStream["ColorSpace"];
			}

			return AColorSpace.IsIndexed(m_oDoc, pColorSpace);
		}

		private bool CurrentColorSpaceIsGrayScale()
		{
			PDFObject pColorSpace = m_oStream["CS"];
			if (pColorSpace == null)
			{
				pColorSpace = m_oStream["ColorSpace"];
			}

			return AColorSpace.IsGrayScale(m_oDoc, pColorSpace);
		}

		internal void SetMaskColors(Color pColor, float pColorThreshold)
		{
			if (pColor.ToArgb() != Color.Transparent.ToArgb())
			{
				bool isMono = m_eImageType == ImageTypeEnum.BitmapMono;
				bool isRaw = CurrentColorSpaceRawParse();
				if (isMono)
				{
					pColorThreshold = 0;
				}
				// Create a Decode PDFArray that contains a range of values that should be cut out of the image.
				int threshold = (int)(pColorThreshold * 255);
				PDFArray arr = new PDFArray();
				if (isMono || isRaw)
				{
					int min = Math.Max(pColor.R - threshold, 0);
					int max = Math.Min(pColor.R + threshold, 255);
					arr.Add(new PDFNumber(min));
					arr.Add(new PDFNumber(max));
				}
				else if (CurrentColorSpaceIsIndexed())
				{
					DrawImageTiny stream = GetImage(false, false) as DrawImageTiny;
					if (stream != null)
					{
						int[] palette = stream.PaletteEntriesGet();
						stream.Dispose();
						int argb = pColor.ToArgb();
						int col = -1;
						for (int i = 0; i < palette.Length; i++)
						{
							if (palette[i] == argb)
							{
								col = i;
								break;
							}
						}
						if (col > -1)
						{
							int min = Math.Max(col, 0);
							int max = Math.Min(col, 255);
							arr.Add(new PDFNumber(min));
							arr.Add(new PDFNumber(max));
						}
					}
				}
				else
				{
					if (CurrentColorSpaceIsGrayScale())
					{
						// We have to change color spaces to cut out transparency from DeviceRGB
						var image = GetImage(false);
						if (this is PDFInlineImage)
						{
							SetImage(image, null, m_eImageType, new PDFName("RGB"), false);
						}
						else
						{
							SetImage(image, null, m_eImageType, new PDFName("DeviceRGB"), false);
						}
					}
					int redmin = Math.Max(pColor.R - threshold, 0);
					int redmax = Math.Min(pColor.R + threshold, 255);
					int greenmin = Math.Max(pColor.G - threshold, 0);
					int greenmax = Math.Min(pColor.G + threshold, 255);
					int bluemin = Math.Max(pColor.B - threshold, 0);
					int bluemax = Math.Min(pColor.B + threshold, 255);
					arr.Add(new PDFNumber(redmin));
					arr.Add(new PDFNumber(redmax));
					arr.Add(new PDFNumber(greenmin));
					arr.Add(new PDFNumber(greenmax));
					arr.Add(new PDFNumber(bluemin));
					arr.Add(new PDFNumber(bluemax));
				}
				if (arr.Length > 0)
				{
					MaskColor = arr;
				}
			}
		}

		/// <summary>
		/// Calculates the effective DPI of Image within Rectangular region defined by
		/// pMatrix.  In addition, determines preferred ImageType based on Width, Height,
		/// and pixel area.
		/// </summary>
		/// <param name="pMatrix">A matrix representing the RECT the image will occupy.</param>
		/// <remarks>
		/// It does not consider the scaling that will be performed to represent the image at different
		/// DPIs.
		/// Assumes (unit square Region) * pMatrix = Region on page
		/// </remarks>
		internal float CalculateCurrentDPI(Matrix pMatrix, out float pInCurrentArea, out ImageTypeEnum pImageType)
		{
			pImageType = m_eImageType;
			if (m_iHeight == 0 || m_iWidth == 0)
			{
				Parse();
			}
			PointF[] points = new[] { PointF.Empty, new PointF(1, 0), new PointF(0, 1) };
			pMatrix.TransformPoints(points);
			float LineLengthX = Math.Abs(GraphicUtil.LineLength(points[0], points[1]) / 72); // Width in inches
			float LineLengthY = Math.Abs(GraphicUtil.LineLength(points[0], points[2]) / 72); // Height in inches
			pInCurrentArea = LineLengthX * LineLengthY;

			int height = m_iHeight;
			int width = m_iWidth;
			PDFImage pMaskImage = MaskPDFImage;
			if (pMaskImage == null)
			{
				pMaskImage = SMaskPDFImage;
			}
			if (pMaskImage != null)
			{
				pMaskImage.Parse();
				width = Math.Max(pMaskImage.Width, width);
				height = Math.Max(pMaskImage.Height, height);
			}
			float DpiX = (LineLengthX > 0 && width > 0 ? (width / LineLengthX) : -1);
			float DpiY = (LineLengthY > 0 && height > 0 ? (height / LineLengthY) : -1);
			pImageType = m_oStream.GetImageType(m_oDoc);
			return Math.Max(DpiX, DpiY);
		}

		internal static AColorSpace GetColorSpace(Document pDoc, PDFStream pStream)
		{
			PDFNumber bpc = pStream["BPC"] as PDFNumber;
			if (bpc == null)
			{
				bpc = pStream["BitsPerComponent"] as PDFNumber;
			}
			int bitsPerComponent = -1;
			if (bpc != null)
			{
				bitsPerComponent = (int)bpc.ValueInt;
			}

			PDFObject imagemask = pStream["ImageMask"];
			if (imagemask != null && imagemask is PDFBool && (imagemask as PDFBool).Value)
			{
				return new DeviceGray(bitsPerComponent == -1 ? 1 : bitsPerComponent);
			}
			else
			{
				PDFObject cs = pStream["CS"];
				if (cs == null)
				{
					cs = pStream["ColorSpace"];
				}
				cs = pDoc.Dereference(cs);
				PDFArray decodeArray = pStream["D"] as PDFArray;
				if (decodeArray == null)
				{
					decodeArray = pStream["Decode"] as PDFArray;
				}
				return AColorSpace.FromPDFObject(pDoc, null, cs, decodeArray, bitsPerComponent == -1 ? 8 : bitsPerComponent);
			}
		}

		internal static bool RemoveStreamSmask(Document pDocument, PDFStream pStream)
		{
			if (pStream != null)
			{
				if (pStream.Contains("SMask"))
				{
					pDocument.MarkXREFForUpdate(pStream);
					pStream.Remove("SMask");
				}
			}
			return false;
		}

		internal static void ResetSmaskMatte(Document pDocument, PDFStream pStream)
		{
			if (pStream != null)
			{
				if (pStream.Contains("SMask"))
				{
					PDFStream smask = pDocument.Dereference(pStream["SMask"]) as PDFStream;
					if (smask != null)
					{
						if (smask.Contains("Matte"))
						{
							pDocument.MarkXREFForUpdate(smask);
							smask.Remove("Matte");
						}
					}
				}
			}
		}

		internal static bool RemoveIntent(Document pDocument, PDFStream pStream, bool pBool)
		{
			if (pStream != null)
			{
				if (pStream.Contains("Intent"))
				{
					PDFName intent = pStream["Intent"] as PDFName;
					if (intent != null)
					{
						switch (intent.Value)
						{
							case "AbsoluteColorimetric":
							case "RelitiveColorimetric":
							case "Saturnation":
							case "Perceptual":
								break;
							default:
								if (pBool)
								{
									pDocument.MarkXREFForUpdate(pStream);
									pStream.Remove("Intent");
									return true;
								}
								else
								{
									return false;
								}
						}
					}
				}
			}
			return true;
		}

		internal static int GetBitsPerComponent(Document pDocument, PDFStream pStream)
		{
			PDFNumber bpc = null;
			if (pStream.Contains("BitsPerComponent"))
			{
				bpc = pDocument.Dereference(pStream["BitsPerComponent"]) as PDFNumber;
			}
			else
			{
				bpc = pDocument.Dereference(pStream["BPC"]) as PDFNumber;
			}
			if (bpc != null)
			{
				return bpc.ValueInt;
			}
			return 8;
		}
		#endregion
	}
}
