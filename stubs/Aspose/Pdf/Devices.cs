// Replacement for Aspose.Pdf.Devices' TIFF device: each page is rendered with the PDF engine DradeZa (PageRenderer),
// brought to the colour depth asked for, and written as one page of a TIFF file (with BitMiracle's LibTiff.NET).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using BitMiracle.LibTiff.Classic;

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

        /// <summary>One TIFF page (directory) for each page rendered, at the settings' colour depth and compression.</summary>
        public override void Process(Document document, int fromPage, int toPage, Stream output)
        {
            using (Tiff oTiff = Tiff.ClientOpen("page.tif", "w", output, new CallerStream()))
            {
                for (int i = fromPage; i <= toPage; i++)
                {
                    using (Bitmap oPage = PageRenderer.Render(document, i, m_oResolution.X))
                        WritePage(oTiff, oPage, (short)(i - fromPage), (short)(toPage - fromPage + 1));
                }
            }
        }

        /// <summary>Leaves the output open when the TIFF is closed: it is the caller's stream.</summary>
        private sealed class CallerStream : TiffStream
        {
            public override void Close(object clientData)
            {
            }
        }

        /// <summary>8 bpp gives gray, 4 bpp the nearest of 16 colours, 1 bpp black or white (with CCITT compression only
        /// this depth can be written, so it is taken); Default keeps 24-bit colour.</summary>
        private void WritePage(Tiff tiff, Bitmap page, short pageIndex, short pageCount)
        {
            Compression eCompression;
            switch (m_oSettings.Compression)
            {
                case CompressionType.CCITT4: eCompression = Compression.CCITTFAX4; break;
                case CompressionType.CCITT3: eCompression = Compression.CCITTFAX3; break;
                case CompressionType.RLE: eCompression = Compression.CCITTRLE; break;
                case CompressionType.None: eCompression = Compression.NONE; break;
                default: eCompression = Compression.LZW; break;
            }
            bool bCcitt = eCompression != Compression.NONE && eCompression != Compression.LZW;
            ColorDepth eDepth = bCcitt ? ColorDepth.Format1bpp : m_oSettings.Depth;
            int nBits = eDepth == ColorDepth.Format1bpp ? 1 : eDepth == ColorDepth.Format4bpp ? 4 : 8;
            int nSamples = eDepth == ColorDepth.Default ? 3 : 1;

            tiff.SetField(TiffTag.IMAGEWIDTH, page.Width);
            tiff.SetField(TiffTag.IMAGELENGTH, page.Height);
            tiff.SetField(TiffTag.BITSPERSAMPLE, nBits);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, nSamples);
            tiff.SetField(TiffTag.COMPRESSION, eCompression);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.ROWSPERSTRIP, page.Height);
            tiff.SetField(TiffTag.XRESOLUTION, (float)m_oResolution.X);
            tiff.SetField(TiffTag.YRESOLUTION, (float)m_oResolution.Y);
            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
            tiff.SetField(TiffTag.PAGENUMBER, pageIndex, pageCount);
            if (eDepth == ColorDepth.Default)
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            else if (eDepth == ColorDepth.Format4bpp)
            {
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.PALETTE);
                tiff.SetField(TiffTag.COLORMAP,
                    s_aPalette16.Select(c => (short)(c.R * 257)).ToArray(),
                    s_aPalette16.Select(c => (short)(c.G * 257)).ToArray(),
                    s_aPalette16.Select(c => (short)(c.B * 257)).ToArray());
            }
            else
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);

            var oData = page.LockBits(new Rectangle(0, 0, page.Width, page.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                var aRow = new byte[oData.Stride];
                var aLine = new byte[(page.Width * nSamples * nBits + 7) / 8];
                for (int y = 0; y < page.Height; y++)
                {
                    Marshal.Copy(oData.Scan0 + y * oData.Stride, aRow, 0, aRow.Length);
                    Array.Clear(aLine, 0, aLine.Length);
                    for (int x = 0; x < page.Width; x++)
                    {
                        byte b = aRow[x * 3], g = aRow[x * 3 + 1], r = aRow[x * 3 + 2];
                        int nGray = (r * 299 + g * 587 + b * 114) / 1000;
                        if (eDepth == ColorDepth.Default)
                        {
                            aLine[x * 3] = r;
                            aLine[x * 3 + 1] = g;
                            aLine[x * 3 + 2] = b;
                        }
                        else if (eDepth == ColorDepth.Format8bpp)
                            aLine[x] = (byte)nGray;
                        else if (eDepth == ColorDepth.Format1bpp)
                        {
                            if (nGray >= 128)
                                aLine[x / 8] |= (byte)(0x80 >> (x % 8));
                        }
                        else
                            aLine[x / 2] |= (byte)(NearestOf16(r, g, b) << (x % 2 == 0 ? 4 : 0));
                    }
                    tiff.WriteScanline(aLine, y);
                }
            }
            finally
            {
                page.UnlockBits(oData);
            }
            tiff.WriteDirectory();
        }

        private static int NearestOf16(int r, int g, int b)
        {
            int nBest = 0, nBestDistance = int.MaxValue;
            for (int i = 0; i < s_aPalette16.Length; i++)
            {
                Color c = s_aPalette16[i];
                int nDistance = (c.R - r) * (c.R - r) + (c.G - g) * (c.G - g) + (c.B - b) * (c.B - b);
                if (nDistance < nBestDistance)
                {
                    nBest = i;
                    nBestDistance = nDistance;
                }
            }
            return nBest;
        }
    }
}
