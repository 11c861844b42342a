/*
 * Implements copy, paste and delete for the spaces selected in the Spaces dock tab. Copy collects
 * the selection across all pages into a SpaceSet and puts its SpacesClipboardItem on the system
 * clipboard under that type's full name. Paste rebuilds the spaces on the active page and uses
 * SpaceSet.FindParent to decide where they belong. When they land in an invalid spot, it shifts
 * them to the nearest free position by stepping past overlapping siblings in four directions, then
 * renames clashing titles and adds and reparents the spaces inside one batch transaction. Delete
 * removes the selected spaces page by page, each in its own batch transaction, and then redraws.
 */
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Spaces;
using Mirilix.Windows.Tabs;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using DockTabSpacesOld = Mirilix.Framework.Tabs.DockTabSpaces;

namespace Mirilix.Windows.View.Input.Spaces
{
    using Redline = Mirilix.Framework.Redline;
    internal class SpacesClipboardUtil
    {
        /// <summary>
        /// Gap left between a moved group and the rectangle it was stepped past.
        /// </summary>
        private static float PASTE_SLOP = 1f;

        /// <summary>
        /// Requires the Spaces dock tab to be loaded and selected, and space editing to be allowed.
        /// </summary>
        public static bool HasEditableSelectedSpaces
        {
            get
            {
                var selected = false;
                if (Redline.Core.DockTabs.IsLoaded("Spaces"))
                {
                    selected = IsSelected(Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld);
                }
                return CanEditSpaces() && selected;
            }
        }

        /// <summary>
        /// Returns an empty set when the tab is not selected, editing is not allowed or no document
        /// is active; otherwise returns the selected spaces of every page.
        /// </summary>
        public static SpaceSet GetSelectedSpaces()
        {
            var lsSpaces = new List<Space>();
            var dt = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

            if (!IsSelected(dt)) return new SpaceSet(lsSpaces);
            if (!CanEditSpaces()) return new SpaceSet(lsSpaces);

            var dc = Redline.Core.ActiveDocumentContext;
            if (dc == null) return new SpaceSet(lsSpaces);

            foreach (var pg in dc.Document.DocCatalog.Pages)
            {
                lsSpaces = lsSpaces.Concat(GetSelectedSpacesInPage(dt, pg)).ToList();
            }

            return new SpaceSet(lsSpaces);
        }

        /// <summary>
        /// Finds the page under the center of the group's bounds shifted by the offset. Example:
        /// bounds at (10, 10) of size 20×20 with offset (100, 0) give a shifted rectangle at (110,
        /// 10) with center (120, 20), so the center-to-corner distances are (-10, -10). If
        /// TryFindPage gives (20, 20) for that center, the returned offset is (20 - 10 - 10, 20 -
        /// 10 - 10) = (0, 0). With no page found, the active page and the unchanged offset are
        /// returned.
        /// </summary>
        public static Tuple<Page, Core.Graphics.BBPointF> FindPage(DocumentContext pDc, SpaceSet pSpaces, float pOffsetX, float pOffsetY)
        {
            Page pg = null;
            var rect = pSpaces.Bounds;
            var offset_rect_pt = rect.Location;

            rect.Offset(pOffsetX, pOffsetY);
            var offset_rect_center = rect.CenterPoint;
            var centerphys_to_offsetphys_distx = rect.Location.X - offset_rect_center.X;
            var centerphys_to_offsetphys_disty = rect.Location.Y - offset_rect_center.Y;

            Core.Graphics.BBPointF pt;
            if (pDc.TryFindPage(offset_rect_center, out pg, out pt))
            {
                return new Tuple<Page, Core.Graphics.BBPointF>(pg, new Core.Graphics.BBPointF(pt.X + centerphys_to_offsetphys_distx - offset_rect_pt.X, pt.Y + centerphys_to_offsetphys_disty - offset_rect_pt.Y));
            }
            return new Tuple<Page, Core.Graphics.BBPointF>(pDc.ActivePage, new Core.Graphics.BBPointF(pOffsetX, pOffsetY));
        }

