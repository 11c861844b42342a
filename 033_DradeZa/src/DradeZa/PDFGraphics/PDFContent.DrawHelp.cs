/*
 * Replays a prepared list of graphics commands onto an APDFGraphics surface and returns whether
 * the whole pass ran. Draw starts DrawHelp with a fresh retry flag. DrawHelp first sets up
 * interpolation, smoothing, optional grey dimming and the clip, then walks the command list in
 * batches sized for progress reports, handling each command by its enum. Several commands (paths,
 * text show, inline and XObject images, soft masks, matrices) rewrite their own list entry or step
 * the index back, so the rewritten slot runs again in the same pass and later draws reuse the
 * prepared data. A pending clip mode, a RestoreState record and an optional-content stack carry
 * state from one command to later ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.CharProcsContent;
using DradeZa.Fonts.Glyphs;
using DradeZa.Fonts.Type3Glyphs;
using DradeZa.PDFData;
using DradeZa.PDFData.COS;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Shading.ShadingTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFContentObjects.BMC;
using System.Runtime;

namespace DradeZa.PDFGraphics
{
    partial class PDFContent
    {
        /// <summary>
        /// Per-glyph data for vertical text drawn by the ShowTextV case: the drawing is moved down
        /// the column by Spacing before the glyph and by Displacement after it, and OffsetX and
        /// OffsetY are multiplied by the horizontal and vertical scale and placed in the glyph
        /// matrix.
        /// </summary>
        public class ShowTextCharVertical
        {
            public float OffsetX; //Scaled by fontsize
            public float OffsetY; //Scaled by fontsize
            public float Displacement;
            public float Spacing;
            public IGlyph Glyph;

            /// <summary>
            /// Builds a vertical entry from a horizontal one by swapping roles: the horizontal
            /// Offset, which ShowTextH applies after a glyph, becomes the move before the glyph,
            /// and the horizontal Spacing, applied before a glyph, becomes the move after it.
            /// OffsetX and OffsetY keep their default of zero.
            /// </summary>
            public ShowTextCharVertical(ShowTextChar pCharOld)
            {
                Spacing = pCharOld.Offset;
                Displacement = pCharOld.Spacing;
                Glyph = pCharOld.Glyph;
            }
        }

        /// <summary>
        /// Per-glyph data for horizontal text drawn by the ShowTextH case: Spacing is added to the
        /// x move before this glyph, and Offset is held back and added to the x move before the
        /// next glyph.
        /// </summary>
        public class ShowTextChar
        {
            public float Offset; //Scaled by fontsize
            public float Spacing;
            public IGlyph Glyph;
        }

        #region General Functions
        /// <summary>
        /// Records drawing-state values just before an _R command overwrites them, so a later
        /// RecoverState command can put them back. Each setter also raises a matching flag, and
        /// RecoverState restores only flagged values.
        /// </summary>
        private class RestoreState
        {
            private float m_fLineWidth;
            private PDFLineCap m_iLineCap;
            private PDFLineJoin m_iLineJoin;
            private float m_fMiterLimit;
            private Color m_cStroke;
            private Color m_cFill;

            /// <summary>
            /// True once the matching property has been assigned since creation or the last Clear;
            /// RecoverState reads these to decide what to write back.
            /// </summary>
            public bool IsLineWidthSet { get; private set; }
            public bool IsLineCapSet { get; private set; }
            public bool IsLineJoinSet { get; private set; }
            public bool IsMiterLimitSet { get; private set; }
            public bool IsStrokeColorSet { get; private set; }
            public bool IsFillColorSet { get; private set; }

            /// <summary>
            /// Assigning this property, or any of the five below, stores the value and raises its
            /// flag; reading never changes a flag.
            /// </summary>
            public float LineWidth
            {
                get { return m_fLineWidth; }
                set
                {
                    IsLineWidthSet = true;
                    m_fLineWidth = value;
                }
            }
            public PDFLineCap LineCap
            {
                get { return m_iLineCap; }
                set
                {
                    IsLineCapSet = true;
                    m_iLineCap = value;
                }
            }
            public PDFLineJoin LineJoin
            {
                get { return m_iLineJoin; }
                set
                {
                    IsLineJoinSet = true;
                    m_iLineJoin = value;
                }
            }
            public float MiterLimit
            {
                get { return m_fMiterLimit; }
                set
                {
                    IsMiterLimitSet = true;
                    m_fMiterLimit = value;
                }
            }
            public Color StrokeColor
            {
                get { return m_cStroke; }
                set
                {
                    IsStrokeColorSet = true;
                    m_cStroke = value;
                }
            }
            public Color FillColor
            {
                get { return m_cFill; }
                set
                {
                    IsFillColorSet = true;
                    m_cFill = value;
                }
            }

            /// <summary>
            /// Lowers every flag but leaves the stored values in place; they are not read again
            /// until a setter runs and raises the flag once more.
            /// </summary>
            public void Clear()
            {
                IsLineWidthSet = false;
                IsLineCapSet = false;
                IsLineJoinSet = false;
                IsMiterLimitSet = false;
                IsStrokeColorSet = false;
                IsFillColorSet = false;
            }
        }

        /// <summary>
        /// Public entry point. It passes a fresh retry flag, so within one Draw call at most one
        /// command is retried after an OutOfMemoryException. Nested content drawn through
        /// PageContentDraw calls Draw again and gets its own flag.
        /// </summary>
        public bool Draw(APDFGraphics g, RectangleF pRectangle, int pProgressID, DrawParams pDrawParams)
        {
            bool bRetry = false;
            return DrawHelp(g, pRectangle, pProgressID, pDrawParams, ref bRetry);
        }

        /// <summary>
        /// Returns false when the parameters ask to close, when there is no command list, or when
        /// the object is disposed before or during the pass; true once every command has been
        /// visited. pRetry is shared by every command in this call and is set after the first
        /// retry.
        /// </summary>
        private bool DrawHelp(APDFGraphics g, RectangleF pRectangle, int pProgressID, DrawParams pDrawParams, ref bool pRetry)
        {
            // Progress restarts at zero for every pass.
            m_iDrawProgress = 0;
            if (pDrawParams.Close)
                return false;

            // The list reference is read once; the loops index into this local and use the count
            // read before the loop.
            List<GCommand> lGCommands = m_oCommandList;
            if (lGCommands == null)
                return false;

            // Both stay null unless dimming is on; iaTransformDim is then handed to the
            // large-image helper and to PutADrawImage.
            float[][] mColorMatrix = null;
            ImageAttributes iaTransformDim = null;

            // Need to figure out how small things will be shrunk to make a interpolation decesion
            InterpolationMode mOldInterp;
            // Compares the start scale with the DPI expressed in 72nds. At 72 DPI the divisor is
            // 1, so an InitialScale of 0.5 picks HighQualityBicubic and a scale of 2 picks
            // NearestNeighbor. This value is also what Interpolate images restore after drawing.
            if ((g.InitialScale / ((g.DPI / 72))) < 1)
                mOldInterp = InterpolationMode.HighQualityBicubic;
            else
                mOldInterp = InterpolationMode.NearestNeighbor;

            // A new record per call, so values saved by _R commands never leak from one Draw call
            // into the next.
            RestoreState oRestore = new RestoreState();
            // Stack of open optional-content groups; OptionalContentBegin pushes,
            // OptionalContentEnd pops, and the surface is told the full stack after each change.
            List<OptionalContent.IOCGroup> alOCGroups = new List<OptionalContent.IOCGroup>();

            // Collects text-state commands run during this pass; their RunOnceResets is called
            // after the loop finishes.
            List<GCommand> lTextSizeGCommands = new List<GCommand>();
            // Smoothing applied just for fills. It starts from the fill antialiasing preference,
            // BeginText switches it to AntiAlias on screen or None when printing, and EndText sets
            // it back from the preference.
            SmoothingMode mOldSmoothing = SmoothingMode.None;
            if (PreferenceKeg.FillAntialiasing)
                mOldSmoothing = SmoothingMode.AntiAlias;

            // When false, every LineWidth command uses 0.1 instead of its stored width.
            bool bLineWidth = pDrawParams.UseLineWeights;
            // With an override table, StrokeColor and FillColor swap any colour found in it for
            // its mapped value.
            bool bColorOverride = (m_oDoc != null && m_oDoc.ColorOverride != null);
            if (bColorOverride)
                g.InitializeColorOverride(m_oDoc);
            // In image-only override mode every path and rectangle paint, pattern fill, shading
            // and PutADrawImagePattern is skipped, and DrawText is switched off on the passed
            // parameters so ShowTextH and ShowTextV are skipped as well. PutADrawImage has no such
            // check and still draws.
            bool bHideImages = m_oDoc != null && m_oDoc.ColorOverrideImageOnly;
            if (bHideImages)
                pDrawParams.DrawText = false;
            // A tiling-pattern cell gets the graphics state that applies to the pattern before its
            // own commands run.
            if (m_bTilingPattern)
                g.InitialTileGraphicsState(); // Apply any gstates that should have been applied before this patterncontent.

            // Builds a GDI+ colour matrix that turns every channel into 0.3 R + 0.59 G + 0.11 B
            // and then adds fDim to each channel through the translation row. fDim is 1 − 1.33 ×
            // DimValue/255: a DimValue of 128 gives about 0.33, and 255 gives −0.33, which is
            // clamped to 0.
            if (pDrawParams.Dim)
            {
                float fDim = (pDrawParams.DimValue / 255.0f);
                fDim = 1.0f - 1.33f * fDim;
                if (fDim < 0)
                    fDim = 0;

                mColorMatrix = new float[][]{ 
                        new float[] {0.3f,0.3f,0.3f,0,0},
                        new float[] {0.59f,0.59f,0.59f,0,0},
                        new float[] { .110f,.110f,.110f,0,0}, 
                        new float[] {   0,   0,   0,1,0},
                        new float[] { fDim, fDim, fDim,0,1}};
                iaTransformDim = new ImageAttributes();
                iaTransformDim.SetColorMatrix(new ColorMatrix(mColorMatrix));
            }

            // Created once per pass from the surface, the dim attributes and the parameters; the
            // ImageDo case feeds it each image command.
            m_oLargeImageDraw = LargeImageDraw.Create(g, iaTransformDim, pDrawParams);

            int iMaxCommand = lGCommands.Count;

            // Only set on the first call for a surface and on nested content from PageContentDraw.
            // Printing uses PixelOffsetMode None and, outside print preview, NearestNeighbor even
            // for downscaled pages; the screen uses Half. It also restarts progress with this
            // list's count, so nested content restarts the shared progress.
            if (pDrawParams.Initialize)
            {
                if ((g.IsPrinting))
                {
                    g.PixelOffsetMode = PixelOffsetMode.None;
                    if (!g.IsPrintPreview)
                        mOldInterp = InterpolationMode.NearestNeighbor;
                }
                else
                {
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                }

                if (pDrawParams.NoSmoothing)
                    g.SmoothingMode = SmoothingMode.None;
                else
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                g.InterpolationMode = mOldInterp;

                ProgressInitalize(iMaxCommand, pProgressID);
                SetProgressAfter(0, true);
            }

            try
            {
                // With NoClip the surface keeps whatever clip it already has.
                if (!pDrawParams.NoClip)
                {
                    // m_rTmpClippy lives only for this call; the finally block empties it again.
                    if (!pRectangle.IsEmpty)
                        m_rTmpClippy = pRectangle;

                    RectangleF rClippy = ClipRect;
                    // Only a Page object clips to its rectangle; other content, or an empty
                    // rectangle, gets the default clip.
                    if (!rClippy.IsEmpty && (m_oDocObject is Page))
                        g.InitializeClip(rClippy);
                    else
                        g.InitializeClip();
                }

                // Set by the two clip commands and held until the next painting or Noop command,
                // which applies it after painting and resets it to None.
                ClippingEnum iClip = ClippingEnum.None;
                // The smoothing mode restored after each fill, matching what Initialize set on the
                // surface.
                SmoothingMode mSmoothMode = pDrawParams.NoSmoothing ? SmoothingMode.None : SmoothingMode.AntiAlias;
                if (m_bDisposed)
                    return false;

                // Copy of the start transform that patterns and shadings receive as their base. It
                // changes only through CGMatrix commands whose second entry is true, not through
                // every transform change.
                Matrix mMatrix = g.Transform.Clone();
                lTextSizeGCommands.Clear();

                // Batch size between progress reports. With a progress id of −1 the whole list is
                // one batch; otherwise it is a tenth of the count, at most 100 and at least 1. For
                // 5000 commands 5000/10 = 500 is not below 100, so batches stay at 100; 350
                // commands give 35; 7 commands give 0, raised to 1.
                int iProgressVal = 100;
                if (pProgressID == -1)
                    iProgressVal = iMaxCommand;
                else if (iMaxCommand / 10 < 100)
                {
                    iProgressVal = iMaxCommand / 10;
                    if (iProgressVal <= 0)
                        iProgressVal = 1;
                }

                bool bDim = pDrawParams.Dim;
                byte iDim = pDrawParams.DimValue;

                // Declared outside the try so the OutOfMemoryException handler can see which
                // command failed.
                GCommand gcmd = null;

                int iMax = 0;
                // The outer loop has no step of its own; the inner loop moves i up to iMax. With
                // 350 commands and batches of 35, iMax goes 35, 70 … 350, and progress is reported
                // after each batch.
                for (int i = 0; i < iMaxCommand; )
                {
                    iMax = Math.Min(iMax + iProgressVal, iMaxCommand);
                    // Progress records the first index of the batch about to run.
                    m_iDrawProgress = i;

                    // Several cases below step i back by one and then break, so the for step lands
                    // on the same index and the rewritten command in that slot runs again at once.
                    // Since nothing follows the switch inside the try, continue and break both
                    // move on to the next index.
                    for (; i < iMax; i++)
                    {
                        // Checked before each command, so disposing during a pass stops it at the
                        // next command; the finally block still runs.
                        if (m_bDisposed)
                            return false;

                        try
                        {
                            gcmd = lGCommands[i];

                            switch (gcmd.CommandEnum)
                            {
                                #region GSave / GRestore
                                // The pushed kind comes from the first data entry. The two wText
                                // kinds also push the text state, which the separate PopText
                                // command removes; any other value pushes nothing.
                                case GCommandEnum.PushGS:
                                    switch ((GSCloneEnum)gcmd.CommandData[0])
                                    {
                                        case GSCloneEnum.Matrix:
                                        case GSCloneEnum.Full:
                                            g.PushGS((GSCloneEnum)gcmd.CommandData[0]);
                                            break;
                                        case GSCloneEnum.MatrixwText:
                                        case GSCloneEnum.FullwText:
                                            g.PushGS((GSCloneEnum)gcmd.CommandData[0]);
                                            g.PushText();
                                            break;
                                    }
                                    break;
                                case GCommandEnum.PopGS:
                                    g.PopGS();
                                    break;
                                case GCommandEnum.PopText:
                                    g.PopText();
                                    break;
                                #endregion

                                // Clip commands only record the fill rule; the path-painting
                                // command that follows applies it.
                                case GCommandEnum.ClipNonZeroWinding:
                                    iClip = ClippingEnum.NonZeroWinding;
                                    break;
                                case GCommandEnum.ClipOddEven:
                                    iClip = ClippingEnum.OddEven;
                                    break;
                                // Applies the optional float transform from the second data entry
                                // and adds the path to the surface. When AddToGraphicsPath returns
                                // true the index steps back so this slot runs again on the next
                                // step; a command without a PDFPath just has its run-once state
                                // reset.
                                case GCommandEnum.PDFPathBuilder:
                                    PDFPath oPDFPath = gcmd.CommandData[0] as PDFPath;
                                    if (oPDFPath != null)
                                    {
                                        if (gcmd.CommandData.Length > 1)
                                            oPDFPath.Transform((float[])gcmd.CommandData[1]);
                                        if (oPDFPath.AddToGraphicsPath(g, gcmd))
                                            i--;
                                    }
                                    else
                                    {
                                        gcmd.RunOnceResets();
                                    }
                                    break;
                                // A no-paint end of path: it only applies the pending clip, then
                                // resets it.
                                case GCommandEnum.Noop:
                                    {
                                        Draw_ClipPath(g, gcmd.CommandData[0] as IPDFGraphicsPath, iClip);
                                        iClip = ClippingEnum.None;
                                        continue;
                                    }
                                case GCommandEnum.NoopRect:
                                    {
                                        Draw_ClipPath(g, (RectangleF)gcmd.CommandData[0], iClip);
                                        iClip = ClippingEnum.None;
                                        continue;
                                    }
                                // Paints before clipping, so the new clip never cuts the stroke of
                                // the path that defines it.
                                case GCommandEnum.Stroke:
                                    {
                                        if (bHideImages)
                                            continue;

                                        IPDFGraphicsPath oPath = gcmd.CommandData[0] as IPDFGraphicsPath;
                                        g.DrawPath(oPath);
                                        Draw_ClipPath(g, oPath, iClip);
                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                // The pending clip mode is reset here without calling
                                // Draw_ClipPath.
                                case GCommandEnum.StrokeLine:
                                    {
                                        if (bHideImages)
                                            continue;

                                        PDFPathStruct o = (PDFPathStruct)gcmd.CommandData[0];
                                        g.DrawLine(o.X1, o.Y1, o.X2, o.Y2);
                                        iClip = ClippingEnum.None;
                                        continue;
                                    }
                                // The clip is only applied when one is pending, as in the other
                                // rectangle cases.
                                case GCommandEnum.StrokeRect:
                                    {
                                        if (bHideImages)
                                            continue;

                                        RectangleF oRect = (RectangleF)gcmd.CommandData[0];
                                        g.DrawRectangle(oRect);
                                        if (iClip != ClippingEnum.None)
                                        {
                                            Draw_ClipPath(g, oRect, iClip);
                                            iClip = ClippingEnum.None;
                                        }
                                        continue;
                                    }
                                // Switches to the fill smoothing mode for the fill and back to the
                                // surface mode afterwards; when printing, the surface smoothing is
                                // left untouched.
                                case GCommandEnum.Fill:
                                    {
                                        if (bHideImages)
                                            continue;

                                        IPDFGraphicsPath oPath = gcmd.CommandData[0] as IPDFGraphicsPath;
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mOldSmoothing;

                                        g.FillPath(oPath);
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mSmoothMode;

                                        Draw_ClipPath(g, oPath, iClip);
                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                case GCommandEnum.FillStroke:
                                    {
                                        if (bHideImages)
                                            continue;

                                        IPDFGraphicsPath oPath = gcmd.CommandData[0] as IPDFGraphicsPath;
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mOldSmoothing;
                                        g.FillPath(oPath);
                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mSmoothMode;

                                        g.DrawPath(oPath);
                                        Draw_ClipPath(g, oPath, iClip);
                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                // Widens very thin rectangles to fSmallRectFix = 0.04 / scale (1
                                // when scale is 0); only height is checked first, and width only
                                // when height passes. With scale 2 the limit is 0.02, so a height
                                // of 0.005 becomes 0.02 and Y rises by (0.02 − 0.005)/2 = 0.0075.
                                case GCommandEnum.FillRect:
                                    {
                                        if (bHideImages)
                                            continue;

                                        RectangleF oRect = (RectangleF)gcmd.CommandData[0];

                                        float scale = GraphicUtil.GetScale(g.Transform);
                                        float fSmallRectFix = scale != 0 ? 0.04f / scale : 1f;

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mOldSmoothing;

                                        if (oRect.Height < fSmallRectFix)
                                        {
                                            oRect.Y -= (oRect.Height - fSmallRectFix) / 2;
                                            oRect.Height = fSmallRectFix;
                                        }
                                        else if (oRect.Width < fSmallRectFix)
                                        {
                                            oRect.X -= (oRect.Width - fSmallRectFix) / 2;
                                            oRect.Width = fSmallRectFix;
                                        }

                                        g.FillRectangle(oRect);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mSmoothMode;

                                        if (iClip != ClippingEnum.None)
                                        {
                                            Draw_ClipPath(g, oRect, iClip);
                                            iClip = ClippingEnum.None;
                                        }
                                    }
                                    break;
                                // Same thin-rectangle widening as FillRect, then fills and strokes
                                // the widened rectangle.
                                case GCommandEnum.FillStrokeRect:
                                    {
                                        if (bHideImages)
                                            continue;

                                        RectangleF oRect = (RectangleF)gcmd.CommandData[0];

                                        float scale = GraphicUtil.GetScale(g.Transform);
                                        float fSmallRectFix = scale != 0 ? 0.04f / scale : 1f;

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mOldSmoothing;
                                        if (oRect.Height < fSmallRectFix)
                                        {
                                            oRect.Y -= (oRect.Height - fSmallRectFix) / 2;
                                            oRect.Height = fSmallRectFix;
                                        }
                                        else if (oRect.Width < fSmallRectFix)
                                        {
                                            oRect.X -= (oRect.Width - fSmallRectFix) / 2;
                                            oRect.Width = fSmallRectFix;
                                        }

                                        g.FillRectangle(oRect);
                                        g.DrawRectangle(oRect);

                                        if (!g.IsPrinting)
                                            g.SmoothingMode = mSmoothMode;
                                        if (iClip != ClippingEnum.None)
                                        {
                                            Draw_ClipPath(g, oRect, iClip);
                                            iClip = ClippingEnum.None;
                                        }
                                    }
                                    break;
                                // Applies the current blend and opacity before the pattern paints.
                                // The pattern receives the base matrix rather than the current
                                // transform, plus the dim flag and value, so it can place and grey
                                // itself.
                                case GCommandEnum.FillPattern:
                                    {
                                        if (bHideImages)
                                            continue;

                                        g.DoTransparencyChange();

                                        IPDFGraphicsPath oPath = gcmd.CommandData[0] as IPDFGraphicsPath;
                                        APattern oAPattern = gcmd.CommandData[1] as APattern;
                                        oAPattern.FillPath(g, mMatrix, oPath, bDim, iDim);

                                        Draw_ClipPath(g, oPath, iClip);
                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                // As FillPattern, then strokes the same path with the stroke pen.
                                case GCommandEnum.FillStrokePattern:
                                    {
                                        if (bHideImages)
                                            continue;

                                        g.DoTransparencyChange();

                                        IPDFGraphicsPath oPath = gcmd.CommandData[0] as IPDFGraphicsPath;
                                        APattern oAPattern = gcmd.CommandData[1] as APattern;

                                        oAPattern.FillPath(g, mMatrix, oPath, bDim, iDim);
                                        g.DrawPath(oPath);

                                        Draw_ClipPath(g, oPath, iClip);
                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                // Widens the rectangle like FillRect, then wraps it in a new
                                // graphics path because the pattern fills paths only.
                                case GCommandEnum.FillPatternRect:
                                    {
                                        if (bHideImages)
                                            continue;

                                        g.DoTransparencyChange();

                                        RectangleF oRect = (RectangleF)gcmd.CommandData[0];
                                        APattern oAPattern = gcmd.CommandData[1] as APattern;

                                        float scale = GraphicUtil.GetScale(g.Transform);
                                        float fSmallRectFix = scale != 0 ? 0.04f / scale : 1f;

                                        if (oRect.Height < fSmallRectFix)
                                        {
                                            oRect.Y -= (oRect.Height - fSmallRectFix) / 2;
                                            oRect.Height = fSmallRectFix;
                                        }
                                        else if (oRect.Width < fSmallRectFix)
                                        {
                                            oRect.X -= (oRect.Width - fSmallRectFix) / 2;
                                            oRect.Width = fSmallRectFix;
                                        }

                                        IPDFGraphicsPath oPath = g.CreateGraphicsPath();

                                        oPath.AddRectangle(oRect);

                                        oAPattern.FillPath(g, mMatrix, oPath, bDim, iDim);

                                        if (iClip != ClippingEnum.None)
                                        {
                                            Draw_ClipPath(g, oRect, iClip);
                                            iClip = ClippingEnum.None;
                                        }

                                    }
                                    break;
                                // As FillPatternRect, then strokes the widened rectangle.
                                case GCommandEnum.FillStrokePatternRect:
                                    {
                                        if (bHideImages)
                                            continue;

                                        g.DoTransparencyChange();

                                        RectangleF oRect = (RectangleF)gcmd.CommandData[0];
                                        APattern oAPattern = gcmd.CommandData[1] as APattern;

                                        float scale = GraphicUtil.GetScale(g.Transform);
                                        float fSmallRectFix = scale != 0 ? 0.04f / scale : 1f;

                                        if (oRect.Height < fSmallRectFix)
                                        {
                                            oRect.Y -= (oRect.Height - fSmallRectFix) / 2;
                                            oRect.Height = fSmallRectFix;
                                        }
                                        else if (oRect.Width < fSmallRectFix)
                                        {
                                            oRect.X -= (oRect.Width - fSmallRectFix) / 2;
                                            oRect.Width = fSmallRectFix;
                                        }

                                        IPDFGraphicsPath oPath = g.CreateGraphicsPath();

                                        oPath.AddRectangle(oRect);

                                        oAPattern.FillPath(g, mMatrix, oPath, bDim, iDim);

                                        g.DrawRectangle(oRect);
                                        if (iClip != ClippingEnum.None)
                                        {
                                            Draw_ClipPath(g, oRect, iClip);
                                            iClip = ClippingEnum.None;
                                        }
                                    }
                                    break;
                                // A shading paints the whole current clip path; any pending clip
                                // mode is discarded.
                                case GCommandEnum.Shade:
                                    {
                                        if (bHideImages)
                                            continue;
                                        APattern oAPattern = gcmd.CommandData[0] as APattern;
                                        oAPattern.FillPath(g, mMatrix, g.ClipPath, bDim, iDim);

                                        iClip = ClippingEnum.None;
                                    }
                                    break;
                                // Inside a text object fills use AntiAlias on screen and None when
                                // printing, whatever the preference.
                                case GCommandEnum.BeginText:
                                    g.CurrentTextState.BeginText();
                                    mOldSmoothing = g.IsPrinting ? SmoothingMode.None : SmoothingMode.AntiAlias;
                                    break;

                                // Text drawn in a clipping render mode collects its outlines in
                                // the text state; they are intersected into the clip before the
                                // text object closes.
                                case GCommandEnum.EndText:
                                    if (g.CurrentTextState.m_oITextClippableStroke != null)
                                        g.ClipPathIntersect(g.CurrentTextState.m_oITextClippableStroke);

                                    g.CurrentTextState.EndText();
                                    mOldSmoothing = PreferenceKeg.FillAntialiasing ? SmoothingMode.AntiAlias : SmoothingMode.None;
                                    break;


                                // These text-state commands are kept in lTextSizeGCommands so
                                // their RunOnceResets runs after the pass; TextLeading is not
                                // kept.
                                case GCommandEnum.TextCharSpace:
                                    g.CurrentTextState.m_fCharacterSpacing = (float)gcmd.CommandData[0];
                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                case GCommandEnum.TextWordSpace:
                                    g.CurrentTextState.m_fWordSpacing = (float)gcmd.CommandData[0];
                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                case GCommandEnum.TestHorizScale:
                                    g.CurrentTextState.m_fHorizontalSpacing = (float)gcmd.CommandData[0];
                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                case GCommandEnum.TextLeading:
                                    g.CurrentTextState.m_fLeading = (float)gcmd.CommandData[0];
                                    break;
                                // The font is fetched from the document's catalog by name and
                                // object each time this runs; the size and font are set together
                                // on the text state.
                                case GCommandEnum.TextFontSizeLoad:
                                    var fontSize = (float)gcmd.CommandData[0];
                                    var fontName = gcmd.CommandData[1] as string;
                                    var font = m_oDoc.FontCatalog.GetOrLoad(m_oDocObject, fontName, false);
                                    g.CurrentTextState.m_oFont = font;
                                    g.CurrentTextState.m_fFontSize = fontSize;

                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                case GCommandEnum.TextRenderMode:
                                    g.CurrentTextState.m_iRenderMode = (int)gcmd.CommandData[0];
                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                case GCommandEnum.TextRise:
                                    g.CurrentTextState.m_fRise = (float)gcmd.CommandData[0];
                                    lTextSizeGCommands.Add(gcmd);
                                    break;
                                // PrepText works on this command with the current text state; the
                                // index then steps back so the same slot runs again on the next
                                // step.
                                case GCommandEnum.TextTj:
                                    {
                                        PDFString oText = gcmd.CommandData[0] as PDFString;

                                        PrepText(gcmd, g.CurrentTextState, oText);
                                        i--;
                                    }
                                    break;
                                case GCommandEnum.TextTJ:
                                    {
                                        PDFArray oText = gcmd.CommandData[0] as PDFArray;

                                        PrepText(gcmd, g.CurrentTextState, oText);
                                        i--;
                                    }
                                    break;

                                // Pre-parsed text items draw themselves, taking the dim flag.
                                case GCommandEnum.ShowTextCommand:
                                    {
                                        ParseCommandItemTextEdit oText = gcmd.CommandData[0] as ParseCommandItemTextEdit;
                                        oText.Draw(g, bDim);
                                    }
                                    break;
                                // Data layout: glyph array, horizontal scale, vertical scale,
                                // rise, render mode and a final extra advance. After the text
                                // matrix part, the scale and rise matrix is applied, so each x
                                // move is divided by the horizontal scale to stay in text units.
                                // Example: two glyphs with Spacing 0 and Offset 5, scale 0.5,
                                // extra 1: the second glyph moves (0 + 5) × 2 = 10 in scaled
                                // space, the total reaches 10, and the text position advances by
                                // 11.
                                case GCommandEnum.ShowTextH:
                                    {
                                        if (!pDrawParams.DrawText)
                                            continue;

                                        Matrix oOldTransform = g.Transform;
                                        Matrix oTextMatrix = null;

                                        float fTotalOffset = 0;
                                        float fAddMatrix = 0;
                                        float fAddSpacing = 0;

                                        try
                                        {
                                            // Only ShowTextChar entries are expected here;
                                            // ShowTextV reads ShowTextCharVertical entries.
                                            ShowTextChar[] txtChars = gcmd.CommandData[0] as ShowTextChar[];

                                            float fHSpace = (float)gcmd.CommandData[1];
                                            float fVSpace = (float)gcmd.CommandData[2];
                                            float fRise = (float)gcmd.CommandData[3];
                                            int iMode = (int)gcmd.CommandData[4];
                                            fAddMatrix = (float)gcmd.CommandData[5];

                                            g.MultiplyTransform(g.CurrentTextState.m_mTransformPortion);

                                            oTextMatrix = new Matrix(fHSpace, 0, 0, fVSpace, 0, fRise);
                                            g.MultiplyTransform(oTextMatrix);

                                            float fHorizScaleInv = 1.0f / fHSpace;
                                            for (int j = 0; j < txtChars.Length; j++)
                                            {
                                                ShowTextChar sChar = txtChars[j];

                                                // The previous glyph's Offset is added to this
                                                // glyph's Spacing, so each Offset moves the glyph
                                                // after it.
                                                g.TranslateTransform((sChar.Spacing + fAddSpacing) * fHorizScaleInv, 0);
                                                fTotalOffset += sChar.Spacing;

                                                // fTotalOffset passed to the glyph includes this
                                                // glyph's Spacing but not its Offset.
                                                IGlyphDrawable gChar = sChar.Glyph as IGlyphDrawable;
                                                if (gChar != null)
                                                    gChar.Draw(g, fTotalOffset, oTextMatrix, iMode, bDim);

                                                fAddSpacing = sChar.Offset;
                                                fTotalOffset += fAddSpacing;
                                            }
                                        }
                                        finally
                                        {
                                            // Runs even if a glyph throws, so the transform is
                                            // always put back and the text position still advances
                                            // by the total reached so far plus the extra advance.
                                            g.Transform = oOldTransform;
                                            if (oTextMatrix != null)
                                                oTextMatrix.Dispose();
                                            oOldTransform.Dispose();

                                            fTotalOffset += fAddMatrix;

                                            g.CurrentTextState.TextTranslate(fTotalOffset, 0);
                                        }
                                    }
                                    break;
                                // Moves the text position without drawing, by the single x amount
                                // stored with the command.
                                case GCommandEnum.SkipTextH:
                                    g.CurrentTextState.TextTranslate((float)gcmd.CommandData[0], 0);
                                    break;

                                // Same data layout as ShowTextH with vertical entries. Each glyph
                                // moves the graphics by Spacing and the text position by Spacing ×
                                // vertical scale; for example Spacing −10 with scale 0.8 moves the
                                // drawing −10 and the text position −8. The glyph matrix adds the
                                // scaled offsets and rise, and is undone after the glyph by
                                // multiplying with its inverse.
                                case GCommandEnum.ShowTextV:
                                    {
                                        if (!pDrawParams.DrawText)
                                            continue;

                                        Matrix oOldTransform = g.Transform;
                                        Matrix oTextMatrix = null;

                                        ShowTextCharVertical[] txtChars = gcmd.CommandData[0] as ShowTextCharVertical[];
                                        float fHSpace = (float)gcmd.CommandData[1];
                                        float fVSpace = (float)gcmd.CommandData[2];
                                        float fRise = (float)gcmd.CommandData[3];
                                        int iMode = (int)gcmd.CommandData[4];
                                        float fAddMatrix = (float)gcmd.CommandData[5];

                                        // The transform is restored in finally, but an exception
                                        // still leaves the text position partly advanced.
                                        try
                                        {
                                        g.MultiplyTransform(g.CurrentTextState.m_mTransformPortion);

                                        for (int j = 0; j < txtChars.Length; j++)
                                        {
                                            ShowTextCharVertical sChar = txtChars[j];

                                            g.TranslateTransform(0f, sChar.Spacing);

                                            g.CurrentTextState.TextTranslate(0f, sChar.Spacing * fVSpace);

                                            oTextMatrix = new Matrix(fHSpace, 0, 0, fVSpace, sChar.OffsetX * fHSpace, fRise + sChar.OffsetY * fVSpace);
                                            g.MultiplyTransform(oTextMatrix);

                                            IGlyphDrawable gNChar = sChar.Glyph as IGlyphDrawable;
                                            if (gNChar != null)
                                                gNChar.Draw(g, 0f, oTextMatrix, iMode, bDim);

                                            oTextMatrix.Invert();
                                            g.MultiplyTransform(oTextMatrix);
                                            oTextMatrix.Dispose();

                                            g.TranslateTransform(0f, sChar.Displacement);

                                            g.CurrentTextState.TextTranslate(0f, sChar.Displacement * fVSpace);

                                        }

                                        }
                                        finally
                                        {
                                            g.Transform = oOldTransform;
                                            oOldTransform.Dispose();
                                        }


                                        // The extra advance is outside the finally block, so it
                                        // only applies when every glyph drew.
                                        g.CurrentTextState.TextTranslate(0, fAddMatrix);
                                    }
                                    break;

                                // The first run decodes the inline image, stores the drawable in
                                // the first data entry and turns the command into PutADrawImage,
                                // or PutADrawImagePattern for a colour image mask under a pattern;
                                // the index then steps back so it draws at once. Later passes skip
                                // decoding. A null drawable turns the slot into DroppedCommand.
                                case GCommandEnum.ImageBI:
                                case GCommandEnum.ImageBIPattern:
                                    {
                                        using (PDFInlineImage oInlineImage = new PDFInlineImage(m_oPage, m_oDocObject, gcmd.CommandData[0] as PDFInlineImageData))
                                        {
                                            RectangleF rImageRect = (RectangleF)gcmd.CommandData[1];

                                            ADrawImage oDrawImg = oInlineImage.GetImage(true, false, null);
                                            if (oDrawImg != null)
                                            {
                                                if (oInlineImage.ImageMask)
                                                    oDrawImg.InitalizeImageMask(false);
                                                gcmd.CommandData[0] = oDrawImg;

                                                // Transparency is recorded on the page only once for
                                                // this content, the first time an inline image has
                                                // it.
                                                if (!m_bHasTransparency && oInlineImage.HasTransparencyInline())
                                                    m_oPage.HasTransparency = m_bHasTransparency = true;

                                                switch (gcmd.CommandEnum)
                                                {
                                                    case GCommandEnum.ImageBI:
                                                        gcmd.CommandEnum = GCommandEnum.PutADrawImage;
                                                        // The optional float point transform sits at index 2
                                                        // for ImageBI and index 3 for ImageBIPattern.
                                                        if (gcmd.CommandData.Length > 2)
                                                            oDrawImg.TransformPoints((float[])gcmd.CommandData[2]);
                                                        break;
                                                    case GCommandEnum.ImageBIPattern:
                                                        gcmd.CommandEnum = oDrawImg.IsImageMaskColor ? GCommandEnum.PutADrawImagePattern : GCommandEnum.PutADrawImage;
                                                        if (gcmd.CommandData.Length > 3)
                                                            oDrawImg.TransformPoints((float[])gcmd.CommandData[3]);
                                                        break;
                                                }

                                                if (m_oPage != null)
                                                {
                                                    // Only these two drawable kinds add their rectangle
                                                    // to the page's image area; every drawable goes into
                                                    // the page cache.
                                                    if (oDrawImg is DrawImageNormal2 || oDrawImg is DrawImageLarge2)
                                                    {
                                                        m_oPage.ImageData.AddArea(rImageRect);
                                                    }

                                                    m_oPage.AddToCache(oDrawImg, rImageRect);
                                                }
                                                i--;
                                            }
                                            else
                                            {
                                                // Just drop bad inline images.
                                                gcmd.CommandEnum = GCommandEnum.DroppedCommand;
                                            }
                                        }
                                    }
                                    break;
                                // A drawable cached on the stream is cloned for each reference.
                                // Without one the stream is decoded; non-mask results are cached
                                // on the stream for the next reference, while masks are set up on
                                // each decode and on the first draw look at whether the mask
                                // colour changes in later commands.
                                case GCommandEnum.ImageDo:
                                case GCommandEnum.ImageDoPattern:
                                    {
                                        PDFStream oStream = gcmd.CommandData[0] as PDFStream;
                                        ADrawImage oDrawImg = oStream.CachedObj as ADrawImage;
                                        RectangleF rImageRect = (RectangleF)gcmd.CommandData[1];
                                        oStream.IsCachedObject = false;

                                        if (oDrawImg != null)
                                        {
                                            oDrawImg = oDrawImg.Clone() as ADrawImage; //Need to clone the image object each time it is referenced.
                                        }

                                        // Each image command is shown to the large-image helper
                                        // before the drawable is built.
                                        if (m_oLargeImageDraw != null)
                                            m_oLargeImageDraw.SetImageDoDrawMatrix(gcmd);

                                        if (oDrawImg == null)
                                        {
                                            PDFImage oImage = new PDFImage(m_oPage, m_oDocObject, oStream);
                                            oDrawImg = oImage.GetImage(true, true, this);
                                            if (oDrawImg != null)
                                            {
                                                if (oImage.ImageMask)
                                                    oDrawImg.InitalizeImageMask(pDrawParams.FirstDraw && DoesImageMaskColorChange(i, lGCommands));
                                                else
                                                    oStream.CachedObj = oDrawImg;

                                                // When streams are released, the stream and the
                                                // image's mask resource are tracked by the page.
                                                if (ReleaseImageStreams && m_oPage != null)
                                                {
                                                    m_oPage.AddToIDCache(oStream);
                                                    oImage.AddResourceMask(m_oPage);
                                                }

                                                if (oImage.HasTransparencyNotIL(oDrawImg))
                                                {
                                                    if (m_oLargeImageDraw != null)
                                                        m_oLargeImageDraw.SMasked = true;

                                                    m_bHasTransparency = true;
                                                    if (m_oPage != null)
                                                        m_oPage.HasTransparency = true;
                                                }
                                            }

                                            // Called whether decoding succeeded or not.
                                            oImage.Release();
                                        }

                                        if (oDrawImg != null)
                                        {
                                            LargeImageDraw.RunAndUpdate(m_oLargeImageDraw, gcmd, oDrawImg);

                                            if (m_oPage != null)
                                            {
                                                if (oDrawImg is DrawImageNormal2 || oDrawImg is DrawImageLarge2)
                                                {
                                                    m_oPage.ImageData.AddArea(rImageRect);
                                                }

                                                m_oPage.AddToCache(oDrawImg, rImageRect);
                                            }
                                            // When the large-image helper reports success the
                                            // command is done; otherwise the index steps back and
                                            // this slot runs again on the next step.
                                            if (m_oLargeImageDraw != null && m_oLargeImageDraw.Success)
                                                continue;
                                            i--;
                                        }
                                        else
                                        {
                                            // A stream that yields no drawable is dropped and not
                                            // tried again on later passes.
                                            gcmd.CommandEnum = GCommandEnum.DroppedCommand;
                                        }
                                    }
                                    break;
                                // Interpolating images switch to HighQualityBicubic for their own
                                // draw only. A colour image mask takes the current fill colour,
                                // and dimming passes the colour-matrix attributes and dim value.
                                case GCommandEnum.PutADrawImage:
                                    {
                                        ADrawImage oDrawImg = gcmd.CommandData[0] as ADrawImage;

                                        if (oDrawImg.Interpolate)
                                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                        if (oDrawImg.IsImageMaskColor)
                                            oDrawImg.SetImageMaskColor(g.FillColor, g.IsPrinting);
                                        if (bDim)
                                            g.DrawImage(oDrawImg, iaTransformDim, iDim);
                                        else
                                            g.DrawImage(oDrawImg);
                                        
                                        if (oDrawImg.Interpolate) //Performance Improvement...don't need to set to current interpolation mode each time, just when needed.
                                            g.InterpolationMode = mOldInterp;
                                    }
                                    break;
                                // Paints a pattern through a colour image mask: a layer the size
                                // of the image bounds is created, the pattern is filled into it,
                                // the image is applied as its mask, and the layer is flattened
                                // onto the surface. If no layer can be made nothing is drawn.
                                case GCommandEnum.PutADrawImagePattern:
                                    {
                                        if (bHideImages)
                                            continue;

                                        ADrawImage oDrawImg = gcmd.CommandData[0] as ADrawImage;
                                        if (oDrawImg.Interpolate)
                                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                        g.DoTransparencyChange();
                                        APattern oAPattern = gcmd.CommandData[2] as APattern;

                                        IPDFGraphicsPath oPath = oDrawImg.GetPath(g);
                                        RectangleF oRect = oPath.GetBounds();
                                        APDFGraphics gImage = g.NewGraphicsLayer(oRect, m_oPage, false);
                                        if (gImage != null)
                                        {
                                            //We need to find the currentpoint within the patterns coordinate system, we do this by finding the current offset of the g2 relative to the g1 plane.
                                            System.Drawing.PointF pCurrentPoint = PointF.Empty;

                                            // The pattern offset is the page-space current point
                                            // of the surface minus that of the layer. Example:
                                            // surface offset (100, 200) at scale 2 gives (50,
                                            // 100); layer offset (20, 40) at scale 2 gives (10,
                                            // 20); the offset becomes (40, 80).
                                            float tempx, tempy;
                                            DradeZa.Util.GraphicUtil.GetScaleXY(g.Transform.Elements, out tempx, out tempy);
                                            pCurrentPoint = new PointF(g.Transform.OffsetX / tempx, g.Transform.OffsetY / tempy);
                                            DradeZa.Util.GraphicUtil.GetScaleXY(gImage.Transform.Elements, out tempx, out tempy);
                                            oAPattern.Offset = new PointF(pCurrentPoint.X - gImage.Transform.OffsetX / tempx, pCurrentPoint.Y - gImage.Transform.OffsetY / tempy);

                                            // clip to colorspace path, apply transform & clip
                                            oAPattern.FillPath(gImage, mMatrix, oPath, bDim, iDim);

                                            // mask to imagemask
                                            if (oDrawImg.IsImageMaskColor)
                                                oDrawImg.SetLayerMaskColor();
                                            gImage.DrawMask(oDrawImg);

                                            g.FlatenLayer(gImage, oRect);
                                            oPath.Dispose();
                                            gImage.Dispose(true);
                                            if (oDrawImg.Interpolate)
                                                g.InterpolationMode = mOldInterp;
                                            continue;
                                        }
                                        else
                                        {
                                            oPath.Dispose();
                                            iClip = ClippingEnum.None;
                                        }

                                        //Performance Improvement...don't need to set to current interpolation mode each time, just when needed.
                                        if (oDrawImg.Interpolate)
                                            g.InterpolationMode = mOldInterp;
                                    }
                                    break;
                                // Each _R variant records the current value in oRestore and then
                                // runs the plain command through goto case.
                                case GCommandEnum.LineWidth_R:
                                    oRestore.LineWidth = g.LineWidth;
                                    goto case GCommandEnum.LineWidth;
                                case GCommandEnum.LineWidth:
                                    {
                                        // Overprint state is pushed each time a width is set. For
                                        // GDI buffered surfaces the width is raised to a minimum
                                        // of 0.04 / scale for non-custom dashes and 1 / scale for
                                        // custom dashes, or 1 when scale is 0; at scale 4 these
                                        // are 0.01 and 0.25.
                                        float fLineWidth = bLineWidth ? (float)gcmd.CommandData[0] : 0.1f;
                                        g.PushOverPrint();

                                        if (g.DashStyle != PDFDashStyle.Custom)
                                        {
                                            if (g is PDFGraphicsGDIBuffered)
                                            {
                                                float scale = GraphicUtil.GetScale(g.TransformElements);
                                                float fSmallLineFix = scale != 0 ? 0.04f / scale : 1f;

                                                if (fLineWidth < fSmallLineFix)
                                                    fLineWidth = fSmallLineFix;
                                            }
                                            g.LineWidth = fLineWidth;
                                        }
                                        else
                                        {
                                            if (g is PDFGraphicsGDIBuffered)
                                            {
                                                float scale = GraphicUtil.GetScale(g.TransformElements);
                                                float fSmallLineFix = scale != 0 ? 1 / scale : 1f;
                                                if (fLineWidth < fSmallLineFix)
                                                    fLineWidth = fSmallLineFix;
                                            }

                                            // Custom dash entries are stored divided by the line
                                            // width, so a width change rescales them: each entry
                                            // is multiplied by the old width and divided by the
                                            // new one. An entry of 2 at old width 3 is 6 units
                                            // long, and at new width 1.5 becomes 4. A zero width
                                            // skips its step.
                                            float fLineWidthOld = g.LineWidth;
                                            g.LineWidth = fLineWidth;
                                            {
                                                float[] fDashInfo = g.DashPattern;
                                                for (int j = 0; j < fDashInfo.Length; j++)
                                                {
                                                    if (fLineWidthOld != 0)
                                                        fDashInfo[j] = fDashInfo[j] * fLineWidthOld;

                                                    if (fLineWidth != 0)
                                                        fDashInfo[j] = fDashInfo[j] / fLineWidth;
                                                }
                                                g.DashPattern = fDashInfo;
                                            }
                                        }
                                    }
                                    break;
                                case GCommandEnum.LineCap_R:
                                    oRestore.LineCap = g.LineCap;
                                    goto case GCommandEnum.LineCap;
                                case GCommandEnum.LineCap:
                                    g.LineCap = (PDFLineCap)gcmd.CommandData[0];
                                    break;
                                case GCommandEnum.LineJoin_R:
                                    oRestore.LineJoin = g.LineJoin;
                                    goto case GCommandEnum.LineJoin;
                                case GCommandEnum.LineJoin:
                                    g.LineJoin = (PDFLineJoin)gcmd.CommandData[0];
                                    break;
                                case GCommandEnum.MiterLimit_R:
                                    oRestore.MiterLimit = g.MiterLimit;
                                    goto case GCommandEnum.MiterLimit;
                                case GCommandEnum.MiterLimit:
                                    g.MiterLimit = (float)gcmd.CommandData[0];
                                    break;
                                // Skipped completely when the start scale is at or below 0.225. An
                                // empty array pushes the current dash for later restore and
                                // switches to solid lines.
                                case GCommandEnum.DashPattern:
                                    {
                                        if (g.InitialScale <= 0.225f)
                                            continue;

                                        PDFArray dashArray = gcmd.CommandData[0] as PDFArray;
                                        float dashPhase = (float)gcmd.CommandData[1];

                                        if (dashArray.Length == 0)
                                        {
                                            g.PushRestoreDashPattern();
                                            g.DashStyle = PDFDashStyle.Solid;

                                            continue;
                                        }

                                        // On GDI buffered surfaces a width below 1 / scale is
                                        // pushed for restore and raised to it before the dashes
                                        // are scaled.
                                        if (g is PDFGraphicsGDIBuffered)
                                        {
                                            float scale = GraphicUtil.GetScale(g.TransformElements);
                                            float fSmallLineFix = scale != 0 ? 1 / scale : 1f;

                                            if (g.LineWidth < fSmallLineFix)
                                            {
                                                g.PushRestoreLineWidth();
                                                g.LineWidth = fSmallLineFix;
                                            }
                                        }

                                        // Must adjust for dash length based on linewidth after this shouldn't be changed
                                        int iArrayLength = dashArray.Length;
                                        iArrayLength -= iArrayLength % 2; // Must be an even length

                                        // An odd array loses its last entry, so [3, 2, 1] becomes
                                        // [3, 2]. Entries and phase are divided by the line width:
                                        // width 2 turns [6, 4] into [3, 2] and a phase of 4 into
                                        // 2. A zero width keeps raw values.
                                        float[] fArray = new float[iArrayLength];

                                        float fLineWidth = g.LineWidth;
                                        if (fLineWidth != 0)
                                        {
                                            for (int j = 0; j < iArrayLength; j++)
                                            {
                                                fArray[j] = ((dashArray[j] as PDFNumber).ValueFloat) / fLineWidth;
                                            }
                                            dashPhase = dashPhase / fLineWidth;
                                        }
                                        else
                                        {
                                            for (int j = 0; j < iArrayLength; j++)
                                            {
                                                fArray[j] = ((dashArray[j] as PDFNumber).ValueFloat);
                                            }
                                        }

                                        g.DashPattern = fArray;

                                        // Printing always starts the dash at phase zero.
                                        float fDashPhase = g.IsPrinting ? 0 : dashPhase;
                                        g.DashOffset = fDashPhase;
                                    }
                                    break;
                                // On its first run a six-float array becomes a Matrix stored back
                                // in the command, so later passes reuse it. The second data entry
                                // decides whether the pattern base matrix takes the same change.
                                case GCommandEnum.CGMatrix:
                                    {
                                        Matrix oMatrix;
                                        object pObject = gcmd.CommandData[0];
                                        if (pObject is Matrix)
                                        {
                                            oMatrix = pObject as Matrix;
                                        }
                                        else
                                        {
                                            float[] fArray = (float[])pObject;
                                            oMatrix = new Matrix(fArray[0], fArray[1], fArray[2], fArray[3], fArray[4], fArray[5]);
                                            gcmd.CommandData[0] = oMatrix;
                                        }
                                        g.PDFMultiplyTransform(oMatrix);

                                        if ((bool)gcmd.CommandData[1] == true)
                                            mMatrix.Multiply(oMatrix);
                                    }
                                    break;
                                // Replaces the text matrix on the current text state.
                                case GCommandEnum.TextMatrix:
                                    g.CurrentTextState.TextMatrix(gcmd.CommandData[0] as Matrix);
                                    break;

                                case GCommandEnum.TextMatrixCommand:
                                    {
                                        ParseCommandItemTextMatrix oText = gcmd.CommandData[0] as ParseCommandItemTextMatrix;
                                        g.CurrentTextState.TextMatrix(oText.Matrix);
                                    }
                                    break;
                                case GCommandEnum.TextTranslate:
                                    {
                                        float x = (float)gcmd.CommandData[0];
                                        float y = (float)gcmd.CommandData[1];
                                        g.CurrentTextState.TextTranslate(x, y);
                                    }
                                    break;

                                case GCommandEnum.TextNewLine:
                                    {
                                        float x = (float)gcmd.CommandData[0];
                                        float y = (float)gcmd.CommandData[1];
                                        g.CurrentTextState.TextNewLine(x, y);
                                    }
                                    break;

                                case GCommandEnum.TextNewLineCommand:
                                    {
                                        ParseCommandItemTextNewline oText = gcmd.CommandData[0] as ParseCommandItemTextNewline;
                                        g.CurrentTextState.TextNewLine(oText.XOffset, oText.YOffset);
                                    }
                                    break;

                                // Starts a new line using the leading last set by TextLeading in
                                // this text state.
                                case GCommandEnum.TextNewLineLeading:
                                    g.CurrentTextState.TextNewLine(0, g.CurrentTextState.m_fLeading);
                                    break;
                                // The override table is looked up with the exact stored colour
                                // before dimming. Dimming takes the weighted grey ic and maps it
                                // with (ic × dim >> 8) + 255 − dim, dropping alpha to opaque. With
                                // dim 128, black gives 127 and white gives 254; with dim 0 every
                                // colour becomes 255.
                                case GCommandEnum.StrokeColor_R:
                                    oRestore.StrokeColor = g.StrokeColor;
                                    goto case GCommandEnum.StrokeColor;
                                case GCommandEnum.StrokeColor:
                                    Color oStroke = (Color)gcmd.CommandData[0];

                                    Color oColorOverride;
                                    if (bColorOverride && m_oDoc.ColorOverride.TryGetValue(oStroke, out oColorOverride))
                                        oStroke = oColorOverride;

                                    if (bDim)
                                    {
                                        int ic = (int)(oStroke.R * .3f + oStroke.G * .59f + oStroke.B * .11f);
                                        int it = ((ic * iDim >> 8) + 255 - iDim);
                                        oStroke = Color.FromArgb(it, it, it);
                                    }

                                    g.StrokeColor = oStroke;
                                    break;
                                // Same override and dimming steps as StrokeColor, applied to the
                                // fill colour.
                                case GCommandEnum.FillColor_R:
                                    oRestore.FillColor = g.FillColor;
                                    goto case GCommandEnum.FillColor;
                                case GCommandEnum.FillColor:
                                    Color oFill = (Color)gcmd.CommandData[0];

                                    Color oColorOverrideFill;
                                    if (bColorOverride && m_oDoc.ColorOverride.TryGetValue(oFill, out oColorOverrideFill))
                                        oFill = oColorOverrideFill;

                                    if (bDim)
                                    {
                                        int ic = (int)(oFill.R * .3f + oFill.G * .59f + oFill.B * .11f);
                                        int it = ((ic * iDim >> 8) + 255 - iDim);
                                        oFill = Color.FromArgb(it, it, it);
                                    }

                                    g.FillColor = oFill;
                                    break;
                                // Nested content is drawn by calling Draw on it with a cloned
                                // parameter set that re-initialises the surface and progress and
                                // is not a first draw. Content with a transparency group gets its
                                // own layer of its clip rectangle, flattened back afterwards; if
                                // no layer can be made it is drawn straight on the surface. Header
                                // or footer content is skipped when HideHeaderFooter is set.
                                case GCommandEnum.PageContentDraw:
                                    PDFContent oContent = gcmd.CommandData[0] as PDFContent;
                                    DrawParams oDrawParams = (DrawParams)pDrawParams.Clone();

                                    oDrawParams.Initialize = true;
                                    oDrawParams.FirstDraw = false;

                                    if (oContent.m_bFormGroupTransparency && (!pDrawParams.HideHeaderFooter || !oContent.IsHeaderFooter()))
                                    {
                                        APDFGraphics gLayer = g.NewGraphicsLayer(oContent.ClipRect, m_oPage, false);
                                        if (gLayer != null)
                                        {
                                            oContent.Draw(gLayer, RectangleF.Empty, pProgressID, oDrawParams);
                                            g.FlatenLayer(gLayer, oContent.ClipRect);

                                            gLayer.Dispose(true);
                                            continue;
                                        }
                                    }

                                    if (!pDrawParams.HideHeaderFooter || !oContent.IsHeaderFooter())
                                        oContent.Draw(g, RectangleF.Empty, pProgressID, oDrawParams);
                                    break;
                                // Each blend or opacity change is pushed to the surface straight
                                // away.
                                case GCommandEnum.BlendMode:
                                    g.BlendMode = (Mirilix.Utilities.Redline.BlendModeEnum)gcmd.CommandData[0];
                                    g.DoTransparencyChange();
                                    break;
                                case GCommandEnum.TransparentStroke:
                                    g.StrokeOpacity = (byte)((int)gcmd.CommandData[0]);
                                    g.DoTransparencyChange();
                                    break;
                                case GCommandEnum.TransparentFill:
                                    g.FillOpacity = (byte)((int)gcmd.CommandData[0]);
                                    g.DoTransparencyChange();
                                    break;
                                // The first run replaces the mask dictionary with a
                                // PDFContentSMask built from the current transform, becomes
                                // ApplySMask, and steps back to apply it at once. Later passes
                                // reuse the mask built on the first pass.
                                case GCommandEnum.BuildSMask:
                                    PDFDictionary oSMask = gcmd.CommandData[0] as PDFDictionary;

                                    if (oSMask != null)
                                    {
                                        gcmd.CommandEnum = GCommandEnum.ApplySMask;

                                        gcmd.CommandData[0] = new PDFContentSMask(m_oDoc, m_oDocObject, g.TransformElements, oSMask, m_bReleaseStream);
                                        i--;
                                        continue;
                                    }
                                    else
                                        gcmd.CommandEnum = GCommandEnum.DroppedCommand;
                                    break;
                                case GCommandEnum.ApplySMask:
                                    PDFContentSMask oMask = gcmd.CommandData[0] as PDFContentSMask;

                                    if (oMask != null)
                                    {
                                        g.ApplySMask(oMask, m_oPage);
                                    }
                                    else
                                        gcmd.CommandEnum = GCommandEnum.DroppedCommand;
                                    break;
                                case GCommandEnum.ClearSMask:
                                    g.ClearSMask();
                                    break;
                                // The surface always gets the full stack of open groups, so nested
                                // groups are all taken into account.
                                case GCommandEnum.OptionalContentBegin:
                                    alOCGroups.Add(gcmd.CommandData[0] as OptionalContent.IOCGroup);
                                    g.UpdateOCGroups(alOCGroups);
                                    break;
                                // An end with no open group leaves the stack empty and still
                                // updates the surface.
                                case GCommandEnum.OptionalContentEnd:
                                    if (alOCGroups.Count > 0)
                                        alOCGroups.RemoveAt(alOCGroups.Count - 1);

                                    g.UpdateOCGroups(alOCGroups);
                                    break;
                                // Writes back only the values recorded since the last
                                // RecoverState, then lowers all flags. A second _R of the same
                                // kind before a recover replaces the first record: width 1 set to
                                // 2, then recorded as 2 and set to 3, recovers to 2.
                                case GCommandEnum.RecoverState:
                                    if (oRestore.IsLineWidthSet)
                                        g.LineWidth = oRestore.LineWidth;
                                    if (oRestore.IsLineCapSet)
                                        g.LineCap = oRestore.LineCap;
                                    if (oRestore.IsLineJoinSet)
                                        g.LineJoin = oRestore.LineJoin;
                                    if (oRestore.IsMiterLimitSet)
                                        g.MiterLimit = oRestore.MiterLimit;
                                    if (oRestore.IsStrokeColorSet)
                                        g.StrokeColor = oRestore.StrokeColor;
                                    if (oRestore.IsFillColorSet)
                                        g.FillColor = oRestore.FillColor;

                                    oRestore.Clear();
                                    break;
                                // Dropped slots stay in the list and are passed over on every
                                // pass.
                                case GCommandEnum.DroppedCommand:
                                    // This means we are ignoring this command
                                    continue;
                                default:
                                    break;
                            }
                        }
                        catch (ThreadAbortException e)
                        {
                            // A thread abort is passed on rather than reported like other
                            // failures.
                            throw e;
                        }
                        catch (OutOfMemoryException e)
                        {
                            // Running out of memory on stroke commands or StrokeColor is ignored
                            // and the loop moves on. For any other command the error is reported,
                            // the index steps back once per Draw call so that command is retried,
                            // and the garbage collector is run before the next step.
                            switch (gcmd.CommandEnum)
                            {
                                case GCommandEnum.Stroke:
                                case GCommandEnum.StrokeLine:
                                case GCommandEnum.StrokeRect:
                                case GCommandEnum.FillStroke:
                                case GCommandEnum.FillStrokePattern:
                                case GCommandEnum.FillStrokeRect:
                                case GCommandEnum.FillStrokePatternRect:
                                case GCommandEnum.StrokeColor:
                                    break;
                                default:
                                    PDFUtil.Report.Err(e);
                                    if (!pRetry)
                                    {
                                        i--;
                                        pRetry = true;
                                    }
                                    System.GC.WaitForPendingFinalizers();
                                    System.GC.Collect();
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // Any other failure is reported and only that command is skipped; the
                            // pass goes on.
                            PDFUtil.Report.Err(e);
                        }
                    }

                    // Reported after each batch with the index reached.
                    SetProgressAfter(i, false);
                }
            }
            finally
            {
                // Runs on every exit, including early returns for disposal, so the temporary clip
                // and progress never outlast the pass.
                m_rTmpClippy = RectangleF.Empty;
                ProgressReset();
            }

            if (m_bDisposed)
                return false;

            // Reached only after a full pass; the surface is left with Normal blending for
            // whatever draws next.
            g.BlendMode = Mirilix.Utilities.Redline.BlendModeEnum.Normal;

            // Resets the run-once state of every text-state command recorded in this pass.
            if (lTextSizeGCommands.Count > 0)
            {
                foreach (GCommand gc in lTextSizeGCommands)
                    gc.RunOnceResets();
            }

            return true;
        }
        #endregion
    }
}
