/*
 * Loads a compiled shape font from disk, decodes each glyph's command bytes into a GraphicsPath
 * plus an end displacement, and then draws or measures strings with those glyphs. The constructor
 * reads the first text line to pick one of three binary layouts. Each layout reader first collects
 * every shape's raw bytes keyed by shape number and only then decodes them, so any shape can call
 * any other shape as a subshape. After loading, all glyphs are normalized so the tallest glyph is
 * one unit high. Text is then drawn glyph by glyph to a Graphics or a PDF content stream, with the
 * origin advanced by each glyph's displacement, or written out as a generated TrueType file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Text;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using System.Collections;
using Mirilix.Fonts.TrueType;
using DradeZa.Util;

namespace DradeZa.Fonts.SHX
{
    /// <summary>
    /// Holds one loaded font; every public method works on the normalized glyphs the constructor
    /// prepares.
    /// </summary>
    public class SHXFont
    {
        /// <summary>
        /// One decoded glyph: its raw path in file units, a path handed to callers that becomes a
        /// scaled copy after AdjustScale, and the pen's end offset from the glyph origin, which
        /// layout uses as the advance.
        /// </summary>
        private class SHXChar
        {
            #region Member Variables

            /// <summary>
            /// _path stays in file units and is what the constructor measures; _exportPath starts
            /// as the same instance and is replaced by a transformed clone in AdjustScale.
            /// </summary>
            GraphicsPath _path, _exportPath;
            int _iShapeNumber;
            float _fltXDisp, _fltYDisp;

            #endregion

            #region Public Methods

            public SHXChar(int pShapeNumber, GraphicsPath pGraphicsPath, float pXDisp, float pYDisp)
            {
                ShapeNumber = pShapeNumber;
                _path = pGraphicsPath;
                // Until AdjustScale runs, both fields refer to one path object, so GraphicsPath
                // returns unscaled geometry.
                _exportPath = _path;
                XDisp = pXDisp;
                YDisp = pYDisp;
            }

            #endregion

            public int ShapeNumber
            {
                get { return _iShapeNumber; }
                private set { _iShapeNumber = value; }
            }
            public GraphicsPath PrivatePath
            {
                get { return _path; }
            }
            public GraphicsPath GraphicsPath
            {
                get { return _exportPath; }
            }
            public float XDisp 
            {
                get { return _fltXDisp; }
                private set { _fltXDisp = value; }
            }
            public float YDisp
            {
                get { return _fltYDisp; }
                private set { _fltYDisp = value; }
            }
            public override string ToString()
            {
                return this.ShapeNumber.ToString()+":"+this.XDisp.ToString();
            }


            /// <summary>
            /// Multiplies the displacements by pScale and builds the exported path as a transformed
            /// clone of the raw path, so _path keeps file units.
            /// </summary>
            internal void AdjustScale(float pScale, Matrix pAdjustment)
            {
                this.XDisp *= pScale;
                this.YDisp *= pScale;
                _exportPath = this._path.Clone() as GraphicsPath;
                _exportPath.Transform(pAdjustment);
            }
        }

        /// <summary>
        /// Layout chosen from the file's first text line; each value selects a different reader in
        /// the constructor.
        /// </summary>
        private enum FontFormatEnu
        {
            Unicode,
            Shape,
            Big
        }
        /// <summary>
        /// Glyphs keyed by shape number; the text methods use a char's code directly as the key, so
        /// shape numbers double as character codes.
        /// </summary>
        private Dictionary<int, SHXChar> _characters;
        /// <summary>
        /// Maps a shape name, read from the zero-terminated prefix of each shape's data, to its
        /// shape number; a repeated name keeps the last number seen.
        /// </summary>
        private Dictionary<string, int> _charactersByName;
        private string _strName;
        /// <summary>
        /// Height of the tallest raw glyph bounds, used as the divisor for normalization.
        /// </summary>
        private float _fltAbsoluteMaxSize;
        /// <summary>
        /// Y displacement of shape 0x0A after normalization, or -1 when the font has no such shape.
        /// </summary>
        private float _fltNewLineYDisplacement;
        /// <summary>
        /// Shape numbers currently being decoded on the recursion stack, so a subshape call (0x07)
        /// that leads back into one of them is skipped instead of recursing without end.
        /// </summary>
        private readonly HashSet<int> _expandingShapes = new HashSet<int>();

        public SHXFont(string pPath)
        {
            // A null or empty path returns before the dictionaries are created, leaving
            // _characters null; BuildRealFont checks for that.
            if (string.IsNullOrEmpty(pPath)) return;
           
            _characters = new Dictionary<int, SHXChar>();
            _charactersByName = new Dictionary<string, int>();
            FileStream fs = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            _strName = Path.GetFileNameWithoutExtension(pPath);

            try
            {
            // HandleFormat reads through a StreamReader, which may buffer past the first line;
            // each handler then sets an absolute Position, so that buffering has no effect on the
            // binary reads.
            FontFormatEnu eFormatEnu = HandleFormat(fs);
            switch (eFormatEnu)
            {
                case FontFormatEnu.Shape:
                    {
                        HandleShapes(fs);
                        break;
                    }
                case FontFormatEnu.Unicode:
                    {
                        HandleUnicode(fs);
                        break;
                    }
                case FontFormatEnu.Big:
                    {
                        HandleBigFont(fs);
                        break;
                    }
            }

            }
            finally
            {
                // The stream is closed even if a handler throws, for example from Dictionary.Add
                // on a repeated shape number.
                fs.Close();
            }

            // Normalization makes the largest raw bounds height 1. For a font whose tallest glyph
            // is 21 units high, fltScale is 1/21 and an advance of 21 becomes 1.0.
            _fltAbsoluteMaxSize = 0;
            foreach (SHXChar sC in _characters.Values)
            {
                // PrivatePath is measured so the raw, unscaled geometry decides the scale.
                RectangleF rBound = sC.PrivatePath.GetBounds();
                if (rBound.Height > _fltAbsoluteMaxSize)
                    _fltAbsoluteMaxSize = rBound.Height;
            }

            float fltScale = 1 / _fltAbsoluteMaxSize;
            // One matrix serves every glyph because AdjustScale transforms a clone; the using
            // block disposes the matrix after the loop.
            using (Matrix mScale = new Matrix(fltScale, 0, 0, fltScale, 0, 0))
            {
                foreach (SHXChar c in _characters.Values)
                    c.AdjustScale(fltScale, mScale);
            }
            // Shape 0x0A is taken as the line-feed glyph; its Y displacement is the line step that
            // NewLinkDisplacement reports.
            int iNewLine = 0x0a;
            SHXChar sCNewLine = null;
            if (_characters.TryGetValue(iNewLine, out sCNewLine))
                _fltNewLineYDisplacement = sCNewLine.YDisp;
            else
                _fltNewLineYDisplacement = -1;
        }



        /// <summary>
        /// Maps the first text line to a layout; both shape versions and any unrecognized header
        /// fall back to the shape reader.
        /// </summary>
        private FontFormatEnu HandleFormat(FileStream pFontFS)
        {
            StreamReader reader = new StreamReader(pFontFS);
            string     str = reader.ReadLine();
            switch (str)
            {
                case "AutoCAD-86 shapes 1.0":
                case "AutoCAD-86 shapes 1.1":
                    {
                        return FontFormatEnu.Shape;
                    }

                case "AutoCAD-86 unifont 1.0":
                    {
                        return FontFormatEnu.Unicode;
                    }

                case "AutoCAD-86 bigfont 1.0":
                    {
                        return FontFormatEnu.Big;
                    }
                default:
                    return FontFormatEnu.Shape;
            }
        }

        /// <summary>
        /// Reads the shape layout: a 16-bit count at offset 28, then count pairs of (shape number,
        /// data length), then the data blocks in the same order. Every block is stored before any
        /// is decoded, since a 0x07 command may refer to a shape that appears later. Each block
        /// starts with a zero-terminated name followed by drawing commands.
        /// </summary>
        private void HandleShapes(Stream pShapeStream)
        {
            pShapeStream.Position = 28;

            BinaryReader bReader = new BinaryReader(pShapeStream);
            int num = bReader.ReadInt16();
            // A zero or negative count leaves the font with no glyphs.
            if (num <= 0)
            {
                return;
            }

            int[] numArray = new int[num];
            int[] numArray2 = new int[num];
            byte[][] buffer2 = new byte[num][];

            for (int i = 0; i < num; i++)
            {
                int num4 = bReader.ReadInt16();
                int num5 = bReader.ReadInt16();
                numArray[i] = num4;
                numArray2[i] = num5;
            }
            int num3 = 0;
            // An entry numbered 0 is treated as a header: its text, up to 0x80 bytes, is read here
            // and its length is set to 4, so the data loop reads only the 4 bytes after the text,
            // and decoding starts at index 1 to skip it.
            if (numArray[0] == 0)
            {
                num3 = 1;
                this.GetString(bReader, 0x80);
                numArray2[0] = 4;
            }

            for (int j = 0; j < num; j++)
            {
                byte[] buffer = bReader.ReadBytes(numArray2[j]);
                buffer2[j] = buffer;
            }

            // Dictionary.Add throws on a repeated shape number, so each number must appear once.
            Dictionary<int, byte[]> dicts = new Dictionary<int, byte[]>();

            for (int k = num3; k < num; k++)
            {
                int key = numArray[k];
                byte[] value = buffer2[k];
                dicts.Add(key, value);
            }

            // The name is scanned up to the first zero byte; startDataPosition ends just past that
            // zero, where the commands begin. A block with no zero byte makes the scan run past
            // the array and throw IndexOutOfRangeException.
            for (int m = num3; m < num; m++)
            {
                int xn = numArray[m];
                byte[] v = buffer2[m];
                StringBuilder shapeName = new StringBuilder();
                int startDataPosition = 0;
                do
                {
                    byte val = v[startDataPosition++];
                    if (val == 0)
                    {
                        break;
                    }
                    shapeName.Append((char)val);
                }
                while (true);

                string strShapeName = shapeName.ToString();
                // pIsBigFont is false for this layout, so subshape numbers are single bytes.
                SHXChar sc = this.HandleShapeData(dicts, v, startDataPosition, xn, false);
                _characters.Add(xn, sc);
                _charactersByName[strShapeName] = xn;
            }
        }

        /// <summary>
        /// Reads the big-font layout: a 16-bit count at offset 29 with count pairs of 16-bit
        /// values, then an index of 8-byte entries (shape number, length, absolute data offset).
        /// The first entry's offset marks where the index ends, and the loop stops once the reader
        /// has passed it. Each entry's data is read by seeking to its offset and then seeking back
        /// to continue through the index.
        /// </summary>
        private void HandleBigFont(Stream pShapeStream)
        {
            pShapeStream.Position = 29;
            BinaryReader bReader = new BinaryReader(pShapeStream);
            int Num = bReader.ReadUInt16();
            int[] numArray = new int[Num];
            int[] numArray2 = new int[Num];
            for (int i = 0; i < Num; i++)
            {
                numArray[i] = bReader.ReadInt16();
                numArray2[i] = bReader.ReadInt16();
            }

            long startPosition = 0;

            // Counts processed index entries; zero identifies the first entry, whose offset
            // becomes startPosition.
            int iCountDown = 0;
            Dictionary<int, byte[]> dicts = new Dictionary<int, byte[]>();
            Dictionary<int, int> dicts2 = new Dictionary<int, int>();
            while (true)
            {
                int num8 = bReader.ReadUInt16();
                int num9 = bReader.ReadUInt16();
                long num10 = bReader.ReadUInt32();
                if (iCountDown == 0)
                {
                    startPosition = num10;
                }
                long position = pShapeStream.Position;
                // Once the reader is past the first data offset, the bytes being read are data,
                // not index entries. With the first offset at 100, an entry ending at 100 is still
                // read, but one ending at 108 ends the loop.
                if (position > startPosition)
                {
                    break;
                }
                // Later entries numbered 0 are skipped without seeking; the first entry is read
                // even when its number is 0.
                if (iCountDown > 0 && num8 == 0)
                {
                    continue;
                }
                pShapeStream.Position = num10;
                byte[] buffer = bReader.ReadBytes(num9);
                if (iCountDown == 0)
                {
                    StringBuilder shapeName = new StringBuilder();
                    foreach (byte val in buffer)
                    {
                        if (val == 0)
                        {
                            break;
                        }
                        shapeName.Append((char)val);
                    }
                    string text = shapeName.ToString();
                }
                // Only nonzero numbers are kept; the offset just past the name terminator is
                // stored so decoding starts at the commands.
                if (num8 > 0)
                {
                    StringBuilder shapeName = new StringBuilder();
                    int startDataPosition = 0;
                    do
                    {
                        byte val = buffer[startDataPosition++];
                        if (val == 0)
                        {
                            break;
                        }
                        shapeName.Append((char)val);
                    }
                    while (true);
                    string strShapeName = shapeName.ToString();
                    dicts.Add(num8, buffer);
                    dicts2.Add(num8, startDataPosition);
                    _charactersByName[strShapeName] = num8;
                }

                // Returns to the index so the next 8-byte entry is read from where this one ended.
                pShapeStream.Position = position;
                iCountDown++;
            }

            // Decoding waits until the whole index is read so 0x07 references to any shape
            // resolve; pIsBigFont true makes subshape numbers two bytes wide.
            foreach (int shapeNumber in dicts.Keys)
            {
                SHXChar sc = this.HandleShapeData(dicts, dicts[shapeNumber], dicts2[shapeNumber], shapeNumber, true);
                _characters.Add(shapeNumber, sc);
            }


        }

        /// <summary>
        /// Reads the unicode layout: a 16-bit count at offset 25, two 16-bit fields, a
        /// zero-terminated string of up to 0x80 bytes and six more bytes, then count - 1 records of
        /// (16-bit shape number, 16-bit length, data). Records with length 0 are skipped. As in the
        /// other readers, all data is stored before any shape is decoded.
        /// </summary>
        private void HandleUnicode(Stream pUniStream)
        {
            pUniStream.Position = 25;
            BinaryReader bReader = new BinaryReader(pUniStream);
            int num = bReader.ReadUInt16();
            int num2 = bReader.ReadInt16();
            int iSizSpecial = bReader.ReadInt16();
            this.GetString(bReader, 0x80);
            iSizSpecial = 6;
            byte[] aData = bReader.ReadBytes(6);
            byte fontType = aData[4];

            Dictionary<int, byte[]> dicts = new Dictionary<int, byte[]>();
            Dictionary<int, int> dicts2 = new Dictionary<int, int>();
            for (int i = 1; i < num; i++)
            {
                num2 = bReader.ReadUInt16();
                iSizSpecial = bReader.ReadUInt16();
                if (iSizSpecial > 0)
                {
                    aData = bReader.ReadBytes(iSizSpecial);
                    StringBuilder shapeName = new StringBuilder();
                    int startDataPosition = 0;
                    do
                    {
                        byte val = aData[startDataPosition++];
                        if (val == 0)
                        {
                            break;
                        }
                        shapeName.Append((char)val);
                    }
                    while (true);
                    string strShapeName = shapeName.ToString();
                    // A repeated shape number makes Dictionary.Add throw.
                    dicts.Add(num2, aData);
                    dicts2.Add(num2, startDataPosition);
                    _charactersByName[strShapeName] = num2;
                }
            }

            foreach(int shapeNumber in dicts.Keys)
            {
                // Decoded with pIsBigFont true, so subshape numbers in this layout are read as two
                // bytes.
                SHXChar sc = this.HandleShapeData(dicts, dicts[shapeNumber], dicts2[shapeNumber], shapeNumber, true);
                _characters.Add(shapeNumber, sc);
            }
        }

        /// <summary>
        /// Decodes one top-level shape into a fresh path, starting with the pen at (0,0) and scale
        /// 1. The shape's own number is marked as expanding so a subshape chain that comes back to
        /// it is cut off, and the finally block clears the mark even if decoding throws. The final
        /// pen position becomes the glyph's displacement.
        /// </summary>
        private SHXChar HandleShapeData(Dictionary<int, byte[]> pResource, byte[] pShapeData, int pStartDataPosition, int pShapeNumber, bool pIsBigFont)
        {
            GraphicsPath path = new GraphicsPath();
            float xDis = 0;
            float yDis = 0;
            float scale = 1;
            _expandingShapes.Add(pShapeNumber);
            try
            {
                HandleShapeData(pResource, pShapeData, pStartDataPosition, pShapeNumber, pIsBigFont, path, ref xDis, ref yDis, ref scale);
            }
            finally
            {
                _expandingShapes.Remove(pShapeNumber);
            }
            return new SHXChar(pShapeNumber, path, xDis, yDis);
        }

        /// <summary>
        /// Interprets the command bytes from startDataPosition to the end of shapeData, drawing
        /// into pGraphicsPath and moving the pen held in xDis and yDis, with every length
        /// multiplied by pScale. The three values are passed by ref so a subshape continues from,
        /// and updates, the caller's pen and scale. bDraw is the pen-down state, and bSkipNextByte
        /// makes the following command consume its operands without acting.
        /// </summary>
        private void HandleShapeData(Dictionary<int, byte[]> pResource, byte[] shapeData, int startDataPosition, int shapeNumber, bool pIsBigFont, GraphicsPath pGraphicsPath, ref float xDis, ref float yDis, ref float pScale)
        {
            bool bDraw = true;
            bool bSkipNextByte = false;
            // Saved positions for 0x05 and 0x06; a pop on an empty stack is ignored.
            Stack<PointF> lastPos = new Stack<PointF>();

            for (int i = startDataPosition; i < shapeData.Length; i++)
            {
                byte temp = shapeData[i];
                switch (temp)
                {
                    // 0x01 pen down: starts a new figure so the next lines are not joined to
                    // earlier ones.
                    case 0x01:
                        {
                            if (bSkipNextByte) break;
                            pGraphicsPath.StartFigure();
                            bDraw = true;
                            break;
                        }
                    case 0x02:
                        {
                            if (bSkipNextByte) break;
                            bDraw = false;
                            break;
                        }
                    // 0x03 divides the scale by the next byte and 0x04 multiplies it. The operand
                    // is read before the skip check so the index still moves past it when skipped.
                    // Starting from 1, 0x04 2 followed by 0x03 4 leaves 0.5.
                    case 0x03:
                        {
                            int scale = shapeData[++i];
                            if (bSkipNextByte) break;
                            pScale = pScale / scale;
                            break;
                        }
                    case 0x04:
                        {
                            int scale = shapeData[++i];
                            if (bSkipNextByte) break;
                            pScale = pScale * scale;
                            break;
                        }
                    case 0x05:
                        {
                            if (bSkipNextByte) break;
                            lastPos.Push(new PointF(xDis, yDis));
                            break;
                        }
                    case 0x06:
                        {
                            if (bSkipNextByte || lastPos.Count <= 0) break;
                            PointF p = lastPos.Pop();
                            xDis = p.X;
                            yDis = p.Y;
                            break;
                        }
                    // 0x07 subshape: one operand byte, or two bytes with the high byte first when
                    // pIsBigFont. A missing shape or one already being expanded is skipped. The
                    // referenced data is decoded past its name into this same path, with this pen
                    // position and scale, so scale changes made inside the subshape persist after
                    // it returns.
                    case 0x07:
                        {
                            int iNextPos = shapeData[++i];
                            if (pIsBigFont) iNextPos = (iNextPos << 8) + shapeData[++i];
                            if (bSkipNextByte) break;
                            byte[] aNewSD;
                            if (!pResource.TryGetValue(iNextPos, out aNewSD)) break;
                            if (!_expandingShapes.Add(iNextPos)) break;
                            try
                            {
                                int iOffSet = 0;
                                // Skips the subshape's zero-terminated name.
                                do
                                {
                                    byte val = aNewSD[iOffSet++];
                                    if (val == 0)
                                    {
                                        break;
                                    }
                                }

                                while (true);
                                this.HandleShapeData(pResource, aNewSD, iOffSet, iNextPos, pIsBigFont, pGraphicsPath, ref xDis, ref yDis, ref pScale);
                            }
                            finally
                            {
                                _expandingShapes.Remove(iNextPos);
                            }
                            break;
                        }
                    // 0x08: one signed x,y pair. Bytes 0xFE and 0x05 move the pen by (-2, 5) times
                    // pScale, and a line is added only while the pen is down.
                    case 0x08:
                        {
                            sbyte nextXDis = (sbyte)shapeData[++i];
                            sbyte nextYDis = (sbyte)shapeData[++i];
                            if (bSkipNextByte) break;
                            float fltNextXDis = xDis + nextXDis * pScale;
                            float fltNextYDis = yDis + nextYDis * pScale;
                            if (bDraw)
                                pGraphicsPath.AddLine(xDis, yDis, fltNextXDis, fltNextYDis);
                            xDis = fltNextXDis;
                            yDis = fltNextYDis;
                            break;
                        }
                    // 0x09: a list of signed x,y pairs ended by (0,0). When skipped, the pairs are
                    // still consumed so the index lands on the next command.
                    case 0x09:
                        {
                            do
                            {
                                sbyte nextXDis = (sbyte)shapeData[++i];
                                sbyte nextYDis = (sbyte)shapeData[++i];
                                if (nextXDis == 0 && nextYDis == 0)
                                    break;
                                if (!bSkipNextByte)
                                {
                                    float fltNextXDis = xDis + nextXDis * pScale;
                                    float fltNextYDis = yDis + nextYDis * pScale;
                                    if (bDraw)
                                        pGraphicsPath.AddLine(xDis, yDis, fltNextXDis, fltNextYDis);
                                    xDis = fltNextXDis;
                                    yDis = fltNextYDis;
                                }
                            }
                            while (true);

                            break;
                        }
                    // 0x0A octant arc: a radius byte and a flag byte whose bit 7 selects
                    // clockwise, bits 4-6 the start octant and bits 0-2 the octant count, where 0
                    // means a full circle of 8. The pen lies on the arc at the start angle, so the
                    // center is one radius away in the opposite direction. Radius 3 with flags
                    // 0x12 gives start 45° and sweep 90°, a center 3 units from the pen toward
                    // 225°, and the pen ending at the arc's 135° point.
                    case 0x0a:
                        {
                            byte byHightRadius = shapeData[++i];
                            byte byOctant = shapeData[++i];
                            if (bSkipNextByte) break;
                            bool bWiseOrCounterWise = (byOctant & 128) == 128;
                            byte byStartOctant = (byte)((byOctant & 112) >> 4);
                            byte bySweepOctant = (byte)(byOctant & 7);
                            if (bySweepOctant == 0) bySweepOctant = 8;
                            float fltStartOctantRadius = (float)(byStartOctant * 45 * System.Math.PI / 180);
                            float fltMidAngle = (float)(fltStartOctantRadius + System.Math.PI);
                            float fltMaxAngle = (float)(System.Math.PI * 2);
                            if (fltMidAngle > fltMaxAngle)
                                fltMidAngle -= fltMaxAngle;
                            float fltMidY = yDis + (float)(System.Math.Sin(fltMidAngle) * (byHightRadius * pScale));
                            float fltMidX = xDis + (float)(System.Math.Cos(fltMidAngle) * (byHightRadius * pScale));
                            float fltSweepOctantRadius = (float)(bySweepOctant * 45 * System.Math.PI / 180);
                            if (bWiseOrCounterWise)
                                fltSweepOctantRadius *= -1;
                            float fltEndAngle = fltStartOctantRadius + fltSweepOctantRadius;
                            if (fltEndAngle < 0)
                                fltEndAngle += (float)(System.Math.PI * 2);
                            if (fltEndAngle > (float)(System.Math.PI * 2))
                                fltEndAngle -= (float)(System.Math.PI * 2);
                            float fltRadian2Angle = 180 / (float)(System.Math.PI);

                            RectangleF rcTemp = new RectangleF(fltMidX - byHightRadius * pScale, fltMidY - byHightRadius * pScale, byHightRadius * 2 * pScale, byHightRadius * 2 * pScale);
                            // AddArc takes degrees, hence the conversion; a zero radius draws
                            // nothing and leaves the pen where it is.
                            if (bDraw && byHightRadius > 0)
                                pGraphicsPath.AddArc(rcTemp , fltStartOctantRadius * fltRadian2Angle, fltSweepOctantRadius * fltRadian2Angle);
                            xDis = fltMidX + (float)(System.Math.Cos(fltEndAngle) * (byHightRadius * pScale));
                            yDis = fltMidY + (float)(System.Math.Sin(fltEndAngle) * (byHightRadius * pScale));
                            break;
                        }
                    // 0x0B fractional arc: start and end offset bytes, a 16-bit radius with the
                    // high byte first, and the same flag byte as 0x0A. Each offset becomes whole
                    // degrees as round(offset * 45 / 256), so 128 gives 22 because Math.Round
                    // rounds halves to even. The start offset moves the start forward along the
                    // sweep, and a nonzero end offset places the end that far into the last octant
                    // instead of at its end.
                    case 0x0b:
                        {
                            int byOffSetStartX = shapeData[++i];
                            int byOffSetEndX = shapeData[++i];
                            byte byHightRadius1 = shapeData[++i];
                            int iHightRadius3 = (byHightRadius1 << 8) + shapeData[++i];
                            byte byOctant = shapeData[++i];
                            if (bSkipNextByte) break;
                            bool bWiseOrCounterWise = (byOctant & 128) == 128;
                            byte byStartOctant = (byte)((byOctant & 112) >> 4);
                            int iSweepOctant = (byte)(byOctant & 7);
                            if (iSweepOctant == 0)
                                iSweepOctant = 8;
                            if (bWiseOrCounterWise)
                                iSweepOctant *= -1;
                            int iEndOctant = byStartOctant + iSweepOctant;
                            if (iEndOctant < 0)
                                iEndOctant += 8;
                            if (iEndOctant > 8)
                                iEndOctant -= 8;

                            float fltMaxAngle = (float)(System.Math.PI * 2);
                            float fltStartOctantRadius = byStartOctant * 45 * (float)System.Math.PI / 180;
                            float fltSweepOctantRadius = iSweepOctant * 45 * (float)System.Math.PI / 180;
                            float fltEndOctantRadius = fltStartOctantRadius + fltSweepOctantRadius;
                            float fltRadian2Angle = 180 / (float)(System.Math.PI);
                            float fltOffSetStartAngle = (float)(System.Math.Round(byOffSetStartX * 45f / 256)) / fltRadian2Angle;
                            float fltOffSetEndAngle = (float)(System.Math.Round(byOffSetEndX * 45f / 256)) / fltRadian2Angle;
                            if (bWiseOrCounterWise)
                            {
                                fltStartOctantRadius -= fltOffSetStartAngle;
                                if (fltOffSetEndAngle != 0)
                                    fltEndOctantRadius += (float)(45 * System.Math.PI / 180) - fltOffSetEndAngle;
                            }
                            else
                            {
                                fltStartOctantRadius += fltOffSetStartAngle;
                                if (fltOffSetEndAngle != 0)
                                    fltEndOctantRadius -= (float)(45 * System.Math.PI / 180) - fltOffSetEndAngle;
                            }
                            if (fltEndOctantRadius < 0)
                                fltEndOctantRadius += fltMaxAngle;
                            if (fltEndOctantRadius > fltMaxAngle)
                                fltEndOctantRadius -= fltMaxAngle;
                            // The sweep is recomputed from the adjusted start and end so its sign
                            // follows the direction; the center and end point then follow the same
                            // construction as 0x0A.
                            fltSweepOctantRadius = getSweepRadius(fltStartOctantRadius, fltEndOctantRadius, bWiseOrCounterWise);

                            float fltMidAngle = (float)(fltStartOctantRadius + System.Math.PI);
                            if (fltMidAngle > fltMaxAngle)
                                fltMidAngle -= fltMaxAngle;
                            float fltMidX = xDis + (float)(System.Math.Cos(fltMidAngle) * (iHightRadius3 * pScale));
                            float fltMidY = yDis + (float)(System.Math.Sin(fltMidAngle) * (iHightRadius3 * pScale));
                            RectangleF rcTemp = new RectangleF(fltMidX - iHightRadius3 * pScale, fltMidY - iHightRadius3 * pScale,
                                iHightRadius3 * 2 * pScale, iHightRadius3 * 2 * pScale);
                            if (bDraw && iHightRadius3 > 0)
                                pGraphicsPath.AddArc(rcTemp, fltStartOctantRadius * fltRadian2Angle, fltSweepOctantRadius * fltRadian2Angle);
                            xDis = fltMidX + (float)(System.Math.Cos(fltEndOctantRadius) * (iHightRadius3 * pScale));
                            yDis = fltMidY + (float)(System.Math.Sin(fltEndOctantRadius) * (iHightRadius3 * pScale));
                            break;
                        }
                    // 0x0C bulge arc: a signed x,y displacement and a signed bulge from -127 to
                    // 127. The arc height is bulge * chord / 254, so 127 gives half the chord, a
                    // semicircle. The arc is built as half an ellipse centered on the chord's
                    // midpoint, chord long and twice the height tall, then rotated by the chord's
                    // angle. Displacement (10, 0) with bulge 127 gives chord 10 and height 5, a
                    // half circle of radius 5; a negative bulge flips the sweep to -180.
                    case 0x0c:
                        {
                            sbyte nextXDis = (sbyte)shapeData[++i];
                            sbyte nextYDis = (sbyte)shapeData[++i];
                            sbyte bulge = (sbyte)shapeData[++i];
                            if (bSkipNextByte) break;
                            float fltNextXDis = xDis + nextXDis * pScale;
                            float fltNextYDis = yDis + nextYDis * pScale;
                            if (bDraw)
                            {
                                if (bulge == 0)
                                {
                                    pGraphicsPath.AddLine(xDis, yDis, fltNextXDis, fltNextYDis);
                                }
                                else
                                {
                                    float fltMidX = (fltNextXDis + xDis) / 2;
                                    float fltMidY = (fltNextYDis + yDis) / 2;
                                    float fltWidth = fltNextXDis - xDis;
                                    float fltHeight = fltNextYDis - yDis;
                                    float fltLineLenth = (float)System.Math.Sqrt(fltWidth * fltWidth + fltHeight * fltHeight);
                                    float fltArcHeight = bulge * fltLineLenth / 254;
                                    float fltArcStartAngle = 180;
                                    if (fltArcHeight < 0)
                                    {
                                        fltArcStartAngle = -180;
                                        fltArcHeight = -fltArcHeight;
                                    }
                                    GraphicsPath p = new GraphicsPath();
                                    p.AddArc(fltMidX - fltLineLenth / 2, fltMidY - fltArcHeight, fltLineLenth, fltArcHeight * 2, 180, fltArcStartAngle);
                                    double dblRotate = (float)Angle(new PointF(fltMidX, fltMidY), new PointF(fltNextXDis, fltNextYDis));
                                    Matrix m = new Matrix();
                                    m.RotateAt((float)(dblRotate * (180 / Math.PI)), new PointF(fltMidX, fltMidY));
                                    p.Transform(m);
                                    m.Dispose();
                                    pGraphicsPath.AddPath(p, true);
                                    p.Dispose();
                                }

                            }
                            xDis = fltNextXDis;
                            yDis = fltNextYDis;
                            break;
                        }
                    // 0x0D: repeated x, y, bulge triples handled as in 0x0C, ended by a (0,0) pair
                    // that has no bulge byte. When skipped, continue goes back to the loop test,
                    // so triples are still consumed.
                    case 0x0d:
                        {
                            do
                            {
                                sbyte nextXDis = (sbyte)shapeData[++i];
                                sbyte nextYDis = (sbyte)shapeData[++i];
                                if (nextXDis == 0 && nextYDis == 0)
                                    break;

                                sbyte bulge = (sbyte)shapeData[++i];
                                if (bSkipNextByte) continue;
                                float fltNextXDis = xDis + nextXDis * pScale;
                                float fltNextYDis = yDis + nextYDis * pScale;
                                if (bDraw)
                                {
                                    if (bulge == 0)
                                    {
                                        pGraphicsPath.AddLine(xDis, yDis, fltNextXDis, fltNextYDis);
                                    }
                                    else
                                    {
                                        float fltMidX = (fltNextXDis + xDis) / 2;
                                        float fltMidY = (fltNextYDis + yDis) / 2;
                                        float fltWidth = fltNextXDis - xDis;
                                        float fltHeight = fltNextYDis - yDis;
                                        float fltLineLenth = (float)System.Math.Sqrt(fltWidth * fltWidth + fltHeight * fltHeight);
                                        float fltArcHeight = bulge * fltLineLenth / 254;
                                        float fltArcStartAngle = 180;
                                        if (fltArcHeight < 0)
                                        {
                                            fltArcStartAngle = -180;
                                            fltArcHeight = -fltArcHeight;
                                        }
                                        GraphicsPath p = new GraphicsPath();
                                        p.AddArc(fltMidX - fltLineLenth / 2, fltMidY - fltArcHeight, fltLineLenth, fltArcHeight * 2, 180, fltArcStartAngle);
                                        double dblRotate = (float)Angle(new PointF(fltMidX, fltMidY), new PointF(fltNextXDis, fltNextYDis));
                                        Matrix m = new Matrix();
                                        m.RotateAt((float)(dblRotate * (180 / Math.PI)), new PointF(fltMidX, fltMidY));
                                        p.Transform(m);
                                        m.Dispose();
                                        pGraphicsPath.AddPath(p, true);
                                        p.Dispose();
                                    }

                                }
                                xDis = fltNextXDis;
                                yDis = fltNextYDis;

                            }
                            while (true);



                            break;
                        }
                    // 0x0E sets the skip flag and jumps past the reset at the end of the loop, so
                    // the flag applies only to the command that follows.
                    case 0x0e:
                        {
                            bSkipNextByte = true;
                            continue;
                        }
                    // 0x00 does nothing here; decoding still runs to the end of the array.
                    case 0x00:
                        {
                            break;
                        }
                    // Any other byte is a vector: the high nibble is the length and the low nibble
                    // one of 16 directions 22.5° apart. fltScale makes the larger of the x and y
                    // components equal the length; axis directions keep scale 1. 0x42 has length 4
                    // and direction 2 (45°), scale √2, so the pen moves (4, 4) times pScale; 0x31
                    // moves about (3, 1.24).
                    default:
                        {
                            if (!bSkipNextByte)
                            {
                                byte nextXDis_nextYDis = shapeData[i];
                                int nextNoOfquadrant = nextXDis_nextYDis & 0x0f;
                                int nextVectorLen = nextXDis_nextYDis >> 4;

                                float fltAngle = (float)(System.Math.PI * 0.125 * nextNoOfquadrant);
                                float fltScale = 1.0f;
                                switch (nextNoOfquadrant)
                                {
                                    case 1: case 2: case 14: case 15:
                                        {
                                            fltScale = (float)(1 / System.Math.Cos(fltAngle));
                                            break;
                                        }
                                    case 3: case 5:
                                        {
                                            fltScale = (float)(1 / System.Math.Sin(fltAngle));
                                            break;
                                        }
                                    case 6: case 7: case 9: case 10:
                                        {
                                            fltScale = -(float)(1 / System.Math.Cos(fltAngle));
                                            break;
                                        }
                                    case 11: case 13: 
                                        {
                                            fltScale = -(float)(1 / System.Math.Sin(fltAngle));
                                            break;
                                        }
                                    default: { break; }
                                }
                                float rTempX = (float)(System.Math.Cos(fltAngle) * nextVectorLen * fltScale * pScale);
                                float rTempY = (float)(System.Math.Sin(fltAngle) * nextVectorLen * fltScale * pScale);
                                float fltNextXDis = xDis + rTempX;
                                float fltNextYDis = yDis + rTempY;
                                if (bDraw)
                                    pGraphicsPath.AddLine(xDis, yDis, fltNextXDis, fltNextYDis);

                                xDis = fltNextXDis;
                                yDis = fltNextYDis;
                            }
                            break;
                        }
                }
                // Every command except 0x0E clears the skip flag, so a skip covers exactly one
                // command.
                bSkipNextByte = false;
            }
        }
        /// <summary>
        /// Returns the signed sweep from startRadius to endRadius, negative when clockwise and
        /// positive otherwise, after wrapping each angle once into 0 to 2π. Counterclockwise from
        /// 5.5 to 0.5 radians gives 2π - 5.5 + 0.5 ≈ 1.28; clockwise from 0.5 to 5.5 gives about
        /// -1.28.
        /// </summary>
        private static float getSweepRadius(float startRadius, float endRadius, bool wiseOrCounterWise)
        {
            float fltMaxAngle = (float)(2 * System.Math.PI);
            if (startRadius < 0)
                startRadius += fltMaxAngle;
            if (endRadius < 0)
                endRadius += fltMaxAngle;
            if (startRadius > fltMaxAngle)
                startRadius -= fltMaxAngle;
            if (endRadius > fltMaxAngle)
                endRadius -= fltMaxAngle;
            if (wiseOrCounterWise)
            {
                if (startRadius >= endRadius)
                    return endRadius - startRadius;
                else
                    return -(fltMaxAngle - (endRadius - startRadius));
            }
            else
            {
                if (startRadius <= endRadius)
                    return endRadius - startRadius;
                else
                    return fltMaxAngle - startRadius + endRadius;
            }
        }

        /// <summary>
        /// Direction from startPoint to endPoint in radians, from 0 up to 2π, taken from Atan of
        /// the slope with quadrant corrections. A delta of (-1, 1) gives -π/4 + π = 3π/4, and (1,
        /// -1) gives 2π - π/4 = 7π/4. A zero deltaX makes the slope infinite, so Atan returns ±π/2,
        /// which becomes π/2 or 3π/2.
        /// </summary>
        private static float Angle(PointF startPoint, PointF endPoint)
        {
            float deltaX = endPoint.X - startPoint.X;
            float deltaY = endPoint.Y - startPoint.Y;
            float radian = (float)System.Math.Atan(deltaY / deltaX);
            if (deltaX >= 0 && deltaY >= 0)
                return radian;
            else if (deltaX < 0 && deltaY < 0)
                return radian + (float)System.Math.PI;
            else if (deltaX < 0)
                return (float)System.Math.PI + radian;
            else
                return (float)(2 * System.Math.PI) + radian;
        }

        /// <summary>
        /// Reads one byte at a time until a zero byte or pMaxLength bytes, mapping each byte
        /// directly to a char; the terminating zero is consumed.
        /// </summary>
        private string GetString(BinaryReader pReader, int pMaxLength)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < pMaxLength; i++)
            {
                byte val = pReader.ReadByte();
                if (val == 0)
                {
                    break;
                }
                builder.Append((char)val);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Looks up a glyph by name and then by number, returning the stored normalized path
        /// instance itself, or null when either lookup fails.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath GetPath(string pCharName)
        {
            int iShapeNumber;
            SHXChar sC;
            if (_charactersByName.TryGetValue(pCharName, out iShapeNumber) &&
                _characters.TryGetValue(iShapeNumber, out sC))
                return sC.GraphicsPath;
            return null;
        }
        /// <summary>
        /// Width is the sum of each glyph's path bounds width, and height is the largest bounds
        /// height, both in normalized units multiplied by 72. Glyph advances and characters with no
        /// shape add nothing.
        /// </summary>
        public SizeF GetBoundingBox(string pText)
        {
            float fltWidth = 0, fltHeight = 0;
            foreach (char c in pText)
            {
                int iShapeNumber = (int)c;
                SHXChar sC;
                if (_characters.TryGetValue(iShapeNumber, out sC))
                {
                    RectangleF r = sC.GraphicsPath.GetBounds();
                    fltWidth += r.Width;
                    if (r.Height > fltHeight)
                        fltHeight = r.Height;
                }
            }
            return new SizeF(fltWidth * 72, fltHeight * 72);
        }

        /// <summary>
        /// Writes a TrueType file to a temp path with one entry per shape, mapping the shape number
        /// cast to char to its normalized x advance, and returns a font item for that file. The
        /// line-feed entry is removed first. Returns null with an empty file name when no font was
        /// loaded.
        /// </summary>
        public AFontItem BuildRealFont(out string pFileName)
        {
            if (_characters == null)
            {
                pFileName = string.Empty;
                return null;
            }
            
            Dictionary<char, float> aMan = new Dictionary<char, float>();
            foreach (int iUnicode in this._characters.Keys)
            {
                aMan.Add((char)iUnicode, this._characters[iUnicode].XDisp);
            }
            aMan.Remove('\n');
            pFileName = PDFUtil.GetTempFile(_strName, ".ttf");
            
            using (var fs = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                TTFont.GenerateOCRFont(fs, _strName, aMan);
                fs.Close();
                return new SystemFontItem(pFileName, DateTime.Now);
            }
        }

        public void DrawString(Graphics pGraphics, string pString, float pScale)
        {
            // A pen width of 1/pScale offsets a pScale scaling in the caller's transform. Each
            // glyph is drawn at the current origin, then the transform is translated by its
            // displacement; these translations remain on pGraphics after the call.
            Pen pen = new Pen(Color.Black, 1 / pScale);
            foreach (char c in pString)
            {
                int iShapeNumber = (int)c;
                SHXChar sC;
                if (_characters.TryGetValue(iShapeNumber, out sC))
                {
                    pGraphics.DrawPath(pen, sC.GraphicsPath);
                    pGraphics.TranslateTransform(sC.XDisp, sC.YDisp);
                }
            }
            pen.Dispose();
        }

        /// <summary>
        /// Lays the glyphs out in one path at unit scale, applies the scale, the rotation and the
        /// pPoint offset, and returns the size of the resulting bounds. Each glyph is added at
        /// (0,0), and the whole path built so far is then shifted back by that glyph's
        /// displacement, which keeps relative positions and so the size.
        /// </summary>
        public SizeF MeasureString(string pString, PointF pPoint, float pScale, float pRotation)
        {
            Matrix mScale = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
            // pRotation is in radians, while Matrix.Rotate takes degrees, so π/2 becomes 90.
            float fltAngle = (float)(pRotation / Math.PI * 180);
            mScale.Rotate(fltAngle);
            SizeF sReturn;
            using (GraphicsPath pGraphicsPath = new GraphicsPath())
            {
                float fltXDis = 0;
                foreach (char c in pString)
                {
                    int iShapeNumber = (int)c;
                    SHXChar sC;
                    if (_characters.TryGetValue(iShapeNumber, out sC))
                    {
                        GraphicsPath path = sC.GraphicsPath;
                        if (path.PointCount > 0)
                            pGraphicsPath.AddPath(path, false);
                        float fltTempXDis = sC.XDisp;
                        // A line feed (shape 10) shifts the path forward by the x distance
                        // accumulated on the line, which brings the next glyph back to the line's
                        // start, and resets that distance; other glyphs add their advance. After
                        // advances of 0.6 and 0.5, a line feed shifts everything by +1.1 in x and
                        // by minus its own y displacement.
                        if (sC.ShapeNumber != 10)
                            fltXDis += sC.XDisp;
                        else
                        {
                            fltTempXDis = -fltXDis;
                            fltXDis = 0;
                        }
                        Matrix m = new Matrix(1, 0, 0, 1, -fltTempXDis, -sC.YDisp);
                        pGraphicsPath.Transform(m);
                        m.Dispose();
                    }
                }
                pGraphicsPath.Transform(mScale);
                mScale.Dispose();
                sReturn = pGraphicsPath.GetBounds().Size;
            }
            return sReturn;
        }
        
        /// <summary>
        /// Emits the string as stroked PDF paths. It saves the graphics state, concatenates the
        /// scale, rotation and pPoint translation, and for each glyph converts the path points to
        /// PDF operators, strokes them and moves the origin by the glyph's displacement. Pop
        /// restores the state, so the origin moves end with the call.
        /// </summary>
        public void DrawString(PDFContentBuilder pPCB, string pString, PointF pPoint, float pScale, float pRotation)
        {
            pPCB.Push();
            Matrix mScale = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
            float fltAngle = (float)(pRotation / Math.PI * 180);
            mScale.Rotate(fltAngle);
            pPCB.TransformMatrix(mScale.Elements[0], mScale.Elements[1], mScale.Elements[2], mScale.Elements[3], mScale.Elements[4], mScale.Elements[5]);
            // 0.25 / pScale gives a stroke 0.25 units wide after the pScale scaling.
            pPCB.SetLineWidth(0.25f / pScale);
            mScale.Dispose();
            float fltXDis = 0;
            foreach (char c in pString)
            {
                int iShapeNumber = (int)c;
                SHXChar sC;
                if (_characters.TryGetValue(iShapeNumber, out sC))
                {
                    GraphicsPath path = sC.GraphicsPath;
                    if (path.PointCount > 0)
                    {
                        PointF[] aPointF = path.PathPoints;
                        byte[] aType = path.PathTypes;
                        List<PointF> castForCurve = new List<PointF>();
                        for (int i = 0; i < aPointF.Length; i++)
                        {
                            PointF p = aPointF[i];
                            // GDI+ point types map to operators: Start to MoveTo, Line to LineTo,
                            // and the close-subpath flag adds ClosePath. Bezier points come in
                            // threes: the first two are held as control points and the third emits
                            // CurveTo. Other type combinations are skipped.
                            switch (aType[i])
                            {
                                case (byte)(PathPointType.Line):
                                    {
                                        pPCB.LineTo(p);
                                        break;
                                    }
                                case (byte)(PathPointType.Line | PathPointType.CloseSubpath):
                                    {
                                        pPCB.LineTo(p);
                                        pPCB.ClosePath();
                                        break;
                                    }
                                case (byte)(PathPointType.Start):
                                    {
                                        pPCB.MoveTo(p);
                                        break;
                                    }
                                case (byte)(PathPointType.Bezier):
                                    {
                                        if (castForCurve.Count == 2)
                                        {
                                            pPCB.CurveTo(castForCurve[0], castForCurve[1], p);
                                            castForCurve.Clear();
                                        }
                                        else
                                        {
                                            castForCurve.Add(p);
                                        }
                                        break;
                                    }
                                case (byte)(PathPointType.Bezier | PathPointType.CloseSubpath):
                                    {
                                        if (castForCurve.Count == 2)
                                        {
                                            pPCB.CurveTo(castForCurve[0], castForCurve[1], p);
                                            castForCurve.Clear();
                                        }
                                        pPCB.ClosePath();
                                        break;
                                    }
                                default: continue;
                            }
                        }
                        pPCB.Stroke();
                    }
                    // Unlike MeasureString, the coordinate system moves forward by the
                    // displacement; a line feed moves it back by the line's accumulated x distance
                    // and resets that distance.
                    float fltTempXDis = sC.XDisp;
                    if (sC.ShapeNumber != 10)
                        fltXDis += sC.XDisp;
                    else
                    {
                        fltTempXDis = -fltXDis;
                        fltXDis = 0;
                    }
                    Matrix m = new Matrix(1, 0, 0, 1, fltTempXDis, sC.YDisp);
                    pPCB.TransformMatrix(1, 0, 0, 1, fltTempXDis, sC.YDisp);
                    m.Dispose();
                }
            }
            pPCB.Pop();
        }
        /// <summary>
        /// Normalized y step of the line-feed glyph, or -1 when the font has none.
        /// </summary>
        public float NewLinkDisplacement
        {
            get
            {
                return _fltNewLineYDisplacement;
            }
        }
    }
}
