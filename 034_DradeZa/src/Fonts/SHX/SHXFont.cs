/*
 * Loads an SHX font (shape, unifont or bigfont) into outlines keyed by shape number, then draws,
 * measures and converts text with them. The constructor reads the header line to pick a parser.
 * Each parser collects every shape's definition bytes and passes them to ParseSHX, which runs the
 * command bytes into a GraphicsPath and keeps the final pen position as the advance. All outlines
 * are then scaled so the tallest is one unit high. Drawing and measuring walk a string char by
 * char, using each char code as a shape number and shape 10 as a line feed.
 */
#region

using System;
using Mirilix;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Fonts.TrueType;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.PDFGraphics;

using IPDFPen = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFPen;
using IPDFGraphicsPath = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath;
#endregion

namespace DradeZa.Fonts.SHX
{
    public class SHXFont
    {
        #region Private Enums

        /// <summary>
        /// Font variants recognised from the header line; each one selects a different layout for
        /// the shape table.
        /// </summary>
        private enum FontFormatEnu
        {
            Unicode, Shape, Big
        };

        #endregion

        #region Constants

        internal const float ANGLE_INC = (float)(Math.PI / 8); //rads per 1/16 circle
        internal const float OCTANT_INC = (float)(Math.PI / 4); //rads per 1/8 circle

        #endregion

        #region Class Fields

        /// <summary>
        /// Parsed glyphs by shape number. This stays null when the constructor gets an empty path,
        /// which BuildRealFont checks for.
        /// </summary>
        private Dictionary<int, SHXChar> m_oChars;
        /// <summary>
        /// Maps a shape name to its shape number; when two shapes share a name the later one wins,
        /// because entries are assigned rather than added.
        /// </summary>
        private Dictionary<string, Int32> m_oEncoding;
        private String m_sName;
        private float m_fMaxHeight = 0;
        /// <summary>
        /// Normalized vertical advance of shape 10, or -1 when the font has no shape 10.
        /// </summary>
        private float m_oNewLineDisplacement ;
        /// <summary>
        /// Shape numbers whose parsing is in progress on the current call chain; a subshape
        /// reference to any of them is ignored, which stops cycles such as a shape calling itself.
        /// </summary>
        private readonly HashSet<Int32> m_oShapesInUse = new HashSet<Int32>();

        #endregion
        
        #region Public Operations/Constructors

        /// <summary>
        /// Parses the whole file before returning. The stream is opened with FileShare.Read and
        /// closed in the finally even when parsing throws.
        /// </summary>
        public SHXFont(string pPath)
        {
            if (string.IsNullOrEmpty(pPath))
            {
                return;
            }
            m_oChars = new Dictionary<int, SHXChar>();
            m_oEncoding = new Dictionary<string, int>();
            FileStream fs;

            fs = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            try
            {
                m_sName = Path.GetFileNameWithoutExtension(pPath);

                FontFormatEnu format;
                format = this.GetFontFormat(fs);
                switch (format)
                {
                    case FontFormatEnu.Shape:
                        this.ProcessNormal(fs);
                        break;
                    case FontFormatEnu.Unicode:
                        this.ProcessUnicode(fs);
                        break;
                    case FontFormatEnu.Big:
                        this.ProcessBig(fs);
                        break;
                }
            }
            finally
            {
                fs.Close();
            }

            // Measures the raw outlines to find the tallest glyph; PrivatePath is used because
            // normalization has not happened yet.
            this.m_fMaxHeight = 0;
            foreach (var c in this.m_oChars.Values)
            {
                var bounds = c.PrivatePath.GetBounds();
                if (bounds.Height > this.m_fMaxHeight)
                    this.m_fMaxHeight = bounds.Height;
            }

            // Every outline and advance is scaled by the same factor; e.g. a tallest glyph of
            // height 9 gives scale 1/9, so a glyph 9 high becomes 1 and an advance of 6 becomes
            // about 0.667.
            var scale = 1 / this.m_fMaxHeight;
            using (var m = new Matrix(scale, 0, 0, scale, 0, 0))
            {
                foreach (var c in this.m_oChars.Values)
                    c.Normalize(scale, m);
            }

            // calc new line displacement for shapefont
            var nlChar = 10; 
            // Shape 10 is used as the line feed, so its vertical advance becomes the distance
            // between lines.
            SHXChar nlShx = null;
            if (this.m_oChars.TryGetValue(nlChar, out nlShx))
                this.m_oNewLineDisplacement = nlShx.YDisp;
            else
                this.m_oNewLineDisplacement = -1; // hard coded to -1 for narrower line height
        }

        /// <summary>
        /// Looks up a glyph by its name rather than its number: the name maps to a shape number
        /// through m_oEncoding, then to the normalized path; returns null if either step misses.
        /// </summary>
        public GraphicsPath GetPath(string pCharName)
        {
            int c;
            SHXChar sc;
            if (this.m_oEncoding.TryGetValue(pCharName, out c) && this.m_oChars.TryGetValue(c, out sc))
                return sc.GraphicsPath;
            return null;
        }

        /// <summary>
        /// Adds the bounds widths of the normalized outlines, not their advances, keeps the tallest
        /// bounds height and multiplies both by 72; chars with no matching shape add nothing. E.g.
        /// widths 0.5 and 0.6 with heights 0.8 and 1.0 give 79.2 by 72.
        /// </summary>
        public SizeF GetBoundingBox(string pText)
        {
            var maxWidth = 0F;
            var maxHeight = 0F;

            foreach (var ch in pText)
            {
                SHXChar c;
                if (this.m_oChars.TryGetValue(ch, out c))
                {
                    var bounds = c.GraphicsPath.GetBounds();

                    maxWidth += bounds.Width;
                    if (bounds.Height > maxHeight)
                        maxHeight = bounds.Height;
                }
            }

            return new SizeF(maxWidth * 72f, maxHeight * 72f);
        }

