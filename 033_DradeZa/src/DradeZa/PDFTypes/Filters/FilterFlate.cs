/*
 * Compresses and decompresses PDF Flate data, with the optional TIFF and PNG row predictors named
 * by the decode parameters. Decoding wraps the input in FlateWrapperStream, which skips the
 * two-byte zlib header and inflates raw deflate data, falling back to a zlib inflater when the
 * first read yields nothing on a seekable input. When Predictor is not 1, a predictor-decoding
 * stream is layered on top. Encoding applies horizontal differencing for Predictor 2 or picks the
 * PNG filter with the lowest score for each row for Predictor 10 to 15, then deflates the result
 * into a rewound MemoryStream. GetParms writes the settings back out, and both directions report
 * exceptions and return null.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes.Filters.PNG;

namespace DradeZa.PDFTypes.Filters
{
    /// <summary>
    /// PDF flate filter
    /// </summary>
    internal class FilterFlate : APDFFilter
    {
        #region CONSTRUCTORS
        /// <summary>
        /// These defaults mean no prediction and one 8-bit component per column.
        /// </summary>
        public FilterFlate()
        {
            _nPredictor = 1;
            _nColors = 1;
            _nBitsPerComp = 8;
            _nColumns = 1;
            _preDecodeImage = false;
        }

        /// <summary>
        /// Values are stored as given; Encode derives its row sizes from them.
        /// </summary>
        public FilterFlate(int pPredictor, int pColors, int pBitsPerComp, int pColumns)
        {
            _nPredictor = pPredictor;
            _nColors = pColors;
            _nBitsPerComp = pBitsPerComp;
            _nColumns = pColumns;
            _preDecodeImage = false;
        }

        public FilterFlate(PDFDictionary pParams)
        {
            _nPredictor = 1;
            _nColors = 1;
            _nBitsPerComp = 8;
            _nColumns = 1;
            _preDecodeImage = false;

            if (pParams != null)
            {
                // Each entry that is missing or not a PDFNumber keeps its default.
                PDFNumber predictor = pParams["Predictor"] as PDFNumber;
                _nPredictor = predictor != null ? predictor.ValueInt : 1;
                
                PDFNumber colors = pParams["Colors"] as PDFNumber;
                _nColors = colors != null ? colors.ValueInt : 1;
                
                PDFNumber bitsPerComp = pParams["BitsPerComponent"] as PDFNumber;
                _nBitsPerComp = bitsPerComp != null ? bitsPerComp.ValueInt : 8;
                
                PDFNumber columns = pParams["Columns"] as PDFNumber;
                _nColumns = columns != null ? columns.ValueInt : 1;
            }
        }
        #endregion

        #region METHODS
        public override Stream Decode(Stream pStream, bool pGetRaw)
        {
            try
            {
                // The wrapper is built before the predictor is examined, so the zlib header bytes
                // are consumed even when a predictor stream is stacked on top.
                Stream outputStream = new FlateWrapperStream(pStream);
                
                switch (_nPredictor)
                {
                    // Predictor 1 means no prediction: the inflated bytes are returned directly.
                    case 1:
                    {
                        return outputStream;
                    }
                    case 2:
                    {
                        // For sub-byte depths SetupDecode only logs a diagnostic; the same
                        // Type2PredictorDecodeStream is returned for every bit depth.
                        switch (_nBitsPerComp)
                        {
                            case 1:
                            case 2:
                            case 4:
                            {
                                SetupDecode();
                                break;
                            }
                        }
                        return new Type2PredictorDecodeStream(outputStream, _nColumns, _nColors, _nBitsPerComp);
                    }
                    // Every other value, including the PNG range 10 to 15 and unrecognised values,
                    // goes to DefaultPredictorDecodeStream.
                    default:
                    {
                        return new DefaultPredictorDecodeStream(outputStream, _nColumns, _nColors, _nBitsPerComp);
                    }
                }
            }
            catch (Exception pException)
            {
                // Failures are reported and turned into a null stream, so callers must check for
                // null.
                PDFUtil.Report.Err(pException);
                return null;
            }
        }

        private void SetupDecode()
        {
            PDFUtil.Report.Msg("Filter\\Flate", "TEST: Flate Colors=" + _nColors + " BPC =" + _nBitsPerComp);            
        }
 
         public override Stream Encode(PDFBitmap pDrawImage)
        {
            // The flag stays set on this instance after the call, so a later Encode(Stream) on the
            // same filter also handles the input as padded rows.
            _preDecodeImage = true;
            // AColorSpace turns the bitmap's pixels into a stream, which the Stream overload then
            // compresses.
            return Encode(AColorSpace.GetStreamFromBitmap(pDrawImage, true));
        }
    
        public override Stream Encode(Stream pStream)
        {
           try
            {
                // Seekable input is rewound so encoding starts at its first byte.
                if (pStream.CanSeek)
                {
                    pStream.Position = 0;
                }
                MemoryStream outputStream = new MemoryStream();
                // DeflaterOutputStream writes zlib-wrapped deflate data into outputStream; Finish
                // at the end completes it without closing outputStream.
                DeflaterOutputStream deflateStream = new DeflaterOutputStream(outputStream);
             
                // pixelStride is the byte length of one row, rounded up: Columns 10, Colors 3,
                // BitsPerComponent 8 gives (240 + 7) / 8 = 30, and 3 one-bit pixels still take 1
                // byte.
                int pixelStride = (_nColumns * _nColors * _nBitsPerComp + 7) / 8;
                // byteStride is the bytes per pixel, rounded up: 3 colors at 8 bits give 3, one
                // 1-bit color gives 1.
                int byteStride = (_nColors * _nBitsPerComp + 7) / 8;

                int linePad = 0;
                // Bitmap rows are padded to a multiple of 4 bytes, and linePad is the number of
                // pad bytes after each row: a 30-byte row has 30 % 4 = 2 and gets 2 pad bytes,
                // making 32. The pad count is passed to ReadLine with each row.
                if (_preDecodeImage)
                {
                    switch (pixelStride % 4)
                    {
                        case 0: linePad = 0; break;
                        case 1: linePad = 3; break;
                        case 2: linePad = 2; break;
                        case 3: linePad = 1; break;
                    }
                }

                byte[] buff;
                switch (_nPredictor)
                {
                    case 1:
                    {
                        // Padded bitmap input is read one row at a time so the padding can be
                        // passed to ReadLine; other input is copied through in 16 KB blocks.
                        if (_preDecodeImage)
                        {
                            buff = new byte[pixelStride];
                            while (ReadLine(pStream, buff, 0, linePad))
                            {
                                deflateStream.Write(buff, 0, pixelStride);
                            }
                        }
                        else
                        {
                            buff = new byte[16384];
                            int read = 1;
                            while (read > 0)
                            {
                                // A final Read of 0 ends the loop after a zero-length Write.
                                read = pStream.Read(buff, 0, 16384);
                                deflateStream.Write(buff, 0, read);
                            }
                        }
                        break;
                    }
                    case 2:
                    {
                        buff = new byte[pixelStride];
                        while (ReadLine(pStream, buff, 0, linePad))
                        {
                            switch (_nBitsPerComp)
                            {
                                // Rows are differenced right to left so each pixel is reduced by
                                // its left neighbour's original value, which has not been
                                // overwritten yet. With one 8-bit color the row 10 12 15 becomes
                                // 10 2 3; the first pixel is left as is because the loop stops at
                                // i = 0, and byte arithmetic wraps modulo 256.
                                case 8:
                                {
                                    PDFUtil.Report.Msg("Filter\\Flate", "Flate TIFF 8 Bits!");
                                    int i = pixelStride - byteStride;
                                    while (i > 0)
                                    {
                                        // The inner loop covers _nColors bytes, which equals
                                        // byteStride at 8 bits per component.
                                        for (int j = 0; j < _nColors; j++)
                                        {
                                            buff[i + j] -= buff[i + j - byteStride];
                                        }
                                        i -= byteStride;
                                    }
                                    break;
                                }
                                case 16:
                                {
                                    PDFUtil.Report.Msg("Filter\\Flate", "Flate TIFF 16 Bits!");
                                    int i = pixelStride - byteStride;
                                    while (i > 0)
                                    {
                                        // Samples are big-endian 16-bit values, and the difference
                                        // wraps within ushort: 0x0102 - 0x00FF = 0x0003 is stored
                                        // as 00 03.
                                        for (int j = 0; j < byteStride; j += 2)
                                        {
                                            byte val0 = buff[i + j];
                                            byte val1 = buff[i + j + 1];
                                            byte val2 = buff[i + j - byteStride];
                                            byte val3 = buff[i + j + 1 - byteStride];
                                            ushort valsh0 = (ushort)((val0 << 8) + val1);
                                            ushort valsh1 = (ushort)((val2 << 8) + val3);
                                            ushort valsh = (ushort)(valsh0 - valsh1);
                                            buff[i + j] = (byte)(valsh >> 8);
                                            buff[i + j + 1] = (byte)(valsh & 0xff);
                                        }
                                        i -= byteStride;
                                    }
                                    break;
                                }
                                // At other depths the message is logged and the row is deflated
                                // without prediction.
                                default:
                                {
                                    PDFUtil.Report.Msg("Filter\\Flate", "tiff predictor bit size=" + _nBitsPerComp);
                                    break;
                                }
                            }
                            deflateStream.Write(buff, 0, pixelStride);
                        }
                        break;
                    }
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    {
                        // Index 0 holds the PNG filter-type tag, so each row grows by one byte and
                        // its data is read starting at offset 1: a 30-byte row becomes 31.
                        buff = new byte[pixelStride += 1];
                        // buf1 holds the previous raw row and starts as zeros, which is how PNG
                        // treats the row above the first; bufs0, buf2, bufs2 and bufs3 receive the
                        // Sub, Up, Average and Paeth results.
                        byte[] buf1 = new byte[pixelStride];
                        byte[] buf2 = new byte[pixelStride];
                        byte[] bufs0 = new byte[pixelStride];
                        byte[] bufs2 = new byte[pixelStride];
                        byte[] bufs3 = new byte[pixelStride];
                        byte c0;
                        byte b1;
                        byte c1;
                        byte x;

                        double sumInfo = 0;
                        long allData = 0;

                        while (ReadLine(pStream, buff, 1, linePad))
                        {
                            allData++;
                            for (int i = 0; i < pixelStride; i++)
                            {
                                b1 = buf1[i];
                                x = buff[i];
                                // A left neighbour exists only when i - byteStride is at least 1,
                                // the first data byte: with byteStride 3, bytes 1 to 3 form the
                                // first pixel and use 0 for left and upper-left, and byte 4 looks
                                // back to byte 1.
                                if (i > byteStride)
                                {
                                    c1 = buff[i - byteStride];
                                    c0 = buf1[i - byteStride];
                                }
                                else
                                {
                                    c1 = 0;
                                    c0 = 0;
                                }
                                // Each candidate is the residual for one filter: Sub subtracts the
                                // left byte, Up the byte above, Average the floor of their mean
                                // computed in int, and Paeth the predictor's choice, with the byte
                                // cast wrapping modulo 256. Index 0 is computed too, but the tag
                                // overwrites it below.
                                bufs0[i] = (byte)(x - c1);
                                buf2[i] = (byte)(x - b1);
                                bufs2[i] = (byte)(x - ((c1 + b1) / 2));
                                bufs3[i] = (byte)(x - Paeth(c1, b1, c0));
                            }

                            long sumNone = long.MaxValue;
                            long sumSub = long.MaxValue;
                            long sumUp = long.MaxValue;
                            long sumAvr = long.MaxValue;
                            long sumPaeth = long.MaxValue;

                            // Every candidate, including the unfiltered row, is scored by SumUp,
                            // and a lower score means more uniform bytes.
                            sumNone = SumUp(buff);
                            sumSub = SumUp(bufs0);
                            sumUp = SumUp(buf2);
                            sumAvr = SumUp(bufs2);
                            sumPaeth = SumUp(bufs3);

                            // The lowest score wins, with ties going to None, then Sub, Up,
                            // Average and Paeth in that order; the tag 0 to 4 is written into
                            // index 0 just before that row is deflated.
                            if (sumNone <= sumSub && sumNone <= sumUp && sumNone <= sumAvr && sumNone <= sumPaeth)
                            {
                                sumInfo = sumInfo + ((double)sumNone / pixelStride);
                                buff[0] = 0;
                                deflateStream.Write(buff, 0, pixelStride);
                            }
                            else if (sumSub <= sumUp && sumSub <= sumAvr && sumSub <= sumPaeth)
                            {
                                sumInfo = sumInfo + ((double)sumSub / pixelStride);
                                bufs0[0] = 1;
                                deflateStream.Write(bufs0, 0, pixelStride);
                            }
                            else if (sumUp <= sumAvr && sumUp <= sumPaeth)
                            {
                                sumInfo = sumInfo + ((double)sumUp / pixelStride);
                                buf2[0] = 2;
                                deflateStream.Write(buf2, 0, pixelStride);
                            }
                            else if (sumAvr <= sumPaeth)
                            {
                                sumInfo = sumInfo + ((double)sumAvr / pixelStride);
                                bufs2[0] = 3;
                                deflateStream.Write(bufs2, 0, pixelStride);
                            }
                            else
                            {
                                sumInfo = sumInfo + ((double)sumPaeth / pixelStride);
                                bufs3[0] = 4;
                                deflateStream.Write(bufs3, 0, pixelStride);
                                }
                            // The swap makes the raw row just read into the previous row for the
                            // next pass and reuses the old previous-row buffer for reading; the
                            // filtered outputs go to separate buffers, so buff still holds raw
                            // data here.
                            byte[] tmpbuff = buff;
                            buff = buf1;
                            buf1 = tmpbuff;
                        }

                        break;
                    }
                    default:
                    {
                        // For predictor values outside 1, 2 and 10 to 15 the input is not read,
                        // and only an empty compressed stream is produced.
                        PDFUtil.Report.Msg("Filter\\Flate", "png predictor undocumented");
                        break;
                    }
                }

                // Finish completes the deflate data; outputStream is then rewound so the caller
                // reads it from the start.
                deflateStream.Finish();

                outputStream.Position = 0;
                return outputStream;
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                return null;
            }
        }

        /// <summary>
        /// Scores a row by how many bytes differ from each nonzero value present: for every value v
        /// from 1 to 255 that occurs, it adds n minus the count of v, and zero bytes add nothing.
        /// With n = 4, the row 0 0 5 5 scores 2, 5 5 5 5 scores 0 and 1 2 3 4 scores 12, so rows of
        /// zeros or a few repeated values score lowest.
        /// </summary>
        unsafe long SumUp(byte[] Data)
        {
           
            int[] histogram = new int[256];
            int n = Data.Length;
            fixed(byte* p = Data)
            {
                byte* pEnd = p + n;
                byte* pInc = p;
                while (pInc != pEnd)
                {
                    histogram[*pInc]++;
                    pInc++;
                }
            }

            long sum = 0;
            for (int i = 1; i < 256; i++)
            {
                    if (histogram[i] != 0)
                    {
                        sum = sum + n - histogram[i];
                    }
            }

            return sum;
        }
        
        // a = left, b = above, c = upper left
         private byte Paeth(int a, int b, int c)
        {
            // initial estimate
            int p = a + b - c;
            
            // distances to a, b, c
            int pa = Math.Abs(p - a);
            // Example: a = 10, b = 20, c = 15 gives p = 15, pa = 5, pb = 5, pc = 0, so c is
            // returned. The arguments are bytes widened to int, so p may fall outside 0 to 255,
            // and the result is always one of a, b or c.
            int pb = Math.Abs(p - b);
            int pc = Math.Abs(p - c);

            // return nearest of a,b,c, 
            //    breaking ties in order a,b,c.
            if (pa <= pb && pa <= pc)
            {
                return (byte)a;
            }
            else if (pb <= pc) 
            {
                return (byte)b; 
            }
            else 
            {
                return (byte)c;
            }
        }

        internal override PDFDictionary GetParms()
        {
            PDFDictionary dict = new PDFDictionary();

            // Predictor is always written; Colors, BitsPerComponent and Columns are written only
            // when they differ from the defaults 1, 8 and 1 that apply when the entries are
            // absent.
            dict["Predictor"] = new PDFNumberInt(_nPredictor);

            if (_nColors != 1)
            {
                dict["Colors"] = new PDFNumberInt(_nColors);
            }
            if (_nBitsPerComp != 8)
            {
                dict["BitsPerComponent"] = new PDFNumberInt(_nBitsPerComp);
            }
            if (_nColumns != 1)
            {
                dict["Columns"] = new PDFNumberInt(_nColumns);
            }
            return dict;
        }

#endregion METHODS

#region DATA

        private int _nPredictor;
        private int _nColors;
        private int _nBitsPerComp;
        private int _nColumns;
        private bool _preDecodeImage;

        private class FlateWrapperStream : Stream
        {
            /// <summary>
            /// The stream currently read from: it starts as a raw DeflateStream and may be replaced
            /// once by an InflaterInputStream.
            /// </summary>
            private Stream _ioStream;
            private Stream _baseStream;
            /// <summary>
            /// Position of the compressed data in the base stream, or -1 when it cannot seek, in
            /// which case no fallback is made.
            /// </summary>
            private long _dwCompressedDataStart;
            /// <summary>
            /// Set once any data has been returned; after that the inner stream is never swapped.
            /// </summary>
            private bool _bIsUsed;

            // Wraps a raw deflate stream; if it yields no data, reading falls back
            // to a zlib inflater started at the original position.
            public FlateWrapperStream(Stream pStream)
            {
                _baseStream = pStream;

                // The start is recorded before the header bytes are skipped, so a fallback
                // re-reads from the zlib header.
                _dwCompressedDataStart = _baseStream.CanSeek ? _baseStream.Position : -1;

                // These two reads skip the zlib header, which DeflateStream does not parse;
                // InflaterInputStream reads the header itself, which is why the fallback rewinds
                // to the recorded start.
                _baseStream.ReadByte();
                _baseStream.ReadByte();
                _ioStream = new System.IO.Compression.DeflateStream(_baseStream, System.IO.Compression.CompressionMode.Decompress);
                _bIsUsed = false;
            }

            /// <summary>
            /// Capabilities, length, position and seeking all pass through to whichever inner
            /// stream is current.
            /// </summary>
            public override bool CanRead
            {
                get { return _ioStream.CanRead; }
            }

            public override bool CanSeek
            {
                get { return _ioStream.CanSeek; }
            }

            public override bool CanWrite
            {
                get { return _ioStream.CanWrite; }
            }

            public override void Flush()
            {
                _ioStream.Flush();
            }

            public override long Length
            {
                get { return _ioStream.Length; }
            }

            public override long Position
            {
                get
                {
                    return _ioStream.Position;
                }
                set
                {
                    _ioStream.Position = value;
                }
            }

            public override int ReadByte()
            {
                // Stream's default ReadByte reads one byte through the Read override below, so a
                // fallback made there also applies here.
                int val = base.ReadByte();
                if (val < 0 && !_bIsUsed && _ioStream is System.IO.Compression.DeflateStream && _dwCompressedDataStart >= 0)
                {
                    _baseStream.Position = _dwCompressedDataStart;
                    _ioStream = new InflaterInputStream(_baseStream);
                    val = _ioStream.ReadByte();
                }

                if (val >= 0)
                {
                    _bIsUsed = true;
                }

                return val;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int val = _ioStream.Read(buffer, offset, count);
                // Only an empty first read from the DeflateStream on a seekable base triggers the
                // switch; once data has flowed, 0 means the end of the stream.
                if (val == 0 && !_bIsUsed && _ioStream is System.IO.Compression.DeflateStream && _dwCompressedDataStart >= 0)
                {
                    _baseStream.Position = _dwCompressedDataStart;
                    _ioStream = new InflaterInputStream(_baseStream);
                    val = _ioStream.Read(buffer, offset, count);
                }

                if (val > 0)
                {
                    _bIsUsed = true;
                }

                return val;
            }

            /// <summary>
            /// Seek, SetLength and Write pass straight to the current inner stream, which decides
            /// whether they are supported.
            /// </summary>
            public override long Seek(long offset, SeekOrigin origin)
            {
                return _ioStream.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                _ioStream.SetLength(value);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _ioStream.Write(buffer, offset, count);
            }

        }

#endregion DATA
    }
}
