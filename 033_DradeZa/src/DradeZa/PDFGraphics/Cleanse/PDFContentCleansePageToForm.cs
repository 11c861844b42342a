/*
 * Rewrites the parsed command list of a form object's content before the base redaction pass runs.
 * It works in four optional steps, in this order. First it may drop the first fill that covers
 * most of the page. Then it may insert a background fill. Next it may wrap everything in a
 * user-unit scale. Last it may prepend a clip and hand off to the base class. Each later step
 * inserts at the front of the list as it then stands, so steps that run later end up ahead of
 * earlier insertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Util;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Drawing;
using DradeZa.PDFGraphics.Cleanse;
using System.Drawing.Drawing2D;
using DradeZa.Util.Messaging;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class PDFContentCleansePageToForm : PDFContentCleanseRedaction
    {
        private RectangleF m_oPageRect;
        /// <summary>
        /// Clip polygon that is used instead of m_oClipRect only when it is non-null and has more
        /// than two points.
        /// </summary>
        private List<PointF> m_oClipPath;
        private Color m_oBackgroundColor;
        private bool m_fRemoveBackground;

        /// <summary>
        /// The form's stream is parsed into m_oParseCmdItemList by BuildList before this body runs,
        /// and the base receives a default RedactionOptions.
        /// </summary>
        internal PDFContentCleansePageToForm(Document pDoc, FormObject pFormObject, RectangleF pClipRect, List<PointF> pClipPath, RectangleF pPageRect, Color pBackgroundColor, bool pRemoveBackground, float pUserUnit, int pProgressID)
            : base(pDoc, pFormObject, BuildList(pFormObject.GetStreamEx() as PDFStream), null, new RedactionOptions(), pClipRect, pUserUnit, pProgressID)
        {
            m_oClipPath = pClipPath;
            m_oPageRect = pPageRect;
            m_oBackgroundColor = pBackgroundColor;
            m_fRemoveBackground = pRemoveBackground;
        }

        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleansePageBG");
            // Captured before any insertion, because the removal scan below only reads and flags
            // items and never adds them.
            int ciSize = m_oParseCmdItemList.Count;
            RectangleF pageRect = new RectangleF(m_oPageRect.X, m_oPageRect.Y, m_oPageRect.Width, m_oPageRect.Height);

            // Walks the items in order and stops at the first stroke or fill that is not already
            // droppable, so at most one fill can be dropped, and only if no stroke comes before
            // it.
            if (m_fRemoveBackground)
            {
                bool finished = false;
                for (int i = 0; i < ciSize; i++)
                {
                    ParseCommandItem item = m_oParseCmdItemList[i];
                    if (item.Droppable == true)
                    {
                        continue;
                    }
                    switch (item.Command)
                    {
                        // A stroke seen before any fill ends the scan and nothing is dropped.
                        case '\x0053': //S
                        case '\x0073': //s
                            finished = true;
                            break;
                        case '\x0042': //B
                        case '\x0046': //F 
                        case '\x0062': //b
                        case '\x0066': //f
                        case '\x422A': //B*
                        case '\x622A': //b*
                        case '\x662A': //f*
                            // A fill item that is not a path, or a path that cannot be filled,
                            // ends the scan with nothing dropped.
                            if (item is ParseCommandItemPath)
                            {
                                ParseCommandItemPath pPathCI = item as ParseCommandItemPath;
                                if (pPathCI.IsFillable() == false)
                                {
                                    finished = true;
                                    break;
                                }
                                RectangleF itemRect = pPathCI.BBox;
                                // RectangleF is a struct, so Intersect changes only this copy and
                                // pageRect keeps the full page bounds.
                                RectangleF intersectRect = pageRect;
                                intersectRect.Intersect(itemRect);
                                if (intersectRect.IsEmpty == false && pageRect.IsEmpty == false)
                                {
                                    // Fraction of the page covered by the path's box. For example,
                                    // on a 612x792 page a path box of 612x500 gives 306000/484704
                                    // ≈ 0.63, which is dropped. A box of 612x300 gives about 0.38
                                    // and is kept.
                                    float faRatio = (intersectRect.Width * intersectRect.Height) / (pageRect.Width * pageRect.Height);
                                    if (faRatio > 0.5f)
                                    {
                                        item.Droppable = true;
                                        // Looks only at the next four items after the dropped
                                        // path.
                                        int iEnd = Math.Min(ciSize, i + 5);
                                        for (int j = i + 1; j < iEnd; j++)
                                        {
                                            ParseCommandItem itemNext = m_oParseCmdItemList[j];
                                            if (itemNext.Droppable == false && itemNext is ParseCommandItemImageBase)
                                            {
                                                // Setting iEnd to -1 ends the look-ahead after the
                                                // first non-droppable image, whether or not it
                                                // matches.
                                                iEnd = -1;
                                                RectangleF imgRect = (itemNext as ParseCommandItemImageBase).BBox;
                                                // If that image has the same position and size as
                                                // the path and is an image mask, the path is kept.
                                                if (PDFRectangle.CompareXYSize(imgRect, itemRect))
                                                {
                                                    if ((itemNext as ParseCommandItemImageBase).GetImage().CheckImageMask())
                                                    {
                                                        // means that the current path is used for image mask
                                                        item.Droppable = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Any fill ends the scan, whether it was dropped or kept.
                            finished = true;
                            break;
                    }
                    if (finished == true)
                    {
                        break;
                    }
                }
            }
            // A background is added only when the colour's ARGB value differs from
            // Color.Transparent's. Alpha is not written out.
            if (m_oBackgroundColor.ToArgb() != Color.Transparent.ToArgb())
            {
                int index = 0;
                // Stops at the first item that is neither droppable nor code 0x0071, so the
                // background goes after that leading run and ahead of the first real content.
                for (; m_oParseCmdItemList.Count > index; index++)
                {
                    if (!(m_oParseCmdItemList[index].Droppable == true || m_oParseCmdItemList[index].Command == '\x0071')) { break; }
                }
                // Components are scaled to the 0–1 range and formatted with PDFUtil.NFI. For
                // example, R=255 becomes "1" and R=0 becomes "0".
                ParseCommandItem insertCmdItem1 = new ParseCommandItemColor(0x7267, 3, 3, new PDFBlock[] {   new PDFBlock((m_oBackgroundColor.R / 255.0f).ToString(PDFUtil.NFI)),
																															new PDFBlock((m_oBackgroundColor.G / 255.0f).ToString(PDFUtil.NFI)),
																															new PDFBlock((m_oBackgroundColor.B / 255.0f).ToString(PDFUtil.NFI))},
																															m_oBackgroundColor);

                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(m_oPageRect);
                // The filled path covers m_oPageRect, and its sub-command carries the same X, Y,
                // width and height as four numbers.
                ParseCommandItemPath cmdPath = new ParseCommandItemPath(0x0066, path, new System.Drawing.Drawing2D.Matrix(), null);

                ParseCommandItem insertCmdItem2 = new ParseCommandItem(0x7265, 4, 4, new PDFBlock[] {   new PDFBlock(m_oPageRect.X.ToString(PDFUtil.NFI)),
                                                                                                            new PDFBlock(m_oPageRect.Y.ToString(PDFUtil.NFI)),
                                                                                                            new PDFBlock(m_oPageRect.Width.ToString(PDFUtil.NFI)),
                                                                                                            new PDFBlock(m_oPageRect.Height.ToString(PDFUtil.NFI))});
                cmdPath.AddSubCmd(insertCmdItem2);

                // A black colour follows the fill, so later content does not inherit the
                // background colour.
                ParseCommandItem insertCmdItem3 = new ParseCommandItemColor(0x7267, 3, 3, new PDFBlock[] {   new PDFBlock("0"),
																											new PDFBlock("0"),
																											new PDFBlock("0")}, Color.Black);
                // The three items are grouped into one list entry, so a single Insert places them
                // together at index.
                ParseCommandItem insertCmdItems = new ParseCommandItemInsertCmds(insertCmdItem1, cmdPath, insertCmdItem3);

                m_oParseCmdItemList.Insert(index, insertCmdItems);
            }

            // When the user unit is not 1, the whole list, including any background just inserted,
            // is scaled by it. Code 0x0071 goes first and code 0x0051 goes last.
            if (m_fUserUnit != 1.0f)
            {
                ParseCommandItem insertCmd = new ParseCommandItemMatrix(0x636D, new Matrix(m_fUserUnit, 0.0f, 0.0f, m_fUserUnit, 0.0f, 0.0f), true);
                m_oParseCmdItemList.Insert(0, new ParseCommandItem(0x0071));
                m_oParseCmdItemList.Insert(1, insertCmd);
                m_oParseCmdItemList.Add(new ParseCommandItem(0x0051));
            }

            // The clip and the base cleanse pass run only when the clip rectangle is non-empty.
            // The method returns true either way, and the base result is ignored.
            if (m_oClipRect.IsEmpty == false)
            {
                if (m_oParseCmdItemList.Count > 0)
                {
                    // A polygon with at least three points is emitted as a start point followed by
                    // line points, and then three fixed codes.
                    if (m_oClipPath != null && m_oClipPath.Count > 2)
                    {
                        List<ParseCommandItem> oInsertCmdItems = new List<ParseCommandItem>();
                        for (int i = 0; i < m_oClipPath.Count; i++)
                        {
                            oInsertCmdItems.Add(new ParseCommandItem(i == 0 ? 0x006D : 0x006C,
                                                                                                  new PDFObject[] {        new PDFNumber(m_oClipPath[i].X),
                                                                                                                                                                            new PDFNumber(m_oClipPath[i].Y)}));
                        }

                        oInsertCmdItems.Add(new ParseCommandItem(0x68));
                        oInsertCmdItems.Add(new ParseCommandItem(0x572A));
                        oInsertCmdItems.Add(new ParseCommandItem(0x6E));
                        // The original first item is kept as the last member of the group, so it
                        // still runs after the clip is set.
                        oInsertCmdItems.Add(m_oParseCmdItemList[0]);
                        m_oParseCmdItemList[0] = new ParseCommandItemInsertCmds(oInsertCmdItems);
                    }
                    else
                    {
                        // Without a usable polygon, the clip rectangle's X, Y, width and height
                        // are used instead.
                        List<ParseCommandItem> oInsertCmdItems = new List<ParseCommandItem>();
                        oInsertCmdItems.Add(new ParseCommandItem(0x7265,
                                                                                              new PDFObject[] { new PDFNumber(m_oClipRect.X),
                                                                                                                                                    new PDFNumber(m_oClipRect.Y),
                                                                                                                                                    new PDFNumber(m_oClipRect.Width),
                                                                                                                                                    new PDFNumber(m_oClipRect.Height)}));
                        oInsertCmdItems.Add(new ParseCommandItem(0x572A));
                        oInsertCmdItems.Add(new ParseCommandItem(0x6E));
                        oInsertCmdItems.Add(m_oParseCmdItemList[0]);
                        m_oParseCmdItemList[0] = new ParseCommandItemInsertCmds(oInsertCmdItems);
                    }
                }
                base.CleanseData();
            }
            return true;
        }
    }
}