        /// <summary>
        /// Does nothing when no editable spaces are selected; passing copy true keeps the data on
        /// the clipboard after the application exits.
        /// </summary>
        public static void Copy()
        {
            var spaces = GetSelectedSpaces();
            if (spaces.IsEmpty) return;

            var item = spaces.GetClipboardItem();

            // create and set clipboard
            var data = new DataObject();
            data.SetData(SpacesClipboardItem.ClipboardFormatName, item);
            Clipboard.SetDataObject(data, true);
        }

        private enum Direction
        {
            North,
            East,
            South,
            West
        };

        /// <summary>
        /// returns the location adjacent to the rect param in the direction specified by the dir param
        /// </summary>
        private static Core.Graphics.BBPointF GetAdjacentLocInDirection(Core.Graphics.BBRectangleF rect, Core.Graphics.BBPointF pt, float wd, float hgt, Direction dir)
        {
            // Places the group's corner PASTE_SLOP beyond the matching edge of rect and keeps the
            // other coordinate of pt. For rect (0, 0, 50, 40) and a 10×10 group, North gives y =
            // 41, East gives x = 51, South gives y = -11 and West gives x = -11.
            switch (dir)
            {
                case Direction.North: return new Core.Graphics.BBPointF(pt.X, rect.Location.Y + rect.Height + PASTE_SLOP);
                case Direction.East: return new Core.Graphics.BBPointF(rect.Location.X + rect.Width + PASTE_SLOP, pt.Y);
                case Direction.South: return new Core.Graphics.BBPointF(pt.X, rect.Location.Y - hgt - PASTE_SLOP);
                case Direction.West: return new Core.Graphics.BBPointF(rect.Location.X - wd - PASTE_SLOP, pt.Y);
            }

            return pt;
        }

        /// <summary>
        /// Repeatedly steps the group past the bounds of whatever it currently overlaps among
        /// pPageSpaces, always in the same direction, until nothing overlaps. Returns the total
        /// offset from the group's location; an empty initial overlap returns (0, 0).
        /// </summary>
        private static Core.Graphics.BBPointF FindOpenSpaceLocationInDirection(SpaceSet pSpaces, SpaceSet pPageSpaces, SpaceSet pOverlap, Direction dir)
        {
            var rect = pSpaces.Bounds;
            var pt = rect.Location;
            var x = 0.0f;
            var y = 0.0f;
            while (!pOverlap.IsEmpty)
            {
                pt = GetAdjacentLocInDirection(pOverlap.Bounds, pt, rect.Width, rect.Height, dir);

                x = pt.X - rect.Location.X;
                y = pt.Y - rect.Location.Y;

                pOverlap = pSpaces.GetOverlapSet(pPageSpaces, x, y);
            }
            return new Core.Graphics.BBPointF(x, y);
        }

        /// <summary>
        /// Tries all four directions and keeps the shortest offset, by Euclidean length, that still
        /// leaves the group inside pParent. If none fits, pParent moves up one level through the
        /// ref argument, and the siblings become that parent's children or, at the top, the first
        /// member's page spaces; the search then repeats. With no parent every candidate is
        /// accepted, so the loop ends there at the latest.
        /// </summary>
        private static Core.Graphics.BBPointF FindClosestOpenSpaceLocation(ref Space pParent, SpaceSet pSpaces, SpaceSet pSiblings, SpaceSet pOverlap)
        {
            var closest = new Core.Graphics.BBPointF(0, 0);
            var min = double.MaxValue;

            while (min == double.MaxValue)
            {
                var dirList = new List<Direction>();
                dirList.Add(Direction.North);
                dirList.Add(Direction.East);
                dirList.Add(Direction.South);
                dirList.Add(Direction.West);

                var list = (dirList.Select(dir => FindOpenSpaceLocationInDirection(pSpaces, pSiblings, pOverlap, dir)).ToList());

                foreach (var pt in list)
                {
                    var distance = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y);

                    if ((pParent == null) || (pSpaces.IsInsideOf(pParent, pt)))
                    {
                        if (distance < min)
                        {
                            closest = pt;
                            min = distance;
                        }
                    }
                }

                if (min == double.MaxValue)
                {
                    pParent = pParent?.Parent;
                    pSiblings = pParent != null ? new SpaceSet(pParent.ToList()) : new SpaceSet(pSpaces.First().Page.Spaces);
                    pOverlap = pSpaces.GetOverlapSet(pSiblings, 0, 0);
                }
            }

