/*
 * Describes one edge of a polygon held in a LinkedList<Vertex> by keeping the node it starts at
 * and the node it ends at. The end is fixed at construction: it is the following node, optionally
 * passing over intersection vertices, or, when the figure ends, the figure's opening Start vertex.
 * GetNext and GetLineWithoutIntersections build further segments over the same list, and the
 * geometric members read only the two endpoint values.
 */
using Mirilix.Core.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa.Util.Clipping
{
    internal struct LineSegment
    {
        public readonly LinkedListNode<Vertex> Start;
        public readonly LinkedListNode<Vertex> End;

        internal int Index
        {
            get
            {
                LinkedListNode<Vertex> pStart = Start;
                // Counts the vertices that come before the first one equal to Start's value under
                // Vertex's != comparison; when none matches, the list's count is returned.
                return pStart.List.TakeWhile(n => n != pStart.Value).Count();
            }
        }

        public LineSegment(LinkedListNode<Vertex> pStart, Boolean pSkipIntersetions)
        {
            this.Start = pStart;
            this.End = GetSubPathNext(this.Start, pSkipIntersetions);
        }

        /// <summary>
        /// For a list S0 A B S1 C, the segment from B meets S1, a Start, so the walk goes back from
        /// A and ends on S0, closing the figure. The backward search begins at the node before
        /// pStart, and when it runs off the head without meeting a Start, the list head is used.
        /// </summary>
        private static LinkedListNode<Vertex> GetSubPathNext(LinkedListNode<Vertex> pStart, Boolean pSkipIntersetions)
        {
            LinkedListNode<Vertex> pNext = pStart.Next;
            if (pSkipIntersetions)
                while (pNext != null && pNext.Value.Intersect) pNext = pNext.Next;

            /*If we get to the end of this subpath, wrap the line back around to the start of the subpath*/
            if (pNext == null || pNext.Value.PathType == VertexPathType.Start)
            {
                LinkedListNode<Vertex> pSubPathStart = pStart;
                do
                {
                    LinkedListNode<Vertex> pTemp = pSubPathStart.Previous;
                    pSubPathStart = pTemp;
                }
                while (pSubPathStart != null && pSubPathStart.Value.PathType != VertexPathType.Start);

                pNext = pSubPathStart;
            }

            /*If there is still no value, go to the start of the list (no subpath marker)*/
            if (pNext == null)
                pNext = pStart.List.First;

            return pNext;
        }


        public Boolean IsFirst
        {
            get { return Start == Start.List.First; }
        }

        /// <summary>
        /// True when no node follows Start, after optionally passing intersection vertices; End is
        /// not consulted.
        /// </summary>
        public Boolean IsLast(Boolean pSkipIntersetions)
        {
            LinkedListNode<Vertex> pNext = Start.Next;
            if (pSkipIntersetions)
                while (pNext != null && pNext.Value.Intersect) pNext = pNext.Next;

            return pNext == null;
        }

        public float Length
        {
            get
            {
                var dX = (Start.Value.X - End.Value.X);
                var dY = (Start.Value.Y - End.Value.Y);
                return (float)Math.Sqrt(dX * dX + dY * dY);
            }
        }

        /// <summary>
        /// A start on an intersection vertex is moved back to the nearest earlier non-intersection
        /// node. An end on one is recomputed from the same start with intersections skipped. In
        /// both cases the segment then runs between non-intersection vertices.
        /// </summary>
        public LineSegment GetLineWithoutIntersections()
        {
            if (this.Start.Value.Intersect)
            {
                /*Find the non-interesting point immediately before the subpath*/
                LinkedListNode<Vertex> pStart = this.Start.Previous;
                while (pStart != null && pStart.Value.Intersect) pStart = pStart.Previous;

                return new LineSegment(pStart, true);
            }
            if (this.End.Value.Intersect)
            {
                // the end is an intersection vertex, so rebuild the segment skipping intersections
                return new LineSegment(this.Start, true);
            }

            return this;
        }

        /// <summary>
        /// Returning the next segment, either ignoring the cut lines (which may
        /// happen for polygon/polygon clipping) or not (bitmap clipping)
        /// </summary>
        /// <param name="pSkipIntersetions"></param>
        public LineSegment GetNext(Boolean pSkipIntersetions)
        {
            LinkedListNode<Vertex> pNext = this.Start.Next;
            if (pSkipIntersetions)
                while (pNext != null && pNext.Value.Intersect) pNext = pNext.Next;

            // Past the last node the walk wraps to the list head, so repeated calls cycle through
            // the whole list.
            return pNext == null ?
                                 new LineSegment(this.Start.List.First, pSkipIntersetions) :
                                 new LineSegment(pNext, pSkipIntersetions);
        }

        public override string ToString()
        {
            var pBld = new StringBuilder();
            pBld.Append(Start.Value);
            pBld.Append("  to  ");
            pBld.Append(End.Value);

            return pBld.ToString();
        }

        /// <summary>
        /// Linear interpolation: 0 gives Start and 1 gives End. For example, Start (0,0), End
        /// (10,4) and 0.25 give (2.5,1).
        /// </summary>
        internal BBPointF GetMidPoint(float pMidPointPercent)
        {
            return new BBPointF(Start.Value.X + (End.Value.X - Start.Value.X) * pMidPointPercent,
                                Start.Value.Y + (End.Value.Y - Start.Value.Y) * pMidPointPercent);
        }

        /// <summary>
        /// A 45-degree edge, where |dX| equals |dY|, counts as not more vertical.
        /// </summary>
        internal bool IsMoreVertical()
        {
            float dX = (Start.Value.X - End.Value.X);
            float dY = (Start.Value.Y - End.Value.Y);
            return Math.Abs(dX) < Math.Abs(dY);
        }
    }
}
