/*
 * Converts image formats in both directions between U3D decode types and PDF image formats; any
 * value with no case throws ArgumentOutOfRangeException.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using U3DImageCompressionFormat = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DImageCompressionFormat;

namespace DradeZa.PDFGraphics3D.U3D
{
	public static class Extensions
	{
		public static PDFImageFormat ToPDFImageFormat(this U3DImageCompressionFormat.ImageDecodeType format)
		{
			switch (format)
			{
				case U3DImageCompressionFormat.ImageDecodeType.jpeg:
					return PDFImageFormat.Jpeg;
				case U3DImageCompressionFormat.ImageDecodeType.png:
					return PDFImageFormat.Png;
				// jpeg8 also maps to Jpeg, so converting it back gives jpeg rather than jpeg8.
				case U3DImageCompressionFormat.ImageDecodeType.jpeg8:
					return PDFImageFormat.Jpeg;
				case U3DImageCompressionFormat.ImageDecodeType.tiff:
					return PDFImageFormat.Tiff;
				default:
					throw new ArgumentOutOfRangeException(nameof(format), format, null);
			}
		}

		public static U3DImageCompressionFormat.ImageDecodeType ToImageDecodeType(this PDFImageFormat format)
		{
			switch (format)
			{
				// Bmp and Gif have no U3D case and become png, so a Gif converted there and back
				// comes out as Png.
				case PDFImageFormat.Bmp:
				case PDFImageFormat.Gif:
				case PDFImageFormat.Png:
					return U3DImageCompressionFormat.ImageDecodeType.png;
				case PDFImageFormat.Jpeg:
					return U3DImageCompressionFormat.ImageDecodeType.jpeg;
				case PDFImageFormat.Tiff:
					return U3DImageCompressionFormat.ImageDecodeType.tiff;
				default:
					throw new ArgumentOutOfRangeException(nameof(format), format, null);
			}
		}
	}
}