            return closest;
        }

        /// <summary>
        /// Returns the parent the group ends up under, which may be an ancestor of pParent if no
        /// free spot was found inside it. Nothing moves when the page has no spaces or the group
        /// overlaps none of its siblings.
        /// </summary>
        private static Space EliminateSpaceCollisions(Page pPage, Space pParent, SpaceSet pSpaces)
        {
            var siblings = new SpaceSet(pParent == null ? pPage.Spaces : pParent.ToList());

            if ((pPage.Spaces == null) || (pPage.Spaces.Count == 0)) 
                return pParent;

            var new_overlap = pSpaces.GetOverlapSet(siblings, 0, 0);

            if (new_overlap.IsEmpty) 
                return pParent;

            var new_loc = FindClosestOpenSpaceLocation(ref pParent, pSpaces, siblings, new_overlap);

            pSpaces.Offset(new_loc);

            return pParent;
        }

        /// <summary>
        /// Splits a title into a text prefix and a trailing integer: 'Room 12' gives 'Room' and 12,
        /// while 'Room' or 'Room A' keep the whole title with index 0, since TryParse leaves 0 on
        /// failure.
        /// </summary>
        private static void GetSpaceTitleIndex(string title, out string prefix, out int index)
        {
            var split = title.Split(' ');
            prefix = title;
            index = 0;

            if (split.Count() == 1) return;

            if (!int.TryParse(split.Last(), out index)) return;

            var sb = new StringBuilder();
            for (var i = 0; i < (split.Count() - 1); ++i)
            {
                sb.Append(split[i]);
                if (i < (split.Count() - 2)) sb.Append(" ");
            }
            prefix = sb.ToString();
        }

        /// <summary>
        /// When any title in use has the same prefix, returns the prefix followed by one more than
        /// the highest index among them: 'Room 2' against 'Room' and 'Room 5' gives 'Room 6', and
        /// 'Room' against 'Room' gives 'Room 1'. Without a shared prefix the title is returned
        /// unchanged.
        /// </summary>
        private static string GetUniqueName(string spaceTitle, List<string> titlesInUse)
        {
            string prefix;
            int increment;
            GetSpaceTitleIndex(spaceTitle, out prefix, out increment);

            var collision = false;

            foreach (var title in titlesInUse)
            {
                string prfx;
                int incr;
                GetSpaceTitleIndex(title, out prfx, out incr);

                if (prefix != prfx) continue;

                collision = true;
                if (increment < incr) increment = incr;
            }

            if (!collision) return spaceTitle;

            return prefix + " " + (increment + 1);
        }

        /// <summary>
        /// Collects the titles of every space on the page at any depth, using each root's
        /// AllSpaces.
        /// </summary>
        private static List<string> GetAllSpaceTitles(Page page)
        {
            var allSpaces = new List<Space>();
            foreach (var space in page.Spaces)
            {
                allSpaces.AddRange(space.AllSpaces);
            }
            if (!allSpaces.Any()) return new List<string>();

            return allSpaces.Select(space => space.Title).ToList();
        }

        /// <summary>
        /// Renamed titles are added to the list so that later spaces in the same paste are compared
        /// against them; the check then recurses into every child.
        /// </summary>
        private static void ResolveTitleCollisions(Space space, List<string> titlesInUse)
        {
            var newTitle = GetUniqueName(space.Title, titlesInUse);

            if (newTitle != space.Title)
            {
                space.Title = newTitle;

                space.Rebuild();

                titlesInUse.Add(newTitle);
            }

            foreach (var child in space)
            {
                ResolveTitleCollisions(child, titlesInUse);
            }
        }

