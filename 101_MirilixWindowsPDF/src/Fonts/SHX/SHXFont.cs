/*
 * Loads a compiled shape font file, turns each glyph's byte-coded pen commands into a
 * GraphicsPath, rescales all glyphs so the tallest is one unit high, and then draws or measures
 * text with them. The constructor reads the header line, hands the stream to one of three readers,
 * and each reader gathers raw shape bytes and names before GenerateShape interprets them.
 * GenerateShape can recurse into referenced subshapes, and fActiveShapes tracks the shapes being
 * expanded. After loading, every glyph holds a scaled clone of its path and a scaled advance. The
 * text methods look up glyphs by character code and step the origin by each advance, treating
 * shape 10 as a line feed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;

namespace Mirilix.Windows.PDF.Fonts.SHX
{
	public class SHXFont
	{
		/// <summary>
		/// Chosen from the header line; Shape is also the fallback for any header that isn't
		/// recognised.
		/// </summary>
		private enum FontFormatEnu
		{
			Unicode,
			Shape,
			Big
		}

		/// <summary>
		/// One decoded glyph: its outline in raw font units, the normalised outline used for
		/// output, and the pen position where decoding ended, which serves as the advance.
		/// </summary>
		private class SHXChar
		{
			#region member fields

			private GraphicsPath fPath;
			private GraphicsPath fTransformedPath;
			private int fShapeNumber;
			private float fXDisp;
			private float fYDisp;
			#endregion

			#region constructor

			public SHXChar(int pShapeNumber, GraphicsPath pGraphicsPath, float pXDisp, float pYDisp)
			{
				ShapeNumber = pShapeNumber;

				fPath = pGraphicsPath;
				// Until GenerateTransform runs, both path properties return this same instance.
				fTransformedPath = fPath;

				XDisp = pXDisp;
				YDisp = pYDisp;
			}
			#endregion

			#region properties

			public int ShapeNumber
			{
				get { return fShapeNumber; }
				private set { fShapeNumber = value; }
			}

			public GraphicsPath PrivatePath
			{
				get
				{
					return fPath;
				}
			}

			public GraphicsPath GraphicsPath
			{
				get
				{
					return fTransformedPath;
				}
			}

			public float XDisp
			{
				get { return fXDisp; }
                private set { fXDisp = value; }
			}

		    public float YDisp {
		        get { return fYDisp; }
		        private set { fYDisp = value; }
		    }

		    #endregion

			#region methods

			public override string ToString()
			{
				return ShapeNumber.ToString() + ":" + XDisp.ToString();
			}

			#endregion

			/// <summary>
			/// Must run only once per glyph, because the displacement is multiplied in place while
			/// the path is always recomputed from the untouched raw one. The raw path keeps its
			/// font units, so the constructor can still measure it.
			/// </summary>
			internal void GenerateTransform(float pScale, Matrix pMatrix)
			{
				//
				// Scale
				//
				XDisp *= pScale;
				YDisp *= pScale;

				//
				// Transform
				//
				fTransformedPath = PrivatePath.Clone() as GraphicsPath;
				fTransformedPath.Transform(pMatrix);
			}
		}
		//
		// Actual Shx fields
		//
		private Dictionary<int, SHXChar> fCharList;
		/// <summary>
		/// Maps the zero-terminated name stored at the start of each shape to its shape number; a
		/// later duplicate name overwrites the earlier one.
		/// </summary>
		private Dictionary<string, int> fCharName2Index; // keep the char name for OCR anaylisis
		private string fName;
		/// <summary>
		/// Largest raw bounding-box height over all glyphs; its reciprocal is the normalising
		/// scale.
		/// </summary>
		private float fHeight; // fixed font glyph height
		/// <summary>
		/// Stays -1 when the font has no shape 10; otherwise it holds that shape's scaled vertical
		/// displacement.
		/// </summary>
		private float fNewLinkDisplacement = -1;
		/// <summary>
		/// Shape numbers on the current expansion chain; a subshape reference to a member is
		/// ignored, which stops a shape from expanding itself directly or through others.
		/// </summary>
		private readonly HashSet<int> fActiveShapes = new HashSet<int>(); // shapes currently being expanded
	    public float NewLinkDisplacement {
	        get { return fNewLinkDisplacement; }
	    }
        //
		// Constructor
		//
		public SHXFont(string pPath)
		{
		    // With no path, both dictionaries stay null; BuildRealFont checks for this, and the
		    // other members expect a loaded font.
		    if ( String.IsNullOrEmpty(pPath) )
		    {
		        return;
		    }
            //
            // Shape file
            //
            fCharList = new Dictionary<int, SHXChar>();
            fCharName2Index = new Dictionary<string, int>();

		    var fs = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.Read);
		    try
		    {
			fName = Path.GetFileNameWithoutExtension(pPath);
            // The StreamReader may buffer ahead, but each format reader sets Position absolutely,
            // so where the header read stopped doesn't matter.
            FontFormatEnu fontFormat = GetFontFormat(fs);
            switch(fontFormat)
            {
                case FontFormatEnu.Unicode:
                    ReadUnifontFile(fs);
                    break;
                case FontFormatEnu.Big:
                    ReadBigfontFile(fs);
                    break;
                default:
                    ReadShapefile(fs);
                    break;
            }

            }
            finally
            {
                // The stream is closed even when a reader throws; the exception still leaves the
                // constructor.
                fs.Close();
            }

			//
			// Scale font to <1,1>
			//
			fHeight = 0.0f;

			// Raw paths are measured here; e.g. a tallest glyph 20 units high gives scale 0.05, so
			// every glyph fits within a height of 1.
			foreach (SHXChar ch in fCharList.Values)
			{
			    RectangleF rect = ch.PrivatePath.GetBounds();
			    if (rect.Height > fHeight)
				{
					fHeight = rect.Height;
				}
			}

			float scale = 1 / fHeight;
			using (Matrix m = new Matrix(scale, 0, 0, scale, 0, 0))
			{
				foreach (SHXChar ch in fCharList.Values)
				{
					// Outlines and displacements share one scale, so advances stay in proportion
					// to the outlines.
					ch.GenerateTransform(scale, m);
				}
			}
			//
			// Set NewLinkDisplacement
			//
			var charID = 10;
            SHXChar ch10;
            if (fCharList.TryGetValue(charID, out ch10))
		    {
		        fNewLinkDisplacement = ch10.YDisp;
		    } else
		    {
		        fNewLinkDisplacement = -1.0f;
		    }

		}
		//
		// API
		//
		public GraphicsPath GetPath(string pCharName)
		{
			// Name to shape number, then number to glyph; null if either lookup fails. The glyph's
			// own path object is returned, so transforming it changes the glyph.
			int index;
			SHXChar shc;
			if (fCharName2Index.TryGetValue(pCharName, out index))
			{
				if (fCharList.TryGetValue(index, out shc))
				{
					return shc.GraphicsPath;
				}
			}
				
			return null;
		}

		/// <summary>
		/// Sums glyph bounds widths, not advances, and keeps the largest height, then multiplies
		/// both by 72; characters without a glyph add nothing. E.g. widths 0.5 and 0.6 with heights
		/// 1 and 0.8 give (79.2, 72).
		/// </summary>
		public SizeF GetBoundingBox(string pText)
		{
			float cx = 0.0f;
			float cy = 0.0f;
			foreach (char c in pText)
			{
				int key = c;
				SHXChar ch;
				if (fCharList.TryGetValue(key, out ch))
				{
					RectangleF rect = ch.GraphicsPath.GetBounds();
					cx += rect.Width;
					if (rect.Height > cy)
					{
						cy = rect.Height;
					}
				}
			}
			return new SizeF(cx * 72, cy * 72);
		}

        /// <summary>
        /// Writes a TrueType font to a temporary file, pairing every shape number, cast to char,
        /// with its scaled advance, and returns an item pointing at that file. If no font was
        /// loaded, it returns null and an empty file name.
        /// </summary>
        public AFontItem BuildRealFont(out string pFileName)
		{
            if (fCharList == null)
                {
                    pFileName = string.Empty;
                    return null;
                }

			Dictionary<char, Single> dictCharDisp = new Dictionary<char, float>();

			foreach (int i in fCharList.Keys)
			{
				dictCharDisp.Add((char)i, fCharList[i].XDisp);
			}

			// Shape 10 becomes '\n' after the cast, so the line-feed glyph gets no entry.
			dictCharDisp.Remove('\n');

		    pFileName = PDFUtil.GetTempFile(fName, ".ttf");
			using (FileStream fileStream = new FileStream(pFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				Mirilix.Fonts.TrueType.TTFont.GenerateOCRFont(fileStream, fName, dictCharDisp);
			}

            return new SystemFontItem(pFileName, DateTime.Now);
		}

        public void DrawString(APDFGraphics pGraphics, string pString, float pScale)
		{
			// The pen width is 1/pScale, e.g. 0.1 for a scale of 10.
			IPDFPen pen = pGraphics.CreatePen(BBColor.Black, 1 / pScale);

			// The graphics transform moves by each glyph's advance and isn't restored, so the
			// caller's state ends shifted by the whole string. Characters without a glyph draw
			// nothing and don't move the origin.
			foreach (char i in pString)
			{
				int key = i;
				SHXChar ch;
				if (fCharList.TryGetValue(key, out ch))
				{
					IPDFGraphicsPath path = new PDFGraphicsPathGDI(ch.GraphicsPath);
					pGraphics.DrawPath(pen, path);
					pGraphics.TranslateTransform(ch.XDisp, ch.YDisp);
				}
			}

			pen.Dispose();
		}

		/// <summary>
		/// Lays the string out the same way as the PDFContentBuilder DrawString, but in one
		/// combined path. Instead of moving the origin, the accumulated path is shifted back by
		/// each advance so the next glyph lands at the origin. It then applies scale, rotation
		/// (given in radians) and position, and returns the bounds size.
		/// </summary>
		public SizeF MeasureString(string pString, PointF pPoint, float pScale, float pRotation)
		{
			Matrix mx = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
			float angle = pRotation * (180 / (float)Math.PI);

			mx.Rotate(angle);

			SizeF size;
			using (GraphicsPath graphicsPath = new GraphicsPath())
			{
				float disp = 0.0f;
				foreach (char c in pString)
				{
					int key = c;
					SHXChar ch;
					if (fCharList.TryGetValue(key, out ch))
					{
						GraphicsPath path = ch.GraphicsPath;
						if (path.PointCount > 0)
						{
							graphicsPath.AddPath(path, false);
						}
						float x = ch.XDisp;

						// A line feed moves x back by the advance accumulated since the last one.
						// E.g. after advances 0.6 and 0.7, disp is 1.3 and x becomes -1.3,
						// returning to the start of the line and dropping by the feed's YDisp.
						if (ch.ShapeNumber != 0xa)
						{
							disp += ch.XDisp;
						}
						else
						{
							x = -disp;
							disp = 0.0f;
						}

						// The offsets are negated because the existing geometry moves rather than
						// the origin.
						using (Matrix matrix = new Matrix(1.0f, 0.0f, 0.0f, 1.0f, -x, -ch.YDisp))
						{
							graphicsPath.Transform(matrix);
						}
					}
				}
				graphicsPath.Transform(mx);
				mx.Dispose();
				size = graphicsPath.GetBounds().Size;
			}

			return size;
		}

		/// <summary>
		/// Wrapped in Push/Pop, so each per-glyph translation below builds up only inside this
		/// call. Rotation is in radians and is converted to degrees for Matrix.Rotate.
		/// </summary>
		public void DrawString(PDFContentBuilder pPCB, string pString, PointF pPoint, float pScale, float pRotation)
		{
			pPCB.Push();

			Matrix mx = new Matrix(pScale, 0, 0, pScale, pPoint.X, pPoint.Y);
			float angle = pRotation * (180 / (float)Math.PI);

			mx.Rotate(angle);

			// Matrix.Elements is ordered m11, m12, m21, m22, dx, dy, which matches the a b c d e f
			// operands of a PDF transform.
			pPCB.TransformMatrix(
				mx.Elements[0],
				mx.Elements[1],
				mx.Elements[2],
				mx.Elements[3],
				mx.Elements[4],
				mx.Elements[5]
				);

			// The line width is given in the scaled space, so after the pScale in the matrix the
			// stroke is 0.25 units wide.
			pPCB.SetLineWidth(0.25f / pScale);
			mx.Dispose();

			float disp = 0.0f;
			foreach (char c in pString)
			{
				int key = c;
				SHXChar ch;
				if (fCharList.TryGetValue(key, out ch))
				{
				    GraphicsPath path = ch.GraphicsPath;
				    if (path.PointCount > 0)
					{
						// Path types follow GDI+ PathPointType: 0 starts a figure, 1 is a line
						// point, 3 is a Bezier point, and 0x80 flags the close of a figure.
						BBPointF[] points = path.PathPoints.ToBB();
						byte[] types = path.PathTypes;

						// Holds the first two points of each cubic Bezier; the third point emits
						// CurveTo and empties it. E.g. types 3,3,3 buffer two points, then draw
						// one curve.
						List<BBPointF> fifoList = new List<BBPointF>();

						for (int i = 0; i < points.Length; i++)
						{
							// Any other type value, such as one carrying other flag bits, is
							// skipped without output.
							switch (types[i])
							{
								case 0:
									pPCB.MoveTo(points[i]);
									break;
								case 1:
									pPCB.LineTo(points[i]);
									break;
								case (0x1 | 0x80):
									pPCB.LineTo(points[i]);
									pPCB.ClosePath();
									break;
								// A closing Bezier point emits the curve only when two control
								// points are waiting; either way the figure is closed.
								case (0x3 | 0x80):
									if (fifoList.Count == 2)
									{
										pPCB.CurveTo(fifoList[0], fifoList[1], points[i]);
										fifoList.Clear();
									}
									pPCB.ClosePath();
									break;
								case 0x3:
									if (fifoList.Count == 2)
									{
										pPCB.CurveTo(fifoList[0], fifoList[1], points[i]);
										fifoList.Clear();
									}
									else
									{
									    fifoList.Add(points[i]);
									}
						            break;
							}
						}

						// One stroke per glyph, covering all its figures.
						pPCB.Stroke();
					}

					float x = ch.XDisp;

					if (ch.ShapeNumber != 0xa)
					{
						disp += ch.XDisp;
					}
					else
					{
						x = -disp;
						disp = 0.0f;
					}

					// Unlike in MeasureString, the translation is applied to the current
					// transform, so it moves the origin for the next glyph.
					pPCB.TransformMatrix(1.0f, 0.0f, 0.0f, 1.0f, x, ch.YDisp);
				}
			}

			pPCB.Pop();
		}
		//
		// Read Shape file
		//
		private FontFormatEnu GetFontFormat(FileStream pFs)
		{
			// The first line is compared exactly; any unrecognised header falls back to the plain
			// shape reader.
			StreamReader reader = new StreamReader(pFs);

            // test for the main file header
			string info = reader.ReadLine();
			switch (info)
			{
                case "AutoCAD-86 shapes 1.0":
			    case "AutoCAD-86 shapes 1.1":
					break;
				case "AutoCAD-86 unifont 1.0":
                    return FontFormatEnu.Unicode;
                case "AutoCAD-86 bigfont 1.0":
			        return FontFormatEnu.Big;
                default:
					return FontFormatEnu.Shape;
			}
			return FontFormatEnu.Shape;
		}

	    private void ReadShapefile(Stream pStream)
		{
			// Expects a 16-bit count, then that many pairs of 16-bit shape number and byte length,
			// then each shape's bytes in the same order.
			pStream.Position = 28;

			var reader = new BinaryReader(pStream);
			var nofshapes = reader.ReadInt16(); // not include shape 0 & 1

			if (nofshapes <= 0)
			{
				return;
			}

			var shapenumbers = new int[nofshapes];
			var byteslengths = new int[nofshapes];
			var bytes = new byte[nofshapes][];

			for (int i = 0; i < nofshapes; i++)
			{
				int nshapenumber = reader.ReadInt16();
				int nbyteslength = reader.ReadInt16();
				shapenumbers[i] = nshapenumber;
				byteslengths[i] = nbyteslength;

			}

			var nStart = 0;
			// When the first entry is shape 0, a string of up to 128 bytes is read first and entry
			// 0's length is forced to 4. Shape 0 is then excluded from the dictionaries by nStart.
			if (shapenumbers[0] == 0) //Then shapenumbers[1] = '1' 
			{
				nStart = 1;
				ReadString(reader, 128); // throw away
				byteslengths[0] = 4;
			}
			for (int i = 0; i < nofshapes; i++)
			{
				byte[] bytearray = reader.ReadBytes(byteslengths[i]);
				bytes[i] = bytearray;
			}
			//
			//
			var shapes = new Dictionary<int, byte[]>();
			// All shapes go into the dictionary before any are decoded, so a subshape reference
			// can reach shapes later in the file; a repeated shape number throws.
			for (int i = nStart; i < nofshapes; i++)
			{
				int shapenumber = shapenumbers[i];
				byte[] code = bytes[i];
				shapes.Add(shapenumber, code);
			}
			//
			//
			for (int i = nStart; i < nofshapes; i++)
			{
				int shapenumber = shapenumbers[i];
				byte[] code = bytes[i];

				StringBuilder builder = new StringBuilder();
				int codeoffset = 0;

				// Each shape begins with a zero-terminated name; codeoffset ends just past the
				// zero, where the commands start. E.g. bytes 'A',0 leave offset 2.
				while (true)
				{
					var b1 = code[codeoffset++];
					if (b1 == 0)
					{
						break;
					}
					builder.Append((char) b1);
				}
				//
				//
				var charname = builder.ToString();
				SHXChar shc = GenerateShape(shapes, code, codeoffset, shapenumber, false);
                fCharList.Add(shapenumber, shc);
                fCharName2Index[charname] = shapenumber;
			}
		}

		/// <summary>
		/// After the count and its pairs of 16-bit values, reads index entries of code, length and
		/// absolute file offset. It jumps to each offset to read the bytes, then returns to the
		/// index. The first entry's offset marks where the index ends.
		/// </summary>
		private void ReadBigfontFile(Stream pStream)
		{
			pStream.Position = 29;

			BinaryReader reader = new BinaryReader(pStream);
            int numberOfShapes  = reader.ReadUInt16(); // not include shape 0 & 1
            
			int[] codes = new int[numberOfShapes];
			int[] nbytes = new int[numberOfShapes];
            int num;
            for (num = 0; num < numberOfShapes; num++)
            {
              codes[num]  = reader.ReadInt16();
            	nbytes[num] = reader.ReadInt16();
            }
            num = 0;
            long shapesStart = 0;
            Dictionary<int, byte[]> shapes = new Dictionary<int, byte[]>();
            Dictionary<int, int> codeOffsets = new Dictionary<int, int>();
            int codeOffset;
            int nbyte = 0;
            while (true)
            {
                int code  = reader.ReadUInt16();
                nbyte     = reader.ReadUInt16();
                long start = reader.ReadUInt32();
                if (num == 0)
                {
                    shapesStart = start;
                }
                long position = pStream.Position;
                // Stops once the index cursor has moved past the start of the shape data.
                if (position > shapesStart)
                {
                    break;
                }
                if (num > 0 && code == 0)
                {
                    continue;
                }
                pStream.Position = start;
                byte[] byteCode = reader.ReadBytes(nbyte);
                if(num == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (byte c in byteCode)
                    {
                        if (c == 0)
                        {
                            break;
                        }
                        sb.Append((char)c);
                    }
                    string str = sb.ToString();
                }
                // Code 0 is never stored; other entries keep their bytes and the command offset
                // after the name, and the name is mapped to the code.
                if (code > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    codeOffset = 0;
                    while (true)
                    {
                        var b1 = byteCode[codeOffset++];
                        if (b1 == 0)
                        {
                            break;
                        }
                        sb.Append((char)b1);
                    }
                    string str = sb.ToString();
                    shapes.Add(code, byteCode);
                    codeOffsets.Add(code, codeOffset);
                    
                    fCharName2Index[str] = code;
                }
                pStream.Position = position;
                ++num;
            }
            // Decoding waits until every shape is collected; pBigFont makes subshape references
            // two bytes wide.
            foreach (int code in shapes.Keys)
            {
                int codeOff = codeOffsets[code];
                SHXChar shc = GenerateShape(shapes, shapes[code], codeOff, code, true);
                fCharList.Add(code, shc);
            }
		}
        /// <summary>
        /// After the count, reads one leading entry whose string and six further bytes are
        /// consumed. The remaining count-1 entries each hold code, length and bytes inline; entries
        /// with zero length are skipped.
        /// </summary>
        private void ReadUnifontFile(Stream pStream)
        {
            pStream.Position = 25;

            BinaryReader reader = new BinaryReader(pStream);
        
            int numberOfShapes  = reader.ReadUInt16();
            int code = reader.ReadInt16();  // 0 or 0xa
            int nbyte = reader.ReadInt16(); // 6 means to run the next loop
            ReadString(reader, 128);       // throw away; eg 0x92
            // Six bytes are read here whatever length the leading entry declared.
            nbyte = 6;
            byte[] bytes = reader.ReadBytes(nbyte); // throw away
            var fontType = bytes[4];                // 1 is unicode, 2 is shape number 

            Dictionary<int, byte[]> shapes = new Dictionary<int, byte[]>();
            Dictionary<int, int> codeOffsets = new Dictionary<int, int>();

            for (int num = 1; num <  numberOfShapes; num++)
            {
                code = reader.ReadUInt16();
                nbyte  = reader.ReadUInt16();
                if (nbyte > 0)
                {
                    bytes = reader.ReadBytes(nbyte);
                    StringBuilder sb = new StringBuilder();
                    int codeOffset = 0;
                    while(true)
                    {
                        var b1 = bytes[codeOffset++];
                        if (b1 == 0)
                        {
                            break;
                        }
                        sb.Append((char)b1);
                    }
                    string charname = sb.ToString();
                    shapes.Add (code, bytes);
                    codeOffsets.Add(code, codeOffset);
                    fCharName2Index[charname] = code;
                }
            }
            // As with big fonts, glyphs are decoded only after all shapes are known, with two-byte
            // subshape numbers.
            foreach (int key in shapes.Keys)
            {
                int codeOff = codeOffsets[key];
                SHXChar shc = GenerateShape(shapes, shapes[key], codeOff, key, true);
                fCharList.Add(key, shc);
            }
        }
		//
		//
		//
		private SHXChar GenerateShape(Dictionary<int, byte[]> pShapes, byte[] pCode, int pCodeOffset, int pShapeNumber, bool pBigFont)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			float x = 0.0f;
			float y = 0.0f;
			float sizemultisize = 1.0f;
			fActiveShapes.Add(pShapeNumber);
			try
			{
				GenerateShape(pShapes, pCode, pCodeOffset, pShapeNumber, pBigFont, graphicsPath, ref x, ref y, ref sizemultisize);
			}
			finally
			{
				// Clearing the set, rather than removing one entry, leaves it empty before the
				// next top-level glyph.
				fActiveShapes.Clear();
			}
			return new SHXChar(pShapeNumber, graphicsPath, x, y);
		}

		/// <summary>
		/// Interprets command bytes: 1/2 pen down/up, 3/4 divide/multiply the scale factor, 5/6
		/// push/pop position, 7 subshape, 8/9 displacements, 10/11 arcs, 12/13 bulge arcs, 14 skip
		/// the next command, and larger bytes are vectors. Position and scale factor are ref
		/// parameters, so changes made inside a subshape carry back to the caller. The pen state
		/// and position stack stay local to each call.
		/// </summary>
		private void GenerateShape(
			Dictionary<int, byte[]> pShapes,
			byte[] pCode,
			int pCodeOffset,
			int pShapeNumber,
			bool pBigFont,
			GraphicsPath pGraphicsPath,
			ref float pX,
			ref float pY,
			ref float pDim)
		{
			var count = pCode.Length;
			var pen = true;
			var draw = true;
			Stack<PointF> stack = new Stack<PointF>();

			for (int i = pCodeOffset; i < count; i++)
			{
			    var code = pCode[i];

				switch (code)
				{
					case 1:
						if (draw)
						{
							pGraphicsPath.StartFigure();
							pen = true;
						}
						break;
					case 2:
						if (draw)
						{
							pen = false;
						}
						break;
					case 3:
						// The operand is consumed even when drawing is suppressed, which keeps the
						// following bytes aligned.
						var a = pCode[++i];
						if (draw)
						{
							pDim /= a;
						}
						break;
					case 4:
						var m = pCode[++i];
						if (draw)
						{
							pDim *= m;
						}
						break;
					case 5:
						if (draw)
						{
							stack.Push(new PointF(pX, pY));
						}
						break;
					case 6:
						if (draw && stack.Count > 0)
						{
							var p = stack.Pop();
							pX = p.X;
							pY = p.Y;
						}
						break;

					case 7:
						// One byte, or two bytes high byte first for big and unicode fonts; e.g.
						// 0x00,0x41 gives 65.
						int xAl = pCode[++i];
						if (pBigFont)
						{
							xAl = (xAl << 8) + pCode[++i];
						}
						byte[] code7;
						// Unknown shapes, shapes already on the chain, and suppressed commands are
						// ignored.
						if (!draw || !pShapes.TryGetValue(xAl, out code7) || fActiveShapes.Contains(xAl))
						{
							break;
						}
						var codeOfset = 0;
					    // Skips the referenced shape's name to reach its commands.
					    do
					    {
					        var b1 = code7[codeOfset++];
					        if (b1 == 0)
					        {
					            break;
					        }
					    } while (true);
					    fActiveShapes.Add(xAl);
					    try
					    {
					        GenerateShape(pShapes, code7, codeOfset, xAl, pBigFont, pGraphicsPath, ref pX, ref pY, ref pDim);
					    }
					    finally
					    {
					        fActiveShapes.Remove(xAl);
					    }
						break;
					case 8:
						// Signed offsets scaled by the factor; e.g. dx 3, dy -2 with factor 2 move
						// the pen by (6, -4).
						var dx = (sbyte)pCode[++i];
						var dy = (sbyte)pCode[++i];
						if (draw)
						{
							var px = pX + dx*pDim;
							var py = pY + dy*pDim;
							if (pen)
							{
								pGraphicsPath.AddLine(pX, pY, px, py);
							}
							pX = px;
							pY = py;
						}
						break;
					case 9:
						// Pairs repeat until a (0,0) pair, which is consumed but not drawn.
						while (true)
						{
							var dxS = (sbyte)pCode[++i];
							var dyS = (sbyte)pCode[++i];
							if (dxS == 0 && dyS == 0)
							{
								break;
							}
							if (draw)
							{
								var pxS = pX + dxS * pDim;
								var pyS = pY + dyS * pDim;
								if (pen)
								{
									pGraphicsPath.AddLine(pX, pY, pxS, pyS);
								}
								pX = pxS;
								pY = pyS;
							}
						}
						break;
					case 10:
						// The first operand is the radius and the second holds flags: bit 7 means
						// clockwise, bits 4-6 give the start octant, and bits 0-2 give the octant
						// count, where 0 means 8. E.g. radius 2 and 0x12 sweep counter-clockwise
						// from 45 to 135 degrees about a centre found by stepping back from the
						// pen against the start direction.
						var xOCt = pCode[++i];
						var yOCt = pCode[++i];
						if (draw)
						{
							var clockwise = ((yOCt & 0x80) == 0x80);
							var hNib = (byte)((yOCt & 0x70) >> 4);
							var lNib = (byte)(yOCt & 0x07);
							if (lNib == 0)
							{
								lNib = 8;
							}
							var startAngle = hNib * Convert.ToSingle(Math.PI / 4.0);
							var endAngle = Convert.ToSingle(startAngle + Math.PI);
							var fullCircle = Convert.ToSingle(2 * Math.PI);
							if (endAngle > fullCircle) endAngle -= fullCircle;

							var rsCenterX = pX + Convert.ToSingle(Math.Cos(endAngle) * (xOCt * pDim));
							var rsCenterY = pY + Convert.ToSingle(Math.Sin(endAngle) * (xOCt * pDim));

							var deltaAngle = lNib * Convert.ToSingle(Math.PI / 4.0);
							if (clockwise)
							{
								deltaAngle *= -1;
							}

							var newBaseAngle = startAngle + deltaAngle;
							if (newBaseAngle < 0)
							{
								newBaseAngle += fullCircle;
							}
							if (newBaseAngle > fullCircle)
							{
								newBaseAngle -= fullCircle;
							}

							const float conv = (float)(180 / Math.PI); // calculate in one go! 

							// A zero radius draws nothing, but the pen position is still
							// recomputed.
							if (pen && xOCt > 0)
							{
								pGraphicsPath.AddArc(
									rsCenterX - xOCt * pDim,
									rsCenterY - xOCt * pDim,
									xOCt * 2 * pDim,
									xOCt * 2 * pDim,
									startAngle * conv,
									deltaAngle * conv
									);
							}

							pX = rsCenterX + Convert.ToSingle(Math.Cos(newBaseAngle) * (xOCt * pDim));
							pY = rsCenterY + Convert.ToSingle(Math.Sin(newBaseAngle) * (xOCt * pDim));
						}
						break;
					case 11:
						// Operands are the start offset, end offset, a 16-bit radius (high byte
						// first) and the same flag byte as code 10.
						var xOct1 = pCode[++i];
						var xOct2 = pCode[++i];
						var xOct3 = pCode[++i];
						var radius = (xOct3 << 8) + pCode[++i];
						var xOct = pCode[++i];
						if (draw)
						{
							var clockwise = ((xOct & 0x80) == 0x80);
							var hNib = (byte)((xOct & 0x70) >> 4);
							int lNib = (byte)(xOct & 0x07);
							if (lNib == 0)
							{
								lNib = 8;
							}
							if (clockwise)
							{
								lNib *= -1;
							}

							var newBaseOct = hNib + lNib;
							if (newBaseOct < 0)
							{
								newBaseOct += 8;
							}
							if (newBaseOct > 8)
							{
								newBaseOct -= 8;
							}

							var fullCircle = Convert.ToSingle(2 * Math.PI);
							var startAngle = hNib * Convert.ToSingle(Math.PI / 4.0);
							var deltaAngle = lNib * Convert.ToSingle(Math.PI / 4.0);
							var endAngle = startAngle + deltaAngle;
							var conv = (float)(180 / Math.PI); // to convert angle from radians to degrees

							// Offsets are scaled so 256 spans 45 degrees and rounded to whole
							// degrees; e.g. 64 gives 11 degrees.
							var start = Convert.ToSingle(Math.Round(xOct1 * 45 / 256.0)) / conv;
							var end = Convert.ToSingle(Math.Round(xOct2 * 45 / 256.0)) / conv;

							if (clockwise)
							{
								startAngle -= start;
								if (end != 0)
								{
									endAngle = endAngle + (Convert.ToSingle(Math.PI/4) - end);
								}
							}
							else
							{
								startAngle += start;
								if (end != 0)
								{
									endAngle = endAngle - (Convert.ToSingle(Math.PI/4) - end);
								}
							}

							if (endAngle < 0)
							{
								endAngle += fullCircle;
							}
							if (endAngle > fullCircle)
							{
								endAngle -= fullCircle;
							}

							// The sweep is recomputed from the adjusted start and end, with its
							// sign set by the direction.
							deltaAngle = DeltaDegree(startAngle, endAngle, clockwise);
							var rsEndAngle = Convert.ToSingle(startAngle + Math.PI);
							if (rsEndAngle > fullCircle)
							{
								rsEndAngle -= fullCircle;
							}

							var rsCenterX = pX + Convert.ToSingle(Math.Cos(rsEndAngle) * (radius * pDim));
							var rsCenterY = pY + Convert.ToSingle(Math.Sin(rsEndAngle) * (radius * pDim));

							if (pen && radius > 0)
							{
								pGraphicsPath.AddArc(
									rsCenterX - radius * pDim,
									rsCenterY - radius * pDim,
									radius * 2 * pDim, radius * 2 * pDim,
									startAngle * conv, deltaAngle * conv
									);
							}

							pX = rsCenterX + Convert.ToSingle(Math.Cos(endAngle) * (radius * pDim));
							pY = rsCenterY + Convert.ToSingle(Math.Sin(endAngle) * (radius * pDim));
						}
						break;
					case 12:
						var dxF = (sbyte)pCode[++i];
						var dyF = (sbyte)pCode[++i];
						// The bulge is signed: 127 gives a height of half the chord, a half
						// circle, and a negative value bends the other way.
						var bulge = (sbyte)pCode[++i];
						if (draw)
						{
							var rsStartX = pX + dxF * pDim;
							var rsStartY = pY + dyF * pDim;
						    if (pen)
						    {
						        if (bulge == 0)
						        {
						            pGraphicsPath.AddLine(pX, pY, rsStartX, rsStartY);
						        }
						        else
						        {
						            var centerX = (rsStartX + pX)/2;
						            var centerY = (rsStartY + pY)/2;
						            var deltaX = rsStartX - pX;
						            var deltaY = rsStartY - pY;
						            var chordLength = Convert.ToSingle(Math.Sqrt(deltaX*deltaX + deltaY*deltaY));
						            var bulgeize = (bulge*chordLength)/254; // 1 byte
						            var inversion = 180.0F;
						            if (bulgeize < 0)
						            {
						                inversion = -180.0F;
						                bulgeize *= -1;

						            }
						            // Builds a half ellipse across the chord laid horizontally
						            // about its midpoint, then rotates it to the chord's real
						            // direction. E.g. dx 10, dy 0, bulge 127 gives chord 10,
						            // height 5, and no rotation.
						            var path = new GraphicsPath();
						            path.AddArc(
						                centerX - chordLength/2,
						                centerY - bulgeize,
						                chordLength,
						                bulgeize*2,
						                180,
						                inversion
						                );
						            var angle = RadOfPoints(new PointF(centerX, centerY), new PointF(rsStartX, rsStartY));
						            var mAngle = new Matrix();
						            mAngle.RotateAt(Convert.ToSingle(angle*180/Math.PI), new PointF(centerX, centerY));
						            path.Transform(mAngle);
						            mAngle.Dispose();

						            // Connecting joins the arc to the current figure.
						            pGraphicsPath.AddPath(path, true);
						            path.Dispose();
						        }
						    }


						    pX = rsStartX;
							pY = rsStartY;
						}
						break;
					case 13:
						// Triples repeat until a (0,0) pair; that terminator has no bulge byte.
						while (true)
						{
							var dxF1 = (sbyte)pCode[++i]; // numbers totally
							var dyF1 = (sbyte)pCode[++i];
							if (dxF1 == 0 && dyF1 == 0)
							{
								break;
							}
							var bulge1 = (sbyte)pCode[++i];
							if (draw)
							{
								var rsStartX = pX + dxF1 * pDim;
								var rsStartY = pY + dyF1 * pDim;
							    if (pen)
							    {
							        if (bulge1 == 0)
							        {
							            pGraphicsPath.AddLine(pX, pY, rsStartX, rsStartY);
							        }
							        else
							        {
							            var centerX = (rsStartX + pX)/2;
							            var centerY = (rsStartY + pY)/2;
							            var deltaX = rsStartX - pX;
							            var deltaY = rsStartY - pY;
							            var chordLength =
							                Convert.ToSingle(Math.Sqrt(deltaX*deltaX + deltaY*deltaY));
							            var bulgeSize = (bulge1*chordLength)/254; // 1 byte
							            var inversion = 180.0F;
							            if (bulgeSize < 0)
							            {
							                inversion = -180.0F;
							                bulgeSize *= -1;
							            }
							            var path = new GraphicsPath();
							            path.AddArc(
							                centerX - chordLength/2,
							                centerY - bulgeSize,
							                chordLength,
							                bulgeSize*2,
							                180,
							                inversion
							                );
							            var angle = RadOfPoints(new PointF(centerX, centerY), new PointF(rsStartX, rsStartY));
							            var mAngle = new Matrix();
							            mAngle.RotateAt(
							                Convert.ToSingle(angle*180/Math.PI),
							                new PointF(centerX, centerY)
							                );
							            path.Transform(mAngle);
							            mAngle.Dispose();

							            pGraphicsPath.AddPath(path, true);
							            path.Dispose();
							        }
							    }


							    pX = rsStartX;
							    pY = rsStartY;
							}
						}
						
						break;
					case 14:
						// Skipping the reset at the end of the loop leaves only the next command
						// suppressed; that command's operands are still read.
						draw = false;
						continue;
					case 0:
						// An end byte doesn't stop the loop; decoding runs to the end of the
						// array.
						break;
					default:
						if (draw)
						{
							var byteCode = pCode[i];
							// High nibble is the length; low nibble is one of 16 directions 22.5
							// degrees apart. The factor stretches oblique steps so the larger
							// component equals the length: 0x22 moves (2,2), 0x21 about (2,0.83),
							// and 0x24 (0,2).
							var vector = (byte)(byteCode & 0x0f);
							var dist = ((byteCode >> 4) & 0x0f);
							var angle = vector*0.3926991F;
							var tabulations = 1f;

							switch (vector)
							{
								case 1:
								case 2:
								case 14:
								case 15:
									tabulations = Convert.ToSingle(1.0/Math.Cos(angle));
									break;
								case 3:
								case 5:
									tabulations = Convert.ToSingle(1.0/Math.Sin(angle));
									break;
								case 6:
								case 7:
								case 9:
								case 10:
									tabulations = -Convert.ToSingle(1.0/Math.Cos(angle));
									break;
								case 11:
								case 13:
									tabulations = -Convert.ToSingle(1.0/Math.Sin(angle));
									break;
							}

							var stepX = Convert.ToSingle(Math.Cos(angle)*dist*tabulations*pDim);
							var stepY = Convert.ToSingle(Math.Sin(angle)*dist*tabulations*pDim);

							var qx = pX + stepX;
							var qy = pY + stepY;

							if (draw && pen)
							{
								pGraphicsPath.AddLine(pX, pY, qx, qy);
							}
							pX = qx;
							pY = qy;
						}
						else
						{
							// its a valid code command, but we dont draw it
						}
						break;
				}
				// Restores drawing after every command, except after code 14, which skips this
				// line.
				draw = true;
			}
		}
		//
		//
		//
		private static Single DeltaDegree(Single b, Single e, bool c)
		{
			var f = Convert.ToSingle(2.0*Math.PI);
			if (b < 0)
			{
				b += f;
			}
			if (e < 0 )
			{
				e += f;
			}
			if (b > f)
			{
				b -= f;
			}
			if (e > f)
			{
				e -= f;
			}
			if (c) // clockwise
			{
				if (b >= e)
				{
					return e - b;
				}
			    return -(f - e + b);
			}
		    if (b <= e)
		    {
		        return e - b;
		    }
		    return f - b + e;
		}
		//
		//
		//
        private static Single RadOfPoints(PointF pPoint0, PointF pPoint1)
        {
            var dx = pPoint1.X - pPoint0.X;
            var dy = pPoint1.Y - pPoint0.Y;

            var angle = Convert.ToSingle(Math.Atan(dy / dx));

            if ((dx >= 0) && (dy >= 0))
            {
                return angle;
            }
            if ((dx < 0) && (dy < 0))
            {
                return Convert.ToSingle(angle + Math.PI);
            }
            if (dx < 0)
            {
                return Convert.ToSingle(Math.PI + angle);
            }
            return Convert.ToSingle(2 * Math.PI + angle);
        }

		//
		//
		//
		private string ReadString(BinaryReader pReader, int pMaxLength)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < pMaxLength; i++)
            {
                byte ch = pReader.ReadByte();
                if (ch == 0)
                {
                    break;
                }
                builder.Append((char)ch);
            }
            return builder.ToString();
        }
	}
}
