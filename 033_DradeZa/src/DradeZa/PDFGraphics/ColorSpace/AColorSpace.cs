/*
 * Base for color-space classes that turn PDF color operands and image samples into GDI+ colors and
 * bitmaps. Static factories read a color-space name or array, follow names through the DocObject's
 * ColorSpace resources with ᐁ, and build the matching subclass. Sibling helpers classify or
 * rewrite the same objects without building one. Decoding needs InitializeDecode or
 * InitializeSimple to fill m_fDecodeConsts first; DecodeComponent and Interpolate1bit then map raw
 * samples through m_fDecodeArray. CIE support converts XYZ to packed ARGB through a fixed matrix
 * and a lazily built gamma table.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.ColorSpace
{
	internal abstract class AColorSpace
	{
		/// <summary>
		/// Packed colors are ARGB in a signed int: -16777216 is 0xFF000000, the alpha byte, and
		/// 16777215 is 0x00FFFFFF, the color bytes; white has every bit set and transparent is
		/// white RGB with alpha 0.
		/// </summary>
		public const int MASK_ALPHA_INT = -16777216;

		public const int MASK_COLOR_INT = 16777215;

		public const int COLOR_WHITE = -1;

		public const int COLOR_BLACK = -16777216;

		public const int COLOR_TRANSPARENT = 16777215;

		/// <summary>
		/// Equals 1 &lt;&lt; 24, the weight of one alpha unit.
		/// </summary>
		public const int ALPHA_SHIFT_INT = 16777216;

		protected int m_iComponentCount;

		protected int m_iBitsPerComponent;

		/// <summary>
		/// Minimum and maximum pairs, as in a PDF Decode array; component i uses entries 2i and
		/// 2i+1.
		/// </summary>
		protected float[] m_fDecodeArray;

		/// <summary>
		/// Step added per raw sample unit for each component.
		/// </summary>
		protected float[] m_fDecodeConsts;

		/// <summary>
		/// Set to true only by a successful IsSimple call; nothing here resets it.
		/// </summary>
		protected bool m_bSimple;

		private static float[] s_XyzToRgb;

		/// <summary>
		/// Built on first use by LinearToByte; entry i is (i/255) raised to 2.199.
		/// </summary>
		private static float[] s_GammaTable;

		public abstract string Name
		{
			get;
		}

		static AColorSpace()
		{
			AColorSpace.s_XyzToRgb = new float[] { 3.24079f, -1.53715f, -0.498535f, -0.969256f, 1.875992f, 0.041556f, 0.055648f, -0.204043f, 1.057311f };
			AColorSpace.s_GammaTable = null;
		}

		/// <summary>
		/// pDecodeArray is kept when pArray is null or shorter than it; otherwise every pArray
		/// element is read as a PDFNumber. Example: a 4-entry pDecodeArray with a 2-entry pArray
		/// keeps the 4 entries.
		/// </summary>
		public AColorSpace(PDFArray pArray, float[] pDecodeArray)
		{
			if ((pArray == null ? true : pDecodeArray != null && pArray.Length < pDecodeArray.Length))
			{
				this.m_fDecodeArray = pDecodeArray;
				return;
			}
			this.m_fDecodeArray = new float[pArray.Length];
			for (int i = 0; i < pArray.Length; i++)
			{
				this.m_fDecodeArray[i] = (pArray[i] as PDFNumber).ValueFloat;
			}
		}

		/// <summary>
		/// Inverts the gamma table by binary search: from 128 with step 64 it moves up when the
		/// entry is at most pValue and down otherwise, halving the step until 0, so seven
		/// comparisons pick the byte. For pValue 1 every step moves up, giving 255.
		/// </summary>
		private byte LinearToByte(float pValue)
		{
			int num;
			if (AColorSpace.s_GammaTable == null)
			{
				AColorSpace.s_GammaTable = new float[256];
				for (num = 0; num < 256; num++)
				{
					AColorSpace.s_GammaTable[num] = (float)Math.Pow((double)((float)num / 255f), 2.198999881744385);
				}
			}
			byte num1 = 128;
			byte num2 = 64;
			do
			{
				if (AColorSpace.s_GammaTable[num1] <= pValue)
				{
					num1 = (byte)(num1 + num2);
				}
				else
				{
					num1 = (byte)(num1 - num2);
				}
				num2 = (byte)(num2 >> 1);
			}
			while (num2 != 0);
			return num1;
		}

		/// <summary>
		/// Expects channels in 0..255, since larger values spill into the next channel; 10, 20, 30
		/// gives 0xFF0A141E.
		/// </summary>
		public static int BuildArgb(int pRed, int pGreen, int pBlue)
		{
			return (pRed << 8 | pGreen) << 8 | pBlue | -16777216;
		}

		/// <summary>
		/// Sums the four absolute channel differences and requires the sum strictly below
		/// pAllowedDelta, so a delta of 0 never matches.
		/// </summary>
		public static bool CloseTo(Color pColor1, Color pColor2, int pAllowedDelta)
		{
			int num = Math.Abs(pColor1.R - pColor2.R);
			num += Math.Abs(pColor1.G - pColor2.G);
			num += Math.Abs(pColor1.B - pColor2.B);
			num += Math.Abs(pColor1.A - pColor2.A);
			return num < pAllowedDelta;
		}

		/// <summary>
		/// A name matches as G or DeviceGray; an array matches only when its first element is the
		/// name DeviceGray. Null and other object types give false.
		/// </summary>
		internal static bool IsDeviceGray(Document pDoc, PDFObject pColorSpaceObj)
		{
			bool flag;
			if (pColorSpaceObj == null)
			{
				flag = false;
			}
			else
			{
				pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
				if (!(pColorSpaceObj is PDFName))
				{
					PDFArray pDFArray = pColorSpaceObj as PDFArray;
					if (pDFArray != null && (pDFArray[0] as PDFName) != null)
					{
						string value = (pDFArray[0] as PDFName).Value;
						if (value == "DeviceGray")
						{
							flag = true;
							return flag;
						}
					}
					flag = false;
				}
				else
				{
					string str = (pColorSpaceObj as PDFName).Value;
					string str1 = str;
					if (str != null)
					{
						if ((str1 == "G" ? false : !(str1 == "DeviceGray")))
						{
							flag = false;
						}
						else
						{
							flag = true;
						}
					}
					else
					{
						flag = false;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Same test as IsDeviceGray, but arrays also accept the short name I.
		/// </summary>
		internal static bool IsIndexed(Document pDoc, PDFObject pColorSpaceObj)
		{
			bool flag;
			if (pColorSpaceObj == null)
			{
				flag = false;
			}
			else
			{
				pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
				if (!(pColorSpaceObj is PDFName))
				{
					PDFArray pDFArray = pColorSpaceObj as PDFArray;
					if (pDFArray != null && (pDFArray[0] as PDFName) != null)
					{
						string value = (pDFArray[0] as PDFName).Value;
						if (value == "I" || value == "Indexed")
						{
							flag = true;
							return flag;
						}
					}
					flag = false;
				}
				else
				{
					string str = (pColorSpaceObj as PDFName).Value;
					string str1 = str;
					if (str != null)
					{
						if ((str1 == "I" ? false : !(str1 == "Indexed")))
						{
							flag = false;
						}
						else
						{
							flag = true;
						}
					}
					else
					{
						flag = false;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Names match as CMYK or DeviceCMYK; arrays must start with the full DeviceCMYK.
		/// </summary>
		internal static bool IsDeviceCMYK(Document pDoc, PDFObject pColorSpaceObj)
		{
			bool flag;
			if (pColorSpaceObj == null)
			{
				flag = false;
			}
			else
			{
				pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
				if (!(pColorSpaceObj is PDFName))
				{
					PDFArray pDFArray = pColorSpaceObj as PDFArray;
					if (pDFArray != null && (pDFArray[0] as PDFName) != null)
					{
						string value = (pDFArray[0] as PDFName).Value;
						if (value == "DeviceCMYK")
						{
							flag = true;
							return flag;
						}
					}
					flag = false;
				}
				else
				{
					string str = (pColorSpaceObj as PDFName).Value;
					string str1 = str;
					if (str != null)
					{
						if ((str1 == "CMYK" ? false : !(str1 == "DeviceCMYK")))
						{
							flag = false;
						}
						else
						{
							flag = true;
						}
					}
					else
					{
						flag = false;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Device names and Pattern are built directly, DeviceGray always at 8 bits.
		/// </summary>
		public static AColorSpace FromPDFName(Document pDoc, DocObject pDocObj, PDFName pColorSpaceName)
		{
			AColorSpace aColorSpace;
			if (pColorSpaceName != null)
			{
				string value = pColorSpaceName.Value;
				string str = value;
				if (value != null)
				{
					if (str == "DeviceGray")
					{
						aColorSpace = new DeviceGray(8);
						return aColorSpace;
					}
					else
					{
						if (str == "DeviceRGB")
						{
							aColorSpace = new DeviceRGB();
							return aColorSpace;
						}
						else
						{
							if (str == "DeviceCMYK")
							{
								aColorSpace = new DeviceCMYK();
								return aColorSpace;
							}
							else
							{
								if (str == "Pattern")
								{
									aColorSpace = new CSPattern(pDoc, pDocObj, null);
									return aColorSpace;
								}
							}
						}
					}
				}
			}
			// Other names are looked up among the ColorSpace resources: an array is dispatched on
			// its first name, a name recurses, and anything else yields null.
			PDFObject pDFObject = pDocObj.ᐁ("ColorSpace", pColorSpaceName.Value);
			if (!(pDFObject is PDFArray))
			{
				if (pDFObject is PDFName)
				{
					aColorSpace = AColorSpace.FromPDFName(pDoc, pDocObj, pDFObject as PDFName);
				}
				else
				{
					aColorSpace = null;
				}
			}
			else
			{
				PDFArray pDFArray = pDFObject as PDFArray;
				pColorSpaceName = pDFArray[0] as PDFName;
				PDFObject pDFObject1 = null;
				if (pDFArray.Length > 1)
				{
					pDFObject1 = pDoc.ovo(pDFArray[1]);
				}
				PDFDictionary pDFDictionary = pDFObject1 as PDFDictionary;
				// pDFDictionary is null when the array has one element or its second is not a
				// dictionary; Indexed gets 8 bits and no decode array, and an unknown family is
				// reported before null is returned.
				switch (pColorSpaceName.Value)
				{
					case "DeviceGray":
					{
						aColorSpace = new DeviceGray(8);
						return aColorSpace;
					}
					case "DeviceRGB":
					{
						aColorSpace = new DeviceRGB();
						return aColorSpace;
					}
					case "DeviceCMYK":
					{
						aColorSpace = new DeviceCMYK();
						return aColorSpace;
					}
					case "CalRGB":
					{
						aColorSpace = new CIECalRGB(pDFDictionary);
						return aColorSpace;
					}
					case "CalGray":
					{
						aColorSpace = new CIECalGray(pDFDictionary);
						return aColorSpace;
					}
					case "Lab":
					{
						aColorSpace = new CIELab(pDFDictionary);
						return aColorSpace;
					}
					case "ICCBased":
					{
						aColorSpace = new ICCBased(pDoc, pDFDictionary);
						return aColorSpace;
					}
					case "Separation":
					{
						aColorSpace = new Separation(pDoc, pDFArray);
						return aColorSpace;
					}
					case "DeviceN":
					{
						aColorSpace = new DeviceN(pDoc, pDFArray);
						return aColorSpace;
					}
					case "Indexed":
					{
						aColorSpace = new Indexed(pDoc, pDFArray, 8, (PDFArray)null);
						return aColorSpace;
					}
					case "Pattern":
					{
						aColorSpace = new CSPattern(pDoc, pDocObj, pDFArray);
						return aColorSpace;
					}
					default:
					{
						PDFUtil.Report.Msg("ColorSpaces\\Resource", string.Concat("Resource: ", pColorSpaceName.Value));
						break;
					}
				}
				aColorSpace = null;
			}
			return aColorSpace;
		}

		/// <summary>
		/// Unlike FromPDFName, this passes the decode array and bit depth on and accepts G, RGB and
		/// CMYK. An unknown name is resolved through the ColorSpace resources and retried, or
		/// yields null without a report when pDocObj is null.
		/// </summary>
		public static AColorSpace FromPDFObject(Document pDoc, DocObject pDocObj, PDFObject pColorSpaceObj, PDFArray pDecodeArray, int pBitsPerComponent)
		{
			AColorSpace aColorSpace;
			if (pColorSpaceObj == null)
			{
				aColorSpace = null;
			}
			else
			{
				pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
				if (pColorSpaceObj is PDFName)
				{
					switch ((pColorSpaceObj as PDFName).Value)
					{
						case "G":
						case "DeviceGray":
						{
							aColorSpace = new DeviceGray(pDecodeArray);
							return aColorSpace;
						}
						case "RGB":
						case "DeviceRGB":
						{
							aColorSpace = new DeviceRGB(pDecodeArray);
							return aColorSpace;
						}
						case "CMYK":
						case "DeviceCMYK":
						{
							aColorSpace = new DeviceCMYK(pDecodeArray);
							return aColorSpace;
						}
						default:
						{
							if (pDocObj != null)
							{
								PDFObject pDFObject1 = pDocObj.ᐁ("ColorSpace", (pColorSpaceObj as PDFName).Value);
								aColorSpace = AColorSpace.FromPDFObject(pDoc, pDocObj, pDFObject1, pDecodeArray, pBitsPerComponent);
								return aColorSpace;
							}
							break;
						}
					}
					aColorSpace = null;
					return aColorSpace;
				}
				// CIE families take their parameters from the second array element and ICCBased a
				// stream there. Among arrays only Indexed accepts a short name. An unmatched
				// array, one without a leading name, or any other object type falls through to the
				// NotFound report.
				if (pColorSpaceObj is PDFArray)
				{
					PDFArray pDFArray = pColorSpaceObj as PDFArray;
					PDFName item = pDFArray[0] as PDFName;
					if (item != null)
					{
						PDFObject pDFObject = null;
						switch (item.Value)
						{
							case "DeviceGray":
							{
								aColorSpace = new DeviceGray(pDecodeArray);
								return aColorSpace;
							}
							case "DeviceRGB":
							{
								aColorSpace = new DeviceRGB(pDecodeArray);
								return aColorSpace;
							}
							case "DeviceCMYK":
							{
								aColorSpace = new DeviceCMYK(pDecodeArray);
								return aColorSpace;
							}
							case "CalRGB":
							{
								aColorSpace = new CIECalRGB(pDoc.ovo(pDFArray[1]) as PDFDictionary, pDecodeArray);
								return aColorSpace;
							}
							case "Lab":
							{
								aColorSpace = new CIELab(pDoc.ovo(pDFArray[1]) as PDFDictionary, pDecodeArray);
								return aColorSpace;
							}
							case "CalGray":
							{
								aColorSpace = new CIECalGray(pDoc.ovo(pDFArray[1]) as PDFDictionary, pDecodeArray);
								return aColorSpace;
							}
							case "ICCBased":
							{
								pDFObject = pDoc.ovo(pDFArray[1]);
								PDFStream pDFStream = pDFObject as PDFStream;
								aColorSpace = new ICCBased(pDoc, pDFStream, pDecodeArray);
								return aColorSpace;
							}
							case "Separation":
							{
								aColorSpace = new Separation(pDoc, pDFArray, pBitsPerComponent, pDecodeArray);
								return aColorSpace;
							}
							case "DeviceN":
							{
								aColorSpace = new DeviceN(pDoc, pDFArray);
								return aColorSpace;
							}
							case "I":
							case "Indexed":
							{
								aColorSpace = new Indexed(pDoc, pDFArray, pBitsPerComponent, pDecodeArray);
								return aColorSpace;
							}
						}
					}
				}
				PDFUtil.Report.Msg("Image\\ColorSpace", "NotFound!");
				aColorSpace = null;
			}
			return aColorSpace;
		}

		internal static PDFObject NormalizeColorSpaceObject(Document pDoc, DocObject pDocObj, PDFObject pColorSpaceObj)
		{
			PDFObject pDFObject;
			if (pColorSpaceObj == null)
			{
				pDFObject = null;
			}
			else
			{
				pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
				if (pColorSpaceObj is PDFName)
				{
					switch ((pColorSpaceObj as PDFName).Value)
					{
						case "G":
						case "DeviceGray":
						{
							pDFObject = new PDFName("DeviceGray", false);
							return pDFObject;
						}
						case "RGB":
						case "DeviceRGB":
						{
							pDFObject = new PDFName("DeviceRGB", false);
							return pDFObject;
						}
						case "CMYK":
						case "DeviceCMYK":
						{
							pDFObject = new PDFName("DeviceCMYK", false);
							return pDFObject;
						}
						default:
						{
							PDFObject pDFObject2 = pDocObj.ᐁ("ColorSpace", (pColorSpaceObj as PDFName).Value);
							pDFObject = AColorSpace.NormalizeColorSpaceObject(pDoc, pDocObj, pDFObject2);
							return pDFObject;
						}
					}
				}
				if (pColorSpaceObj is PDFArray)
				{
					PDFArray pDFArray = pColorSpaceObj as PDFArray;
					PDFName item = pDFArray[0] as PDFName;
					if (item != null)
					{
						switch (item.Value)
						{
							case "DeviceGray":
							{
								pDFObject = new PDFName("DeviceGray", false);
								return pDFObject;
							}
							case "DeviceRGB":
							{
								pDFObject = new PDFName("DeviceRGB", false);
								return pDFObject;
							}
							case "DeviceCMYK":
							{
								pDFObject = new PDFName("DeviceCMYK", false);
								return pDFObject;
							}
							case "CalRGB":
							case "Lab":
							case "CalGray":
							case "ICCBased":
							case "Separation":
							case "DeviceN":
							{
								pDFObject = pColorSpaceObj.Clone();
								return pDFObject;
							}
							case "I":
							case "Indexed":
							{
								pDFObject = new PDFArray()
								{
									new PDFName("Indexed", false), 
									AColorSpace.NormalizeColorSpaceObject(pDoc, pDocObj, pDFArray[1]), 
									pDFArray[2].Clone(), 
									pDFArray[3].Clone()
								};
								return pDFObject;
							}
						}
					}
				}
				pDFObject = null;
			}
			return pDFObject;
		}

		/// <summary>
		/// True only for Separation, DeviceN and Indexed arrays, including I; names, even resource
		/// names, are not looked up and give false.
		/// </summary>
		public static bool IsDataRaw(Document pDoc, PDFObject pColorSpaceObj)
		{
			if (pColorSpaceObj == null)
			{
				return false;
			}
			pColorSpaceObj = pDoc.ovo(pColorSpaceObj);
			if (pColorSpaceObj is PDFArray)
			{
				PDFArray pDFArray = pColorSpaceObj as PDFArray;
				PDFName item = pDFArray[0] as PDFName;
				if (item != null)
				{
					string value = item.Value;
					if (value != null)
					{
						if (value == "Separation" || value == "DeviceN" || value == "I" || value == "Indexed")
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		public abstract ADrawImage GetImage(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, bool pAllowStripping, bool pInterpolate);

		internal abstract ADrawImage GetImageIndexed(Page pPage, Stream pStream, PDFContent pPDFContent, int pWidth, int pHeight, int pBitsPerComponent, byte[] pLookup, bool pInterpolateColor, bool pAllowStripping, bool pInterpolateImage);

		/// <summary>
		/// 1- and 8-bit indexed bitmaps are written through an 8-bit DeviceGray; every other pixel
		/// format goes through DeviceRGB.
		/// </summary>
		public static Stream GetStreamFromBitmap(ADrawImage pDrawImage, bool pIncludeStrideFiller = true)
		{
			switch (pDrawImage.PixelFormat)
			{
				case PixelFormat.Format1bppIndexed:
				case PixelFormat.Format8bppIndexed:
				{
					DeviceGray deviceGray = new DeviceGray(8);
					return deviceGray.GetStream(pDrawImage, pIncludeStrideFiller);
				}
				case PixelFormat.Format24bppRgb:
				case PixelFormat.Format32bppArgb:
				{
					DeviceRGB deviceRGB = new DeviceRGB();
					return deviceRGB.GetStream(pDrawImage, pIncludeStrideFiller);
				}
				default:
				{
					DeviceRGB deviceRGB1 = new DeviceRGB();
					return deviceRGB1.GetStream(pDrawImage, pIncludeStrideFiller);
				}
			}
		}

		public abstract Color ParseColor(params string[] pComponents);

		public abstract Color ParseColor(params float[] pComponents);

		public abstract int ParseColorInt(params float[] pComponents);

		public abstract int ParseColorSimpleInt(params int[] pComponents);

		/// <summary>
		/// Multiplies XYZ by the row-major 3x3 matrix, one row per output channel, then clamps each
		/// result to 0..1. Each value is gamma-encoded with LinearToByte and the bytes are packed
		/// as opaque ARGB.
		/// </summary>
		protected int XYZ2RGB(float pX, float pY, float pZ)
		{
			float single = pX * AColorSpace.s_XyzToRgb[0] + pY * AColorSpace.s_XyzToRgb[1] + pZ * AColorSpace.s_XyzToRgb[2];
			float single1 = pX * AColorSpace.s_XyzToRgb[3] + pY * AColorSpace.s_XyzToRgb[4] + pZ * AColorSpace.s_XyzToRgb[5];
			float num = pX * AColorSpace.s_XyzToRgb[6] + pY * AColorSpace.s_XyzToRgb[7] + pZ * AColorSpace.s_XyzToRgb[8];
			if (single >= 0f)
			{
				if (single > 1f)
				{
					single = 1f;
				}
			}
			else
			{
				single = 0f;
			}
			if (single1 >= 0f)
			{
				if (single1 > 1f)
				{
					single1 = 1f;
				}
			}
			else
			{
				single1 = 0f;
			}
			if (num >= 0f)
			{
				if (num > 1f)
				{
					num = 1f;
				}
			}
			else
			{
				num = 0f;
			}
			return (this.LinearToByte(single) << 8 | this.LinearToByte(single1)) << 8 | this.LinearToByte(num) | -16777216;
		}

		/// <summary>
		/// The base version returns null, so only subclasses that override it yield data.
		/// </summary>
		public virtual Stream GetStream(ADrawImage pDrawImage, bool pIncludeStrideFiller = true)
		{
			return null;
		}

		/// <summary>
		/// True only at 8 bits when every complete decode pair is exactly 0 and 1; an odd trailing
		/// entry is ignored and an empty array passes. A false result leaves m_bSimple unchanged.
		/// </summary>
		protected bool IsSimple(int pBitsPerComponent)
		{
			bool flag;
			if (pBitsPerComponent != 8)
			{
				flag = false;
			}
			else
			{
				for (int i = 0; i + 1 < this.m_fDecodeArray.Length; i += 2)
				{
					if ((this.m_fDecodeArray[i] != 0f ? false : this.m_fDecodeArray[i + 1] == 1f))
					{
						continue;
					}
					flag = false;
					return flag;
				}
				this.m_bSimple = true;
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// Step is (max - min) / (levels - 1). Levels are 2, 4 and 16 for 1, 2 and 4 bits, 256 for
		/// both 8 and 16 bits, and 1 &lt;&lt; bits otherwise. Example: 4 bits with decode 0 1 gives
		/// 1/15. m_fDecodeArray must hold two entries per component.
		/// </summary>
		internal void InitializeDecode(int pBitsPerComponent, int pComponentCount)
		{
			this.m_iComponentCount = pComponentCount;
			this.m_iBitsPerComponent = pBitsPerComponent;
			this.m_fDecodeConsts = new float[this.m_iComponentCount];
			int pow = pBitsPerComponent;
			float single = 0f;
			switch (pow)
			{
				case 1:
				{
					single = 2f;
					break;
				}
				case 2:
				{
					single = 4f;
					break;
				}
				case 4:
				{
					single = 16f;
					break;
				}
				case 8:
				case 16:
				{
					single = 256f;
					break;
				}
				default:
				{
					single = (float)(1 << pBitsPerComponent);
					break;
				}
			}
			for (int i = 0; i < this.m_iComponentCount; i++)
			{
				this.m_fDecodeConsts[i] = (this.m_fDecodeArray[i * 2 + 1] - this.m_fDecodeArray[i * 2]) / (single - 1f);
			}
		}

		internal virtual void InitializeSimple()
		{
			this.InitializeSimple(this.m_iComponentCount);
		}

		/// <summary>
		/// Fixes every step at 1/255 without reading m_fDecodeArray, which equals decode 0 1 at 8
		/// bits: value 255 maps to 1.
		/// </summary>
		internal virtual void InitializeSimple(int pComponentCount)
		{
			this.m_iComponentCount = pComponentCount;
			this.m_fDecodeConsts = new float[this.m_iComponentCount];
			for (int i = 0; i < this.m_iComponentCount; i++)
			{
				this.m_fDecodeConsts[i] = 0.003921569f;
			}
		}

		/// <summary>
		/// CIELab and DeviceCMYK give false, while Indexed, DeviceN, ICCBased and Separation defer
		/// to their alternate space. Every other type, and null, gives true.
		/// </summary>
		internal static bool IsRgbCompatible(AColorSpace pColorSpace)
		{
			bool flag;
			if (!(pColorSpace is CIELab))
			{
				if (!(pColorSpace is DeviceCMYK))
				{
					if (pColorSpace is Indexed)
					{
						Indexed indexed = pColorSpace as Indexed;
						flag = AColorSpace.IsRgbCompatible(indexed.AlternateColorSpace);
					}
					else
					{
						if (pColorSpace is DeviceN)
						{
							DeviceN deviceN = pColorSpace as DeviceN;
							flag = AColorSpace.IsRgbCompatible(deviceN.AlternateColorSpace);
						}
						else
						{
							if (pColorSpace is ICCBased)
							{
								ICCBased cCBased = pColorSpace as ICCBased;
								flag = AColorSpace.IsRgbCompatible(cCBased.AlternateColorSpace);
							}
							else
							{
								flag = !(pColorSpace is Separation) ? true : AColorSpace.IsRgbCompatible((pColorSpace as Separation).AlternateColorSpace);
							}
						}
					}
					return flag;
				}
			}
			flag = false;
			return flag;
		}

		/// <summary>
		/// Maps a raw sample to min + value * step, scaled to 0..255, clamped and truncated.
		/// Example: 4 bits with decode 1 0 maps value 0 to 255 and value 15 to 0.
		/// </summary>
		internal byte DecodeComponent(int pIndex, int pValue)
		{
			float single = (this.m_fDecodeArray[pIndex * 2] + (float)pValue * this.m_fDecodeConsts[pIndex]) * 255f;
			if (single > 255f)
			{
				return 255;
			}
			if (single < 0f)
			{
				return 0;
			}
			return (byte)single;
		}

		/// <summary>
		/// Same mapping kept in 0..1 and truncated, so only results of 1 or more give 1; at 1 bit
		/// with decode 0 1, sample 1 gives 1.
		/// </summary>
		protected byte Interpolate1bit(int pIndex, int pX)
		{
			float single = this.m_fDecodeArray[pIndex * 2] + (float)pX * this.m_fDecodeConsts[pIndex];
			if (single > 1f)
			{
				return 1;
			}
			if (single < 0f)
			{
				return 0;
			}
			return (byte)single;
		}

		public virtual int ComponentCount
		{
			get
			{
				return this.m_iComponentCount;
			}
		}

		public virtual int BitsPerComponent
		{
			get
			{
				return this.m_iBitsPerComponent;
			}
		}

		/// <summary>
		/// Overwrites every pixel with pColor, writing blue, green then red at three bytes per
		/// pixel from the last row up, so a 24-bit layout is assumed. Failures are reported, not
		/// thrown.
		/// </summary>
		protected unsafe void HightlightImage(int pWidth, int pHeight, BitmapData pBitmapData, System.Drawing.Color pColor)
		{
			try
			{
				int num = pHeight - 1;
				while (num >= 0)
				{
					byte* scan0 = (byte*)pBitmapData.Scan0.ToPointer() + (long)num * pBitmapData.Stride;
					for (int i = 0; i < pWidth; i++)
					{
						scan0[i * 3 + 2] = pColor.R;
						scan0[i * 3 + 1] = pColor.G;
						scan0[i * 3] = pColor.B;
					}
					num--;
				}
			}
			catch (Exception exception)
			{
				PDFUtil.Report.Err(exception, "Internal HighlightImage Failed");
			}
		}

		public bool IsSimpleColorSpace
		{
			get
			{
				return this.m_bSimple;
			}
		}

		/// <summary>
		/// Mirrors the FromPDFName lookup without building anything. True for the name Pattern or a
		/// resource array starting with Pattern, recursion for a resource that is itself a name,
		/// false otherwise.
		/// </summary>
		public static bool IsPattern(Document pDoc, DocObject pDocObj, PDFName pColorSpaceName)
		{
			bool flag;
			if (pColorSpaceName != null)
			{
				string value = pColorSpaceName.Value;
				string str = value;
				if (value != null)
				{
					if (str == "DeviceGray")
					{
						flag = false;
						return flag;
					}
					else
					{
						if (str == "DeviceRGB")
						{
							flag = false;
							return flag;
						}
						else
						{
							if (str == "DeviceCMYK")
							{
								flag = false;
								return flag;
							}
							else
							{
								if (str == "Pattern")
								{
									flag = true;
									return flag;
								}
							}
						}
					}
				}
			}
			PDFObject pDFObject = pDocObj.ᐁ("ColorSpace", pColorSpaceName.Value);
			if (pDFObject is PDFArray)
			{
				PDFArray pDFArray = pDFObject as PDFArray;
				pColorSpaceName = pDFArray[0] as PDFName;
				PDFObject pDFObject1 = null;
				if (pDFArray.Length > 1)
				{
					pDFObject1 = pDoc.ovo(pDFArray[1]);
				}
				if (pColorSpaceName.Value == "Pattern")
				{
					flag = true;
					return flag;
				}
			}
			else if (pDFObject is PDFName)
			{
				flag = AColorSpace.IsPattern(pDoc, pDocObj, pDFObject as PDFName);
				return flag;
			}
			flag = false;
			return flag;
		}

		/// <summary>
		/// An AImageStream whose RowSize equals the buffer length fills it with ReadRow. Otherwise
		/// Read repeats until the buffer is full or Read returns 0. On a short stream or a caught
		/// exception the rest of the buffer keeps its earlier bytes.
		/// </summary>
		protected void ReadImageLine(Stream pStream, byte[] lineBuf)
		{
			int length = lineBuf.Length;
			AImageStream pStream1 = pStream as AImageStream;
			if ((pStream1 == null ? false : pStream1.RowSize == length))
			{
				pStream1.ReadRow(lineBuf);
				return;
			}
			int num = -1;
			int num1 = 0;
			try
			{
				while ((num1 == length ? false : num != 0))
				{
					num = pStream.Read(lineBuf, num1, length - num1);
					num1 += num;
				}
			}
			catch (Exception)
			{
				num = length - num1;
				while (num > 0)
				{
					num--;
					if (lineBuf[num] != 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Fills pCount bytes from pOffset by repeated Read calls; AImageStream inputs throw
		/// InvalidOperationException, so they need the whole-row overload.
		/// </summary>
		protected void ReadImageLine(Stream pStream, byte[] lineBuf, int pOffset, int pCount)
		{
			if (!(pStream is AImageStream))
			{
				int num = -1;
				int num1 = 0;
				try
				{
					while ((num1 == pCount ? false : num != 0))
					{
						num = pStream.Read(lineBuf, num1 + pOffset, pCount - num1);
						num1 += num;
					}
				}
				catch (Exception)
				{
					num = pCount - num1;
					while (num > 0)
					{
						num--;
						if (lineBuf[num] != 0)
						{
							break;
						}
					}
				}
			}
			else
			{
				throw new InvalidOperationException();
			}
		}
	}
}