        /// <summary>
        /// Returns false when the document cannot be edited or saved remotely; with pAdd false,
        /// nothing is pasted and true is returned.
        /// </summary>
        public static bool Paste(DocumentContext pDc, bool pAdd, Core.Graphics.BBPointF pPoint, bool pPasteInPlace)
        {
            if (!pDc.Document.DocSecurityFlags.CanEdit || !pDc.Document.DocSecurityFlags.CanSaveRemote) return false;

            if (pAdd)
            {
                var page = pDc.ActivePage;
                var ret = false;
                if (page != null)
                {
                    var item = Clipboard.GetDataObject().GetData(SpacesClipboardItem.ClipboardFormatName) as SpacesClipboardItem;
                    // Paste in place puts the spaces back at their copied location instead of at
                    // pPoint.
                    if (pPasteInPlace && item != null) pPoint = item.PageOffset;

                    if (item != null)
                    {
                        SpaceSet spaces = null;

                        try
                        {
                            page.StartBatchSpaceTransaction(CoreLoc.Translated.StrAddSpace);

                            spaces = new SpaceSet(item.GetSpaces(pDc.Document, page, pPoint.X, pPoint.Y));

                            var pageSpaces = new SpaceSet(page.Spaces);

                            // FindParent runs at offset zero because GetSpaces has already placed
                            // the spaces at the paste point.
                            var parentInfo = spaces.FindParent(pageSpaces, 0, 0);

                            // Only an InvalidParent result moves the spaces, shifting them clear
                            // of overlapping siblings and possibly choosing a higher parent.
                            var parent = parentInfo.Type != SpaceSet.ParentType.InvalidParent ? parentInfo.Parent : EliminateSpaceCollisions(page, parentInfo.Parent, spaces);

                            // Titles are gathered before the pasted spaces are added, so each new
                            // title is compared with spaces already on the page and with names
                            // assigned earlier in this paste.
                            var titles = GetAllSpaceTitles(page);

                            foreach (var space in spaces)
                            {
                                ResolveTitleCollisions(space, titles);
                                page.AddSpace(space, true);
                            }

                            // Spaces are added first and reparented afterwards; a TopLevel result
                            // leaves them as added.
                            if (parentInfo.Type != SpaceSet.ParentType.TopLevel)
                            {
                                page.ReparentSpaces(spaces.ToList(), parent);
                            }
                        }
                        finally
                        {
                            // The batch transaction is closed even if building, placing or adding
                            // the spaces throws.
                            page.EndBatchSpaceTransaction();
                        }

                        if (spaces != null)
                        {
                            ret = true;
                            // Scrolls the view to the pasted group's final bounds.
                            pDc.JumpToRectangle(pDc.ActivePage, spaces.Bounds, true, true);
                        }
                    }
                }

                return ret;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the tab is not selected or no document is active, and returns true
        /// without deleting anything when editing is not allowed.
        /// </summary>
        public static bool Delete()
        {
            var dt = Redline.Core.DockTabs["Spaces"] as DockTabSpacesOld;

            if (!IsSelected(dt)) return false;
            if (!CanEditSpaces()) return true;

            var dc = Redline.Core.ActiveDocumentContext;
            if (dc == null) return false;

            var doc = dc.Document;
            foreach (var pg in doc.DocCatalog.Pages)
            {
                var lsSpaces = GetSelectedSpacesInPage(dt, pg);
                if (lsSpaces.Count > 0)
                {
                    try
                    {
                        pg.StartBatchSpaceTransaction(CoreLoc.Translated.StrDeleteSpaces);

                        pg.DeleteSpaces(lsSpaces);

                        // Measurements that reference the Space column are updated after the
                        // deletion, inside the same transaction.
                        MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(pg, "Space");
                    }
                    finally
                    {
                        pg.EndBatchSpaceTransaction();
                    }
                }
            }

            ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.Redraw);

            return true;
        }

        private static bool CanEditSpaces()
        {
            return DockTabSpacesOld.CanEditSpaces;
        }

        private static bool IsSelected(DockTabSpacesOld dts)
        {
            return dts != null && dts.IsSelected;
        }

        /// <summary>
        /// Asks the dock tab to collect the selected spaces under each root space of the page; a
        /// null tab or page gives an empty list.
        /// </summary>
        private static List<Space> GetSelectedSpacesInPage(DockTabSpacesOld dts, Page page)
        {
            var lsSpaces = new List<Space>();
            if (dts == null || page == null) return lsSpaces;

            foreach (var rootSpace in page.Spaces)
            {
                dts.ProcessFindSelectedSpaces(rootSpace, lsSpaces);
            }

            return lsSpaces;
        }
    }
}
