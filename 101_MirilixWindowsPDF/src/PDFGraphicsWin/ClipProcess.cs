/*
 * Turns a GDI+ clip region into integer rectangles. Rebuild takes the region's scans at three
 * times scale through the given transform and rounds each back to whole units with one unit of
 * padding. If no two of the results overlap, it returns them as they are. Otherwise it sweeps them
 * row by row in Compare order: rectangles sharing a row are cut to one unit high, each row's spans
 * are merged by ProcessLine, and the cut-off parts are pushed back into the sweep as later rows.
 * OrderAndMerge finally joins vertical neighbours of equal horizontal extent.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using Mirilix.Windows.PDF.Util;

namespace Mirilix.Windows.PDF.PDFGraphicsWin
{
    public static class ClipProcess
    {
        #region Private Consts

        /// <summary>
        /// Uniform scale by three as six affine elements with no translation; Rebuild combines it
        /// with the caller's matrix before taking region scans.
        /// </summary>
        private static readonly float[] invert = new[] { 3.0f, 0.0f, 0.0f, 3.0f, 0.0f, 0.0f };

        #endregion

        #region Private Methods

        /// <summary>
        /// Sorts by Y, then by X, and puts the wider rectangle first when both are equal; comparing
        /// (0,5,10,1) with (0,5,4,1) returns -1.
        /// </summary>
        internal static int Compare(BBRectangle pA, BBRectangle pB)
        {
            if (pA.Y < pB.Y)
                return -1;

            if (pA.Y > pB.Y)
                return 1;

            if (pA.X < pB.X)
                return -1;

            if (pA.X > pB.X)
                return 1;

            if (pA.Width > pB.Width)
                return -1;

            if (pA.Width < pB.Width)
                return 1;

            return 0;
        }

        /// <summary>
        /// Merges consecutive rectangles that share the same horizontal extent and touch vertically
        /// </summary>
        private static BBRectangle[] OrderAndMerge(List<BBRectangle> pRects)
        {
            // Only neighbours in list order are joined, and nothing is sorted here. For example,
            // scan (0,0,10,1) and box (0,1,10,1) touch because scan.Bottom 1 >= box.Y 1, giving
            // (0,0,10,2). The second alternative holds only when the two bottoms are equal.
            if (pRects.Count > 1)
            {
                List<BBRectangle> res = new List<BBRectangle>();
                BBRectangle scan = pRects[0];
                for (int i = 1; i < pRects.Count; i++)
                {
                    BBRectangle box = pRects[i];
                    if (scan.Left == box.Left && scan.Width == box.Width
                        && (scan.Top <= box.Top && scan.Bottom >= box.Y
                            || scan.Bottom <= box.Bottom && scan.Bottom >= box.Bottom))
                    {
                        scan = BBRectangle.Union(scan, box);
                        continue;
                    }
                    res.Add(scan);
                    scan = box;
                }
                res.Add(scan);

                return res.ToArray();
            }

            return pRects.ToArray();
        }

        /// <summary>
        /// Sorts pRegion in place with Compare, an order that Rebuild's sweep relies on. It then
        /// tests pairs and returns at the first intersection found.
        /// </summary>
        private static bool Collide(List<BBRectangle> pRegion)
        {
            pRegion.Sort(Compare);
            int count = pRegion.Count;
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    if (pRegion[i].IntersectsWith(pRegion[j]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collapses one row into horizontal spans. Each rectangle merges into the first span that
        /// shares its left or right edge or overlaps it; otherwise it starts a new span. A merged
        /// span keeps its own Y and Height. For example, span [0,10) and a box with X=5, Width=10
        /// give [0,15).
        /// </summary>
        private static List<BBRectangle> ProcessLine(List<BBRectangle> pLine)
        {
            if (pLine.Count == 1)
                return pLine;

            var res = new List<BBRectangle>(pLine.Count);

            foreach (BBRectangle rbox in pLine)
            {
                bool canAdd = true;
                for (int i = 0; i < res.Count; i++)
                {
                    BBRectangle resbox = res[i];
                    if (rbox.Left == resbox.Left)
                    {
                        resbox.Width = Math.Max(resbox.Width, rbox.Width);
                        res[i] = resbox;
                        canAdd = false;
                        break;
                    }
                    if (rbox.Right == resbox.Right)
                    {
                        resbox.Width = resbox.Right - Math.Min(resbox.Left, rbox.Left);
                        resbox.X = Math.Min(resbox.Left, rbox.Left);
                        res[i] = resbox;
                        canAdd = false;
                        break;
                    }
                    if (rbox.Left > resbox.Left
                        && rbox.Left < resbox.Right)
                    {
                        resbox.Width = Math.Max(resbox.Right, rbox.Right) - resbox.X;
                        res[i] = resbox;
                        canAdd = false;
                        break;
                    }
                    if (rbox.Left < resbox.Left
                        && rbox.Right > resbox.Left)
                    {
                        resbox.Width = Math.Max(resbox.X - rbox.X + resbox.Width, rbox.Width);
                        resbox.X = rbox.X;
                        res[i] = resbox;
                        canAdd = false;
                        break;
                    }
                }

                if (canAdd)
                    res.Add(rbox);
            }

            return res;
        }

        #endregion

        #region Internal Methods

        public static BBRectangle[] Rebuild(System.Drawing.Region pClip, float[] pMatrixElements)
        {
            float[] matrixElements = GraphicUtil.MatrixMultiply(invert, pMatrixElements);

            BBRectangleF[] rects = pClip.GetRegionScans(new BBMatrix(matrixElements).ToGDI()).Convert();

            var res = new List<BBRectangle>();

            foreach (BBRectangleF s in rects)
            {
                // Dividing by three undoes the scale, position is lowered half a unit and size
                // padded by one, and Math.Round rounds halves to even. A scan at X=10, Width=30
                // gives X=3, Width=11; a scan at X=3 gives 0.5, which rounds to 0.
                res.Add(new BBRectangle
                {
                    X = (int)Math.Round(s.X / 3f - 0.5f),
                    Y = (int)Math.Round(s.Y / 3f - 0.5f),
                    Width = (int)Math.Round(s.Width / 3f + 1f),
                    Height = (int)Math.Round(s.Height / 3f + 1f)
                });
            }

            // A single rectangle, or a set with no overlaps, skips the sweep; Collide has also
            // left res sorted for the sweep below.
            if (res.Count == 1 || !Collide(res))
                return res.ToArray();

            // -1 means no row has started yet; the first rectangle with Y of 0 or more takes the
            // new-row branch and is then rescanned to open its row.
            int lastY = -1;

            List<BBRectangle> lineRect = new List<BBRectangle>();
            List<BBRectangle> cacheLine = new List<BBRectangle>();

            List<BBRectangle> toRet = new List<BBRectangle>();

            bool retry = true;
            while (retry)
            {
                retry = false;
                for (int i = 0; i < res.Count; i++)
                {
                    BBRectangle s = res[i];
                    if (lastY == s.Y)
                    {
                        // Once a row holds two rectangles, each one is cut to its top unit; the
                        // parts below go to lineRect to be swept as later rows.
                        int cl = cacheLine.Count;
                        if (cl == 1 && cacheLine[0].Height > 1)
                        {
                            BBRectangle aux = cacheLine[0];
                            lineRect.Add(new BBRectangle(aux.X, aux.Y + 1, aux.Width, aux.Height - 1));
                            aux.Height = 1;
                            cacheLine[0] = aux;
                        }

                        if (cl > 0 && s.Height > 1)
                        {
                            lineRect.Add(new BBRectangle(s.X, s.Y + 1, s.Width, s.Height - 1));
                            s.Height = 1;

                            cacheLine.Add(s);
                        }
                        else
                        {
                            cacheLine.Add(s);
                        }
                    }
                    else if (lastY < s.Y)
                    {
                        // On a new Y, a lone rectangle that the new Y cuts through is split at
                        // that Y: its upper part is emitted and the rest deferred. Otherwise the
                        // row is merged and emitted.
                        int cl = cacheLine.Count;
                        if (cl > 0)
                        {
                            BBRectangle prevRect = cacheLine[0];
                            if (cl == 1 && s.Y < prevRect.Y + prevRect.Height)
                            {
                                lineRect.Add(new BBRectangle(prevRect.X, s.Y, prevRect.Width, prevRect.Y + prevRect.Height - s.Y));
                                prevRect.Height = s.Y - prevRect.Y;
                                toRet.Add(prevRect);
                            }
                            else
                            {
                                toRet.AddRange(ProcessLine(cacheLine));
                            }

                            cacheLine.Clear();
                        }
                        // Deferred pieces are inserted ahead of s, and i is stepped back so the
                        // next iteration reads the first inserted piece, or s itself, as the start
                        // of the row.
                        if (lineRect.Count > 0)
                        {
                            lastY = lineRect[0].Y;
                            res.InsertRange(i, lineRect);
                            lineRect.Clear();
                        }
                        else
                        {
                            lastY = s.Y;
                        }

                        i--;
                    }
                    else if (lastY > s.Y && lastY == -1)
                    {
                        // Opens a row for a first rectangle with Y below -1, which neither branch
                        // above can start.
                        lastY = s.Y;
                        cacheLine.Add(s);
                    }
                }

                if (cacheLine.Count > 0)
                {
                    toRet.AddRange(ProcessLine(cacheLine));
                    cacheLine.Clear();
                }

                // Pieces left from the last row are emitted directly when there is only one;
                // several pieces become the input of another sweep pass.
                if (lineRect.Count > 0)
                {
                    if (lineRect.Count == 1)
                    {
                        toRet.AddRange(lineRect);
                    }
                    else
                    {
                        res = lineRect;
                        lineRect = new List<BBRectangle>();
                        retry = true;
                    }
                }
            }

            return OrderAndMerge(toRet);

        }

        #endregion
    }
}
