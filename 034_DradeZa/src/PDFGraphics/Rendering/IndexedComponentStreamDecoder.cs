/*
 * Unpacks rows of palette indices from an image stream into a bitmap. Each of the three decoders
 * sizes one row buffer from the width and bits per index, reads one row into it per output line
 * and unpacks indices most significant bits first. IndexedComponentStreamDecoder writes one byte
 * per index but copies 1-bit rows still packed. Indexed8bppComponentStreamDecoder writes one byte
 * per index at every depth, and Indexed8bppTo32bppComponentStreamDecoder looks each index up in a
 * palette of packed color ints and writes four bytes per pixel. Depths other than 1, 2, 4 and 8
 * still consume a row from the stream, but leave the output row unwritten.
 */
using System.IO;
using DradeZa.PDFTypes.Filters;

namespace DradeZa.PDFGraphics.Rendering
{
    public class IndexedComponentStreamDecoder : IComponentStreamDecoder
    {
        private int m_iBitsPerComponent;
        private Stream m_oStream;
        private byte[] m_oBuffer;

        public IndexedComponentStreamDecoder(Stream stream, int bitsPerComponent, int width)
        {
            m_oStream = stream;
            m_iBitsPerComponent = bitsPerComponent;
            // A width of 10 needs (10 + 7) / 8 = 2 bytes at 1 bit and 5 bytes at 4 bits.
            int numBytes = (width * bitsPerComponent + 7) / 8;
            m_oBuffer = new byte[numBytes];
        }

