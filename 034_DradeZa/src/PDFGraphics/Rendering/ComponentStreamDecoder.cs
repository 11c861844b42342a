/*
 * Turns a stream of packed image samples into converted output pixels, one row at a time. The
 * constructor sizes a single row buffer from the width and from the converter's input bit depth
 * and component count. Decode refills that buffer from the stream for each output row, then lets
 * the color converter write each pixel at its channel offset in the row. The converter's type
 * picks one of four loops: the two simple ones hand the converter a pointer straight into the raw
 * row, and the two complex ones first unpack each pixel's components through ReadPixel.
 */
using System.IO;
using Mirilix.Core.Logger;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Filters;

namespace DradeZa.PDFGraphics.Rendering
{
    public class ComponentStreamDecoder : IComponentStreamDecoder
    {
        private IColorConverter _colorConverter;
        private Stream _stream;
        private byte[] _buffer;

        public ComponentStreamDecoder(Stream stream, IColorConverter colorConverter, int width)
        {
            _stream = stream;
            _colorConverter = colorConverter;
            // Bytes for one packed input row, rounded up to whole bytes: a width of 5 at 1 bit and
            // 1 component gives (5 + 7) / 8 = 1 byte, and a width of 3 at 8 bits and 3 components
            // gives (72 + 7) / 8 = 9 bytes.
            int numBytes = (width * _colorConverter.InputBitsPerComponent * _colorConverter.InputComponentCount + 7) / 8;
            _buffer = new byte[numBytes];
        }

        public unsafe void Decode(byte* scan0Fixed, int pWidth, int imgHeight, int pStride)
        {
            int numComponents = _colorConverter.InputComponentCount;
            // Output bytes per pixel; each pixel is written at row + j * numChannels, so every
            // target row must hold pWidth * numChannels bytes.
            int numChannels = _colorConverter.OutputFormat.GetComponentCount();
            // Scratch array reused for every pixel in the complex paths; ReadPixel overwrites each
            // entry on each call.
            byte[] pixelComponents = new byte[numComponents];

            switch (_colorConverter.ConverterType)
            {
                case ConverterType.SimpleNotMasked:
                    for (var i = 0; i < imgHeight; i++)
                    {
                        // Rows are addressed through pStride rather than pWidth * numChannels,
                        // because the target rows may carry padding.
                        byte* row = scan0Fixed + (pStride * i);
                        AImageStream.ReadImageLine(_stream, _buffer);
                        int counter = 0;
                        // Pins the managed row buffer so the converter can read it through a raw
                        // pointer. Here counter is a byte offset that advances one byte per
                        // component, so these paths treat every component as one whole byte.
                        fixed (byte* pBuffer = _buffer)
                        {
                            for (var j = 0; j < pWidth; j++)
                            {
                                _colorConverter.ConvertWriteSimpleNotMasked(row + (j * numChannels), pBuffer + counter);
                                counter += numComponents;
                            }
                        }
                    }
                    break;
                case ConverterType.SimpleMasked:
                    {
                        for (var i = 0; i < imgHeight; i++)
                        {
                            byte* row = scan0Fixed + (pStride * i);
                            AImageStream.ReadImageLine(_stream, _buffer);
                            int counter = 0;
                            fixed (byte* pBuffer = _buffer)
                            {
                                for (var j = 0; j < pWidth; j++)
                                {
                                    _colorConverter.ConvertWriteSimpleMasked(row + (j * numChannels), pBuffer + counter);
                                    counter += numComponents;
                                }
                            }
                        }
                        break;
                    }
                case ConverterType.ComplexNotMaxed:
                    for (var i = 0; i < imgHeight; i++)
                    {
                        byte* row = scan0Fixed + (pStride * i);
                        AImageStream.ReadImageLine(_stream, _buffer);
                        int counter = 0;
                        // counter is passed to ReadPixel by ref, and ReadPixel moves it past the
                        // components it unpacks, so the position carries from one pixel to the
                        // next within the row.
                        for (var j = 0; j < pWidth; j++)
                        {
                            ReadPixel(pixelComponents, _buffer, ref counter);
                            _colorConverter.ConvertWriteNotMasked(row + (j * numChannels), pixelComponents);
                        }
                    }
                    break;
                case ConverterType.ComplexMasked:
                    for (var i = 0; i < imgHeight; i++)
                    {
                        byte* row = scan0Fixed + (pStride * i);
                        AImageStream.ReadImageLine(_stream, _buffer);
                        int counter = 0;
                        for (var j = 0; j < pWidth; j++)
                        {
                            ReadPixel(pixelComponents, _buffer, ref counter);
                            _colorConverter.ConvertWriteMasked(row + (j * numChannels), pixelComponents);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unpacks pixelComponents.Length components starting at position counter in the row buffer
        /// and advances counter. Below 8 bits counter is a sample index into the bit-packed row,
        /// read most significant bits first; at 8 and 16 bits it is a byte index.
        /// </summary>
        public void ReadPixel(byte[] pixelComponents, byte[] buffer, ref int counter)
        {
            switch (_colorConverter.InputBitsPerComponent)
            {
                case 1:
                    for (int i = 0; i < pixelComponents.Length; i++)
                    {
                        // Sample k lies in byte k / 8 at bit 7 - k % 8; for example sample 10 is
                        // bit 5 of byte 1.
                        pixelComponents[i] = (byte)((buffer[counter / 8] >> (7 - (counter % 8))) & 0x01);
                        counter++;
                    }
                    break;
                case 2:
                    for (int i = 0; i < pixelComponents.Length; i++)
                    {
                        // Four samples per byte: sample 5 lies in byte 1 shifted right by (3 - 1)
                        // * 2 = 4, which gives bits 5 and 4.
                        pixelComponents[i] = (byte)((buffer[counter / 4] >> ((3 - (counter % 4)) * 2)) & 0x03);
                        counter++;
                    }
                    break;
                case 3:
                    break;
                case 4:
                    for (int i = 0; i < pixelComponents.Length; i++)
                    {
                        // Two samples per byte, high nibble first: sample 3 is the low nibble of
                        // byte 1.
                        pixelComponents[i] = (byte)((buffer[counter / 2] >> ((1 - (counter % 2)) * 4)) & 0x0F);
                        counter++;
                    }
                    break;
                case 8:
                    for (var i = 0; i < pixelComponents.Length; i++)
                    {
                        pixelComponents[i] = buffer[counter];
                        counter++;
                    }
                    break;
                case 16:
                    for (var i = 0; i < pixelComponents.Length; i++)
                    {
                        // Keeps the first byte of each two-byte sample and skips the second, so
                        // the result stays one byte per component.
                        pixelComponents[i] = buffer[counter];
                        counter++;
                        counter++;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
