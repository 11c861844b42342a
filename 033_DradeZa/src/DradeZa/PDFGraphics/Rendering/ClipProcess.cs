/*
 * Turns a GDI+ Region into whole-unit rectangles. GetVisibleRegions scans the region at three
 * times scale under a combined matrix, brings each scan back to whole units with a half-unit shift
 * and one unit of growth, and returns the scans directly when none of them overlap. Otherwise a
 * row sweep over the sorted rectangles cuts overlapping boxes into one-unit-high strips plus
 * remainders. PruneWithinY merges the strips in each row, the sweep repeats over the remainders,
 * and PruneWithinX finally joins vertically touching boxes that have the same X and width.
 * CheckOverlap sorts the list in place with Compare, and the sweep depends on that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// Implements static helper methods for scan-converting a region.
    /// </summary>
    internal static class ClipProcess
    {
        /// <summary>
        /// Scales both axes by three with no offset. It is combined with the caller's matrix so the
        /// region is scanned at three times resolution, and GetVisibleRegions divides every scan by
        /// three again.
        /// </summary>
        private static float[] sm_iStandardMatrix = new float[] { 3f, 0, 0, 3f, 0, 0 };

        /// <summary>
        /// Compares two Boxes.
        /// </summary>
        /// <param name="pRect1"></param>
        /// <param name="pRect2"></param>
        /// <returns></returns>
        internal static int Compare(Rectangle pRect1, Rectangle pRect2)
        {
            // Orders by Y, then by X, both ascending, and puts the wider box first when both
            // match; equal position and width compare as 0.
            if (pRect1.Y < pRect2.Y)
            {
                return -1;
            }

            if (pRect1.Y > pRect2.Y)
            {
                return 1;
            }
            if (pRect1.X < pRect2.X)
            {
                return -1;
            }
            if (pRect1.X > pRect2.X)
            {
                return 1;
            }
            if (pRect1.Width > pRect2.Width)
            {
                return -1;
            }
            if (pRect1.Width < pRect2.Width)
            {
                return 1;
            }
            return 0;
        }


        /// <summary>
        /// Determines what is visible in a clipped region.
        /// </summary>
        /// <param name="pRegion">The clipped region.</param>
        /// <param name="pMatrix">The matrix to apply to the clipped region. (In Y-Up notation)</param>
        /// <returns>The visible regions.</returns>
        internal static Rectangle[] GetVisibleRegions(Region pRegion, float[] pMatrix)
        {
            // The matrices are combined through GraphicUtil.MatrixMultiply. GetRegionScans takes
            // the resulting matrix as an argument, so the region itself keeps its own transform.
            var tMatrix = GraphicUtil.MatrixMultiply(sm_iStandardMatrix, pMatrix);
            RectangleF[] regionScans = pRegion.GetRegionScans(new Matrix(tMatrix[0], tMatrix[1], tMatrix[2], tMatrix[3], tMatrix[4], tMatrix[5]));
            List<Rectangle> source = new List<Rectangle>();
            foreach (RectangleF rectangle2 in regionScans)
            {
                // Each scan is scaled back by one third, shifted up and left by half a unit, and
                // grown by one unit before rounding; Math.Round rounds halves to even. Example: X
                // 30 and Width 30 give X round(9.5) = 10 and Width round(11) = 11.
                source.Add(new Rectangle((int)Math.Round((double)((rectangle2.X / 3f) - 0.5f)), (int)Math.Round((double)((rectangle2.Y / 3f) - 0.5f)), (int)Math.Round((double)((rectangle2.Width / 3f) + 1f)), (int)Math.Round((double)((rectangle2.Height / 3f) + 1f))));
            }
            // A single rectangle, or a set with no overlaps, is returned as it is; with zero scans
            // CheckOverlap finds nothing and an empty array comes back. For more than one scan,
            // CheckOverlap has already sorted source by Compare, which the sweep below depends on.
            if ((source.Count == 1) || !CheckOverlap(source))
            {
                return source.ToArray();
            }
            // y is the Y of the row being collected (−1 before the first row). list3 holds the
            // boxes starting on that row, collection holds the parts cut off below the row, and
            // list4 holds the finished output.
            int y = -1;
            List<Rectangle> collection = new List<Rectangle>();
            List<Rectangle> list3 = new List<Rectangle>();
            List<Rectangle> list4 = new List<Rectangle>();
            bool flag = true;
            while (flag)
            {
                flag = false;
                for (int j = 0; j < source.Count; j++)
                {
                    Rectangle rectangle = source[j];
                    // When several boxes share a row, each is cut to one unit high and its lower
                    // part moves to collection. Example: A (0,0,10,3) followed by B (5,0,10,1)
                    // leaves A as (0,0,10,1) and sends (0,1,10,2) to collection.
                    if (y == rectangle.Y)
                    {
                        int count = list3.Count;
                        if (count == 1)
                        {
                            Rectangle rectangle3 = list3[0];
                            if (rectangle3.Height > 1)
                            {
                                Rectangle rectangle4 = list3[0];
                                collection.Add(new Rectangle(rectangle4.X, rectangle4.Y + 1, rectangle4.Width, rectangle4.Height - 1));
                                rectangle4.Height = 1;
                                list3[0] = rectangle4;
                            }
                        }
                        if ((count > 0) && (rectangle.Height > 1))
                        {
                            collection.Add(new Rectangle(rectangle.X, rectangle.Y + 1, rectangle.Width, rectangle.Height - 1));
                            rectangle.Height = 1;
                            list3.Add(rectangle);
                        }
                        else
                        {
                            list3.Add(rectangle);
                        }
                    }
                    else if (y < rectangle.Y)
                    {
                        // A box on a lower row ends the current row. A single pending box is cut
                        // where the new row begins and its lower part joins collection; several
                        // pending boxes are merged by PruneWithinY.
                        int num5 = list3.Count;
                        if (num5 > 0)
                        {
                            Rectangle rectangle5 = list3[0];
                            if ((num5 == 1) && (rectangle.Y < (rectangle5.Y + rectangle5.Height)))
                            {
                                collection.Add(new Rectangle(rectangle5.X, rectangle.Y, rectangle5.Width, (rectangle5.Y + rectangle5.Height) - rectangle.Y));
                                rectangle5.Height = rectangle.Y - rectangle5.Y;
                                list4.Add(rectangle5);
                            }
                            else
                            {
                                list4.AddRange(PruneWithinY(list3));
                            }
                            list3.Clear();
                        }
                        // Cut-off parts are inserted before the current box and y moves to the
                        // first of them, so they are swept as the next row. j-- makes the loop
                        // revisit index j, which now holds that first part or, when nothing was
                        // inserted, the box that opened the new row.
                        if (collection.Count > 0)
                        {
                            y = collection[0].Y;
                            source.InsertRange(j, collection);
                            collection.Clear();
                        }
                        else
                        {
                            y = rectangle.Y;
                        }
                        j--;
                    }
                    else if ((y > rectangle.Y) && (y == -1))
                    {
                        // Seeds the first row when y is still −1 and the box's Y is smaller than
                        // that; any other first box goes through the branch above with an empty
                        // row.
                        y = rectangle.Y;
                        list3.Add(rectangle);
                    }
                }
                // Flushes the last row collected in this pass.
                if (list3.Count > 0)
                {
                    list4.AddRange(PruneWithinY(list3));
                    list3.Clear();
                }
                // A single leftover part is final, while several leftover parts become the input
                // of another sweep. Continuing the example, (0,0,10,1) and (5,0,10,1) merge to
                // (0,0,15,1), and the lone (0,1,10,2) is added directly.
                if (collection.Count > 0)
                {
                    if (collection.Count == 1)
                    {
                        list4.AddRange(collection);
                    }
                    else
                    {
                        source = collection;
                        collection = new List<Rectangle>();
                        flag = true;
                    }
                }
            }
            // The output keeps the sweep order, which PruneWithinX relies on when joining
            // neighbours.
            return PruneWithinX(list4);
        }

        /// <summary>
        /// Removes non-appearable box
        /// </summary>
        /// <param name="pSinglePassResult"></param>
        /// <returns></returns>
        private static Rectangle[] PruneWithinX(List<Rectangle> pSinglePassResult)
        {
            // Only consecutive boxes are joined, so the merges depend on the order built by the
            // sweep; a list of zero or one boxes is returned as an unchanged array.
            if (pSinglePassResult.Count > 1)
            {
                List<Rectangle> list = new List<Rectangle>();
                Rectangle rectangle = pSinglePassResult[0];
                for (int i = 1; i < pSinglePassResult.Count; i++)
                {
                    Rectangle rectangle2 = pSinglePassResult[i];
                    // Two boxes with the same X and width that touch vertically are united, for
                    // example when the next box's top lies between the current top and bottom. So
                    // (0,0,10,1) and (0,1,10,2) become (0,0,10,3).
                    if (((rectangle.X == rectangle2.X) && (rectangle.Width == rectangle2.Width)) && (((rectangle.Top <= rectangle2.Top) && (rectangle.Bottom >= rectangle2.Y)) || ((rectangle.Bottom <= rectangle2.Bottom) && (rectangle.Bottom >= rectangle2.Bottom))))
                    {
                        rectangle = Rectangle.Union(rectangle, rectangle2);
                    }
                    else
                    {
                        list.Add(rectangle);
                        rectangle = rectangle2;
                    }
                }
                list.Add(rectangle);
                return list.ToArray();
            }
            return pSinglePassResult.ToArray();
        }

        /// <summary>
        /// Checks for any overlapping boxes
        /// </summary>
        /// <param name="pSinglePassResult"></param>
        /// <returns></returns>
        private static bool CheckOverlap(List<Rectangle> pSinglePassResult)
        {
            // Sorting happens in place, so the caller's list is reordered by Compare even when no
            // overlap is found.
            pSinglePassResult.Sort(new System.Comparison<Rectangle>(ClipProcess.Compare));
            int count = pSinglePassResult.Count;
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    // Rectangle.IntersectsWith uses strict comparisons, so boxes that only share
                    // an edge do not count. The one-unit growth applied to each scan can turn
                    // touching scans into overlapping ones.
                    if (pSinglePassResult[i].IntersectsWith(pSinglePassResult[j]))
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Reduces any overlapping boxes
        /// </summary>
        /// <param name="pSinglePassResult"></param>
        /// <returns></returns>
        private static List<Rectangle> PruneWithinY(List<Rectangle> pSinglePassResult)
        {
            // A single box is returned as the same list instance.
            if (pSinglePassResult.Count == 1)
            {
                return pSinglePassResult;
            }
            List<Rectangle> list = new List<Rectangle>(pSinglePassResult.Count);
            foreach (Rectangle rect in pSinglePassResult)
            {
                bool flag = true;
                // Each box is merged into the first kept box it matches. Only the kept box's X and
                // width change; its Y and height stay as they were.
                for (int j = 0; j < list.Count; j++)
                {
                    Rectangle rectangle2 = list[j];
                    // Same left edge: keep the larger width.
                    if (rect.Left == rectangle2.Left)
                    {
                        rectangle2.Width = Math.Max(rectangle2.Width, rect.Width);
                        list[j] = rectangle2;
                        flag = false;
                        break;
                    }
                    // Same right edge: extend left to the smaller X, keeping the right edge where
                    // it is.
                    if (rect.Right == rectangle2.Right)
                    {
                        rectangle2.Width = rectangle2.Right - Math.Min(rectangle2.Left, rect.Left);
                        rectangle2.X = Math.Min(rectangle2.Left, rect.Left);
                        list[j] = rectangle2;
                        flag = false;
                        break;
                    }
                    // Starts inside the kept box: extend the right edge to the farther of the two.
                    // Example: kept box at X 0 with width 10 and a new box at X 5 with width 10
                    // give width 15.
                    if ((rect.Left > rectangle2.Left) && (rect.Left < rectangle2.Right))
                    {
                        rectangle2.Width = Math.Max(rectangle2.Right, rect.Right) - rectangle2.X;
                        list[j] = rectangle2;
                        flag = false;
                        break;
                    }
                    // Starts left of the kept box and reaches into it: move X to the new left edge
                    // and widen the box to cover both right edges.
                    if ((rect.Left < rectangle2.Left) && (rect.Right > rectangle2.Left))
                    {
                        rectangle2.Width = Math.Max((rectangle2.X - rect.X) + rectangle2.Width, rect.Width);
                        rectangle2.X = rect.X;
                        list[j] = rectangle2;
                        flag = false;
                        break;
                    }
                }
                // No kept box matched, so this box is added as a new entry, and later boxes can
                // merge into it.
                if (flag)
                {
                    list.Add(rect);
                }
            }
            return list;
        }
    }
}
