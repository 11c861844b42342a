/*
 * Draws vector commands onto a GDI+ Graphics surface that is passed in at construction, by
 * overriding the ATSChannel callbacks. Move, line, curve and rectangle commands flip Y through
 * CommandState.TranslateY and add to the state's GraphicsGraphicsPath. Stroke or Fill then draws
 * that path and replaces it with an empty one. Color, alpha, pen and gradient setters change the
 * state's StrokePen and FillBrush, which later draw calls read. Text is either added as outlines
 * to TextGraphicsPath and filled at TextEnd, or drawn at once with DrawString at MoveToText.
 */
namespace Mirilix.Utilities.Stamp
{
    using System;
    using Mirilix.Brewery.V1;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// Holds one Graphics target for its whole life, while all per-drawing state lives in the
    /// CommandState passed to each call, so one channel can serve several states.
    /// </summary>
    public class TSGDIChannel : ATSChannel
    {
        /// <summary>
        /// Shared by every instance and built on the first CreateFont call with a non-null name. It
        /// maps each accepted font key to the case number used in CreateFont's switch.
        /// </summary>
        private static Dictionary<string, int> fontNameIndexes;

        /// <summary>
        /// Every draw call writes here. The channel never disposes this object; the caller who
        /// supplied it owns it.
        /// </summary>
        private Graphics awc;

        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Constructor[@name="Constructor"]/*'/>
        public TSGDIChannel(Graphics pGraphics)
        {
            // These hints are set on the caller's Graphics object itself, so they stay in effect
            // there after the channel is done with it.
            awc = pGraphics;
            awc.TextRenderingHint = TextRenderingHint.AntiAlias;
            awc.SmoothingMode     = SmoothingMode.HighQuality;
            awc.InterpolationMode = InterpolationMode.HighQualityBicubic;    
        }

        /// <summary>
        /// Builds a Font in two steps: the name is looked up in fontNameIndexes, then the switch
        /// picks a family string and a style. A null name, or one not in the table, keeps the
        /// initial family string and FontStyle.Regular, and the size is used in every case.
        /// </summary>
        private Font CreateFont(string pFontName, double pFontSize)
        {
            string text = ᑝ.ᐁ("");
            float emSize = (float) pFontSize;
            FontStyle regular = FontStyle.Regular;
            string fontName = pFontName;
            if (fontName != null)
            {
                if (fontNameIndexes == null)
                {
                    // The capacity of 14 matches the 14 keys added below. Add throws on a
                    // duplicate key, so each key must stay distinct.
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                    dictionary.Add(ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛ"), 0);
                    dictionary.Add(ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒖᒫᓘᓕᓍ"), 1);
                    dictionary.Add(ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒖᒸᓋᓕᓒᓚᓞᓎ"), 2);
                    dictionary.Add(ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒖᒫᓘᓕᓍᒸᓋᓕᓒᓚᓞᓎ"), 3);
                    dictionary.Add(ᑝ.ᐁ("ᒱᓎᓕᓟᓎᓝᓒᓌᓊ"), 4);
                    dictionary.Add(ᑝ.ᐁ("ᒱᓎᓕᓟᓎᓝᓒᓌᓊᒖᒫᓘᓕᓍ"), 5);
                    dictionary.Add(ᑝ.ᐁ("ᒱᓎᓕᓟᓎᓝᓒᓌᓊᒖᒸᓋᓕᓒᓚᓞᓎ"), 6);
                    dictionary.Add(ᑝ.ᐁ("ᒱᓎᓕᓟᓎᓝᓒᓌᓊᒖᒫᓘᓕᓍᒸᓋᓕᓒᓚᓞᓎ"), 7);
                    dictionary.Add(ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒖᒻᓘᓖᓊᓗ"), 8);
                    dictionary.Add(ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒖᒫᓘᓕᓍ"), 9);
                    dictionary.Add(ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒖᒲᓝᓊᓕᓒᓌ"), 10);
                    dictionary.Add(ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒖᒫᓘᓕᓍᒲᓝᓊᓕᓒᓌ"), 11);
                    dictionary.Add(ᑝ.ᐁ("ᒼᓢᓖᓋᓘᓕ"), 12);
                    dictionary.Add(ᑝ.ᐁ("ᓃᓊᓙᓏᒭᓒᓗᓐᒫᓊᓝᓜ"), 13);
                    fontNameIndexes = dictionary;
                }
                int fontIndex;
                // The dictionary uses the default string comparer, so the lookup is ordinal and
                // case-sensitive, and a key differing only in case falls through to the default
                // font.
                if (fontNameIndexes.TryGetValue(fontName, out fontIndex))
                {
                    // Cases 0-3, 4-7 and 8-11 each share one family and step through Regular,
                    // Bold, Italic and Bold|Italic in that order. Cases 12 and 13 set only the
                    // family.
                    switch (fontIndex)
                    {
                        case 0:
                            text = ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒉᒷᓎᓠ");
                            regular = FontStyle.Regular;
                            break;

                        case 1:
                            text = ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒉᒷᓎᓠ");
                            regular = FontStyle.Bold;
                            break;

                        case 2:
                            text = ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒉᒷᓎᓠ");
                            regular = FontStyle.Italic;
                            break;

                        case 3:
                            text = ᑝ.ᐁ("ᒬᓘᓞᓛᓒᓎᓛᒉᒷᓎᓠ");
                            regular = FontStyle.Bold | FontStyle.Italic;
                            break;

                        case 4:
                            text = ᑝ.ᐁ("ᒪᓛᓒᓊᓕ");
                            regular = FontStyle.Regular;
                            break;

                        case 5:
                            text = ᑝ.ᐁ("ᒪᓛᓒᓊᓕ");
                            regular = FontStyle.Bold;
                            break;

                        case 6:
                            text = ᑝ.ᐁ("ᒪᓛᓒᓊᓕ");
                            regular = FontStyle.Italic;
                            break;

                        case 7:
                            text = ᑝ.ᐁ("ᒪᓛᓒᓊᓕ");
                            regular = FontStyle.Bold | FontStyle.Italic;
                            break;

                        case 8:
                            // No style is assigned here, so it stays at the Regular value set
                            // before the lookup.
                            text = ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒉᒷᓎᓠᒉᒻᓘᓖᓊᓗ");
                            break;

                        case 9:
                            text = ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒉᒷᓎᓠᒉᒻᓘᓖᓊᓗ");
                            regular = FontStyle.Bold;
                            break;

                        case 10:
                            text = ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒉᒷᓎᓠᒉᒻᓘᓖᓊᓗ");
                            regular = FontStyle.Italic;
                            break;

                        case 11:
                            text = ᑝ.ᐁ("ᒽᓒᓖᓎᓜᒉᒷᓎᓠᒉᒻᓘᓖᓊᓗ");
                            regular = FontStyle.Bold | FontStyle.Italic;
                            break;

                        case 12:
                            text = ᑝ.ᐁ("ᒼᓢᓖᓋᓘᓕ");
                            break;

                        case 13:
                            text = ᑝ.ᐁ("ᓀᓒᓗᓐᓍᓒᓗᓐᓜᒉᒜ");
                            break;
                    }
                }
            }
            // This Font constructor measures emSize in points. The returned Font is stored in
            // CommandState.TextFont by the text methods.
            return new Font(text, emSize, regular);
        }

        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Property[@name="UseSimpleText"]/*'/>
        protected internal override bool UseSimpleText
        {
            get { return true; }
        }

        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Property[@name="ImageRequiresMoveTo"]/*'/>
        protected internal override bool ImageRequiresMoveTo
        {
            get { return true; }
        }

        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetAPBox"]/*'/>
        protected internal override void SetAPBox(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight)
        {
            // Only the size is kept and the box origin is dropped. SetAxialGradient uses Width and
            // Height as the right and bottom edges of its gradient line.
            pCommandState.Height = (float) pHeight;
            pCommandState.Width = (float) pWidth;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetAPMatrix"]/*'/>
        protected internal override void SetAPMatrix(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetCM"]/*'/>
        protected internal override void SetCM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetTM"]/*'/>
        protected internal override void SetTM(CommandState pCommandState, double pA, double pB, double pC, double pD, double pE, double pF)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetColorStroke"]/*'/>
        protected internal override void SetColorStroke(CommandState pCommandState, double pR, double pG, double pB)
        {
            // Each 0..1 component is scaled to 0..255 by truncation, so 0.5 gives 127. The alpha
            // comes from StrokeAlpha as last set by SetGraphicsState. A component outside 0..1
            // gives a value outside 0..255, and Color.FromArgb throws.
            pCommandState.StrokePen.Color = Color.FromArgb(pCommandState.StrokeAlpha, (int) (pR * 255), (int) (pG * 255), (int) (pB * 255));
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetColorFill"]/*'/>
        protected internal override void SetColorFill(CommandState pCommandState, double pR, double pG, double pB)
        {
            // A new brush replaces FillBrush outright, so any gradient set by SetAxialGradient is
            // discarded here.
            pCommandState.FillBrush = new SolidBrush( Color.FromArgb(pCommandState.FillAlpha, (int) (pR * 255), (int) (pG * 255), (int) (pB * 255)));
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetGrayStroke"]/*'/>
        protected internal override void SetGrayStroke(CommandState pCommandState, double pGray)
        {
            // The same truncating scale as the color setters applies: gray 1.0 gives 255, and 0.25
            // gives 63.
            int i = (int) (pGray * 255);
            pCommandState.StrokePen.Color = Color.FromArgb(pCommandState.StrokeAlpha, i, i, i);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetGrayFill"]/*'/>
        protected internal override void SetGrayFill(CommandState pCommandState, double pGray)
        {
            int grayScale = (int) (pGray * 255);
            SolidBrush brush = new SolidBrush(Color.FromArgb(pCommandState.FillAlpha, grayScale, grayScale, grayScale));
            pCommandState.FillBrush = brush;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetPenWidth"]/*'/>
        protected internal override void SetPenWidth(CommandState pCommandState, double pWidth)
        {
            // The width is in the same units as the path coordinates, because the Graphics
            // transform is never changed here.
            pCommandState.StrokePen.Width = (float) pWidth;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetLineCap"]/*'/>
        protected internal override void SetLineCap(CommandState pCommandState, int pLineCap)
        {
            // Codes 0, 1 and 2 set both ends to flat, round or square. Any other code returns
            // without touching the pen, so the previous caps remain.
            switch (pLineCap)
            {
                case 0:
                    pCommandState.StrokePen.EndCap = LineCap.Flat;
                    pCommandState.StrokePen.StartCap = LineCap.Flat;
                    return;

                case 1:
                    pCommandState.StrokePen.EndCap = LineCap.Round;
                    pCommandState.StrokePen.StartCap = LineCap.Round;
                    return;

                case 2:
                    pCommandState.StrokePen.EndCap = LineCap.Square;
                    pCommandState.StrokePen.StartCap = LineCap.Square;
                    return;
            }
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetLineJoin"]/*'/>
        protected internal override void SetLineJoin(CommandState pCommandState, int pLineJoin)
        {
            // Code 0 maps to MiterClipped, 1 to Round and 2 to Bevel. Other codes leave the
            // current join unchanged.
            switch (pLineJoin)
            {
                case 0:
                    pCommandState.StrokePen.LineJoin = LineJoin.MiterClipped;
                    return;

                case 1:
                    pCommandState.StrokePen.LineJoin = LineJoin.Round;
                    return;

                case 2:
                    pCommandState.StrokePen.LineJoin = LineJoin.Bevel;
                    return;
            }
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetGraphicsState"]/*'/>
        protected internal override void SetGraphicsState(CommandState pCommandState, int pBlendMode, double pAlphaStroke, double pAlphaFill, bool pTextKnockout)
        {
            // Both alphas are stored as 0..255 integers, for example 0.5 gives 127. Color setters
            // called later read them from here.
            pCommandState.StrokeAlpha = (int) (pAlphaStroke * 255);
            pCommandState.FillAlpha = (int) (pAlphaFill * 255);

            // The new alpha is reapplied to the pen's current RGB, so the order against
            // SetColorStroke does not matter for the stroke.
            pCommandState.StrokePen.Color = Color.FromArgb(pCommandState.StrokeAlpha, pCommandState.StrokePen.Color);
            // Only a solid fill is rebuilt with the new alpha. A gradient brush keeps its own
            // colors, and its transparency then comes only from its stop colors.
            if (pCommandState.FillBrush is SolidBrush)
            {
                Color color = ((SolidBrush) pCommandState.FillBrush).Color;
                SolidBrush brush = new SolidBrush(Color.FromArgb(pCommandState.FillAlpha, color));
                pCommandState.FillBrush = brush;
            }
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="SetAxialGradient"]/*'/>
        protected internal override void SetAxialGradient(CommandState pCommandState, PointF p1, PointF p2, Color c1, Color c2, bool pOutline)
        {
            // Both points are flipped first, so all comparisons and distances below work in
            // drawing space, where Y grows downward.
            p1.Y = pCommandState.TranslateY(p1.Y);
            p2.Y = pCommandState.TranslateY(p2.Y);

            float deltaY = p1.Y - p2.Y;
            float deltaX = p1.X - p2.X;

            PointF gradientStart = PointF.Empty;
            PointF gradientEnd = PointF.Empty;
            PointF midPoint = new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);

            // A vertical axis runs the brush over the full box height, from the edge nearer p1 to
            // the edge nearer p2.
            if (deltaX == 0)
            {
                if (p1.Y < p2.Y)
                {
                    gradientStart = new PointF(p1.X, 0);
                    gradientEnd = new PointF(p1.X, pCommandState.Height);
                }
                else
                {
                    gradientStart = new PointF(p1.X, pCommandState.Height);
                    gradientEnd = new PointF(p1.X, 0);
                }
            }
            else if (deltaY == 0)
            {
                // A horizontal axis runs the brush over the full box width, starting at X 0 when
                // p1 is left of p2.
                if (p1.X < p2.X)
                {
                    gradientStart = new PointF(0, p1.Y);
                    gradientEnd = new PointF(pCommandState.Width, p1.Y);
                }
                else
                {
                    gradientStart = new PointF(pCommandState.Width, p1.Y);
                    gradientEnd = new PointF(0, p1.Y);
                }
            }
            else
            {
                // For a slanted axis both brush ends sit on the top or bottom edge, with X derived
                // from midPoint and m. For example, Height 100, midPoint (50, 40) and m 2 give a
                // bottom X of 50 + 40/2 = 70 and a top X of 50 − 60/2 = 20. p1.Y < p2.Y decides
                // which end is gradientStart.
                float m = deltaY / deltaX;
                // The four sign combinations of the X and Y differences each choose which edge
                // point is gradientStart.
                if (p1.X > p2.X)
                {
                    if (p1.Y < p2.Y)
                    {
                        gradientStart = new PointF(midPoint.X + midPoint.Y / m, pCommandState.Height);
                        gradientEnd = new PointF(midPoint.X - (pCommandState.Height - midPoint.Y) / m, 0);
                    }
                    else
                    {
                        gradientStart = new PointF(midPoint.X - (pCommandState.Height - midPoint.Y) / m, 0);
                        gradientEnd = new PointF(midPoint.X + midPoint.Y / m, pCommandState.Height);
                    }

                    // In this branch c1 and c2 trade places, so the blend runs from c2 at gradientStart to
                    // c1 at gradientEnd.
                    Color colorTemp = c1;
                    c1 = c2;
                    c2 = colorTemp;
                }
                else
                {
                    if (p1.Y < p2.Y)
                    {
                        gradientStart = new PointF(midPoint.X - (pCommandState.Height - midPoint.Y) / m, 0);
                        gradientEnd = new PointF(midPoint.X + midPoint.Y / m, pCommandState.Height);
                    }
                    else
                    {
                        gradientStart = new PointF(midPoint.X + midPoint.Y / m, pCommandState.Height);
                        gradientEnd = new PointF(midPoint.X - (pCommandState.Height - midPoint.Y) / m, 0);
                    }
                }
            }

            // The brush runs from gradientStart to gradientEnd, one on the top edge (Y 0) and one on the bottom
            // edge (Height) of the box, or from edge to edge along the axis in the vertical and
            // horizontal cases. The blend below keeps the color flat outside p1..p2, so the area
            // beyond each end shows a solid color instead of the brush's default tiling.
            LinearGradientBrush brush = new LinearGradientBrush(gradientStart, gradientEnd, c1, c2);

            // The three straight-line distances, start→p1, p1→p2 and p2→end, give the blend
            // positions. The code assumes p1 and p2 lie between the two brush ends so the
            // positions rise from 0 to 1.
            float length1 = (float) (Math.Sqrt( Math.Pow(gradientStart.X - p1.X, 2) + Math.Pow(gradientStart.Y - p1.Y, 2) ));
            float length2 = (float) (Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2)));
            float length3 = (float) (Math.Sqrt(Math.Pow(gradientEnd.X - p2.X, 2) + Math.Pow(gradientEnd.Y - p2.Y, 2)));

            float totalLength = length1 + length2 + length3;

            // Positions are fractions of gradientStart→p1, p1→p2 and p2→gradientEnd. For example, lengths 10, 30
            // and 10 give positions 0, 0.2, 0.8 and 1: solid c1 over the first fifth, a fade over
            // the middle, and solid c2 over the last fifth. If p1 equals p2, the middle length is
            // 0 and the two inner positions coincide.
            ColorBlend blend = new ColorBlend(4);
            blend.Positions = new float[] { 0, 
                length1 / totalLength, 
                (length1 + length2) / totalLength, 
                1 };
            blend.Colors = new Color[] { c1, c1, c2, c2 };

            brush.InterpolationColors = blend;

            // The gradient becomes the fill for later Fill and TextEnd calls until a SetColorFill
            // or SetGrayFill replaces it.
            pCommandState.FillBrush = brush;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawMoveTo"]/*'/>
        protected internal override void DrawMoveTo(CommandState pCommandState, double pX, double pY)
        {
            // Only the current point is recorded. Nothing is added to the path until a line or
            // curve command uses this point as its start.
            pCommandState.MoveTo.X = (float) pX;
            pCommandState.MoveTo.Y = pCommandState.TranslateY((float) pY);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawLineTo"]/*'/>
        protected internal override void DrawLineTo(CommandState pCommandState, double pX, double pY)
        {
            // Because each segment starts at the stored point and then advances it, consecutive
            // LineTo calls form one connected figure.
            PointF temp = new PointF((float) pX, pCommandState.TranslateY((float) pY));
            pCommandState.GraphicsGraphicsPath.AddLine(pCommandState.MoveTo, temp);
            pCommandState.MoveTo = temp;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawCurveTo"]/*'/>
        protected internal override void DrawCurveTo(CommandState pCommandState, double pX1, double pY1, double pX2, double pY2, double pX3, double pY3)
        {
            // All three points are flipped before the cubic Bezier is added from the current
            // point, and the end point becomes the new current point.
            PointF firstControl = new PointF((float) pX1, pCommandState.TranslateY((float) pY1));
            PointF secondControl = new PointF((float) pX2, pCommandState.TranslateY((float) pY2));
            PointF endPoint = new PointF((float) pX3, pCommandState.TranslateY((float) pY3));
            pCommandState.GraphicsGraphicsPath.AddBezier(pCommandState.MoveTo, firstControl, secondControl, endPoint);
            pCommandState.MoveTo = endPoint;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawCurveToB"]/*'/>
        protected internal override void DrawCurveToB(CommandState pCommandState, double pX1, double pY1, double pX3, double pY3)
        {
            // The end point is repeated as the second control point, so the curve arrives at the
            // end with no pull from a separate second control.
            PointF firstControl = new PointF((float) pX1, pCommandState.TranslateY((float) pY1));
            PointF endPoint = new PointF((float) pX3, pCommandState.TranslateY((float) pY3));
            pCommandState.GraphicsGraphicsPath.AddBezier(pCommandState.MoveTo, firstControl, endPoint, endPoint);
            pCommandState.MoveTo = endPoint;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawCurveToE"]/*'/>
        protected internal override void DrawCurveToE(CommandState pCommandState, double pX2, double pY2, double pX3, double pY3)
        {
            // The current point is reused as the first control point, so the curve leaves its
            // start with no pull from a separate first control.
            PointF secondControl = new PointF((float) pX2, pCommandState.TranslateY((float) pY2));
            PointF endPoint = new PointF((float) pX3, pCommandState.TranslateY((float) pY3));
            pCommandState.GraphicsGraphicsPath.AddBezier(pCommandState.MoveTo, pCommandState.MoveTo, secondControl, endPoint);
            pCommandState.MoveTo = endPoint;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawClosePath"]/*'/>
        protected internal override void DrawClosePath(CommandState pCommandState)
        {
            // Later segments start a new figure in the same path. The path is not drawn until
            // Stroke or Fill.
            pCommandState.GraphicsGraphicsPath.CloseFigure();
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="DrawRect"]/*'/>
        protected internal override void DrawRect(CommandState pCommandState, double pX, double pY, double pWidth, double pHeight)
        {
            // The flipped Y is taken as the bottom edge, so the height is subtracted to get GDI's
            // top-left. If TranslateY returns 90 for pY with height 20, the rectangle spans Y 70
            // to 90. MoveTo is left unchanged.
            RectangleF rect = new RectangleF((float) pX, pCommandState.TranslateY((float) pY) - (float) pHeight, (float) pWidth, (float) pHeight);
            pCommandState.GraphicsGraphicsPath.AddRectangle(rect);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="Stroke"]/*'/>
        protected internal override void Stroke(CommandState pCommandState, bool pClosePath)
        {
            // Only the last figure is closed. Earlier figures keep whatever closing DrawClosePath
            // gave them.
            if (pClosePath)
            {
                pCommandState.GraphicsGraphicsPath.CloseFigure();
            }
            awc.DrawPath(pCommandState.StrokePen, pCommandState.GraphicsGraphicsPath);

            try
            {
                // When the state is highlighted, 8×8 yellow circles with black rims are centred on
                // path points. Paths with up to 10 points mark every point. Longer paths mark
                // every (Length/10)th point, so 25 points step by 2 and give 13 markers, and 105
                // points step by 10 and give 11. Bezier control points are stored in PathPoints,
                // so they are marked too.
                if (pCommandState.HighLighted)
                {
                    if (pCommandState.GraphicsGraphicsPath.PathPoints.Length <= 10)
                    {
                        foreach (PointF p in pCommandState.GraphicsGraphicsPath.PathPoints)
                        {
                            awc.FillEllipse(Brushes.Yellow, p.X - 4, p.Y - 4, 8, 8);
                            awc.DrawEllipse(new Pen(Color.Black), p.X - 4, p.Y - 4, 8, 8);
                        }
                    }
                    else
                    {
                        int mid = pCommandState.GraphicsGraphicsPath.PathPoints.Length / 10;
                        for (int i = 0; i < pCommandState.GraphicsGraphicsPath.PathPoints.Length; i += mid)
                        {
                            awc.FillEllipse(Brushes.Yellow, pCommandState.GraphicsGraphicsPath.PathPoints[i].X - 4, pCommandState.GraphicsGraphicsPath.PathPoints[i].Y - 4, 8, 8);
                            awc.DrawEllipse(new Pen(Color.Black), pCommandState.GraphicsGraphicsPath.PathPoints[i].X - 4, pCommandState.GraphicsGraphicsPath.PathPoints[i].Y - 4, 8, 8);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while drawing markers is caught here, so the path reset below
                // still runs.
                ex.ToString();
            }

            // A fresh path ensures the next commands start from empty instead of redrawing this
            // figure.
            pCommandState.GraphicsGraphicsPath = new GraphicsPath();
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="Fill"]/*'/>
        protected internal override void Fill(CommandState pCommandState, bool pStroke, bool pNonZeroWinding)
        {
            // Nonzero winding maps to FillMode.Winding, and even-odd filling maps to Alternate.
            if (pNonZeroWinding)
            {
                pCommandState.GraphicsGraphicsPath.FillMode = FillMode.Winding;
            }
            else
            {
                pCommandState.GraphicsGraphicsPath.FillMode = FillMode.Alternate;
            }
            // FillBrush may be a SolidBrush or the LinearGradientBrush from SetAxialGradient,
            // whichever was set last.
            awc.FillPath(pCommandState.FillBrush, pCommandState.GraphicsGraphicsPath);

            // The outline is drawn after the fill so it sits on top. The last figure is closed
            // first, so the stroke also covers the closing edge.
            if (pStroke)
            {
                pCommandState.GraphicsGraphicsPath.CloseFigure();
                awc.DrawPath(pCommandState.StrokePen, pCommandState.GraphicsGraphicsPath);
            }

            try
            {
                // This uses the same marker rule as Stroke. It runs after the optional
                // CloseFigure, so it sees the path as stroked.
                if (pCommandState.HighLighted)
                {
                    if (pCommandState.GraphicsGraphicsPath.PathPoints.Length <= 10)
                    {
                        foreach (PointF p in pCommandState.GraphicsGraphicsPath.PathPoints)
                        {
                            awc.FillEllipse(Brushes.Yellow, p.X - 4, p.Y - 4, 8, 8);
                            awc.DrawEllipse(new Pen(Color.Black), p.X - 4, p.Y - 4, 8, 8);
                        }
                    }
                    else
                    {
                        int mid = pCommandState.GraphicsGraphicsPath.PathPoints.Length / 10;
                        for (int i = 0; i < pCommandState.GraphicsGraphicsPath.PathPoints.Length; i += mid)
                        {
                            awc.FillEllipse(Brushes.Yellow, pCommandState.GraphicsGraphicsPath.PathPoints[i].X - 4, pCommandState.GraphicsGraphicsPath.PathPoints[i].Y - 4, 8, 8);
                            awc.DrawEllipse(new Pen(Color.Black), pCommandState.GraphicsGraphicsPath.PathPoints[i].X - 4, pCommandState.GraphicsGraphicsPath.PathPoints[i].Y - 4, 8, 8);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

            // The reset happens whether or not the fill was stroked, so a path is never drawn
            // twice.
            pCommandState.GraphicsGraphicsPath = new GraphicsPath();
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="Clip"]/*'/>
        protected internal override void Clip(CommandState pCommandState, bool pNonZeroWinding)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextBegin"]/*'/>
        protected internal override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize)
        {
            // The font is created first because the Y offset below uses its size.
            pCommandState.TextFont = this.CreateFont(pFontName, pFontSize);
            pCommandState.MoveToText.X = (float) pX;
            // DrawString and AddString place text by its top-left corner. Moving up by the em size
            // makes the given Y act as a lower reference instead of the top.
            pCommandState.MoveToText.Y = pCommandState.TranslateY((float) pY) - pCommandState.TextFont.Size;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextBegin_1"]/*'/>
        protected internal override void TextBegin(CommandState pCommandState, double pX, double pY, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
        {
            // The spacing, scale, leading, render and rise arguments are not passed on, so this
            // behaves like the short overload.
            TextBegin(pCommandState, pX, pY, pFontName, pFontSize);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextMoveTo"]/*'/>
        protected internal override void TextMoveTo(CommandState pCommandState, double pX, double pY)
        {
            pCommandState.MoveToText.X = (float) pX;
            // This uses the current TextFont for the offset, so TextBegin or TextFont must have
            // set a font before this is called.
            pCommandState.MoveToText.Y = pCommandState.TranslateY((float) pY) - pCommandState.TextFont.Size;
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextFont"]/*'/>
        protected internal override void TextFont(CommandState pCommandState, string pFontName, double pFontSize)
        {
            // Only the font changes. MoveToText keeps the offset computed with the previous font's
            // size.
            pCommandState.TextFont = this.CreateFont(pFontName, pFontSize);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextFont_1"]/*'/>
        protected internal override void TextFont(CommandState pCommandState, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise)
        {
            pCommandState.TextFont = this.CreateFont(pFontName, pFontSize);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextRender"]/*'/>
        protected internal override void TextRender(CommandState pCommandState, int pRender)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWrite"]/*'/>
        protected internal override void TextWrite(CommandState pCommandState, string pText)
        {
            // The outline is only added to TextGraphicsPath, and nothing shows until TextEnd fills
            // it. MoveToText does not advance, so successive calls place text at the same origin.
            pCommandState.TextGraphicsPath.AddString(pText, pCommandState.TextFont.FontFamily, (int) pCommandState.TextFont.Style, pCommandState.TextFont.Size, pCommandState.MoveToText, StringFormat.GenericTypographic);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWrite_1"]/*'/>
        protected internal override void TextWrite(CommandState pCommandState, string pText, double pLeading)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWrite_2"]/*'/>
        protected internal override void TextWrite(CommandState pCommandState, string pText, double pCharSpace, double pWordSpace, double pHoriScale, double pRise)
        {
            // Unlike the short overload, this draws at once with the current fill brush and does
            // not add to the text path.
            awc.DrawString(pText, pCommandState.TextFont, pCommandState.FillBrush, pCommandState.MoveToText);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWriteLn"]/*'/>
        protected internal override void TextWriteLn(CommandState pCommandState, string pText)
        {
            // The position moves down one font line height before drawing, so the text appears on
            // the line below the previous one.
            pCommandState.MoveToText.Y += pCommandState.TextFont.Height;
            awc.DrawString(pText, pCommandState.TextFont, pCommandState.FillBrush, pCommandState.MoveToText);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWriteFormat"]/*'/>
        protected internal override void TextWriteFormat(CommandState pCommandState, string pText)
        {
            awc.DrawString(pText, pCommandState.TextFont, pCommandState.FillBrush, pCommandState.MoveToText);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextWriteLns"]/*'/>
        protected internal override void TextWriteLns(CommandState pCommandState, string pText)
        {
            // Splitting on both '\n' and '\r' turns "a\r\nb" into "a", "" and "b". The empty entry
            // still advances one line, so CRLF text gets an extra blank line.
            string[] lines = pText.Split(new char[] { '\n', '\r' });
            foreach (string s in lines)
            {
                // Each line is drawn first and then the position advances, the opposite order from
                // TextWriteLn.
                awc.DrawString(s, pCommandState.TextFont, pCommandState.FillBrush, pCommandState.MoveToText);
                pCommandState.MoveToText.Y += pCommandState.TextFont.Height;
            }
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="TextEnd"]/*'/>
        protected internal override void TextEnd(CommandState pCommandState)
        {
            // The whole text path is filled with the FillBrush current at this moment, not the one
            // current at each TextWrite. It is then replaced so the next text block starts empty.
            awc.FillPath(pCommandState.FillBrush, pCommandState.TextGraphicsPath);
            pCommandState.TextGraphicsPath = new GraphicsPath();
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="PutImageInline"]/*'/>
        protected internal override void PutImageInline(CommandState pCommandState, string pFileName)
        {
            // The image is drawn at its natural size with its top-left corner at MoveTo.
            awc.DrawImage(Image.FromFile(pFileName), pCommandState.MoveTo);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="PutImage"]/*'/>
        protected internal override void PutImage(CommandState pComandState, string pFileName)
        {
            // Color.Transparent is passed as the marker for no mask color.
            PutImage(pComandState, pFileName, Color.Transparent);
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="PutImage_1"]/*'/>
        protected internal override void PutImage(CommandState pCommandState, string pFileName, Color pMaskColor)
        {
            // The cast throws if the file loads as a non-bitmap image such as a metafile.
            // FillAlpha scales opacity, so 128 gives about 0.5.
            Bitmap src = (Bitmap) Image.FromFile(pFileName);
            float alpha = (float) pCommandState.FillAlpha / 255;
            // An identity matrix except for the alpha row, so RGB passes through and every pixel's
            // alpha is multiplied by the fill alpha.
            float[][] colorMatrixElements = new float[][] {
                                        new float[]{1,0,0,0,0},
                                        new float[]{0,1,0,0,0},
                                        new float[]{0,0,1,0,0},
                                        new float[]{0,0,0, alpha, 0},
                                        new float[]{0,0,0,0,1}};
            ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);
            ImageAttributes attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            // Color equality also compares how a color was named, so only the named Transparent
            // value skips masking. An ARGB value with zero alpha would still be passed to
            // MakeTransparent.
            if (pMaskColor != Color.Transparent)
            {
                src.MakeTransparent(pMaskColor);
            }
            // The image's bottom-left corner is placed at MoveTo, so it extends upward from that
            // point. The float coordinates are truncated to whole pixels.
            awc.DrawImage(src, new Rectangle((int) pCommandState.MoveTo.X, (int) pCommandState.MoveTo.Y - src.Height, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, attributes);
            // The bitmap loaded above is released here, after it has been drawn.
            src.Dispose();
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="UserCommand"]/*'/>
        protected internal override void UserCommand(CommandState pCommandState, string pCommand)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="Push"]/*'/>
        protected internal override void Push(CommandState pCommandState)
        {
        }


        /// <include file='AllDocumentation.doc' path='//Type[@name="TSGDIChannel"]/Method[@name="Pop"]/*'/>
        protected internal override void Pop(CommandState pPop)
        {
        }
    }
}
