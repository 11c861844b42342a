/*
 * Serializable snapshot of a group of spaces for the clipboard. Each selected space that is not
 * inside another selected space is stored as a data string plus a tree of its children, with
 * coordinates taken relative to the group's bounding-box origin. GetSpaces recreates new Space
 * objects on a given document page, shifted to a paste point.
 */
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Spaces;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Mirilix.Windows.View.Input.Spaces
{
    [Serializable]
    public class SpacesClipboardItem
    {
        [Serializable]
        private class SpaceItem
        {
            private string m_sData;
            private List<SpaceItem> m_listChildren;

            /// <summary>
            /// Captures the space's data by passing the negated bounding-box origin to GetData, and
            /// recursively captures every child the same way.
            /// </summary>
            public SpaceItem(Space space, float offsetX, float offsetY)
            {
                m_sData = space.GetData(false, offsetX, offsetY);
                m_listChildren = new List<SpaceItem>();
                foreach (var child in space)
                {
                    m_listChildren.Add(new SpaceItem(child, offsetX, offsetY));
                }
            }

            /// <summary>
            /// Children are recreated first so their PDFXRefPtr values can be listed under Kids in
            /// the parent dictionary; each recreated space is then shifted by the paste offset and
            /// rebuilt. An item with no data yields null.
            /// </summary>
            public Space GetSpace(Document pDoc, Page pPage, float offsetX, float offsetY)
            {
                if (string.IsNullOrEmpty(m_sData)) return null;

                var dict = new PDFDictionary(new PDFBlockStream(m_sData));
                if (m_listChildren.Count > 0)
                {
                    var kidsArray = new PDFArray();
                    foreach (var child in m_listChildren.Select(si => si.GetSpace(pDoc, pPage, offsetX, offsetY)))
                    {
                        kidsArray.Add(child.PDFXRefPtr);
                    }
                    dict[KEY_FIELD_KIDS] = kidsArray;
                }

                var space = new Space(pDoc, pPage, dict, null);
                space.OffsetPath(offsetX, offsetY);
                space.Rebuild();
                return space;
            }
        }

        private const string KEY_FIELD_KIDS = "Kids";

        List<SpaceItem> m_listSpaces;
        RectangleF m_bbox;

        public SpacesClipboardItem(List<Space> spaces, Core.Graphics.BBRectangleF rect)
        {
            m_bbox = rect.ToGDI();
            // Drops any space that is a descendant of another space in the list, because the
            // ancestor's item already carries it; a null list gives no items.
            m_listSpaces = spaces != null ? spaces.Where(space => !spaces.Any(other => IsDescendant(other, space))).Select(space => new SpaceItem(space, -m_bbox.Location.X, -m_bbox.Location.Y)).ToList() : new List<SpaceItem>();
        }

        private static bool IsDescendant(Space parent, Space space)
        {
            foreach (var child in parent)
            {
                if (child == space || IsDescendant(child, space)) return true;
            }
            return false;
        }

        /// <summary>
        /// Location of the copied bounds, used as the paste point for paste in place.
        /// </summary>
        public Core.Graphics.BBPointF PageOffset
        {
            get { return m_bbox.Location.ToBB(); }
        }

        public List<Space> GetSpaces(Document pDoc, Page pPage, float x, float y)
        {
            return m_listSpaces.Select(si => si.GetSpace(pDoc, pPage, x, y)).ToList();
        }

        public static string ClipboardFormatName
        {
            get { return typeof(SpacesClipboardItem).FullName; }
        }
    }
}