        public unsafe void Decode(byte* scan0Fixed, int pWidth, int imgHeight, int pStride)
        {
            for (int i = 0; i < imgHeight; i++)
            {
                // Output rows are addressed by pStride, which may exceed the bytes written per
                // row.
                byte* row = scan0Fixed + (pStride * i);
                AImageStream.ReadImageLine(m_oStream, m_oBuffer);
                int counter = 0;
                switch (m_iBitsPerComponent)
                {
                    case 1:
                        {
                            // Copies the packed bits unchanged, so the target row holds 1 bit per
                            // pixel. That is pWidth / 8 bytes plus one for a partial byte, for
                            // example 2 bytes for a width of 10.
                            System.Runtime.InteropServices.Marshal.Copy(m_oBuffer, 0, new System.IntPtr(row), pWidth / 8 + (pWidth % 8 > 0 ? 1 : 0));
                            break;
                        }
                    case 2:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                // Index j lies in byte j / 4, shifted by (3 - j % 4) * 2; index 6
                                // is bits 3 and 2 of byte 1.
                                row[j] = (byte)((m_oBuffer[counter / 4] >> ((3 - (counter % 4)) * 2)) & 0x03);
                                counter++;
                            }
                            break;
                        }
                    case 3:
                        break;
                    case 4:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                // Two indices per byte, high nibble first: index 4 is the high
                                // nibble of byte 2.
                                row[j] = (byte)((m_oBuffer[counter / 2] >> ((1 - (counter % 2)) * 4)) & 0x0F);
                                counter++;
                            }
                            break;
                        }
                    case 8:
                        {
                            // At 8 bits the input row already holds one byte per index, so it is
                            // copied directly.
                            System.Runtime.InteropServices.Marshal.Copy(m_oBuffer, 0, new System.IntPtr(row), pWidth);
                            break;
                        }
                    default:
                        break;
                }
            }

        }
    }

    /// <summary>
    /// dealing with index color space
    /// 1,2,4 of bits per color
    /// 8bit of bits per color it refers to 256-entry color table which directly provide color value at about
    /// 3 bytes per entry
    /// </summary>
    public class Indexed8bppTo32bppComponentStreamDecoder : IComponentStreamDecoder
    {
        private int m_iBitsPerComponent;
        private Stream m_oStream;
        private byte[] m_oBuffer;
        /// <summary>
        /// Packed colors passed to BBColor.FromArgb. Any index the stream holds, up to 2^bits - 1,
        /// is used directly as a position in this array.
        /// </summary>
        private int[] m_iPalette;


        public Indexed8bppTo32bppComponentStreamDecoder(Stream stream, int bitsPerComponent, int width, int[] palette)
        {
            m_oStream = stream;
            m_iBitsPerComponent = bitsPerComponent;
            m_iPalette = palette;
            int numBytes = (width * bitsPerComponent + 7) / 8;
            m_oBuffer = new byte[numBytes];
        }

        public unsafe void Decode(byte* scan0Fixed, int pWidth, int imgHeight, int pStride)
        {
            for (int i = 0; i < imgHeight; i++)
            {
                byte* row = scan0Fixed + (pStride * i);
                AImageStream.ReadImageLine(m_oStream, m_oBuffer);
                int counter = 0;
                switch (m_iBitsPerComponent)
                {
                    case 1:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                byte val = (byte)((m_oBuffer[counter / 8] >> (7 - (counter % 8))) & 0x01);
                                // Each output pixel takes four bytes, starting at row + j * 4.
                                WritePixel(row + j * 4, val);
                                counter++;
                            }
                            break;
                        }
                    case 2:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                byte val = (byte)((m_oBuffer[counter / 4] >> ((3 - (counter % 4)) * 2)) & 0x03);
                                WritePixel(row + j * 4, val);
                                counter++;
                            }
                            break;
                        }
                    case 3:
                        break;
                    case 4:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                byte val = (byte)((m_oBuffer[counter / 2] >> ((1 - (counter % 2)) * 4)) & 0x0F);
                                WritePixel(row + j * 4, val);
                                counter++;
                            }
                            break;
                        }
                    case 8:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                byte val = m_oBuffer[counter];
                                WritePixel(row + j * 4, val);
                                counter++;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes one palette color as blue, green, red and alpha, in that byte order.
        /// </summary>
        private unsafe void WritePixel(byte* row, int index)
        {
            var color = Mirilix.Core.Graphics.BBColor.FromArgb(m_iPalette[index]);
            *row = color.B;
        row[1] = color.G;
        row[2] = color.R;
        row[3] = color.A;
        }
    }

    /// <summary>
    /// dealing with index color space
    /// 1,2,4 of bits per color
    /// 8bit of bits per color it refers to 256-entry color table which directly provide color value at about
    /// 3 bytes per entry
    /// </summary>
    public class Indexed8bppComponentStreamDecoder : IComponentStreamDecoder
    {
        private int m_iBitsPerComponent;
        private Stream m_oStream;
        private byte[] m_oBuffer;

        public Indexed8bppComponentStreamDecoder(Stream stream, int bitsPerComponent, int width)
        {
            m_oStream = stream;
            m_iBitsPerComponent = bitsPerComponent;
            int numBytes = (width * bitsPerComponent + 7) / 8;
            m_oBuffer = new byte[numBytes];
        }

        public unsafe void Decode(byte* scan0Fixed, int pWidth, int imgHeight, int pStride)
        {
            for (int i = 0; i < imgHeight; i++)
            {
                byte* row = scan0Fixed + (pStride * i);
                AImageStream.ReadImageLine(m_oStream, m_oBuffer);
                int counter = 0;
                switch (m_iBitsPerComponent)
                {
                    // Unlike IndexedComponentStreamDecoder, 1-bit indices are expanded here, so
                    // every depth yields one byte per pixel.
                    case 1:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                // Index j is bit 7 - j % 8 of byte j / 8, stored as 0 or 1 in its
                                // own output byte.
                                row[j] = (byte)((m_oBuffer[counter / 8] >> (7 - (counter % 8))) & 0x01);
                                counter++;
                            }
                            break;
                        }
                    case 2:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                row[j] = (byte)((m_oBuffer[counter / 4] >> ((3 - (counter % 4)) * 2)) & 0x03);
                                counter++;
                            }
                            break;
                        }
                    case 3:
                        break;
                    case 4:
                        {
                            for (int j = 0; j < pWidth; j++)
                            {
                                row[j] = (byte)((m_oBuffer[counter / 2] >> ((1 - (counter % 2)) * 4)) & 0x0F);
                                counter++;
                            }
                            break;
                        }
                    case 8:
                        {
                            System.Runtime.InteropServices.Marshal.Copy(m_oBuffer, 0, new System.IntPtr(row), pWidth);
                            break;
                        }
                    default:
                        break;
                }
            }
        }
    }
}
