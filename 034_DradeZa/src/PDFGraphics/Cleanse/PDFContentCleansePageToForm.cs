/*
 * Rewrites the parsed content of a form object built from a page. It can drop a large filled
 * rectangle taken as the page background, insert a fill of a chosen background colour, scale the
 * content by the user unit, and clip it to a rectangle or polygon. CleanseData runs these steps in
 * a fixed order, each editing the inherited m_oParseCmdItemList in place, so each later step sees
 * what the earlier ones inserted. The base class's CleanseData runs last, and only when a clip
 * rectangle is set.
 */
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.SharedUtilities;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class PDFContentCleansePageToForm : PDFContentCleanseRedaction
    {
        /// <summary>
        /// Page bounds in form space, used both to judge whether a fill covers the page and as the
        /// rectangle of the inserted background fill.
        /// </summary>
        BBRectangleF m_oPageRect;
        /// <summary>
        /// Polygon clip outline; it is used instead of the clip rectangle only when it has more
        /// than two points.
        /// </summary>
        List<BBPointF> m_oClipPath;
        /// <summary>
        /// Colour of the inserted background fill; a colour whose ARGB equals Transparent means no
        /// fill is inserted.
        /// </summary>
        private BBColor m_oBackgroundColor;
        private bool m_bRemoveBackground;

        /// <summary>
        /// Builds the base command list from the form's stream and passes the clip rectangle and
        /// user unit to the base class, which stores them as m_oClipRect and m_fUserUnit for
        /// CleanseData.
        /// </summary>
        internal PDFContentCleansePageToForm(
            FormObject pFormObject,
            BBRectangleF pClipRect,
            List<BBPointF> pClipPath,
            BBRectangleF pPageRect,
            BBColor pBackgroundColor,
            bool pRemoveBackground,
            float pUserUnit,
            int pProgressID
        ) :
            base(pFormObject, BuildList(pFormObject.Dict as PDFStream), null, new RedactionOptions(), pClipRect, pUserUnit, pProgressID)
        {
            m_oClipPath = pClipPath;
            m_oPageRect = pPageRect;
            m_oBackgroundColor = pBackgroundColor;
            m_bRemoveBackground = pRemoveBackground;
        }

        /// <summary>
        /// Always returns true; the background scan examines at most one fill or stroke, and every
        /// later step inserts commands rather than removing them.
        /// </summary>
        protected internal override bool CleanseData()
        {
            PDFUtil.Report.TimerStart("Cleanse.CleansePageBG");
            ParseCommandItem item;
            int itemCount = m_oParseCmdItemList.Count;

            // Copy of the page bounds that the area test below reads.
            var pageRect = new BBRectangleF(m_oPageRect.X, m_oPageRect.Y, m_oPageRect.Width, m_oPageRect.Height);

            if (m_bRemoveBackground)
            {
                bool doBreak = false;

                for (int pos = 0; pos < itemCount; pos++)
                {
                    item = m_oParseCmdItemList[pos];
                    // Items already marked droppable are skipped, so an earlier pass's removals
                    // are not reconsidered.
                    if (item.Droppable == true) continue;

                    switch (item.Command)
                    {
                        // stroke
                        case ParseOperator.S:
                        // A stroke before any fill ends the scan, so nothing is dropped.
                        case ParseOperator.s:
                            {
                                // first instance of stroke, do nothing
                                doBreak = true;
                            }
                            break;
                        // check possible background
                        case ParseOperator.b:
                        case ParseOperator.B:
                        case ParseOperator.F:
                        case ParseOperator.f:
                        case ParseOperator.Bstar:
                        case ParseOperator.bstar:
                        case ParseOperator.fstar:
                            {
                                // Only the first fill is judged: doBreak is set whether or not it
                                // qualifies, and also when the item is not a path.
                                if (item is ParseCommandItemPath)
                                {
                                    ParseCommandItemPath currPath = item as ParseCommandItemPath;
                                    if (currPath.IsRectangleLike == false)
                                    {
                                        // weird shape
                                        doBreak = true;
                                        break;
                                    }

                                    var currRect = currPath.BBox;

                                    var intersect = pageRect;
                                    // Example: on a 612 x 792 page, a filled 612 x 400 rectangle
                                    // gives 244800 / 484704 ≈ 0.505, which is above 0.5, so it is
                                    // treated as the background. The pageRect.IsEmpty check comes
                                    // before the division, so an empty page rectangle never
                                    // reaches it.
                                    intersect.Intersect(currRect);

                                    // if we find a filled thing that takes up more than half the page, we consider it the background
                                    if (intersect.IsEmpty == false
                                        && pageRect.IsEmpty == false
                                        && (intersect.Width * intersect.Height) / (pageRect.Width * pageRect.Height) > 0.5f)

                                    {
                                        item.Droppable = true;

                                        // The look-ahead covers at most the next four items, pos+1
                                        // to pos+4, and is clipped at the list end.
                                        int endPos = Math.Min(itemCount, pos + 5);
                                        // Check for the very common DRW "two rectangles and mask" pattern
                                        for (int innerPos = pos + 1; innerPos < endPos; innerPos++)
                                        {
                                            var innerCmd = m_oParseCmdItemList[innerPos];
                                            if (innerCmd.Droppable) continue;

                                            if (innerCmd is ParseCommandItemImageBase)
                                            {
                                                // Setting endPos to -1 ends the inner loop at the
                                                // first image, so only that image is compared.
                                                endPos = -1; // Ugly break out of break
                                                if (PDFRectangle.CompareXYSize((innerCmd as ParseCommandItemImageBase).BBox, currRect)
                                                    && (innerCmd as ParseCommandItemImageBase).PDFImage.CheckImageMask())
                                                {
                                                    // A mask image with the same position and size as
                                                    // the rectangle keeps the rectangle, because the
                                                    // mask is drawn against it.
                                                    item.Droppable = false;
                                                }
                                            }
                                        }

                                    }
                                }
                                doBreak = true;
                            }
                            break;
                        default:
                            break;
                    }
                    if (doBreak == true)
                    {
                        break;
                    }
                }
            }

            // Transparent is compared by ARGB value, so any other colour, including one with zero
            // alpha but different RGB, inserts a fill.
            if (m_oBackgroundColor.ToArgb() != BBColor.Transparent.ToArgb())
            {

                // Insert fake background after the last droppable.
                // We can't delete the actual background because anything
                // between here and the background might depend on it
                int backgroundStartPos = 0;
                // Moves past leading droppable items and q operators, so the new fill lands after
                // a dropped background and inside any opening q, before the first drawing that is
                // kept.
                for (; m_oParseCmdItemList.Count > backgroundStartPos
                    && (
                        m_oParseCmdItemList[backgroundStartPos].Droppable == true
                        || m_oParseCmdItemList[backgroundStartPos].Command == ParseOperator.q
                    );
                    backgroundStartPos++)
                {
                    // NOP
                }

                // Each channel is scaled from 0–255 to 0–1 for the rg operator, so R = 255 becomes
                // "1" and R = 51 becomes "0.2".
                ParseCommandItem bgColor = new ParseCommandItemColor(ParseOperator.rg, 3, 3,
                    new PDFBlockStream[]
                    {
                        new PDFBlockStream(((float)m_oBackgroundColor.R / 255f).ToString(PDFUtil.NFI)),
                        new PDFBlockStream(((float)m_oBackgroundColor.G / 255f).ToString(PDFUtil.NFI)),
                        new PDFBlockStream(((float)m_oBackgroundColor.B / 255f).ToString(PDFUtil.NFI)),
                    },
                    m_oBackgroundColor);

                var fillPath = new PDFPathBuilder();
                fillPath.Rectangle(m_oPageRect);
                // The path item holds the page rectangle geometry, and the re subcommand carries
                // the same rectangle as operator text.
                var bgFill = new ParseCommandItemPath(ParseOperator.f, fillPath.CreateFillAlternate(), BBMatrix.Identity, null);
                bgFill.AddSubCmd(new ParseCommandItem(ParseOperator.re, 4, 4,
                    new PDFBlockStream[]
                    {
                        new PDFBlockStream(m_oPageRect.X.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(m_oPageRect.Y.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(m_oPageRect.Width.ToString(PDFUtil.NFI)),
                        new PDFBlockStream(m_oPageRect.Height.ToString(PDFUtil.NFI)),
                    }
                ));

                // Sets the fill colour back to black, the PDF initial fill colour, so later fills
                // that rely on the default colour still draw black.
                ParseCommandItem resetColor = new ParseCommandItemColor(ParseOperator.rg, 3, 3,
                    new PDFBlockStream[]
                    {
                        new PDFBlockStream("0"),
                        new PDFBlockStream("0"),
                        new PDFBlockStream("0"),
                    },
                    BBColor.Black
                );
                // The three commands are grouped as one list entry, so the list grows by exactly
                // one at backgroundStartPos.
                ParseCommandItem cmd = new ParseCommandItemInsertCmds(bgColor, bgFill, resetColor);
                m_oParseCmdItemList.Insert(backgroundStartPos, cmd);
            }

            if (m_fUserUnit != 1.0f)
            {
                // Example: a user unit of 2 gives cm 2 0 0 2 0 0, which doubles every coordinate,
                // including the background fill inserted above. The q and Q around the content
                // confine the scale to it.
                var matrix = new ParseCommandItemMatrix(ParseOperator.cm, new BBMatrix(m_fUserUnit, 0, 0, m_fUserUnit, 0, 0), true);
                m_oParseCmdItemList.Insert(0, new ParseCommandItem(ParseOperator.q));
                m_oParseCmdItemList.Insert(1, matrix);
                m_oParseCmdItemList.Add(new ParseCommandItem(ParseOperator.Q));
            }

            // With an empty clip rectangle, no clip is added and the base class's CleanseData is
            // not called.
            if (m_oClipRect.IsEmpty == false)
            {
                if (m_oParseCmdItemList.Count > 0)
                {
                    // Three or more points are needed for a closed area; otherwise the rectangle
                    // is used.
                    if (m_oClipPath != null && m_oClipPath.Count > 2)
                    {
                        var clip = new List<ParseCommandItem>();
                        for (int i = 0; i < m_oClipPath.Count; i++)
                        {
                            // The first point opens the subpath with m, and each later point adds
                            // a line with l.
                            clip.Add(new ParseCommandItem(i == 0 ? ParseOperator.m : ParseOperator.l,
                                new PDFNumberFloat(m_oClipPath[i].X),
                                new PDFNumberFloat(m_oClipPath[i].Y)));
                        }

                        // h closes the polygon, W* sets an even-odd clip, and n ends the path
                        // without painting it.
                        clip.Add(new ParseCommandItem(ParseOperator.h));
                        clip.Add(new ParseCommandItem(ParseOperator.Wstar));
                        clip.Add(new ParseCommandItem(ParseOperator.n));
                        // The clip commands and the original first item are stored as one entry at
                        // index 0, so the clip comes before everything, including the user-unit q
                        // and cm. It is therefore given in unscaled coordinates and stays in force
                        // for the whole stream.
                        clip.Add(m_oParseCmdItemList[0]);
                        m_oParseCmdItemList[0] = new ParseCommandItemInsertCmds(clip);
                    }
                    else
                    {
                        var clip = new List<ParseCommandItem>();
                        clip.Add(new ParseCommandItem(ParseOperator.re,
                            new PDFNumberFloat(m_oClipRect.X),
                            new PDFNumberFloat(m_oClipRect.Y),
                            new PDFNumberFloat(m_oClipRect.Width),
                            new PDFNumberFloat(m_oClipRect.Height)));

                        clip.Add(new ParseCommandItem(ParseOperator.Wstar));
                        clip.Add(new ParseCommandItem(ParseOperator.n));

                        clip.Add(m_oParseCmdItemList[0]);
                        m_oParseCmdItemList[0] = new ParseCommandItemInsertCmds(clip);
                    }
                }

                // Runs the base class's redaction pass over the list as modified above.
                base.CleanseData();
            }

            return true;
        }

    }
}
