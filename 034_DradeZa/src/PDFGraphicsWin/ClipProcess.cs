/*
 * Rebuilds the current clip of a GDI+ Graphics as an array of integer rectangles. Rebuild reads
 * the clip's region scans in device space and pads each one outward. It returns them as they are
 * unless CheckOverlap, which also sorts the list with ClipRectComparer, finds an intersecting
 * pair. Otherwise rectangles sharing a top edge are cut into one-pixel-tall strips, and the
 * cut-off remainders are fed back into the same pass. FlattenRow then merges each row
 * horizontally, and MargeAdjacent finally joins vertically touching rectangles of equal X and
 * width.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Util;
using System.Drawing;

namespace DradeZa.PDFGraphicsWin
{
   public static class ClipProcess
   {        
        #region Rebuild
        /// <summary>
        /// Orders rectangles top to bottom, then left to right, and at equal position puts the
        /// wider one first, so X=0 W=30 sorts before X=0 W=10 on the same Y.
        /// </summary>
        internal static int ClipRectComparer(BBRectangle r1, BBRectangle r2)
        {
            if (r1.Y < r2.Y) return -1;
            if (r1.Y > r2.Y) return 1;
            if (r1.X < r2.X) return -1;
            if (r1.X > r2.X) return 1;
            if (r1.Width > r2.Width) return -1;
            if (r1.Width < r2.Width) return 1;
            return 0;
        }

        //We have to be careful about rebuilding into rows too thin to contain
        //anti-aliased pen strokes/antialiased text.
        public static BBRectangle[] Rebuild(Graphics pGraphics)
        {
            // The clip is scanned in device space, where libgdiplus holds it: libgdiplus moves a
            // region of paths (a clip of curves, or any clip under a rotation) by drawing each path
            // again through a bitmap of at most 256 KB, so the clip moved to three times the device
            // size gave no scans for a page above about 480 pixels a side.
            System.Drawing.Drawing2D.Matrix lTransform = pGraphics.Transform;
            // The caller's transform is saved first and put back right after the scan, so the
            // Graphics is left as it was found.
            pGraphics.ResetTransform();
            // An identity matrix is passed because the transform is already reset, so the scans
            // come back in device pixels unchanged.
            BBRectangleF[] scans = WinGraphicUtil.Convert(pGraphics.Clip.GetRegionScans(new System.Drawing.Drawing2D.Matrix()));
            pGraphics.Transform = lTransform;
            
            var finalList = new List<BBRectangle>();
                        
            foreach (BBRectangleF scan in scans)
            {
                // Worked example: a scan at X=10, Width=20 gives X=round(9.5)=10 and
                // Width=round(21)=21, so each edge is padded by about half a pixel to cover
                // anti-aliased edges.
                finalList.Add(new BBRectangle((int)Math.Round(scan.X - 0.5f),
                                              (int)Math.Round(scan.Y - 0.5f),
                                              (int)Math.Round(scan.Width + 1),
                                              (int)Math.Round(scan.Height + 1)));
            }
                        
            // The padding usually makes stacked scans overlap: Y=0 H=10 becomes Y=0 H=11 and Y=10
            // H=10 becomes Y=10 H=11, so both cover row 10. CheckOverlap also leaves finalList
            // sorted, which the pass below relies on. An empty clip returns an empty array here.
            if (finalList.Count == 1 || !CheckOverlap(finalList)) return finalList.ToArray();

            // rowIndex is the Y of the row being collected, with -1 meaning none yet. row holds
            // its members, flatList the lower pieces cut off for later, and newFinalList the
            // finished output.
            int rowIndex = -1;
            var flatList = new List<BBRectangle>();
            var row = new List<BBRectangle>();
            var newFinalList = new List<BBRectangle>();


            // Pieces cut off in one pass are only rescanned here when more than one is left over
            // at the end.
            bool restart = true;
            while(restart)
            {
                restart = false;

                for (int i = 0; i < finalList.Count; i++)
                {
                    var r = finalList[i];
                    // A rectangle on the current row's Y joins that row. Once a row has two or
                    // more members, every member is one pixel tall, so they can later be merged by
                    // their horizontal extents alone.
                    if (rowIndex == r.Y)
                    {
                        int rowMembercount = row.Count;
                        //Break apart row so that we can only have one row in each Y coordinate
                        //This only applies if we previously created a situation with more than
                        //one Y coordinate cut into two.
                        if (rowMembercount == 1 && row[0].Height > 1)
                        {
                            // The first member stayed full height while alone, so it is split now
                            // that a second member has arrived.
                            var r1 = row[0];
                            flatList.Add(new BBRectangle(r1.X, r1.Y + 1, r1.Width, r1.Height - 1));
                            r1.Height = 1;
                            row[0] = r1;
                        }

                        if (rowMembercount > 0 && r.Height > 1)
                        {
                            flatList.Add(new BBRectangle(r.X, r.Y + 1, r.Width, r.Height - 1));
                            r.Height = 1;
                            row.Add(r);
                        }
                        else row.Add(r);
                    }
                    else if (rowIndex < r.Y)
                    {
                        // Moving to a larger Y closes the current row before the new rectangle is
                        // handled.
                        int memberCount = row.Count;
                        if (memberCount > 0)
                        {
                            BBRectangle baseRow = row[0];
                            // A lone rectangle that reaches down past the new rectangle's top is
                            // cut at that Y. The top part is output and the rest waits in
                            // flatList. For example, base Y=0 H=10 with the next rectangle at Y=4
                            // outputs Y=0 H=4 and defers Y=4 H=6.
                            if (memberCount == 1 && r.Y < baseRow.Y + baseRow.Height)
                            {
                                flatList.Add(new BBRectangle(baseRow.X, r.Y, baseRow.Width, baseRow.Y + baseRow.Height - r.Y));
                                baseRow.Height = r.Y - baseRow.Y;
                                newFinalList.Add(baseRow);
                            }
                            else newFinalList.AddRange(FlattenRow(row));
                            row.Clear();
                        }

                        if (flatList.Count > 0)
                        {
                            rowIndex = flatList[0].Y;
                            // Deferred pieces are inserted before the current rectangle and become
                            // the next row, so they get merged with rectangles that start on the
                            // same Y.
                            finalList.InsertRange(i, flatList);
                            flatList.Clear();
                        }
                        else rowIndex = r.Y;

                        // Stepping back makes the loop visit index i again. That index now holds
                        // either the first inserted piece or the same rectangle, which then
                        // matches rowIndex.
                        i--;
                    }
                    else if (rowIndex > r.Y)
                    {
                        // Only the very first rectangle can land here with a negative Y; it then
                        // starts the first row.
                        if (rowIndex == -1)
                        {
                            rowIndex = r.Y;
                            row.Add(r);
                        }
                    }
                }

                // Flushes the last open row, which no larger Y closed inside the loop.
                if (row.Count > 0) newFinalList.AddRange(FlattenRow(row));
                row.Clear();
                if (flatList.Count > 0)
                {
                    if (flatList.Count == 1) newFinalList.AddRange(flatList);
                    else
                    {
                        // Several leftovers become the next pass's input, and the fresh flatList
                        // keeps that input from also being treated as leftovers.
                        finalList = flatList;
                        flatList = new List<BBRectangle>();
                        restart = true;                        
                    }
                }
            }

            return MargeAdjacent(newFinalList);
        }

        /// <summary>
        /// Merges only neighbours in list order: the running rectangle r absorbs each following
        /// rectangle with the same X and Width that starts inside it, touches its bottom, or ends
        /// on the same bottom. Any other rectangle is emitted as is and becomes the new running
        /// one.
        /// </summary>
        private static BBRectangle[] MargeAdjacent(List<BBRectangle> pInList)
        {
            if (pInList.Count > 1)
            {
                var result = new List<BBRectangle>();

                BBRectangle r = pInList[0];
                for (int i = 1; i < pInList.Count; i++)
                {
                    BBRectangle c = pInList[i];
                    // Rectangles Y=0 H=1 and Y=1 H=1 at the same X and width meet the first test,
                    // since r.Bottom 1 >= c.Y 1, and join into Y=0 H=2.
                    if (r.X == c.X && r.Width == c.Width && ((r.Top <= c.Top && r.Bottom >= c.Y) || (r.Bottom <= c.Bottom && r.Bottom >= c.Bottom)))
                    {
                        r = BBRectangle.Union(r, c);
                    }
                    else
                    {
                        result.Add(r);
                        r = c;
                    }
                }
                result.Add(r);
                return result.ToArray();
            }

            return pInList.ToArray();
        }

        /// <summary>
        /// Sorts the list in place as a side effect and then tests every pair, so the cost grows
        /// with the square of the count.
        /// </summary>
        private static bool CheckOverlap(List<BBRectangle> pFlatList)
        {
            pFlatList.Sort(ClipRectComparer);

            int cnt = pFlatList.Count;
            for (int i = 0; i < cnt; i++)
            {
                for (int j = i + 1; j < cnt; j++)
                {
                    if (pFlatList[i].IntersectsWith(pFlatList[j])) return true;
                }
            }
            return false;
        }

        private static List<BBRectangle> FlattenRow(List<BBRectangle> pRow)
        {
            // A single-member row is returned as the same list object rather than a copy.
            if (pRow.Count == 1) return pRow;

            var res = new List<BBRectangle>(pRow.Count);
            for (int i = 0, c = pRow.Count; i < c; i++)
            {
                var r = pRow[i];
                bool insert = true;
                for (int j = 0; j < res.Count; j++)
                {
                    var r2 = res[j];
                    //both rectangles start at the same left edge
                    if (r.Left == r2.Left)
                    {
                        // With a shared left edge, only the wider width is kept.
                        r2.Width = Math.Max(r2.Width, r.Width);
                        res[j] = r2;
                        insert = false;
                        break;
                    }

                    if (r.Right == r2.Right)
                    {
                        r2.Width = r2.Right - Math.Min(r2.Left, r.Left);
                        r2.X = Math.Min(r2.Left, r.Left);
                        res[j] = r2;
                        insert = false;
                        break;
                    }

                    //Right Side overlapping (our left is within the other)
                    if (r.Left > r2.Left && r.Left < r2.Right)
                    {
                        // For example, held 0..10 and incoming 5..15 give width max(10, 15) - 0 =
                        // 15, so 0..15.
                        r2.Width = Math.Max(r2.Right, r.Right) - r2.X;
                        res[j] = r2;
                        insert = false;
                        break;
                    }

                    //Left Side overlapping (our right is within or beyond the other)
                    if (r.Left < r2.Left && r.Right > r2.Left)
                    {
                        // For example, held 10..20 and incoming 5..13 give width max((10 - 5) +
                        // 10, 8) = 15 at X=5, so 5..20.
                        r2.Width = Math.Max((r2.X - r.X) + r2.Width, r.Width);
                        r2.X = r.X;
                        res[j] = r2;
                        insert = false;
                        break;
                    }
                }

                // Each rectangle is merged into at most one earlier entry, the first one it
                // matches, or else appended unchanged.
                if (insert) res.Add(r);
            }
            return res;
        }
        #endregion
     }
}