        /// <summary>
        /// Builds the TrueType font for the SHX that we are pasting in the OCR layer
        /// </summary>
        public AFontItem BuildRealFont(out string pFileName)
        {
            // Without parsed glyphs there is nothing to build, so the out name is empty and null
            // is returned.
            if (m_oChars == null)
            {
                pFileName = String.Empty;
                return null;
            }

            // Maps each shape number, cast to a char, to its normalized horizontal advance; these
            // widths feed the generated TrueType font.
            Dictionary<Char, Single> charDict = new Dictionary<Char, Single>(); 
            var keys = m_oChars.Keys;
            foreach (int key in keys)
            {
                charDict.Add((Char)key, m_oChars[key].XDisp);
            }
            // Shape 10 is the line feed, not a printable glyph, so it is left out of the font.
            charDict.Remove('\n');
            // The font is written to a temporary .ttf named after the SHX file; its path is
            // returned through pFileName and wrapped in a SystemFontItem stamped with the current
            // time.
            pFileName = AFileSource.GetTempFile(m_sName, ".ttf");
            using (FileStream tempStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                TTFont.GenerateOCRFont(tempStream, m_sName, charDict);
            }
            return new SystemFontItem(pFileName, DateTime.Now);

        }

        /// <summary>
        /// Strokes each glyph at the current origin of pGraphics and then translates by its
        /// advance, so the next glyph starts where this one ends. These translations remain on
        /// pGraphics after the call, and chars with no matching shape are skipped without moving.
        /// </summary>
        public void DrawString(APDFGraphics pGraphics, string pString, float pScale)
        {
            // The pen width is divided by pScale so that, under a transform scaled by pScale,
            // strokes come out one unit wide.
            var pen = pGraphics.CreatePen(BBColor.Black, 1 / pScale);

            foreach (var ch in pString)
            {
                SHXChar c;
                if (this.m_oChars.TryGetValue(ch, out c))
                {
                    IPDFGraphicsPath pPath = new PDFGraphicsPathGDI(c.GraphicsPath);
                    pGraphics.DrawPath(pen, pPath);
                    pGraphics.TranslateTransform(c.XDisp, c.YDisp);
                }
            }

            pen.Dispose();
        }

        /// <summary>
        /// Returns only the size of the laid-out text. Glyphs are gathered into one path,
        /// positioned, then transformed by scale and rotation, and the bounds size is taken, so the
        /// translation to pPoint does not change the result. pRotation is in radians and is
        /// converted to degrees for Matrix.Rotate.
        /// </summary>
        public SizeF MeasureString(string pString, PointF pPoint, float pScale, float pRotation)
        {
            var m = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
            var degrees = (float)(pRotation * (180 / Math.PI));
            // Rotate prepends by default, so points are rotated first and then scaled and moved.
            m.Rotate(degrees);
            SizeF s;
            using (var path = new GraphicsPath())
            {
                var xTrans = 0F;
                // Each glyph is added at the origin and then the whole accumulated path is shifted
                // back by its advance, so earlier glyphs move left instead of the pen moving
                // right; e.g. A and B each 0.5 wide with advance 0.5 end up spanning -1 to -0.5
                // and -0.5 to 0.
                foreach (var ch in pString)
                {
                    SHXChar c;
                    if (this.m_oChars.TryGetValue(ch, out c))
                    {
                        var p = c.GraphicsPath;
                        if (p.PointCount > 0)
                        {
                            path.AddPath(p, false);
                        }

                        // For shape 10 the shift uses +xTrans instead of -XDisp, which moves the
                        // current line right by the width written so far, so the next glyph lands
                        // under the start of the line, one YDisp step away.
                        float x = c.XDisp;
                        // check if it is a new line
                        if (c.ShapeNumber != 10)
                        {                            
                            xTrans += c.XDisp;
                        }
                        else 
                        {
                            x = -1 * xTrans; // reset the xtranslate to 0
                            xTrans = 0;
                        }

                        var tm = new Matrix(1, 0, 0, 1, -x, -c.YDisp);
                        path.Transform(tm);
                        tm.Dispose();
                    }
                }

                // Scale, rotation and position are applied only now, so the bounds are measured in
                // the caller's space.
                path.Transform(m);
                s = path.GetBounds().Size;
            }

            m.Dispose();

            return s;
        }

