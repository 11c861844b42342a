/*
 * Reads PAT hatch pattern text and turns each pattern in it into either lines drawn on a GDI+
 * Graphics or a HatchPattern scaled to a unit tile. Load splits the file into blocks, each
 * starting at a "*" header line, and builds one PATFile per block. The private constructor calls
 * ParseData, which fills fLines with one PATLine per line family: an angle, an origin, offsets and
 * optional dash lengths. BuildHatchPattern and Draw both call FindOffset for each family, then
 * DrawLine in a fixed number of steps on each side of the origin. Each segment DrawLine produces
 * goes to a LineHandler; BuildHatchPattern's handler clips, scales and de-duplicates it, while
 * Draw's handler paints it.
 */
namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using DradeZa.Util;

    /// <summary>
    /// ACAD PAT File.
    /// </summary>
    public class PATFile
    {
        /// <summary>
        /// The f name.
        /// </summary>
        private string fName;
        
        /// <summary>
        /// The f description.
        /// </summary>
        private string fDescription;
        
        /// <summary>
        /// The f lines.
        /// </summary>
        private List<PATLine> fLines;

        /// <summary>
        /// Load PAT file.
        /// </summary>
        /// <param name="pFileName">
        /// the file name
        /// </param>
        /// <returns>
        /// The list of pat files
        /// </returns>
        public static List<PATFile> Load(string pFileName)
        {
            var patFile = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            var sr = new StreamReader(patFile);
            var oPats = new List<PATFile>();
            var data = new StringBuilder(); 
            // Comment lines starting with ";" and empty lines are dropped before grouping, so each
            // block holds a "*" header followed by its definition lines. Any stray lines before
            // the first header form a block without a header, which ParseData rejects and which is
            // then discarded.
            while (!sr.EndOfStream)
            {
                var line = sr.ReadLine();
                if (!line.StartsWith(";") && line != string.Empty)
                {
                    if (!string.IsNullOrEmpty(line) && line.StartsWith("*"))
                    {
                        if (data.Length > 0)
                        {
                            // A block that fails to parse is dropped without a trace, so the
                            // returned list holds only the patterns that parsed and may be empty.
                            try
                            {
                                oPats.Add(new PATFile(data.ToString()));
                            }
                            catch
                            {
                            }
                        }

                        // The buffer is cleared before the header is appended, so the header
                        // becomes the first line of the new block.
                        data.Length = 0;
                    }

                    data.AppendLine(line);
                }
            }

            patFile.Close();

            // The last block has no following header to flush it, so it is built here.
            if (data.Length > 0)
            {
                try
                {
                    oPats.Add(new PATFile(data.ToString()));
                }
                catch
                {
                }
            }

            return oPats;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="PATFile"/> class from being created.
        /// </summary>
        /// <param name="pData">
        /// the data
        /// </param>
        private PATFile(string pData)
        {
            this.fName = null;
            this.fDescription = null;
            this.fLines = new List<PATLine>();
            // ParseData throws on malformed data; Load relies on this to skip the pattern.
            this.ParseData(pData);
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.fName;
            }
        }

        /// <summary>
        /// Gets the Description.
        /// </summary>
        public string Description
        {
            get
            {
                return this.fDescription;
            }
        }

        /// <summary>
        /// Build hatch pattern.
        /// </summary>
        /// <returns>
        /// A built hatch pattern
        /// </returns>
        public HatchPattern BuildHatchPattern()
        {
            // The rectangle is one repeat of the pattern. Its width or height can come back
            // negative, for example from a negative YOffset, so both are made positive before it
            // is used.
            var bbox = this.FindPatternRectangle();
            if (bbox.Height < 0)
            {
                bbox.Height = -bbox.Height;
            }

            if (bbox.Width < 0)
            {
                bbox.Width = -bbox.Width;
            }

            // RectangleF.IsEmpty is true when width or height is zero or less. This covers
            // FindPatternRectangle finding no usable family, and in that case there is no
            // HatchPattern.
            if (bbox.IsEmpty)
            {
                return null;
            }

            var hp = new HatchPattern(this.fName, this.fDescription);
            // The cell size and pen width are fixed values, the same for every pattern.
            hp.HatchSize = HatchPattern.HatchSizeEnu.HalfInch;
            hp.LineWidth = 0.5f;

            float width = bbox.Width;
            float height = bbox.Height;

            // These factors map tile coordinates onto 0 to 1 on each axis. For a 2 by 1 tile, a
            // point at (1, 0.5) becomes (0.5, 0.5).
            float scaleX = 1f / width;
            float scaleY = 1f / height;

            // The longer side keeps scale 1 and the shorter side is reduced to keep the aspect
            // ratio. For a 2 by 1 tile this calls SetScale(1, 0.5). SetScale is not called when
            // width equals height.
            if (width < height)
            {
                hp.SetScale(width / height, 1.0f);
            }
            else if (width > height)
            {
                hp.SetScale(1.0f, height / width);
            }

            // The closure captures bbox, hp and the scale factors. Only segments that touch the
            // tile reach AddLine, and those segments keep their full length.
            LineHandler handler = (pPoint1, pPoint2) =>
                {
                    if (this.Clip(bbox, pPoint1, pPoint2) == true)
                    {
                        this.AddLine(hp, pPoint1, pPoint2, scaleX, scaleY);
                    }
                };

            foreach (var line in this.fLines)
            {
                // The constant is pi / 180; it converts the PAT angle from degrees to radians.
                var angle = 0.017453292519943295 * line.Angle;
                var sin = System.Math.Sin(angle);
                var cos = System.Math.Cos(angle);

                float xOffset, yOffset;
                this.FindOffset(line, out xOffset, out yOffset);

                var xDis = 0.0f;
                var yDis = 0.0f;
                // The family is stepped 100 times in the positive offset direction and then 100
                // times in the negative direction. Both loops draw the copy at distance zero, and
                // AddLine's duplicate check drops the second copy.
                for (var i = 0; i < 100; i++)
                {
                    this.DrawLine(
                        line, 
                        bbox, 
                        sin, 
                        cos, 
                        line.XOrigin, 
                        line.YOrigin, 
                        xDis, 
                        yDis, 
                        handler);
                    xDis += xOffset;
                    yDis += yOffset;
                }

                xDis = 0.0f;
                yDis = 0.0f;

                for (var i = 0; i < 100; i++)
                {
                    this.DrawLine(
                        line, 
                        bbox, 
                        sin, 
                        cos, 
                        line.XOrigin, 
                        line.YOrigin, 
                        xDis, 
                        yDis, 
                        handler);
                    xDis -= xOffset;
                    yDis -= yOffset;
                }
            }

            return hp;
        }

        /// <summary>
        /// Adds the line.
        /// <param name="pHatch">the hatch pattern</param>
        /// <param name="pPoint1">the first point</param>
        /// <param name="pPoint2">the second point</param>
        /// <param name="pScaleX">the x scale</param>
        /// <param name="pScaleY">the y scale</param>
        /// </summary>
        private void AddLine(
            HatchPattern pHatch,
            PointF pPoint1,
            PointF pPoint2,
            float pScaleX,
            float pScaleY)
        {
            // Coordinates within 0.0001 of zero are snapped to exactly zero. Float noise from the
            // sine and cosine, such as -1e-7, then yields the same point as an exact zero.
            var x1 = pPoint1.X * pScaleX;
            var y1 = pPoint1.Y * pScaleY;

            if (System.Math.Abs(x1) < 0.0001f)
            {
                x1 = 0;
            }

            if (System.Math.Abs(y1) < 0.0001f)
            {
                y1 = 0;
            }

            var x2 = pPoint2.X * pScaleX;
            var y2 = pPoint2.Y * pScaleY;

            if (System.Math.Abs(x2) < 0.0001f)
            {
                x2 = 0;
            }

            if (System.Math.Abs(y2) < 0.0001f)
            {
                y2 = 0;
            }

            var sPoint = new PointF(x1, y1);
            var ePoint = new PointF(x2, y2);

            // This is a linear scan over every element already added. A segment equal to an
            // existing line in either direction, as judged by GraphicUtil.ComparePoints, is
            // skipped. Each added line therefore costs time in proportion to the lines already
            // present.
            foreach (HatchPattern.HatchElement element in pHatch)
            {
                var line = element as HatchPattern.HatchLine;

                if (line != null)
                {
                    if ((GraphicUtil.ComparePoints(line.Start, sPoint) &&
                         GraphicUtil.ComparePoints(line.End, ePoint)) ||
                        (GraphicUtil.ComparePoints(line.End, sPoint) &&
                         GraphicUtil.ComparePoints(line.Start, ePoint)))
                    {
                        return;
                    }
                }
            }

            pHatch.AddLine(sPoint, ePoint);
        }

        /// <summary>
        /// Clip the line.
        /// </summary>
        /// <param name="pRect">
        /// the rectangle
        /// </param>
        /// <param name="pPoint1">
        /// the first point
        /// </param>
        /// <param name="pPoint2">
        /// the second point
        /// </param>
        /// <returns>
        /// True if the line touches the rectangle
        /// </returns>
        private bool Clip(RectangleF pRect, PointF pPoint1, PointF pPoint2)
        {
            // RectangleF is a value type, so inflating the copy leaves the caller's tile
            // unchanged. The 0.001 margin counts endpoints on the border as inside. Without it,
            // points on the right and bottom edges would be outside, because Contains excludes
            // those edges.
            var bbox = pRect;
            bbox.Inflate(0.001f, 0.001f);

            if (bbox.Contains(pPoint1))
            {
                return true;
            }

            if (bbox.Contains(pPoint2))
            {
                return true;
            }

            // A segment with both endpoints outside may still pass through the tile, so it is
            // tested against each of the four edges in turn.
            if (GraphicUtil.LinesCross(
                    new PointF(bbox.X, bbox.Y), new PointF(bbox.X, bbox.Y + bbox.Height), pPoint1, pPoint2))
            {
                return true;
            }

            if (GraphicUtil.LinesCross(
                    new PointF(bbox.X, bbox.Y), new PointF(bbox.X + bbox.Width, bbox.Y), pPoint1, pPoint2))
            {
                return true;
            }

            if (GraphicUtil.LinesCross(
                    new PointF(bbox.X + bbox.Width, bbox.Y),
                    new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height),
                    pPoint1,
                    pPoint2))
            {
                return true;
            }

            if (GraphicUtil.LinesCross(
                    new PointF(bbox.X, bbox.Y + bbox.Height),
                    new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height),
                    pPoint1,
                    pPoint2))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Find the pattern rectangle.
        /// </summary>
        /// <returns>
        /// A rectangle
        /// </returns>
        public RectangleF FindPatternRectangle()
        {
            PATLine line;
            float xOffset;
            float yOffset;
            float dashSize;
            float multi;

            // The tile is taken from the first family whose angle is a multiple of 90 degrees and
            // that has dashes. Later families do not affect the result.
            for (var i = 0; i < this.fLines.Count; i++)
            {
                line = this.fLines[i];
                var angle = line.Angle;

                // The angle is adjusted by at most one turn of 360 degrees.
                if (angle < 0f)
                {
                    angle += 360f;
                }
                else if (angle > 360f)
                {
                    angle -= 360f;
                }

                angle = angle / 90f;

                // The cast truncates, so only ratios at or just above a whole number pass the
                // 0.001 test. For example, 90.05 / 90 passes, but 89.99 / 90 gives 0.9999 and the
                // family is skipped. An angle of exactly 360 gives 4, which matches no case in the
                // switch.
                var iAngle = (int)angle;

                if (angle - iAngle < 0.001f && line.DashPattern != null)
                {
                    dashSize = 0f;
                    // The sum of the absolute dash lengths is the length of one dash period along
                    // the line, with gaps included.
                    foreach (var d in line.DashPattern)
                    {
                        var s = (float)d;
                        dashSize += System.Math.Abs(s);
                    }

                    xOffset = line.XOffset;
                    yOffset = line.YOffset;

                    switch (iAngle * 90)
                    {
                        case 0:
                        case 180:
                            if (xOffset != 0)
                            {
                                // This finds the smallest j from 1 to 9 for which j dash periods
                                // equal a whole number of XOffset shifts. At that point the
                                // stagger between rows lines up again. For example, with dashSize
                                // 0.5, XOffset 0.25 and YOffset 0.125, j = 1 gives multi = 2, and
                                // the tile is 0.5 by 0.25.
                                for (var j = 1; j < 10; j++)
                                {
                                    multi = dashSize * j / xOffset;
                                    var iMulti = (int)multi;
                                    if (System.Math.Abs(multi - iMulti) < 0.001f)
                                    {
                                        return new RectangleF(0, 0, multi * xOffset, multi * yOffset);
                                    }
                                }

                                // If no j in the range works, the search moves on to the next
                                // family.
                                continue;
                            }

                            // With no stagger, one dash period by one row spacing already repeats.
                            return new RectangleF(0, 0, dashSize, yOffset);

                        case 90:
                        case 270:
                            // This is the same search as for horizontal families, with width and
                            // height swapped because the lines run vertically.
                            if (xOffset != 0)
                            {
                                for (var j = 1; j < 10; j++)
                                {
                                    multi = dashSize * j / xOffset;
                                    var iMulti = (int)multi;
                                    if (System.Math.Abs(multi - iMulti) < 0.001f)
                                    {
                                        return new RectangleF(0, 0, multi * yOffset, multi * xOffset);
                                    }
                                }
                            }
                            else
                            {
                                return new RectangleF(0, 0, yOffset, dashSize);
                            }

                            // If no j works here, the switch ends and the loop continues with the
                            // next family, the same as the continue above.
                            break;
                    }
                }
            }

            // we are in trouble if we get here!
            return RectangleF.Empty;
        }

        /// <summary>
        /// Find the offset between parallel lines.
        /// </summary>
        /// <param name="pLine">
        /// the pattern line
        /// </param>
        /// <param name="pXOffset">
        /// the x offset
        /// </param>
        /// <param name="pYOffset">
        /// the y offset
        /// </param>
        private void FindOffset(PATLine pLine, out float pXOffset, out float pYOffset)
        {
            // PAT offsets are relative to the line: XOffset runs along the line direction and
            // YOffset runs across it. fromAngle is the line direction and toAngle is at right
            // angles to it.
            var fromAngle = 0.017453292519943295 * pLine.Angle;
            var toAngle = 0.017453292519943295 * (pLine.Angle + 90.0f);

            var sFrom = System.Math.Sin(fromAngle);
            var cFrom = System.Math.Cos(fromAngle);
            var sTo = System.Math.Sin(toAngle);
            var cTo = System.Math.Cos(toAngle);

            // This is XOffset turned into the line direction, in drawing coordinates.
            pXOffset = (float)(cFrom * pLine.XOffset);
            pYOffset = (float)(sFrom * pLine.XOffset);

            // With no shift along the line, the step between copies is YOffset along the
            // perpendicular. For example, angle 0, XOffset 0 and YOffset 0.125 give a step of
            // about (0, 0.125).
            if (pXOffset == 0 && pYOffset == 0)
            {
                pXOffset = (float)(cTo * pLine.YOffset);
                pYOffset = (float)(sTo * pLine.YOffset);
                return;
            }

            // The distance passed to GraphicUtil.GetNormalFromLine takes its sign from XOffset.
            // The result of that call, not the along-line vector, becomes the step returned.
            var sign = pLine.XOffset < 0f ? -1f : 1f;
            
            var normal = GraphicUtil.GetNormalFromLine(
                new PointF(pXOffset, pYOffset), new PointF(0, 0), sign * pLine.YOffset);
            
            pXOffset = normal.X;
            pYOffset = normal.Y;
        }

        /// <summary>
        /// Draw pattern.
        /// </summary>
        /// <param name="g">
        /// the graphics
        /// </param>
        /// <param name="pRectangle">
        /// the rectangle
        /// </param>
        /// <param name="pLineWidth">
        /// the line width
        /// </param>
        public void Draw(Graphics g, RectangleF pRectangle, float pLineWidth)
        {
            // This uses the same stepping as BuildHatchPattern, but every segment is painted with
            // a gray pen of the given width. No clipping is applied here beyond what the Graphics
            // itself does.
            var pen = new Pen(Color.Gray, pLineWidth);

            LineHandler handler = (pPoint1, pPoint2) => g.DrawLine(pen, pPoint1, pPoint2);

            foreach (var line in this.fLines)
            {
                var angle = 0.017453292519943295 * line.Angle;
                var sin = System.Math.Sin(angle);
                var cos = System.Math.Cos(angle);

                float xOffset, yOffset;
                this.FindOffset(line, out xOffset, out yOffset);

                var xDis = 0.0f;
                var yDis = 0.0f;
                for (var i = 0; i < 100; i++)
                {
                    // Both loops draw the copy at distance zero, so Draw paints that line twice.
                    this.DrawLine(
                        line, pRectangle, sin, cos, line.XOrigin, line.YOrigin, xDis, yDis, handler);
                    xDis += xOffset;
                    yDis += yOffset;
                }

                xDis = 0.0f;
                yDis = 0.0f;

                for (var i = 0; i < 100; i++)
                {
                    this.DrawLine(
                        line, pRectangle, sin, cos, line.XOrigin, line.YOrigin, xDis, yDis, handler);
                    xDis -= xOffset;
                    yDis -= yOffset;
                }
            }

            // The pen is released here, after all families are drawn.
            pen.Dispose();
        }

        /// <summary>
        /// Delegate for drawing a line
        /// </summary>
        /// <param name="pPoint1">First point</param>
        /// <param name="pPoint2">Second point</param>
        private delegate void LineHandler(PointF pPoint1, PointF pPoint2);

        /// <summary>
        /// Draw line.
        /// </summary>
        /// <param name="pLine">
        /// the PAT line
        /// </param>
        /// <param name="pBBox">
        /// the bounding box
        /// </param>
        /// <param name="pSine">
        /// the sine of the angle
        /// </param>
        /// <param name="pCos">
        /// the cos of the angle
        /// </param>
        /// <param name="pOriginX">
        /// the origin x
        /// </param>
        /// <param name="pOriginY">
        /// the origin y
        /// </param>
        /// <param name="pDistanceX">
        /// the x distance
        /// </param>
        /// <param name="pDistanceY">
        /// the y distance
        /// </param>
        /// <param name="pHandler">Handler for the line</param>
        private void DrawLine(
            PATLine pLine,
            RectangleF pBBox,
            double pSine,
            double pCos,
            float pOriginX,
            float pOriginY,
            float pDistanceX,
            float pDistanceY,
            LineHandler pHandler)
        {
            float x, y, nx, ny, mx, my;

            // A family with no dash values produces no segments at all. This also means a solid
            // line written with only five fields draws nothing.
            if (pLine.DashPattern == null)
            {
                return;
            }

            // The walk starts at the family origin, moved by the offset of the current parallel
            // copy.
            x = pOriginX + pDistanceX;
            y = pOriginY + pDistanceY;

            // One pass of the inner loop walks one full dash period. Each step moves by the
            // absolute dash length along the line direction. Only dashes of zero or more emit a
            // segment, where zero gives a dot of zero length and a negative value gives a gap.
            // Note that y grows toward Bottom.
            do
            {
                for (var j = 0; j < pLine.DashPattern.Length; j++)
                {
                    var dash = (float)(pLine.DashPattern[j]);
                    nx = (float)(pCos * System.Math.Abs(dash));
                    ny = (float)(pSine * System.Math.Abs(dash));

                    mx = x + nx;
                    my = y + ny;

                    if (dash >= 0.0f)
                    {
                        pHandler(new PointF(x, y), new PointF(mx, my));
                    }

                    x = mx;
                    y = my;
                }

                // The exit test runs only after a whole period, so the last period can reach past
                // the box. A line moving right stops past Right, one moving left stops past Left,
                // and one moving down stops past Bottom.
                if ((pCos > 0 && x > pBBox.Right) || 
                    (pCos < 0 && x < pBBox.Left) || 
                    (pSine > 0 && y > pBBox.Bottom))
                {
                    break;
                }
            }
            while (!(pSine < 0 && y < pBBox.Top));

            // The second walk starts from the same point and runs backward. It takes the dashes in
            // reverse order, so the pattern stays continuous through the start point.
            x = pOriginX + pDistanceX;
            y = pOriginY + pDistanceY;

            do
            {
                for (var j = pLine.DashPattern.Length - 1; j >= 0; j--)
                {
                    var dash = pLine.DashPattern[j];
                    nx = (float)(pCos * System.Math.Abs(dash));
                    ny = (float)(pSine * System.Math.Abs(dash));

                    mx = x - nx;
                    my = y - ny;

                    if (dash >= 0.0f)
                    {
                        pHandler(new PointF(x, y), new PointF(mx, my));
                    }

                    x = mx;
                    y = my;
                }

                // The exit tests are mirrored because the walk runs against the line direction.
                if ((pCos < 0 && x > pBBox.Right) || 
                    (pCos > 0 && x < pBBox.Left) || 
                    (pSine < 0 && y > pBBox.Bottom))
                {
                    break;
                }
            }
            while (!(pSine > 0 && y < pBBox.Top));
        }

        /// <summary>
        /// Parse PAT data.
        /// </summary>
        /// <param name="pData">
        /// the data
        /// </param>
        private void ParseData(string pData)
        {
            // The block text is re-read line by line. The first loop expects the header, allowing
            // only ";" comment lines before it. An empty line or any other line throws.
            var reader = new StreamReader(new MemoryStream(PDFUtil.StrToByte(pData)));
            while (!reader.EndOfStream)
            {
                var line = reader.ReadLine();

                if (string.IsNullOrEmpty(line))
                {
                    throw new Exception("Invalid PAT File");
                }

                if (line.StartsWith("*"))
                {
                    line = line.Substring(1);
                    var items = line.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    // The header is split on commas with empty fields removed. A bare "*" leaves
                    // no fields, so items[0] throws and Load drops the pattern. From "*NAME, desc,
                    // more" the name is "NAME" and the description is "desc"; the text after the
                    // second comma is not kept.
                    this.fName = items[0].Trim();
                    if (items.Length > 1)
                    {
                        this.fDescription = items[1].Trim();
                    }

                    break;
                }

                if (!line.StartsWith(";"))
                {
                    throw new Exception("Invalid PAT File, Missing Header");
                }
            }

            // The loop reads one line ahead. A following line with fewer than five fields is
            // treated as the rest of the current definition and merged into it. Otherwise the
            // lookahead line, already split, becomes the next definition.
            string nextLine = null;
            string[] nextData = null;

            while (!reader.EndOfStream || (nextLine != null))
            {
                var line = nextLine != null ? nextLine : reader.ReadLine();

                // Character 26 is the ASCII SUB control character, used as an end-of-file marker
                // in text files. A trailing one is cut off before parsing.
                if (line.EndsWith(new string((char)26, 1)))
                {
                    line = line.Substring(0, line.Length - 1);
                }

                if (line.StartsWith(";"))
                {
                    continue;
                }

                if (line.Length == 1 && line[0] == (char)26)
                {
                    break;
                }

                // When the previous lookahead was not merged, its split fields are reused instead
                // of splitting the line again.
                var items = nextData != null ? nextData : line.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var num = items.Length;
                if (num < 5)
                {
                    throw new Exception("Invalid PAT File, Not Enough Line Data");
                }

                // Comment lines between definitions are skipped. At end of stream ReadLine returns
                // null, which ends the loop after this definition.
                nextLine = reader.ReadLine();
                while (!reader.EndOfStream && nextLine.StartsWith(";"))
                {
                    nextLine = reader.ReadLine();
                }

                if (nextLine != null)
                {
                    if (nextLine.EndsWith(new string((char)26, 1)))
                    {
                        nextLine = nextLine.Substring(0, nextLine.Length - 1);
                    }

                    nextData = nextLine.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // For example, "45,0,0,0,0.125" followed by "0.25,-0.125" merges into seven
                    // fields: angle 45, origin (0, 0), offsets (0, 0.125), and dashes 0.25 and
                    // -0.125. The lookahead is then cleared.
                    if (nextData.Length < 5)
                    {
                        var newItems = new string[num + nextData.Length];
                        for (var i = 0; i < num; i++)
                        {
                            newItems[i] = items[i];
                        }

                        for (var i = 0; i < nextData.Length; i++)
                        {
                            newItems[i + num] = nextData[i];
                        }

                        items = newItems;
                        num = items.Length;
                        nextLine = null;
                        nextData = null;
                    }
                }

                num = items.Length;
                if (items.Length < 5)
                {
                    throw new Exception("Invalid PAT File, Not Enough Line Data");
                }

                // A field that is not a number throws a FormatException, and that drops the whole
                // pattern in Load.
                var data = new float[num];
                for (var i = 0; i < num; i++)
                {
                    // Each field is parsed with the invariant culture, so a decimal point is
                    // expected whatever the current locale.
                    data[i] = float.Parse(items[i].Trim(), CultureInfo.InvariantCulture);
                }

                // The first five values are angle, x origin, y origin, x offset and y offset; any
                // values after them are dash lengths.
                this.fLines.Add(new PATLine(data));
            }

            reader.Close();
        }

        /// <summary>
        /// The private pat line class.
        /// </summary>
        private class PATLine
        {
            /// <summary>
            /// The angle.
            /// </summary>
            private float fAngle;

            /// <summary>
            /// The x origin.
            /// </summary>
            private float fXOrigin;

            /// <summary>
            /// The y origin.
            /// </summary>
            private float fYOrigin;

            /// <summary>
            /// The x offset
            /// </summary>
            private float fXOffset;

            /// <summary>
            /// The y offset.
            /// </summary>
            private float fYOffset;

            /// <summary>
            /// The dash pattern.
            /// </summary>
            private float[] fDashPattern;

            /// <summary>
            /// Initializes a new instance of the <see cref="PATLine"/> class.
            /// </summary>
            /// <param name="pData">
            /// the data
            /// </param>
            public PATLine(float[] pData)
            {
                this.fAngle = pData[0];
                this.fXOrigin = pData[1];
                this.fYOrigin = pData[2];
                this.fXOffset = pData[3];
                this.fYOffset = pData[4];

                // The dash array stays null when there are exactly five values. DrawLine then
                // draws nothing for this family, and FindPatternRectangle ignores it.
                this.fDashPattern = null;

                var num = pData.Length;
                if (num > 5)
                {
                    var countItems = num - 5;
                    this.fDashPattern = new float[countItems];
                    for (var i = 0; i < countItems; i++)
                    {
                        // The dash values are copied in order, so positive values are dashes,
                        // negative values are gaps and zeros are dots.
                        this.fDashPattern[i] = pData[i + 5];
                    }
                }
            }

            /// <summary>
            /// Gets the Angle.
            /// </summary>
            public float Angle
            {
                get
                {
                    return this.fAngle;
                }
            }

            /// <summary>
            /// Gets the XOrigin.
            /// </summary>
            public float XOrigin
            {
                get
                {
                    return this.fXOrigin;
                }
            }

            /// <summary>
            /// Gets the YOrigin.
            /// </summary>
            public float YOrigin
            {
                get
                {
                    return this.fYOrigin;
                }
            }

            /// <summary>
            /// Gets the XOffset.
            /// </summary>
            public float XOffset
            {
                get
                {
                    return this.fXOffset;
                }
            }

            /// <summary>
            /// Gets the YOffset.
            /// </summary>
            public float YOffset
            {
                get
                {
                    return this.fYOffset;
                }
            }

            /// <summary>
            /// Gets the DashPattern.
            /// </summary>
            public float[] DashPattern
            {
                get
                {
                    return this.fDashPattern;
                }
            }
        }
    }
}
