/*
 * Holds a group of spaces as a set, along with a cached bounding rectangle that is the union of
 * each member's BBoxWithControlPoints. It answers geometric questions about the whole group when
 * shifted by a trial offset (x, y): whether it overlaps, lies inside or is enclosed by another
 * space, which candidate spaces it hits, and which space could become its parent. Every test first
 * rejects cheaply by comparing bounding rectangles and only then asks each Space for its exact
 * test. The cached bounds are recomputed after construction, Offset and Subtract, so Bounds and
 * Location reflect the current members. FindParent calls OverlapsWith and GetCommonParent in a
 * loop that walks down the space hierarchy.
 */
using Mirilix.Core.Graphics;
using DradeZa.Spaces;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Windows.View.Input.Spaces
{
    public class SpaceSet : IEnumerable<Space>
    {
        public SpaceSet(IEnumerable<Space> spaces)
        {
            // A null or empty input gives an empty set whose bounds are BBRectangleF.Empty;
            // otherwise duplicates collapse in the HashSet and the bounds are computed from the
            // members.
            if (spaces != null && spaces.Any())
            {
                m_spaces = new HashSet<Space>(spaces);
                m_bounds = GetBoundingBox();
            }
            else
            {
                m_spaces = new HashSet<Space>();
                m_bounds = BBRectangleF.Empty;
            }
        }

        public Core.Graphics.BBPointF Location
        {
            get { return m_bounds.Location; }
            // Assigning a location moves the whole group by the difference from the current bounds
            // origin: bounds at (10, 20) set to (15, 18) calls Offset(5, -2).
            set
            {
                var x = value.X - m_bounds.Location.X;
                var y = value.Y - m_bounds.Location.Y;

                Offset(x, y);
            }
        }

        /// <summary>
        /// Moves each member and, recursively, each of its descendants that is not itself a member,
        /// then refreshes the cached bounds.
        /// </summary>
        public void Offset(float x, float y)
        {
            Action<Space> fnMoveSpace = null;
            fnMoveSpace = space =>
            {
                // Children that are members are skipped here because the outer loop moves them
                // itself; recursing into them as well would shift them twice.
                foreach (var child in space.Where(child => !Contains(child)))
                {
                    fnMoveSpace(child);
                }
                // Each space is shifted and rebuilt only after its non-member children have been,
                // so the rebuild works on already-moved children.
                space.OffsetPath(x, y);
                space.Rebuild();
            };

            foreach (var space in m_spaces)
            {
                fnMoveSpace(space);
            }

            m_bounds = GetBoundingBox();
        }

        public void Offset(Core.Graphics.BBPointF pt)
        {
            Offset(pt.X, pt.Y);
        }

        /// <summary>
        /// True when any member, shifted by (x2, y2), intersects s1; a miss on the bounding
        /// rectangles returns false without testing members.
        /// </summary>
        public bool OverlapsWith(Space s1, float x2, float y2)
        {
            if (!IntersectsWithOffsettedRect(s1.BBoxWithControlPoints, m_bounds, x2, y2)) return false;

            foreach (var space in m_spaces)
            {
                if (space.IntersectsWithSpace(s1, x2, y2)) return true;
            }

            return false;
        }

        public bool IsInsideOf(Space s1, Core.Graphics.BBPointF pt)
        {
            return IsInsideOf(s1, pt.X, pt.Y);
        }

        /// <summary>
        /// True only when every member, shifted by (x2, y2), lies inside s1; a single member
        /// outside gives false.
        /// </summary>
        public bool IsInsideOf(Space s1, float x2, float y2)
        {
            if (!IntersectsWithOffsettedRect(s1.BBoxWithControlPoints, m_bounds, x2, y2)) return false;

            foreach (var space in m_spaces)
            {
                if (!space.InsideOfSpace(s1, x2, y2)) return false;
            }

            return true;
        }

        /// <summary>
        /// Only a set of exactly one space is tested; any other count answers false, so
        /// GetCommonParent's enclosure exclusion applies only to single-space sets.
        /// </summary>
        public bool Encloses(Space s1, float x2, float y2)
        {
            if (m_spaces.Count != 1) return false;
            if (!IntersectsWithOffsettedRect(s1.BBoxWithControlPoints, m_bounds, x2, y2)) return false;

            return m_spaces.First().EnclosesSpace(s1, x2, y2);
        }

        /// <summary>
        /// Checks each space of the other set with OverlapsWith(Space), so the result is true when
        /// any member of that set intersects any member of this one at the offset.
        /// </summary>
        public bool OverlapsWith(SpaceSet spaces, float x = 0, float y = 0)
        {
            if (!IntersectsWithOffsettedRect(spaces.Bounds, m_bounds, x, y)) return false;

            foreach (var space in spaces)
            {
                if (IntersectsWithOffsettedRect(space.BBoxWithControlPoints, m_bounds, x, y) && OverlapsWith(space, x, y)) return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a new set of those spaces from spaces1 that overlap this set at the offset; this
        /// set is unchanged, and a miss on the outer bounds gives an empty set.
        /// </summary>
        public SpaceSet GetOverlapSet(SpaceSet spaces1, float x = 0, float y = 0)
        {
            var list = new List<Space>();
            if (!IntersectsWithOffsettedRect(spaces1.Bounds, m_bounds, x, y))
                return new SpaceSet(list);

            foreach (var space in spaces1)
            {
                if (IntersectsWithOffsettedRect(space.BBoxWithControlPoints, m_bounds, x, y) && OverlapsWith(space, x, y))
                    list.Add(space);
            }

            return new SpaceSet(list);
        }

        /// <summary>
        /// Returns the first candidate, in set enumeration order, that contains every member at the
        /// offset and is not enclosed by a single-member set; null when none qualifies.
        /// </summary>
        public Space GetCommonParent(SpaceSet pPossibleParents, float x = 0, float y = 0)
        {
            if (!IntersectsWithOffsettedRect(pPossibleParents.Bounds, m_bounds, x, y)) return null;

            foreach (var space in pPossibleParents)
            {
                if (IntersectsWithOffsettedRect(space.BBoxWithControlPoints, m_bounds, x, y) && IsInsideOf(space, x, y) && !Encloses(space, x, y)) return space;
            }

            return null;
        }

        /// <summary>
        /// Removes the given spaces from this set in place and returns this same instance, so it
        /// can be chained after a constructor as FindParent does.
        /// </summary>
        public SpaceSet Subtract(IEnumerable<Space> subtrahend)
        {
            foreach (var space in subtrahend)
            {
                m_spaces.Remove(space);
            }

            m_bounds = this.GetBoundingBox();

            return this;
        }

        public enum ParentType
        {
            CommonParent,
            TopLevel,
            InvalidParent
        }

        /// <summary>
        /// Result of FindParent: the kind of placement and, for CommonParent or InvalidParent, the
        /// space it refers to.
        /// </summary>
        public struct ParentInfo
        {
            private ParentType m_type;
            private Space m_parent;

            public bool Equals(ParentInfo other)
            {
                return m_type == other.m_type && Equals(m_parent, other.m_parent);
            }

            public ParentInfo(ParentType t, Space s = null)
            {
                m_type = t;
                m_parent = s;
            }

            public Space Parent
            {
                get { return m_parent; }
            }

            public ParentType Type
            {
                get { return m_type; }
            }

            public void SetToplevel()
            {
                m_type = ParentType.TopLevel;
                m_parent = null;
            }

            public void Set(ParentType type, Space parent)
            {
                m_type = type;
                m_parent = parent;
            }

            public static bool operator ==(ParentInfo x, ParentInfo y)
            {
                return (x.Parent == y.Parent && x.Type == y.Type);
            }

            public static bool operator !=(ParentInfo x, ParentInfo y)
            {
                return !(x == y);
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                return (obj is ParentInfo && Equals((ParentInfo)obj));
            }

            /// <summary>
            /// Combines the type with the parent's hash so values equal under Equals hash alike; a
            /// null parent contributes 0.
            /// </summary>
            public override int GetHashCode()
            {
                return ((int)m_type * 397) ^ (m_parent != null ? m_parent.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// Walks down the hierarchy: while the group overlaps the current candidates, the candidate
        /// containing it becomes the parent and the candidates narrow to that parent's children
        /// minus this set's members. Stopping because nothing more overlaps leaves TopLevel or the
        /// deepest CommonParent; a level with overlap but no containing candidate yields
        /// InvalidParent carrying the parent found one level up, or null if that happened at the
        /// top.
        /// </summary>
        public ParentInfo FindParent(SpaceSet pPossibleParents, float x = 0, float y = 0)
        {
            var info = new ParentInfo(ParentType.TopLevel);
            Space previousParent = null;
            while (info.Type != ParentType.InvalidParent && OverlapsWith(pPossibleParents, x, y))
            {
                var newParent = GetCommonParent(pPossibleParents, x, y);
                if (newParent != null)
                {
                    info.Set(ParentType.CommonParent, newParent);
                }
                else
                {
                    info.Set(ParentType.InvalidParent, previousParent);
                }
                // Assigned after Set so that on the next pass previousParent still names the last
                // parent that was found.
                previousParent = newParent;
                if (info.Type == ParentType.CommonParent)
                {
                    // new SpaceSet(info.Parent) takes the parent's child spaces as the next
                    // candidates.
                    pPossibleParents = new SpaceSet(info.Parent).Subtract(this);
                }
            }

            return info;
        }

        public bool IsEmpty
        {
            get { return m_spaces == null || m_spaces.Count == 0; }
        }

        public IEnumerator<Space> GetEnumerator()
        {
            foreach (var space in m_spaces)
            {
                yield return space;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var space in m_spaces)
            {
                yield return space;
            }
        }

        public BBRectangleF Bounds
        {
            get { return m_bounds; }
        }

        public SpacesClipboardItem GetClipboardItem()
        {
            return new SpacesClipboardItem(m_spaces.ToList(), m_bounds);
        }

        public bool Contains(Space space)
        {
            return m_spaces.Contains(space);
        }

        /// <summary>
        /// Starts from the zero rectangle; while the result reports IsEmpty, the next member's box
        /// replaces it rather than being unioned with the origin. An empty set yields (0, 0, 0, 0).
        /// </summary>
        private BBRectangleF GetBoundingBox()
        {
            var list = new BBRectangleF(0, 0, 0, 0);
            foreach (var space in m_spaces)
            {
                list = list.IsEmpty ? space.BBoxWithControlPoints : BBRectangleF.Union(list, space.BBoxWithControlPoints);
            }
            return list;
        }

        /// <summary>
        /// Tests r1 against r2 shifted by (x2, y2), that is, against where the set's bounds would
        /// be after that offset.
        /// </summary>
        private static bool IntersectsWithOffsettedRect(BBRectangleF r1, BBRectangleF r2, float x2, float y2)
        {
            r2.Offset(x2, y2);
            return r1.IntersectsWith(r2);
        }

        private HashSet<Space> m_spaces;
        private BBRectangleF m_bounds;
    }
}