        /// <summary>
        /// Emits PDF path operators for each glyph inside a Push/Pop pair, so the matrix, line
        /// width and per-glyph translations set here do not leak into the caller's graphics state.
        /// </summary>
        public void DrawString(PDFContentBuilder pPCB, string pString, PointF pPoint, float pScale, float pRotation)
        {
            pPCB.Push();
            var m = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
            var degrees = (float)(pRotation * (180 / Math.PI));
            m.Rotate(degrees);
            // Elements holds the six affine values with the four scale and rotation terms first
            // and the translation last, the order passed to TransformMatrix.
            pPCB.TransformMatrix(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
            // Line width is divided by pScale so the stroke is 0.25 units wide after the scaled
            // matrix.
            pPCB.SetLineWidth(0.25F / pScale);
            m.Dispose();
            var xTrans = 0.0F;
            foreach (var ch in pString)
            {
                SHXChar c;
                if (this.m_oChars.TryGetValue(ch, out c))
                {
                    var p = c.GraphicsPath;
                    if (p.PointCount > 0)
                    {
                        // The GDI path points and their type bytes are walked together and turned
                        // into MoveTo, LineTo, CurveTo and ClosePath calls.
                        var p0 = WinExtentions.ToBB(p.PathPoints);
                        var pt0 = p.PathTypes;
                        // A GDI Bézier segment takes three points after its start point; the first
                        // two control points wait here and the third emits CurveTo.
                        var pending = new List<BBPointF>();
                        for (var i = 0; i < p0.Length; ++i)
                        {
                            var bbp = p0[i];
                            var pt = (PathPointType)(pt0[i]);
                            switch (pt)
                            {
                                case PathPointType.Start:
                                    pPCB.MoveTo(bbp);
                                    continue;
                                case PathPointType.Line:
                                    pPCB.LineTo(bbp);
                                    continue;
                                case PathPointType.Line | PathPointType.CloseSubpath:
                                    pPCB.LineTo(bbp);
                                    pPCB.ClosePath();
                                    continue;
                                // A closing Bézier point finishes the pending curve before the
                                // subpath is closed.
                                case PathPointType.Bezier | PathPointType.CloseSubpath:
                                    if (pending.Count == 2)
                                    {
                                        pPCB.CurveTo(pending[0], pending[1], bbp);
                                        pending.Clear();
                                    }
                                    pPCB.ClosePath();
                                    continue;
                                case PathPointType.Bezier:
                                    break;
                                default:
                                    continue;
                            }
                            if (pending.Count == 2)
                            {
                                pPCB.CurveTo(pending[0], pending[1], bbp);
                                pending.Clear();
                            }
                            else
                                pending.Add(bbp);
                        }
                        pPCB.Stroke();
                    }
                    float x = c.XDisp;
                    // check if it is a new line
                    if (c.ShapeNumber != 10)
                    {
                        xTrans += c.XDisp;
                    }
                    else
                    {
                        x = -1 * xTrans; // reset the xtranslate to 0
                        xTrans = 0;
                    }

                    // Concatenating the advance onto the current matrix moves the origin for the
                    // next glyph; for a line feed x is -xTrans, which returns to the line start
                    // and steps by YDisp.
                    pPCB.TransformMatrix(1,0,0,1, x, c.YDisp);
                }
            }

            pPCB.Pop();
        }


        #endregion

        #region Private Operations

        /// <summary>
        /// Reads just the first line of the file and compares it with the known header texts.
        /// </summary>
        private FontFormatEnu GetFontFormat(FileStream pFileStream)
        {
            // Disposing this reader would close the FileStream the parsers still need, so it is
            // left open. It reads ahead into its own buffer, so the stream position afterwards is
            // not the end of the header, which is why every Process method sets an absolute
            // Position.
            var sr = new StreamReader(pFileStream);
            var line = sr.ReadLine();
            switch (line)
            {
                case "AutoCAD-86 shapes 1.0":
                case "AutoCAD-86 shapes 1.1":
                    return FontFormatEnu.Shape;
                case "AutoCAD-86 unifont 1.0":
                    return FontFormatEnu.Unicode;
                case "AutoCAD-86 bigfont 1.0":
                    return FontFormatEnu.Big;
            }
            // unknown headers are treated as shape fonts
            return FontFormatEnu.Shape;
        }

        /// <summary>
        /// Reads a shape font: a count, then a table of (shape number, definition size) pairs, then
        /// the definitions in the same order. Each definition begins with a NUL-terminated name
        /// followed by command bytes; subshape references here are one byte.
        /// </summary>
        private void ProcessNormal(Stream pStream)
        {
            // The count and table are read from this fixed offset regardless of where the header
            // reader left the stream.
            pStream.Position = 0x1C;
            BinaryReader bread = new BinaryReader(pStream);

            Int32 iTotalShapes = bread.ReadInt16();
            if (iTotalShapes <= 0) return;

            Int32[] iShapes = new Int32[iTotalShapes];
            Int32[] iSizes = new Int32[iTotalShapes];
            Byte[][] iShapeStrings = new Byte[iTotalShapes][];

            for (Int32 i = 0; i < iTotalShapes; i++)
            {
                Int32 iShapeNumber = bread.ReadInt16();
                Int32 iDefSize = bread.ReadInt16();
                iShapes[i] = iShapeNumber;
                iSizes[i] = iDefSize;
            }

            Int32 iFirstGood = 0;
            // Shape number 0 is font information rather than a glyph. Its name is read up to the
            // NUL, then exactly 4 more bytes are taken as its data, and glyph parsing starts at
            // entry 1.
            if (iShapes[0] == 0)
            {
                iFirstGood = 1;
                String sShapeName = this.ReadString(bread, 0x80);
                iSizes[0] = 4;
            }

            for (Int32 i = 0; i < iTotalShapes; i++)
            {
                Byte[] iBuff = bread.ReadBytes(iSizes[i]);
                iShapeStrings[i] = iBuff;
            }

            // Stores full definitions, names included, by shape number so subshape references can
            // find any shape; a duplicate shape number makes Add throw.
            Dictionary<Int32, Byte[]> lHash = new Dictionary<Int32, Byte[]>();
            for (Int32 i = iFirstGood; i < iTotalShapes; i++)
            {
                Int32 iChar = iShapes[i];
                Byte[] iBuff = iShapeStrings[i];
                lHash.Add(iChar, iBuff);
            }

            for (Int32 q = iFirstGood; q < iTotalShapes; q++)
            {
                Int32 iChar = iShapes[q];

                Byte[] iBuff = iShapeStrings[q];
                StringBuilder str = new StringBuilder();
                // j ends just past the name's NUL, which is where the command bytes begin.
                Int32 j = 0;
                while (true)
                {
                    Byte iByte = iBuff[j++];
                    if (iByte == 0) break;
                    str.Append((Char)iByte);
                }
                String sCharName = str.ToString();
                var c = ParseSHX(lHash, iBuff, j, iChar, false);
                m_oChars.Add(iChar, c);
                m_oEncoding[sCharName] = iChar;
            }

        }

        /// <summary>
        /// Reads a big font: a table of character-type pairs, then index entries of (code, length,
        /// file offset), each followed by a seek to the definition and a seek back. Subshape
        /// references are read as two bytes.
        /// </summary>
        private void ProcessBig(Stream pStream)
        {
            pStream.Position = 0x1D;
            BinaryReader bread = new BinaryReader(pStream);

            Int32 iNumOfcharTypes = bread.ReadUInt16();
            Int32[] iTypes = new Int32[iNumOfcharTypes];
            Int32[] iChars = new Int32[iNumOfcharTypes];
            for (Int32 i = 0; i < iNumOfcharTypes; i++)
            {
                iTypes[i] = bread.ReadInt16();
                iChars[i] = bread.ReadInt16();
            }

            // iMinStart is the offset of the first definition; index entries are read until the
            // reader passes it, so the index is taken to end where the data begins.
            Int32 iTotalLists = 0;
            Int64 iMinStart = 0;

            Dictionary<Int32, Byte[]> lHash = new Dictionary<Int32, Byte[]>();
            Dictionary<Int32, Int32> lHashEnd = new Dictionary<Int32,Int32>();
            while (true)
            {
                Int32 iCode = bread.ReadUInt16();
                Int32 iLength = bread.ReadUInt16();
                Int64 iStart = bread.ReadUInt32();

                if (iTotalLists == 0) iMinStart = iStart;
                Int64 pos = pStream.Position;
                if (pos > iMinStart)
                    break;
                // After the first entry, entries with code 0 are skipped without reading their
                // data.
                if (iTotalLists > 0 && iCode == 0)
                    continue;


                // Jumps to the definition's data; the reader later returns to pos so the next
                // index entry is read from where this one ended.
                pStream.Position = iStart;
                Byte[] iBuff = bread.ReadBytes(iLength);
                if (iTotalLists == 0)
                {
                    StringBuilder str = new StringBuilder();
                    foreach (Byte b in iBuff)
                    {
                        if (b == 0)
                            break;
                        str.Append((Char)b);
                    }
                    String sFontName = str.ToString();
                }

                // Only nonzero codes become glyphs: the name is read to its NUL, and lHashEnd
                // remembers the offset just past it, where the commands start.
                if (iCode > 0)
                {
                    StringBuilder str = new StringBuilder();
                    Int32 j = 0;
                    while (true)
                    {
                        Byte iByte = iBuff[j++];
                        if (iByte == 0)
                            break;
                        str.Append((Char)iByte);
                    }
                    String sCharName = str.ToString();

                    lHash.Add(iCode, iBuff);
                    lHashEnd.Add(iCode, j);
                    m_oEncoding[sCharName] = iCode;

                }

                pStream.Position = pos;
                iTotalLists++;
            }

            // Glyphs are parsed only after the whole index is read, so a subshape reference can
            // point at a shape defined later in the file.
            foreach (Int32 iShape in lHash.Keys)
            {
                var c = ParseSHX(lHash, lHash[iShape], lHashEnd[iShape], iShape, true);
                m_oChars.Add(iShape, c);
            }

        }

        /// <summary>
        /// Reads a unifont: an entry count, then a first entry holding the font name and 6 more
        /// bytes, then (code, size, definition) records in sequence. Subshape references are two
        /// bytes.
        /// </summary>
        private void ProcessUnicode(Stream pStream)
        {
            pStream.Position = 0x19;
            BinaryReader bread = new BinaryReader(pStream);

            Int32 iTotalLists = bread.ReadUInt16();
            Int32 iCode = bread.ReadInt16();
            Int32 iSize = bread.ReadInt16();

            String sFontName = ReadString(bread, 0x80);

            // After the name, exactly 6 bytes are consumed regardless of iSize, so the next record
            // begins where the loop reads.
            iSize = 6;
            Byte[] iBuffer = bread.ReadBytes(iSize);

            Dictionary<int, byte[]> lHash = new Dictionary<int, byte[]>();
            Dictionary<int, int> lHashEnd = new Dictionary<int,int>();
            // Starts at 1 because the first entry was consumed above; records with size 0 carry no
            // definition and are skipped.
            for (Int32 i = 1; i < iTotalLists; i++)
            {
                iCode = bread.ReadUInt16();
                iSize = bread.ReadUInt16();
                if (iSize > 0)
                {
                    iBuffer = bread.ReadBytes(iSize);
                    StringBuilder str = new StringBuilder();
                    Int32 j = 0;
                    while (true)
                    {
                        Byte iByte = iBuffer[j++];
                        if (iByte == 0)
                            break;
                        str.Append((Char)iByte);
                    }
                    String sCharName = str.ToString();

                    lHash.Add(iCode, iBuffer);
                    lHashEnd.Add(iCode, j);
                    m_oEncoding[sCharName] = iCode;
                }
            }

                    // As in ProcessBig, parsing waits until all definitions are loaded so that
                    // subshape references can point forward.
                    foreach(int key in lHash.Keys)
                    {
                        var c = ParseSHX(lHash, lHash[key], lHashEnd[key], key, true);
                        m_oChars.Add(key, c);
                    }

        }

        /// <summary>
        /// Builds one glyph: the pen starts at (0,0) with scale 1, and its final position after all
        /// commands becomes the advance. The shape is marked in use while it is parsed, so a
        /// reference back to it is ignored; it is unmarked only if this call added it.
        /// </summary>
        private SHXChar ParseSHX(Dictionary<Int32, Byte[]> pAllData, Byte[] pBytes, Int32 pOffset, Int32 pShapeNumber, Boolean pIsUnicode)
        {
            GraphicsPath path = new GraphicsPath();

            Single x = 0;
            Single y = 0;
            Single sc = 1;
            Boolean added = m_oShapesInUse.Add(pShapeNumber);
            try
            {
                ParseSHX(pAllData, pBytes, pOffset, pShapeNumber, pIsUnicode, path, ref x, ref y, ref sc);
            }
            finally
            {
                if (added)
                    m_oShapesInUse.Remove(pShapeNumber);
            }
            return new SHXChar(pShapeNumber, path, x, y);
        }

        /// <summary>
        /// Runs the command bytes from pOffset to the end of pBytes, adding lines and arcs to
        /// pGraphicsPath. Pen position and scale are passed by ref, so a subshape moves them for
        /// its caller, while pen up/down and the position stack are local to each call.
        /// </summary>
        private void ParseSHX(Dictionary<Int32, Byte[]> pAllData, Byte[] pBytes, Int32 pOffset, Int32 pShapeNumber, Boolean pIsUnicode,
                             GraphicsPath pGraphicsPath,
                             ref Single pX, ref Single pY, ref Single pScale)
        {
            Boolean pDown = true;
            // Set by code 0x0E for exactly one following command: that command's operand bytes are
            // still consumed but its effect is skipped, and the flag is then cleared at the bottom
            // of the loop.
            Boolean bVertical = false;
            Stack<PointF> lHashStack = new Stack<PointF>();
            for (Int32 j = pOffset; j < pBytes.Length; j++)
            {
                Int32 aphlen;
                Byte[] aph;
                Byte theB = pBytes[j];
                switch (theB)
                {
                    case 1:
                        if (bVertical)
                            break;
                        // Starts a new figure so lines after a pen-up gap are not joined to
                        // earlier ones.
                        pGraphicsPath.StartFigure();
                        pDown = true;
                        break;
                    case 2:
                        if (bVertical)
                            break;
                        pDown = false;
                        break;
                    case 3:
                        // The operand byte is read even when the command is skipped, keeping j
                        // aligned with the next command.
                        Int32 itemp = pBytes[++j];
                        if (bVertical)
                            break;
                        // Scale is divided by the operand here and multiplied by it in code 4;
                        // either change persists for the rest of this shape and, through ref, for
                        // its caller.
                        pScale /= itemp;
                        break;
                    case 4:
                        Int32 iitemp = pBytes[++j];
                        if (bVertical)
                            break;
                        pScale *= iitemp;
                        break;
                    case 5:
                        if (bVertical)
                            break;
                        lHashStack.Push(new PointF(pX, pY));
                        break;
                    case 6:
                        if (bVertical)
                            break;
                        if (lHashStack.Count > 0)
                        {
                            PointF p = lHashStack.Pop();
                            pX = p.X;
                            pY = p.Y;
                        }
                        break;
                    case 7:
                        // The subshape number is one byte, or for pIsUnicode two bytes with the
                        // high byte first, e.g. 0x01 0x23 gives 0x0123 = 291.
                        aphlen = pBytes[++j];
                        if (pIsUnicode)
                            aphlen = (aphlen << 8) + pBytes[++j];

                        // The subshape is drawn only if it exists and is not already being parsed
                        // higher in the call chain; Add returning false blocks cycles, and the
                        // finally unmarks it.
                        if (!bVertical && pAllData.TryGetValue(aphlen, out aph) && m_oShapesInUse.Add(aphlen))
                        {
                            try
                            {
                                Int32 aphPtr = 0;
                                // Skips the subshape's name up to and past its NUL to reach its
                                // commands.
                                while (true)
                                    if (aph[aphPtr++] == 0) break;
                                // Throws InsufficientExecutionStackException instead of
                                // overflowing the stack on a very deep chain of distinct
                                // subshapes.
                                RuntimeHelpers.EnsureSufficientExecutionStack();
                                this.ParseSHX(pAllData, aph, aphPtr, aphlen, pIsUnicode, pGraphicsPath, ref pX, ref pY, ref pScale);
                            }
                            finally
                            {
                                m_oShapesInUse.Remove(aphlen);
                            }
                        }
                        break;
                    case 8:
                        Byte tmpX1 = pBytes[++j];
                        Byte tmpY1 = pBytes[++j];
                        // Offsets are signed bytes, e.g. 0xFE 0x03 moves by (-2, 3) times the
                        // current scale; the position moves even when the pen is up.
                        SByte sbX1 = unchecked((SByte)tmpX1);
                        SByte sbY1 = unchecked((SByte)tmpY1);
                        if (bVertical)
                            break;
                        Single fCurrentX = pX + (sbX1 * pScale);
                        Single fCurrentY = pY + (sbY1 * pScale);
                        if (pDown)
                            pGraphicsPath.AddLine(pX, pY, fCurrentX, fCurrentY);
                        pX = fCurrentX;
                        pY = fCurrentY;
                        break;
                    case 9:			//DP Draw a series of lines (delta's)
                        while (true)
                        {
                            Byte tmpX2 = pBytes[++j];
                            Byte tmpY2 = pBytes[++j];

                            SByte sbX2 = unchecked((SByte)tmpX2);
                            SByte sbY2 = unchecked((SByte)tmpY2);

                            // A (0,0) pair ends the series; every pair is consumed even when the
                            // command is skipped.
                            if (sbX2 == 0 && sbY2 == 0)
                                break;
                            if (!bVertical)
                            {
                                Single nextX = pX + (sbX2 * pScale);
                                Single nextY = pY + (sbY2 * pScale);
                                if (pDown)
                                    pGraphicsPath.AddLine(pX, pY, nextX, nextY);
                                pX = nextX;
                                pY = nextY;
                            }
                        }
                        break;
                    case 10:		// draw an arc
                        Byte tmpRadius = pBytes[++j];
                        Byte tmpFlags = pBytes[++j];

                        if (bVertical)
                            break;

                        Boolean lessThan14 = (tmpFlags & 0x80) == 0x80; // true for a clockwise (negative) sweep
                        Byte start = (Byte)((tmpFlags & 0x70) >> 4);	// starting octet
                        Byte cend = (Byte)(tmpFlags & 0x07);		// octet count

                        if (cend == 0x0)
                            cend = 8; // 0 means a full circle

                        Single offset1 = (start * (Single)OCTANT_INC);
                        Single offset3 = (offset1 + (Single)Math.PI);
                        Single PI2 = 2F * (Single)Math.PI; // one full circle in radians
                        if (offset3 > PI2)
                            offset3 -= PI2;
                        // The pen lies on the circle at the start angle, so the centre is one
                        // radius away in the opposite direction. E.g. radius 3 with flags 0x12
                        // means start π/4 and 2 octants anticlockwise: the centre is pen + (-2.12,
                        // -2.12), and the end angle 3π/4 puts the new pen at pen + (-4.24, 0).
                        Single xc = pX + (Single)(Math.Cos(offset3) * (tmpRadius * pScale));
                        Single yc = pY + (Single)(Math.Sin(offset3) * (tmpRadius * pScale));
                        Single offset2 = cend * (Single)OCTANT_INC;
                        if (lessThan14)
                            offset2 = offset2 * (-1F);
                        Single nextoffset = (Single)(offset1 + offset2);
                        if (nextoffset < 0)
                            nextoffset += PI2;
                        if (nextoffset > PI2)
                            nextoffset -= PI2;

                        Single degrees = (Single)(180.0 / Math.PI);
                        // AddArc takes degrees and a bounding square centred on (xc, yc); nothing
                        // is drawn with the pen up or a radius of 0, but the pen still moves to
                        // the arc's end.
                        if (pDown && tmpRadius > 0)
                            pGraphicsPath.AddArc(xc - (tmpRadius * pScale),
                                        yc - (tmpRadius * pScale),
                                        (tmpRadius * 2) * pScale,
                                        (tmpRadius * 2) * pScale,
                                        offset1 * degrees,
                                        offset2 * degrees);

                        pX = xc + (Single)(Math.Cos(nextoffset) * (tmpRadius * pScale));
                        pY = yc + (Single)(Math.Sin(nextoffset) * (tmpRadius * pScale));

                        break;
                    case 11: // fractional arc
                        Byte tmpStartOffX = pBytes[++j];
                        Byte tmpStartOffY = pBytes[++j];
                        Byte tmpRadiusHi = pBytes[++j];
                        Byte tmpRadiusLo = pBytes[++j];
                        Byte tmpFlags2 = pBytes[++j];
                        if (bVertical)
                            break;

                        Boolean bBulgeNeg = (tmpFlags2 & 0x80) == 0x80;
                        Byte startingOctet = (Byte)((tmpFlags2 & 0x70) >> 4);
                        Int32 endingOctet = (Byte)(tmpFlags2 & 0x07);
                        if (endingOctet == 0x0)
                            endingOctet = 8; // 0 means a full circle

                        if (bBulgeNeg)
                            endingOctet *= -1;

                        Single PI_2 = 2*(Single)Math.PI;
                        Single startAngle = startingOctet * (Single)OCTANT_INC;
                        Single sweepAngle = endingOctet * (Single)OCTANT_INC;
                        Single endAngle = startAngle + sweepAngle;
                        Single degrees2 = (Single)(180.0 / Math.PI);

                        int cursorOrientationOffset;
                        int cursorStartOffset;

                        //Do radial math
                        cursorOrientationOffset = tmpStartOffX;

                        cursorStartOffset = tmpStartOffY;

                        // Each offset byte becomes a whole number of degrees via value*45/256
                        // rounded, then radians; e.g. 128 gives 22.5, which Math.Round's default
                        // to-even rounding makes 22.
                        Single cursorOrientationOffsetRad = (Single)System.Math.Round(cursorOrientationOffset*45f/256f) / degrees2;
                        Single cursorStartOffsetRad = (Single)System.Math.Round(cursorStartOffset*45f/256f) / degrees2;

                        // The start offset shifts only the start angle, in the sweep's direction.
                        // A nonzero end offset replaces the last whole octant of the end angle
                        // with that partial amount, subtracting it for a negative sweep and adding
                        // it otherwise.
                        if (bBulgeNeg)
                        {
                            startAngle -= cursorOrientationOffsetRad;
                            if (cursorStartOffsetRad != 0)
                                endAngle = (endAngle + OCTANT_INC) - cursorStartOffsetRad;
                        }
                        else
                        {
                            startAngle += cursorOrientationOffsetRad;

                            if (cursorStartOffsetRad != 0)
                                endAngle = (endAngle - OCTANT_INC) + cursorStartOffsetRad;
                        }

                        // Normalize the angles
                        if (endAngle < 0)
                            endAngle += PI_2;
                        if (endAngle > PI_2)
                            endAngle -= PI_2;

                        // The sweep is recomputed from the adjusted start and end angles rather
                        // than taken from the octant count.
                        sweepAngle = GetSweepAngle(startAngle, endAngle, bBulgeNeg);

                        // The radius is the two bytes with the high byte first, e.g. 0x01 0x00
                        // gives 256.
                        Int32 off1off = ((Byte)tmpRadiusHi << 8) + (Byte)tmpRadiusLo;
                        // As with code 10, the centre lies one radius from the pen, opposite the
                        // start angle.
                        Single cpX = (Single)(startAngle + Math.PI); 	// center point orientation
                        if (cpX > PI_2)
                            cpX -= PI_2;

                        Single xc2 = pX + (Single)(Math.Cos(cpX) * (off1off * pScale));
                        Single yc2 = pY + (Single)(Math.Sin(cpX) * (off1off * pScale));
                        if (pDown && off1off > 0)
                        {
                            pGraphicsPath.AddArc(xc2 - (off1off * pScale),
                                       yc2 - (off1off * pScale),
                                       (off1off * 2) * pScale,
                                       (off1off * 2) * pScale,
                                       startAngle * degrees2,
                                       sweepAngle * degrees2);
                        }
                        // The pen moves to the point at endAngle on the circle whether or not the
                        // arc was drawn.
                        Single newEndX = xc2 + (Single)(Math.Cos(endAngle) * (off1off * pScale));
                        Single newEndY = yc2 + (Single)(Math.Sin(endAngle) * (off1off * pScale));

                        pX = newEndX;
                        pY = newEndY;
                        break;
                    case 12:
                        Byte tmpXY3 = pBytes[++j];
                        Byte tmpXY4 = pBytes[++j];

                        SByte sbXY3 = unchecked((SByte)tmpXY3);
                        SByte sbXY4 = unchecked((SByte)tmpXY4);
                        // The bulge byte is read before the vertical check so all three operand
                        // bytes are always consumed.
                        SByte tmpBulge = unchecked((SByte)pBytes[++j]);
                        if (bVertical)
                            break;


                        Single newCurrentX = pX + (sbXY3 * pScale);
                        Single newCurrentY = pY + (sbXY4 * pScale);

                        if (pDown)
                        {
                            if (tmpBulge != 0x0)
                            {
                                Single midX12 = (newCurrentX + pX) / 2;
                                Single midY12 = (newCurrentY + pY) / 2;

                                Single d1xx = newCurrentX - pX;
                                Single d1yy = newCurrentY - pY;
                                Single dd1 = (Single)(Math.Sqrt((d1xx * d1xx) + (d1yy * d1yy)));
                                // bh is the chord length times bulge/254, i.e. half the chord at
                                // bulge 127. E.g. a move of (4,0) with bulge 127 gives chord 4 and
                                // bh 2: a half-ellipse 4 wide and 2 high, which is a semicircle of
                                // radius 2.
                                Single bh = tmpBulge*dd1/254f;
                                Single loh = 180f;
                                // A negative bulge flips the sweep direction, and bh is made
                                // positive for use as the rectangle height.
                                if (bh < 0)
                                {
                                    loh = -180;
                                    bh = -bh;
                                }
                                //We are only dealing with a semicircle, so no need to use beziers

                                GraphicsPath accPath = new GraphicsPath();
                                // The half-ellipse is built horizontally around the chord
                                // midpoint, starting at 180 degrees, then rotated about the
                                // midpoint toward the new point, so it runs from the old pen
                                // position to the new one.
                                accPath.AddArc(midX12 - (dd1/2), midY12-bh, dd1, bh*2, 180, loh);

                                float circleAngle = CircleATan(new PointF(midX12, midY12), new PointF(newCurrentX, newCurrentY));
                                Matrix circleRotMat = new Matrix();
                                circleRotMat.RotateAt((float)(circleAngle*57.2957795130823), new PointF(midX12, midY12));
                                accPath.Transform(circleRotMat);
                                circleRotMat.Dispose();
                                // connect is true, so the arc joins the current figure.
                                pGraphicsPath.AddPath(accPath, true);
                                accPath.Dispose();
                            }
                            else
                            {
                                pGraphicsPath.AddLine(pX, pY, newCurrentX, newCurrentY);
                            }
                        }
                        pX = newCurrentX;
                        pY = newCurrentY;
                        break;
                    case 13:
                        // Works like a run of code 12 commands ending at a (0,0) pair. The bulge
                        // byte is read only after that check, so the terminator is two bytes, not
                        // three.
                        while (true)
                        {
                            Byte tmpXY5 = pBytes[++j];
                            Byte tmpXY6 = pBytes[++j];

                            SByte sbXY5 = unchecked((SByte)tmpXY5);
                            SByte sbXY6 = unchecked((SByte)tmpXY6);
                            if (sbXY5 == 0 && sbXY6 == 0)
                                break;

                            SByte tmpBulge2 = unchecked((SByte)pBytes[++j]);

                            if (!bVertical)
                            {
                                Single newCurrentX2 = pX + (sbXY5 * pScale);
                                Single newCurrentY2 = pY + (sbXY6 * pScale);

                                if (pDown)
                                {
                                    if (tmpBulge2 != 0x0)
                                    {
                                        Single midX12 = (newCurrentX2 + pX) / 2;
                                        Single midY12 = (newCurrentY2 + pY) / 2;

                                        Single d1xx = newCurrentX2 - pX;
                                        Single d1yy = newCurrentY2 - pY;
                                        Single dd1 = (Single)(Math.Sqrt((d1xx * d1xx) + (d1yy * d1yy)));

                                        Single bh = tmpBulge2 * dd1 / 254f;
                                        Single loh = 180f;
                                        if (bh < 0)
                                        {
                                            loh = -180;
                                            bh = -bh;
                                        }
                                        //We are only dealing with a semicircle, so no need to use beziers

                                        GraphicsPath accPath = new GraphicsPath();
                                        accPath.AddArc(midX12 - (dd1 / 2), midY12 - bh, dd1, bh * 2, 180, loh);

                                        float circleAngle = CircleATan(new PointF(midX12, midY12), new PointF(newCurrentX2, newCurrentY2));
                                        Matrix circleRotMat = new Matrix();
                                        circleRotMat.RotateAt((float)(circleAngle * 57.2957795130823), new PointF(midX12, midY12));
                                        accPath.Transform(circleRotMat);
                                        circleRotMat.Dispose();
                                        pGraphicsPath.AddPath(accPath, true);
                                        accPath.Dispose();
                                    }
                                    else
                                    {
                                        pGraphicsPath.AddLine(pX, pY, newCurrentX2, newCurrentY2);
                                    }
                                }

                                pX = newCurrentX2;
                                pY = newCurrentY2;
                            }
                        }
                        break;
                    // continue skips the reset at the bottom of the loop, so the flag survives
                    // into the next command.
                    case 0x0E:
                        bVertical = true;
                        continue;
                    // A 0 byte is passed over: the loop does not stop here and keeps going to the
                    // end of pBytes.
                    case 0x00:
                        break;
                    default:
                        if (!bVertical)
                        {
                            // Any other byte is a vector: the high nibble is the length and the
                            // low nibble one of 16 directions in π/8 steps, e.g. 0x34 moves (0, 3)
                            // times the scale.
                            Byte distAndDir = pBytes[j];
                            Byte absAngle = (Byte)(distAndDir & 0x0F);
                            Byte multiJump = (Byte)(distAndDir >> 4);

                            Single angle = (Single)(ANGLE_INC * absAngle);
                            Single scalor = 1F;

                            // These factors stretch off-axis directions so the end lands on a
                            // square around the pen. 1/cos for directions 1, 2, 14 and 15 makes
                            // the x step equal the length, and 1/sin for 3 and 5 does the same for
                            // y. The negated forms for 6, 7, 9, 10, 11 and 13 cancel a negative
                            // cosine or sine. E.g. 0x26 (length 2 at 135°) gives a move of (-2,
                            // 2), and 0x21 gives (2, 0.83).
                            switch (absAngle)
                            {
                                case 0x00:
                                case 0x04:
                                case 0x08:
                                case 0x0C:
                                    break;
                                case 0x01:
                                case 0x02:
                                case 0x0E:
                                case 0x0F:
                                    scalor = (Single)(1.0 / Math.Cos(angle));
                                    break;
                                case 0x03:
                                case 0x05:
                                    scalor = (Single)(1.0 / Math.Sin(angle));
                                    break;
                                case 0x06:
                                case 0x07:
                                case 0x09:
                                case 0x0A:
                                    scalor = -(Single)(1.0 / Math.Cos(angle));
                                    break;
                                case 0x0B:
                                case 0x0D:
                                    scalor = -(Single)(1.0 / Math.Sin(angle));
                                    break;
                            }

                            Single DeltaX = (Single)(Math.Cos(angle) * multiJump * scalor * pScale);
                            Single DeltaY = (Single)(Math.Sin(angle) * multiJump * scalor * pScale);
                            Single fNextX = pX + DeltaX;
                            Single fNextY = pY + DeltaY;

                            if (pDown) pGraphicsPath.AddLine(pX, pY, fNextX, fNextY);

                            pX = fNextX;
                            pY = fNextY;
                        }
                        break;
                }
                // Clears the one-command vertical flag after every command except 0x0E itself.
                bVertical = false;
            }
        }

        /// <summary>
        /// Returns the signed sweep from pStart to pEnd after wrapping each into 0 to 2π once:
        /// negative when clockwise, positive otherwise. E.g. from π/4 to 3π/4 gives π/2
        /// anticlockwise but -3π/2 clockwise.
        /// </summary>
        private static Single GetSweepAngle(Single pStart, Single pEnd, Boolean pClockWise)
        {

            Single circle = 2F * (Single)Math.PI;
            if (pStart < 0) pStart += circle;
            if (pEnd < 0) pEnd += circle;
            if (pStart > circle) pStart -= circle;
            if (pEnd > circle) pEnd -= circle;
            if (pClockWise)
            {
                if (pStart >= pEnd)
                    return (pEnd - pStart);
                return -(circle - (pEnd - pStart));
            }

            if (pStart <= pEnd)
                return (pEnd - pStart);
            return ((circle - pStart) + pEnd);

        }


        /// <summary>
        /// Angle of a point on a circle
        /// </summary>
        /// <param name="pCenter">Center point of the circle</param>
        /// <param name="pVertex">Point on the circle</param>
        /// <returns>angle from center point to the vertex point in rads</returns>
        private static Single CircleATan(PointF pCenter, PointF pVertex)
        {
            float x1 = pVertex.X - pCenter.X;
            float y1 = pVertex.Y - pCenter.Y;
            // Atan only returns -π/2 to π/2, so the signs of the offset decide whether π or 2π is
            // added, giving 0 to 2π. E.g. (-1,-1) gives π/4 + π = 5π/4 and (1,-1) gives 7π/4. When
            // x1 is 0, y1/x1 is infinite and Atan gives ±π/2.
            float radians = (float)System.Math.Atan(y1 / x1);
            if (x1 >= 0 && y1 >= 0) return radians; // quad IV
            if (x1 < 0 && y1 < 0) return radians + (float)System.Math.PI; // quad II
            if (x1 < 0) return (float)System.Math.PI + radians; // quad III
            return +(float)(2 * System.Math.PI) + radians; // quad I          
        }



        /// <summary>
        /// Reads up to pMaxLength bytes and stops after consuming a NUL; each byte becomes the char
        /// with the same code, and reaching the end of the stream makes ReadByte throw.
        /// </summary>
        private String ReadString(BinaryReader pBinRead, Int32 pMaxLength)
        {
            StringBuilder s = new StringBuilder();

            for (int i = 0; i < pMaxLength; i++)
            {
                Byte b = pBinRead.ReadByte();
                if (b == 0)
                    break;
                s.Append((Char)b);
            }

            return s.ToString();
        }

        public Single NewLinkDisplacement
        {
            get { return m_oNewLineDisplacement; }
        }

        #endregion

        #region SHXChar
        //Inner class
        class SHXChar
        {
            #region Class Fields

            /// <summary>
            /// Raw outline in font units, used by the constructor to find the tallest glyph.
            /// </summary>
            private GraphicsPath m_oPrivatePath;
            /// <summary>
            /// Outline handed to callers. It is the same object as the raw path until Normalize
            /// swaps in a scaled clone.
            /// </summary>
            private GraphicsPath m_oNormPath;

            #endregion

            #region Public Operations/Constructors

            public SHXChar(int pShapeNumber, GraphicsPath pGraphicsPath, Single pXDisp, Single pYDisp)
            {
                this.ShapeNumber = pShapeNumber;
                m_oPrivatePath = pGraphicsPath;
                m_oNormPath = m_oPrivatePath;
                this.XDisp = pXDisp;
                this.YDisp = pYDisp;
            }

            public Int32 ShapeNumber { get; private set; }

            public GraphicsPath PrivatePath
            {
                get { return m_oPrivatePath; }
            }

            public GraphicsPath GraphicsPath
            {
                get { return m_oNormPath; }
            }

            public Single XDisp { get; private set; }

            public Single YDisp { get; private set; }

            #endregion

            public override string ToString()
            {
                return ShapeNumber + ":" + XDisp;
            }

            /// <summary>
            /// Scales the advance and replaces the normalized outline with a transformed clone,
            /// leaving PrivatePath as the raw outline.
            /// </summary>
            internal void Normalize(float pScale, Matrix m)
            {
                XDisp *= pScale;
                YDisp *= pScale;
                m_oNormPath = m_oPrivatePath.Clone() as GraphicsPath;
                m_oNormPath.Transform(m);
            }
        }
        #endregion
    }
}
