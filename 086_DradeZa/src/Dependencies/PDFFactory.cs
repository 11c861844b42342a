/*
 * Supplies the Windows implementations behind the core factory abstractions.
 * WinCoreInternalFactory overrides CoreInternalFactory to build DCT decode streams, copy items and
 * rich-text copy items. For color spaces, shadings and tiling patterns it hands out one lazily
 * created WinColorSpaceFactory per factory instance. Every create method only constructs the
 * concrete type from the arguments it receives, and the lazy color space factory is the only state
 * kept.
 */
using DradeZa.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Filters;
using DradeZa.Security;
using DradeZa.Util;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;

namespace DradeZa.Dependencies
{
	class WinCoreInternalFactory : CoreInternalFactory
	{

		public WinCoreInternalFactory()
		{
			
		}

		public override IColorspaceFactory GetColorSpaceFactory()
		{
			// The Lazy builds the WinColorSpaceFactory on the first call, and every later call on
			// this factory object returns that same instance.
			return m_oWinColorSpaceFactory.Value;
		}

		public override AFilterDCT.ADCTDecodeStream CreateDCTDecodeStream(Stream pStream)
		{
			return new DCTDecodeStream(pStream);
		}

		public override ICopyItem CreateCopyItem(DradeZa.Page page)
		{
			return new CopyItem(page);
		}

		public override Fonts.RichText.IRichTextCopyItem CreateRichTextCopyItem(System.Collections.Generic.List<System.Collections.Generic.List<Fonts.RichText.RTChar>> groups)
		{
			// A null groups list selects the parameterless RichTextCopyItem constructor rather
			// than passing null on.
			if (groups == null)
			{
				return new RichTextCopyItem();
			}
			else
			{
				return new RichTextCopyItem(groups);
			}
		}

		public override Fonts.RichText.IRichTextCopyItemItem CreateRichTextCopyItemItem(string text)
		{
			return new RichTextCopyItem.RichTextCopyItemItem(text);
		}

		/// <summary>
		/// Lazy&lt;T&gt; created with only a factory delegate is thread-safe by default, so
		/// concurrent first calls still produce a single WinColorSpaceFactory.
		/// </summary>
		private Lazy<WinColorSpaceFactory> m_oWinColorSpaceFactory = new Lazy<WinColorSpaceFactory>(() => { return new WinColorSpaceFactory(); });
	}

	/// <summary>
	/// Each method forwards its arguments unchanged to the constructor of the matching color space,
	/// shading or pattern type, and the three device color spaces take no arguments.
	/// </summary>
	class WinColorSpaceFactory : IColorspaceFactory
	{
		public CIECalGray CreateCIECalGray(PDFDictionary pDict)
		{
			return new CIECalGray(pDict);
		}

		public CIECalRGB CreateCIECalRGB(PDFDictionary pDict)
		{
			return new CIECalRGB(pDict);
		}

		public CIELab CreateCIELab(PDFDictionary pDict)
		{
			return new CIELab(pDict);
		}

		public DeviceCMYK CreateDeviceCMYK()
		{
			return new DeviceCMYK();
		}

		public DeviceGray CreateDeviceGray()
		{
			return new DeviceGray();
		}

		public DeviceN CreateDeviceN(IXRefPtrResolver pPtrResolver, PDFArray pArray)
		{
			return new DeviceN(pPtrResolver, pArray);
		}

		public DeviceRGB CreateDeviceRGB()
		{
			return new DeviceRGB();
		}

		public ICCBased CreateICCBased(IXRefPtrResolver pPtrResolver, PDFDictionary pDict)
		{
			return new ICCBased(pPtrResolver, pDict);
		}

		public Indexed CreateIndexed(IXRefPtrResolver pPtrResolver, PDFArray pArray)
		{
			return new Indexed(pPtrResolver, pArray);
		}

		public Separation CreateSeparation(IXRefPtrResolver pPtrResolver, PDFArray pArray)
		{
			return new Separation(pPtrResolver, pArray);
		}

		public ShadingAxial CreateShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
		{
			return new ShadingAxial(pPtrResolver, pResourceResolver, pDict, pStream);
		}

		public ShadingRadial CreateShadingRadial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFDictionary pDict, PDFStream pStream)
		{
			return new ShadingRadial(pPtrResolver, pResourceResolver, pDict, pStream);
		}

		/// <summary>
		/// pReleaseStream is passed straight through, and PatternTiling alone decides what it does.
		/// </summary>
		public PatternTiling CreateTilingPattern(CSPattern pCSPattern, DocObject pDocObj, PDFObject pObj, bool pReleaseStream)
		{
			return new PatternTiling(pCSPattern, pDocObj, pObj, pReleaseStream);
		}
	}
}
