/*
 * Indexes the vector paths of one page into a grid of 72-unit square cells and snaps points to the
 * paths near them. The constructor builds the grid from the page crop box, taken either from a
 * Page or from the page of an Annotation, whose matrix is then applied to every added path.
 * AddPath files each path into every cell its bounding box touches. TrySnapPoint searches the
 * point's cell, then at most one horizontal and one vertical neighbor, then the page boundary
 * rectangle, which exists only for a Page. Region results go through TrySnapToRegion, which
 * remembers the last snapped vector across calls, and SetVisibility must run before paths are
 * added because hidden data drops them.
 */
namespace DradeZa.Measurement.Vector
{
    using DradeZa;
    using DradeZa.OptionalContent;
    using DradeZa.PDFGraphics;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    public class PDFVectorData
    {
        public const int SNAP_POINT_RADIUS = 5;

        private DocObject m_docObject;

        private Page m_page;

        /// <summary>
        /// Elements of the annotation's AAMatrix; this stays null for a Page and is passed to every
        /// PDFVector built in AddPath.
        /// </summary>
        private float[] m_annotationMatrix;

        /// <summary>
        /// Page origin in the coordinate space used by the vectors and the cell rectangles, from
        /// AddPageOffset on an empty point; AddPath subtracts it before computing cell indices.
        /// </summary>
        private System.Drawing.PointF m_pageOffset;

        /// <summary>
        /// Indexed as [column, row]; each cell covers 72 by 72 units starting at m_pageOffset.
        /// </summary>
        private PDFVectorGridRegion[,] m_grid;

        private Size m_gridSize;

        /// <summary>
        /// Vector chosen by the most recent non-intersection snap; it is kept across TrySnapPoint
        /// calls and is never cleared in this class.
        /// </summary>
        private PDFVector m_lastSnapVector;

        /// <summary>
        /// Closed rectangle around the crop box with an identity matrix; it is set only when the
        /// document object is a Page, so it stays null for an annotation.
        /// </summary>
        private PDFVector m_pageBoundary;

        /// <summary>
        /// When false, AddPath ignores new paths, while paths already in the grid stay.
        /// </summary>
        private bool m_visible;

        internal PDFVectorData(DradeZa.DocObject pDocObject)
        {
            this.m_docObject = pDocObject;
            this.m_annotationMatrix = null;
            this.m_lastSnapVector = null;
            this.m_visible = true;
            this.BuildGrid();
        }

        /// <summary>
        /// Picks the page from the document object, then sizes the grid by rounding the crop box
        /// and dividing up by 72, so a partial cell counts as a whole one: a 612 by 792 crop box
        /// gives (612+71)/72 = 9 columns and (792+71)/72 = 11 rows.
        /// </summary>
        private void BuildGrid()
        {
            DradeZa.PDFGraphics.PDFPathBuilder builder;
            RectangleF cropBox;
            DradeZa.Annotations.Annotation annotation;
            this.m_page = null;
            if (this.m_docObject is Page)
            {
                this.m_page = this.m_docObject as Page;
                builder = new DradeZa.PDFGraphics.PDFPathBuilder();
                cropBox = this.m_page.CropBox;
                // Traces the four crop box corners in order and closes the path, giving the
                // boundary that TrySnapPoint tries last.
                builder.ᐁ(cropBox.X, cropBox.Y);
                builder.ᐂ(cropBox.X + cropBox.Width, cropBox.Y);
                builder.ᐂ(cropBox.X + cropBox.Width, cropBox.Y + cropBox.Height);
                builder.ᐂ(cropBox.X, cropBox.Y + cropBox.Height);
                builder.otu();
                this.m_pageBoundary = new DradeZa.Measurement.Vector.PDFVector(builder.otv(), new float[] { 1f, 0f, 0f, 1f, 0f, 0f });
            }
            else if (this.m_docObject is DradeZa.Annotations.Annotation)
            {
                annotation = this.m_docObject as DradeZa.Annotations.Annotation;
                this.m_page = annotation.Page;
                this.m_annotationMatrix = annotation.AAMatrix.Elements;
            }
            RectangleF rectangle = this.m_page.CropBox;
            int width = (int)((Math.Round((double)rectangle.Width) + 71) / 72);
            int height = (int)((Math.Round((double)this.m_page.CropBox.Height) + 71) / 72);
            this.m_grid = new DradeZa.Measurement.Vector.PDFVectorGridRegion[width, height];
            this.m_pageOffset = this.m_page.AddPageOffset(System.Drawing.PointF.Empty);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Cell rectangles are shifted by the page offset so they match the coordinates
                    // of the vectors added later.
                    this.m_grid[j, i] = new DradeZa.Measurement.Vector.PDFVectorGridRegion(new RectangleF((j * 72) + this.m_pageOffset.X, (i * 72) + this.m_pageOffset.Y, 72f, 72f));
                }
            }
            this.m_gridSize = new Size(width, height);
        }

        /// <summary>
        /// A path is added to each cell its bounding box overlaps, so a long line can sit in
        /// several cells; a path whose fxh is null is skipped.
        /// </summary>
        internal void AddPath(DradeZa.PDFGraphics.PDFPath apath, float[] amatrix)
        {
            if (!this.m_visible)
            {
                return;
            }
            if (apath.fxh == null)
            {
                return;
            }
            PDFVector vector = new DradeZa.Measurement.Vector.PDFVector(apath, amatrix, this.m_annotationMatrix);
            RectangleF bBox = vector.BBox;
            // Cell range of the bounding box. Both ends are clamped at 0, and the loops below cap
            // them at the grid size. With a zero offset, a box from x 100 to 200 spans columns 1
            // to 2, and a box from x -30 to 10 gets column 0 only.
            int num = (int)Math.Max((double)((bBox.X - this.m_pageOffset.X) / 72f), 0.0);
            int num2 = (int)Math.Max((double)((bBox.Y - this.m_pageOffset.Y) / 72f), 0.0);
            int val = (int)Math.Max((double)((bBox.X + bBox.Width - this.m_pageOffset.X) / 72f), 0.0);
            int num4 = (int)Math.Max((double)((bBox.Y + bBox.Height - this.m_pageOffset.Y) / 72f), 0.0);
            for (int i = num2; (i <= num4) && (i < this.m_gridSize.Height); i++)
            {
                for (int j = num; (j <= val) && (j < this.m_gridSize.Width); j++)
                {
                    this.m_grid[j, i].AddVector(vector);
                }
            }
        }

        /// <summary>
        /// Sums the vector counts of all cells and divides by the number of cells; a path that
        /// spans several cells counts once per cell.
        /// </summary>
        internal float AverageVectorsPerRegion()
        {
            int num = 0;
            for (int i = 0; i < this.m_gridSize.Height; i++)
            {
                for (int j = 0; j < this.m_gridSize.Width; j++)
                {
                    num += this.m_grid[j, i].VectorCount();
                }
            }
            return (num / ((float)(this.m_gridSize.Width * this.m_gridSize.Height)));
        }

        /// <summary>
        /// Returns true with pSnapPoint set when any search succeeds. A point outside the grid
        /// returns false at once, with pSnapPoint empty and pEndPoint true.
        /// </summary>
        public bool TrySnapPoint(System.Drawing.PointF pPoint, PDFVectorDataSnapAngle pSnapAngle, float pScale, out System.Drawing.PointF pSnapPoint, out bool pEndPoint)
        {
            pSnapPoint = System.Drawing.PointF.Empty;
            pEndPoint = true;
            float num4;
            bool flag;
            // Cell indices use the point with the page offset removed, while the regions and the
            // boundary are queried with the original pPoint.
            System.Drawing.PointF point = this.m_page.RemovePageOffset(pPoint);
            int num = (int)(point.X / 72f);
            int num2 = (int)(point.Y / 72f);
            if (((num < 0) || (num2 < 0)) || ((num >= this.m_gridSize.Width) || (num2 >= this.m_gridSize.Height)))
            {
                return false;
            }
            // Snap reach in page units shrinks as the scale grows: a sensitivity of 10 at scale 2
            // gives 5.
            float aMaxDistance = PreferenceKeg.SnapSensitivity / pScale;
            DradeZa.Measurement.Vector.PDFVectorGridRegion region = this.m_grid[num, num2];
            DradeZa.Measurement.Vector.PDFVector vector2 = null;
            if (this.TrySnapToRegion(region, pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out vector2, out flag))
            {
                return true;
            }
            // Distance from the point to the left and top edges of its cell. For example, x 150
            // lies in column 2, 6 units from its left edge, so with a reach of 10 column 1 is also
            // searched. Only one side per axis is tried, left or top first, and diagonal cells are
            // never searched.
            float num5 = point.X - (num * 0x48);
            float num6 = point.Y - (num2 * 0x48);
            if (num5 < aMaxDistance)
            {
                if (num > 0)
                {
                    region = this.m_grid[num - 1, num2];
                    if (this.TrySnapToRegion(region, pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out vector2, out flag))
                    {
                        return true;
                    }
                }
            }
            else if (((0x48 - num5) < aMaxDistance) && (num < this.m_grid.GetUpperBound(0)))
            {
                region = this.m_grid[num + 1, num2];
                if (this.TrySnapToRegion(region, pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out vector2, out flag))
                {
                    return true;
                }
            }
            if (num6 < aMaxDistance)
            {
                if (num2 > 0)
                {
                    region = this.m_grid[num, num2 - 1];
                    if (this.TrySnapToRegion(region, pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out vector2, out flag))
                    {
                        return true;
                    }
                }
            }
            else if (((0x48 - num6) < aMaxDistance) && (num2 < this.m_grid.GetUpperBound(1)))
            {
                region = this.m_grid[num, num2 + 1];
                if (this.TrySnapToRegion(region, pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out vector2, out flag))
                {
                    return true;
                }
            }
            // The page boundary is tried last, and only when the SnapToPageBoundary preference is
            // on.
            if (((this.m_pageBoundary != null) && PreferenceKeg.SnapToPageBoundary) && this.m_pageBoundary.ᐁ(pPoint, pSnapAngle, aMaxDistance, out pSnapPoint, out pEndPoint, out num4))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds stickiness to a region snap. A non-intersection result is replaced by the previous
        /// vector's own snap whenever that vector differs and still snaps within reach, so
        /// successive snaps stay on the same vector while it remains close.
        /// </summary>
        private bool TrySnapToRegion(DradeZa.Measurement.Vector.PDFVectorGridRegion aregion, System.Drawing.PointF apoint, PDFVectorDataSnapAngle asnapangle, float amaxdistance, out System.Drawing.PointF aresult, out bool areultendpoint, out DradeZa.Measurement.Vector.PDFVector aresultvector, out bool aresultintersection)
        {
            if (aregion.TrySnap(apoint, asnapangle, amaxdistance, out aresult, out areultendpoint, out aresultvector, out aresultintersection))
            {
                // Intersections are returned as found and leave m_lastSnapVector unchanged; so
                // does the very first snap, which just records its vector.
                if ((this.m_lastSnapVector == null) || aresultintersection)
                {
                    if (!aresultintersection)
                    {
                        this.m_lastSnapVector = aresultvector;
                    }
                    return true;
                }
                float num;
                System.Drawing.PointF ef;
                bool flag;
                // When the old vector wins, aresult and areultendpoint come from it, but
                // aresultvector still names the region's vector and m_lastSnapVector is not
                // changed.
                if (((this.m_lastSnapVector != null) && (this.m_lastSnapVector != aresultvector)) && this.m_lastSnapVector.ᐁ(apoint, asnapangle, amaxdistance, out ef, out flag, out num))
                {
                    aresult = ef;
                    areultendpoint = flag;
                    return true;
                }
                // Reached when the old vector is the same one or is out of reach: the region's
                // vector becomes the new last vector.
                this.m_lastSnapVector = aresultvector;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Visible only when every group is On; an empty list makes the data visible.
        /// </summary>
        internal void SetVisibility(List<IOCGroup> avisibility)
        {
            bool flag = true;
            foreach (IOCGroup group in avisibility)
            {
                flag &= group.On;
            }
            this.m_visible = flag;
        }
    }
}
