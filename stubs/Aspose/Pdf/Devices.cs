// Replacement for Aspose.Pdf.Devices' TIFF device: each page is rendered with the PDF engine DradeZa (PageRenderer),
// brought to the colour depth asked for, and written as one frame of a TIFF file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Aspose.Pdf.Devices
{
    public enum ColorDepth
    {
        Default,
        Format8bpp,
        Format4bpp,
        Format1bpp
    }

    public enum CompressionType
    {
        LZW,
        CCITT4,
        CCITT3,
        RLE,
        None
    }

    public class Resolution
    {
        public Resolution(int value)
        {
            X = value;
            Y = value;
        }

        public int X { get; }

        public int Y { get; }
    }

    public class TiffSettings
    {
        public CompressionType Compression { get; set; } = CompressionType.LZW;

        public ColorDepth Depth { get; set; } = ColorDepth.Default;
    }

    public abstract class DocumentDevice
    {
        /// <summary>Pages fromPage to toPage (from 1) of document written to output.</summary>
        public abstract void Process(Document document, int fromPage, int toPage, Stream output);

        /// <summary>Every page of document written to the file outputFileName.</summary>
        public void Process(Document document, string outputFileName)
        {
            using (var oFile = File.Create(outputFileName))
                Process(document, 1, document.Pages.Count, oFile);
        }
    }

    public class TiffDevice : DocumentDevice
    {
        /// <summary>The 16 colours of the standard 4-bit palette.</summary>
        private static readonly Color[] s_aPalette16 =
        {
            Color.FromArgb(0, 0, 0), Color.FromArgb(128, 0, 0), Color.FromArgb(0, 128, 0), Color.FromArgb(128, 128, 0),
            Color.FromArgb(0, 0, 128), Color.FromArgb(128, 0, 128), Color.FromArgb(0, 128, 128), Color.FromArgb(192, 192, 192),
            Color.FromArgb(128, 128, 128), Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(255, 255, 0),
            Color.FromArgb(0, 0, 255), Color.FromArgb(255, 0, 255), Color.FromArgb(0, 255, 255), Color.FromArgb(255, 255, 255)
        };

        private readonly Resolution m_oResolution;
        private readonly TiffSettings m_oSettings;

        public TiffDevice(Resolution resolution, TiffSettings settings)
        {
            m_oResolution = resolution;
            m_oSettings = settings ?? new TiffSettings();
        }

        public override void Process(Document document, int fromPage, int toPage, Stream output)
        {
            var aPages = new List<Bitmap>();
            try
            {
                for (int i = fromPage; i <= toPage; i++)
                {
                    Bitmap oPage = PageRenderer.Render(document, i, m_oResolution.X);
                    ReduceColors(oPage, m_oSettings.Depth);
                    aPages.Add(oPage);
                }
                WriteTiff(aPages, output);
            }
            finally
            {
                aPages.ForEach(p => p.Dispose());
            }
        }

        /// <summary>8 bpp gives gray, 4 bpp the nearest of 16 colours, 1 bpp black or white; Default keeps the colours.</summary>
        private static void ReduceColors(Bitmap page, ColorDepth depth)
        {
            if (depth == ColorDepth.Default)
                return;
            for (int y = 0; y < page.Height; y++)
            {
                for (int x = 0; x < page.Width; x++)
                {
                    Color c = page.GetPixel(x, y);
                    int nGray = (c.R * 299 + c.G * 587 + c.B * 114) / 1000;
                    Color oNew;
                    if (depth == ColorDepth.Format8bpp)
                        oNew = Color.FromArgb(nGray, nGray, nGray);
                    else if (depth == ColorDepth.Format1bpp)
                        oNew = nGray >= 128 ? Color.White : Color.Black;
                    else
                        oNew = s_aPalette16.OrderBy(p => (p.R - c.R) * (p.R - c.R) + (p.G - c.G) * (p.G - c.G) + (p.B - c.B) * (p.B - c.B)).First();
                    page.SetPixel(x, y, oNew);
                }
            }
        }

        private void WriteTiff(List<Bitmap> pages, Stream output)
        {
            if (pages.Count == 0)
                return;
            ImageCodecInfo oCodec = ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Tiff.Guid);
            EncoderValue eCompression;
            switch (m_oSettings.Compression)
            {
                case CompressionType.CCITT4: eCompression = EncoderValue.CompressionCCITT4; break;
                case CompressionType.CCITT3: eCompression = EncoderValue.CompressionCCITT3; break;
                case CompressionType.RLE: eCompression = EncoderValue.CompressionRle; break;
                case CompressionType.None: eCompression = EncoderValue.CompressionNone; break;
                default: eCompression = EncoderValue.CompressionLZW; break;
            }
            var oParams = new EncoderParameters(2);
            oParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)eCompression);
            oParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
            Bitmap oFirst = pages[0];
            oFirst.Save(output, oCodec, oParams);
            for (int i = 1; i < pages.Count; i++)
            {
                oParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                oFirst.SaveAdd(pages[i], oParams);
            }
            oParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
            oFirst.SaveAdd(oParams);
        }
    }
}
