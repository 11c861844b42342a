/*
 * Draws the contents of a WPF stamp control into the content stream of a PDF form object, using
 * the control's top-left, downward Y layout and mapping it to PDF's bottom-up coordinates.
 * RenderStamp lays the control out at its pixel size, selects a shared graphics state carrying the
 * overall opacity and blend mode, clips to the stamp bounds and fills the background. It then
 * reorders the elements so that non-hit-test-visible ones come first, switches to a new graphics
 * state whenever an element's opacity differs from the previous one, and dispatches each element
 * by type to a RenderShape overload. The general overload takes an outline delegate and an
 * optional content delegate, and it fills, optionally clips, draws content and strokes, all inside
 * a saved state when rotation or line styling is needed. Pen strokes go to a separate overload
 * that fits curves through the stylus points.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows;

using Mirilix.Stamp;
using Mirilix.Stamp.StampElements;

using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Patterns;
using DradeZa.PDFGraphics.Shadings;
using DradeZa.PDFTypes;
using DradeZa.Util;

using Size = System.Windows.Size;

namespace DradeZa.Stamp
{
    ///<summary>
    ///Static class used to draw a PDF based on the contents of a StampControl
    ///</summary>
    public static class StampRenderer
    {
        // Drawing methods

        static internal void RenderStamp(StampControl pStamp, Document pDoc, FormObject pFormObject, PDFContentBuilder pPCB, string pFileName, string pPathName, float Opacity, Mirilix.Utilities.Redline.BlendModeEnum blendMode)
        {
            // Need to know the dimensions of this stamp
            Size size = new Size(pStamp.StampProperties.WidthInPixels, pStamp.StampProperties.HeightInPixels);

            // Layout is run at the stamp's own size so that layout-derived values such as
            // ActualWidth and ActualHeight, which the path branch reads below, are current for
            // this size.
            pStamp.Measure(size);
            pStamp.Arrange(new Rect(size));
            pStamp.UpdateLayout();

            // Save the state of the content and setup clipping and opacity
            string resourceName = "BBXGS";
            // An ExtGState stored under this name is reused if the form already has one, and its
            // XObject is handed to InfoHandleUse; otherwise a new one is created and registered.
            // Either way the same name is then selected, so the stream always refers to a resource
            // that exists.
            ExtGState extGState = pFormObject.Resources("ExtGState", resourceName) as ExtGState;
            if (extGState!=null)
            {
                if (extGState.XObject()!=null)
                {
                    pDoc.InfoHandleUse(extGState.XObject());
                }
            }
            else
            {  
                extGState = new ExtGState();
                pFormObject.AddResource("ExtGState",resourceName,extGState);
            }
            // The GraphicsState wrapper writes the stamp-wide stroke alpha, fill alpha and blend
            // mode into the ExtGState, and the content stream then selects that state by its
            // resource name.
            GraphicsState gs1 = new GraphicsState(extGState);
            gs1.SetStrokeAlpha(Opacity);
            gs1.SetFillAlpha(Opacity);
            gs1.SetBlendMode(blendMode);
            pPCB.SetGraphicsState(resourceName);

            // In PDF a clip only takes effect once the path is ended, so the rectangle is ended
            // with a no-op instead of being painted. Everything drawn after this is limited to the
            // stamp bounds.
            pPCB.Rectangle(0f, 0f, (float)size.Width, (float)size.Height);
            pPCB.Clip();
            pPCB.Noop();

            // draw the background first - it is not in the Items collection
            Color colBackground = StampControl.ConvertColor(pStamp.StampProperties.BackgroundBrush);
            // The background covers the whole stamp and is painted before any element, so every
            // element draws on top of it. A transparent background emits nothing.
            if (!(Annotations.Annotation.IsColorTransparent(colBackground)))
            {
                pPCB.SetFillRGB(colBackground);
                pPCB.Rectangle(0f, 0f, (float)size.Width, (float)size.Height);
                pPCB.Fill();

            }

            // This starts at 1.0 so that fully opaque elements keep the stamp-wide state. For
            // example, element opacities 1, 0.5, 0.5, 1 create new states only at indexes 1 and 3.
            double lastOpacity = 1.0;

            // wordaround, to avoid druplications in a form, let's move non-interactive elements to the begining of the collection
            var items = new List<StampElementData> { };
            List<StampElementData> interactiveItems = new List<StampElementData> { };

            // This is a stable partition: each group keeps its original relative order, and the
            // interactive elements are appended last, so they paint over the non-interactive ones.
            foreach (StampElementData element in pStamp.Items)
            {
                if(!element.IsHitTestVisible)
                {
                    items.Add(element);
                }
                else
                {
                    interactiveItems.Add(element);
                }
            }
            
            items.AddRange(interactiveItems);

            // The index i refers to the reordered list, and it names the per-element graphics
            // states.
            for (int i = 0; i < items.Count; i++)
            {
                StampElementData oData = items[i];
              
                // The element alpha is the element opacity times the stamp opacity. For example, a
                // stamp opacity of 0.8 and an element opacity of 0.5 at index 3 give alpha 0.4
                // under the name "BBXGS_3". Returning to 1.0 also creates a new state, because the
                // comparison is only with the previous element.
                if (oData.Opacity != lastOpacity)
                {
                    float elementOpacity = (float)(oData.Opacity) * Opacity;
                    resourceName = "BBXGS_" + i.ToString();
                    extGState = pFormObject.Resources("ExtGState", resourceName) as ExtGState;
                    if (extGState !=null)
                    {
                        if (extGState.XObject()!=null)
                        {
                            pDoc.InfoHandleUse(extGState.XObject());
                        }
                    }
                    else
                    {  
                        extGState = new ExtGState();
                        pFormObject.AddResource("ExtGState",resourceName,extGState);
                    }
                    gs1 = new GraphicsState(extGState);
                    // Besides the combined alpha set just below, the element's own unscaled
                    // opacity is stored in the extra entries CA_source and ca_source.
                    extGState.Add("CA_source", new PDFFloat((float)oData.Opacity));
                    extGState.Add("ca_source", new PDFFloat((float)oData.Opacity));
                    gs1.SetStrokeAlpha(elementOpacity);
                    gs1.SetFillAlpha(elementOpacity);
                    gs1.SetBlendMode(blendMode);
                    pPCB.SetGraphicsState(resourceName);
                    // Remembering the opacity lets consecutive elements with the same value share
                    // one state without adding another resource.
                    lastOpacity = oData.Opacity;
                }

                // The Y location of the item in PDF space
                float dY = (float)(pStamp.StampProperties.HeightInPixels - oData.Y - oData.Height);

                // The drawing rectangle for the object
                RectangleF rect = new RectangleF((float)oData.X, dY, (float)oData.Width, (float)oData.Height);

                // Create the object based on its type
                if (oData is StampRectangle)
                {
                    // WPF Y grows downward from the top and PDF Y grows upward from the bottom, so
                    // dY is the rectangle's bottom edge, HeightInPixels − Y − Height (height 200,
                    // Y 20, Height 50 gives 130). The outline is inset by half the line width
                    // because a stroke is centred on its path. A 100-wide rectangle with a line
                    // width of 4 therefore becomes a 96-wide path starting 2 in, and its border
                    // stays inside the element bounds.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData, rect,
                                    delegate
                                    {
                                        float lineThickness = (float)oData.LineWidth;
                                        RectangleF inflatedRect = rect;
                                        inflatedRect.Inflate(-lineThickness / 2, -lineThickness / 2);
                                        pPCB.Rectangle(inflatedRect);
                                    }, null);
                }
                else if (oData is StampEllipse)
                {
                    // The ellipse uses the same half-line-width inset. The outline delegate is
                    // called once for the fill and again for the stroke, and there is no content
                    // delegate.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData, rect,
                                    delegate
                                    {
                                        float lineThickness = (float)oData.LineWidth;
                                        RectangleF inflatedRect = rect;
                                        inflatedRect.Inflate(-lineThickness / 2, -lineThickness / 2);
                                        pPCB.Ellipse(inflatedRect);
                                    }, null);
                }
                else if (oData is StampImage)
                {

                    // For images, the full rectangle is the outline used for the background and
                    // the border, and the content delegate paints the bitmap between them.
                    var oStampImg = oData as StampImage;

                    Documents.Handler fillDelegate = delegate
                    {
                        pPCB.Rectangle(rect);
                    };

                    Documents.Handler drawingDelegate = delegate
                    {
                        // The image is read from its file path each time the delegate runs, then
                        // converted to a bitmap.
                        System.IO.FileStream fs = new System.IO.FileStream(oStampImg.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                        Bitmap aBitmap = System.Drawing.Image.FromStream(fs) as Bitmap;
                        fs.Close();

                        Color maskColor = StampControl.ConvertColor(oStampImg.MaskColor);

                        // A unique XObject name is taken so that several images in one form do not
                        // collide. The mask tolerance is converted from a percentage to a
                        // fraction, so 25 becomes 0.25.
                        resourceName = pFormObject.GetUniqueResourceName("XObject", "Image");
                        ADrawImage adi = ADrawImage.FromBitmap(aBitmap, true);
                        aBitmap.Dispose();

                        pFormObject.Doc.AddToXObjectCache(pFormObject, adi, resourceName, ImageTypeEnum.Bitmap, maskColor, oStampImg.MaskTolerance / 100f);

                        // A PDF image is painted into the unit square, so the matrix [w 0 0 h x y]
                        // scales that square onto the rectangle. Push and Pop keep this matrix
                        // from affecting anything drawn later.
                        pPCB.Push();
                        Matrix m = new Matrix(rect.Width, 0, 0, rect.Height, rect.X, rect.Y);

                        pPCB.ConcatenateMatrix(m);
                        m.Dispose();

                        pPCB.Do(resourceName);
                        pPCB.Pop();
                    };

                    // Images are drawn without the clip flag, so nothing limits the bitmap beyond
                    // the matrix that places it.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData, rect, fillDelegate, drawingDelegate);
                }
                else if (oData is StampTextBox)
                {
                    // Text boxes fill the full rectangle as background and stroke it as border,
                    // and their content delegate writes wrapped and aligned text.
                    var oStampTextBox = oData as StampTextBox;

                    Documents.Handler fillDelegate = delegate
                    {
                        pPCB.Rectangle(rect);
                    };

                    Documents.Handler drawingDelegate = delegate
                    {
                        // Stroke and fill colors
                        float lineWidth = (float)oData.LineWidth;
                        bool haveLine = lineWidth > 0f;
                        // Text is painted with the fill colour, so the foreground becomes the fill
                        // colour. The same colour is reused later for underlines.
                        Color colFill = StampControl.ConvertColor(oStampTextBox.Foreground);
                        pPCB.SetFillRGB(colFill);

                        bool bold;
                        bool italic;
                        bool fixedWidth;
                        // The font is matched from the WPF style, weight and family strings. It
                        // supplies the per-character widths used for wrapping and measuring, and
                        // it is embedded in the form so the text operators can refer to it by
                        // resource name.
                        AFontItem matchedFont = pDoc.Documents.FontCache.MatchFont(null, oStampTextBox.FontStyle.ToString(),
                                                                                        oStampTextBox.FontWeight.ToString(),
                                                                                        oStampTextBox.FontFamily.ToString(),
                                                                                        out bold, out italic, out fixedWidth);
                        pPCB.BeginText();

                        // SetTextFont needs the resource name under which the embedded font is
                        // registered in this form.
                        PDFFontItem font = pFormObject.EmbedFont(matchedFont);
                        pPCB.SetTextFont(font.ResourceName, (float)oStampTextBox.FontSize);

                        // Generate the string from the text box
                        string textAfterTranslation = oStampTextBox.Text.Replace("\r\n", "\r");

                        // CRLF pairs were collapsed to a single CR, so each line break is exactly
                        // one character that the wrapping loop treats as a return. Dynamic
                        // placeholders are then expanded using the file name and path.
                        textAfterTranslation = Mirilix.Utilities.Stamp.DynamicTextTranslater.Translate(textAfterTranslation, pFileName, pPathName);


                        // Gather the required size info for fitting the text
                        float fontPointSize = (float)oStampTextBox.FontSize;

                        // Horizontal padding is 3 plus the line width when there is a border, and
                        // 2 without one. The vertical inset is the line width or 0.
                        float borderPadding = haveLine ? 3f + lineWidth : 2f;
                        float borderInset = haveLine ? 0f + lineWidth : 0;


                        // draw the text inside the boundaries of the rectangle
                        float x = rect.X + borderPadding;
                        // The first baseline sits one font size below the top edge, minus the
                        // inset. For example, line width 2, font 12 and a rectangle at X 10, Y
                        // 100, W 120, H 50 give x 15, y 136 and boundX 110.
                        float y = rect.Y + rect.Height - fontPointSize - borderInset;

                        // Remove the border and do wrapping
                        float boundX = rect.Width - 2 * borderPadding;

                        // Without Wrap, lines break only at CR characters and long lines can run
                        // past boundX.
                        bool preferWrapText= oStampTextBox.TextWrapping == TextWrapping.Wrap;

                        // Work out the strings to print for each line
                        List<string> lines = new List<string>();
                        // This list runs parallel to lines. An entry is true when its line ended
                        // at a CR or is the final remainder, and justification leaves such lines
                        // unjustified.
                        List<bool> lineHadReturn = new List<bool>();
                        // widSoFar is the measured width of the current line. It is reset at each
                        // break point.
                        float widSoFar = 0;
                        // lastSpaceIndex is the index just after the most recent space, or the
                        // index of a CR. Breaking there keeps the space at the end of the previous
                        // line.
                        int lastSpaceIndex = 0;
                        // startThisLine is the index where the current, not yet emitted line
                        // begins.
                        int startThisLine = 0;
                        for (int charIndex = 0; charIndex < textAfterTranslation.Length; charIndex++)
                        {
                            char c = textAfterTranslation[charIndex];
                            // In "ab cd", the check at index 3 ('c') sees a space before it and
                            // sets lastSpaceIndex to 3.
                            if (charIndex>0)
                            {
                                char prevC = textAfterTranslation[charIndex-1];
                                if (prevC==' ')
                                {
                                    lastSpaceIndex=charIndex;
                                }
                            }
                            bool isReturn = (c=='\r');
                            if (isReturn)
                            {
                                lastSpaceIndex=charIndex;
                            }
                            // excess is positive when adding this character would push the line
                            // past boundX.
                            float widC = matchedFont.GetWidth(c)*fontPointSize;
                            float excess = widSoFar + widC - boundX;
                            // A break prefers the last space after the line start. Otherwise it
                            // breaks just before the current character, splitting the word, and it
                            // never breaks at index 0. A line is emitted only when the break point
                            // lies past startThisLine; otherwise the character is counted and
                            // scanning goes on.
                            if (isReturn || (preferWrapText && excess>0))
                            {
                                widSoFar = 0;
                                int indexLastChar=-1;
                                if (lastSpaceIndex>startThisLine)
                                {
                                    indexLastChar = lastSpaceIndex;
                                }
                                else if (charIndex>0)
                                {
                                    indexLastChar = charIndex;
                                }
                                if (indexLastChar>startThisLine)
                                {
                                    string line = textAfterTranslation.Substring(startThisLine, indexLastChar-startThisLine);
                                    lines.Add(line);
                                    lineHadReturn.Add(isReturn);
                                    startThisLine = indexLastChar;
                                    // charIndex is rewound so that, after the loop increments it,
                                    // scanning restarts at the first character of the new line and
                                    // re-measures it. For "ab cd" overflowing at 'd', the line is
                                    // "ab " and scanning resumes at index 3. At a CR both indexes
                                    // move one further, so the CR belongs to neither line.
                                    charIndex = indexLastChar-1;
                                    if (isReturn)
                                    {
                                        startThisLine++;
                                        charIndex++;
                                    }
                                    continue;
                                }
                            }
                            widSoFar += widC;
                        }
                        // Any text after the last break becomes the final line, and it is marked
                        // true so it is never justified.
                        if (startThisLine<textAfterTranslation.Length)
                        {
                            string line = textAfterTranslation.Substring(startThisLine);
                            lines.Add(line);
                            lineHadReturn.Add(true);
                        }

                        // Local function to help us measure a string
                        Documents.StrinFloatRetHandler MeasureString = delegate(string measString)
                        {
                            // The measure sums the same scaled per-character widths as the
                            // wrapping loop, with no other adjustment, so measured and wrapped
                            // widths agree.
                            float localWid = 0f;
                            foreach (char c in measString)
                            {
                                localWid += matchedFont.GetWidth(c) * fontPointSize;
                            }
                            return localWid;
                        };

                        // With empty text, no text is positioned, but the font is still set and
                        // the text object is still opened and closed.
                        if (lines.Count>0)
                        {
                            // Measure first line
                            List<PointF> underlineStart = null;
                            List<PointF> underlineEnd = null;
                            // Any non-null decorations value produces an underline. The line
                            // endpoints are collected while the text is written.
                            bool haveDecorations = (oStampTextBox.TextDecorations != null);
                            if (haveDecorations)
                            {
                                underlineStart = new List<PointF>();
                                underlineEnd = new List<PointF>();
                            }
                            string line1 = lines[0];
                            float xLocation = x;
                            float width;

                            // The first line is placed absolutely. Left and Justify start at x;
                            // Center adds half the free width and Right adds all of it. With
                            // boundX 110 and a 50-wide line, that means x+30 for Center and x+60
                            // for Right. For Center and Right, xLocation records this start for
                            // the relative moves that follow.
                            switch (oStampTextBox.TextAlignment)
                            {
                                
                                case TextAlignment.Justify:
                                case TextAlignment.Left:
                                    pPCB.TextStartLine(x, y);
                                    break;
                                case TextAlignment.Center:
                                    width = MeasureString(line1);
                                    xLocation = x + (boundX - width) / 2;
                                    pPCB.TextStartLine(xLocation, y);
                                    break;
                                case TextAlignment.Right:
                                    width = MeasureString(line1);
                                    xLocation = x + boundX - width;
                                    pPCB.TextStartLine(xLocation, y);
                                    break;

                            }

                            for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
                            {
                                string line = lines[lineIndex];
                                // The name isLastLine covers both lines ended by a CR and the
                                // final line. Under Justify these are shown untrimmed with zero
                                // word spacing.
                                bool isLastLine = lineHadReturn[lineIndex];
                                string testLine = line.Trim();
                                width = MeasureString(testLine);

                                if(oStampTextBox.TextAlignment == TextAlignment.Justify)
                                {
                                    if (isLastLine)
                                    {
                                        pPCB.SetTextWordSpace(0f);
                                        pPCB.TextShow(line);
                                    }
                                    else
                                    {
                                        // The slack in the trimmed line is spread over its spaces
                                        // as word spacing. With boundX 110, a trimmed width of 80
                                        // and 3 spaces, each space gains 10. The width is then set
                                        // to boundX so the underline spans the whole box.
                                        int spaceCount = 0;
                                        foreach (Char c in testLine)
                                        {
                                            if(c == ' ')
                                            {
                                                spaceCount++;
                                            }
                                        }
                                        
                                        // we dont ajustify lines with only 1 word.
                                        if (spaceCount > 0)
                                        {
                                            float wordSpace = (boundX - width) / spaceCount;
                                            pPCB.SetTextWordSpace(wordSpace);
                                            width = boundX;
                                        }
                                        else
                                        {
                                            pPCB.SetTextWordSpace(0f);
                                        }

                                        pPCB.TextShow(testLine);
                                    }
                                }
                                else
                                {
                                    pPCB.TextShow(line);
                                }

                                if(haveDecorations)
                                {
                                    // Each baseline lies 1.15 font sizes below the previous one,
                                    // and the font's UnderlinePosition, scaled by the font size,
                                    // offsets the underline from it. With font 12 on the third
                                    // line, that is y − 27.6 + 12 × UnderlinePosition.
                                    float yThis = y - lineIndex * fontPointSize * 1.15f + fontPointSize * matchedFont.Font.UnderlinePosition;
                                    underlineStart.Add(new PointF(xLocation,yThis));
                                    underlineEnd.Add(new PointF(xLocation + width, yThis));
                                }

                                // Text line starts are relative to the start of the current line,
                                // so each following line moves down by 1.15 font sizes and across
                                // by the difference in start x. For Center, moving from x+30 to a
                                // 90-wide line at x+10 shifts by −20.
                                if (lineIndex < lines.Count - 1)
                                {
                                    string line2 = lines[lineIndex + 1];
                                    switch (oStampTextBox.TextAlignment)
                                    {
                                        case TextAlignment.Left:
                                        case TextAlignment.Justify:
                                            pPCB.TextStartLine(0, -fontPointSize * 1.15f);
                                            break;
                                        case TextAlignment.Center:
                                            width = MeasureString(line2);
                                            float newX = x + (boundX - width) / 2;
                                            pPCB.TextStartLine(newX - xLocation, -fontPointSize * 1.15f);
                                            xLocation = newX;
                                            break;
                                        case TextAlignment.Right:
                                            width = MeasureString(line2);
                                            newX = x + boundX - width;
                                            pPCB.TextStartLine(newX - xLocation, -fontPointSize * 1.15f);
                                            xLocation = newX;                                            
                                            break;
                                    }
                                }
                            }

                            // Underlines are collected while the text is written and then stroked
                            // in one path, in the text color, with a width of 5% of the font size.
                            // Paths are not allowed in a text object, so the text object is closed
                            // around them.
                            if (haveDecorations)
                            {
                                // Paths may not be built inside a text object, so the text object
                                // is closed before the underlines are stroked and reopened
                                // afterwards.
                                pPCB.EndText();
                                pPCB.SetStrokeRGB(colFill);
                                pPCB.SetLineWidth(fontPointSize * 0.05f);
                                for (int pointIndex = 0; pointIndex < underlineStart.Count; pointIndex++)
                                {
                                    pPCB.MoveTo(underlineStart[pointIndex]);
                                    pPCB.LineTo(underlineEnd[pointIndex]);
                                }
                                pPCB.Stroke();
                                pPCB.BeginText();
                            }
                        }
                        // This closes the text object opened before the font was set, or the one
                        // reopened after the underlines.
                        pPCB.EndText();

                    };

                    // Text boxes pass clip as true, so the text is drawn inside a saved clip to
                    // the box rectangle and overflowing text is cut at the box edges.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData, rect, true, false, fillDelegate, drawingDelegate);
                }
                else if (oData is StampPath)
                {
                    // Need to translate the path so it renders correctly on the form

                    // Offset rotation and anchor point
                    float stampHeight = (float)pStamp.StampProperties.HeightInPixels;
                    // The path rectangle uses ActualWidth and ActualHeight from layout instead of
                    // Width and Height. It is flipped the same way, and it sets the centre that
                    // rotation turns around.
                    float dYPath = (float)(stampHeight - oData.Y - oData.ActualHeight);
                    RectangleF rect2 = new RectangleF((float)oData.X, dYPath, (float)oData.ActualWidth, (float)oData.ActualHeight);
                    var oStampPath = oData as StampPath;

                    Documents.Handler drawingDelegate = delegate
                    {
                        // Perform the translation and create the path
                        float stampHeightLocal = (float)pStamp.StampProperties.HeightInPixels;
                        float xstart, ystart;

                        // Path points are relative to the element origin in WPF coordinates. Each
                        // point gets X added and Y flipped against the stamp height, so with
                        // height 200, element Y 20 and point Y 30 the result is 150.
                        xstart = (float)(oStampPath.StartPoint.X + oData.X);
                        ystart = (float)(stampHeightLocal - (oStampPath.StartPoint.Y + oData.Y));
                        pPCB.MoveTo(xstart, ystart);

                        // Line segments become straight lines, and Bezier segments become cubic
                        // curves with both control points and the end point mapped the same way.
                        foreach (System.Windows.Media.PathSegment segment in oStampPath.Segments)
                        {
                            if (segment is System.Windows.Media.LineSegment)
                            {
                                var oLineSeg = segment as System.Windows.Media.LineSegment;
                                pPCB.LineTo((float)(oLineSeg.Point.X + oData.X), (float)(stampHeightLocal - (oLineSeg.Point.Y + oData.Y)));
                            }
                            else if (segment is System.Windows.Media.BezierSegment)
                            {
                                var oBezierSeg = segment as System.Windows.Media.BezierSegment;

                                pPCB.CurveTo((float)(oBezierSeg.Point1.X + oData.X), (float)(stampHeightLocal - (oBezierSeg.Point1.Y + oData.Y)),
                                             (float)(oBezierSeg.Point2.X + oData.X), (float)(stampHeightLocal - (oBezierSeg.Point2.Y + oData.Y)),
                                             (float)(oBezierSeg.Point3.X + oData.X), (float)(stampHeightLocal - (oBezierSeg.Point3.Y + oData.Y)));
                            }
                        }

                        // Closing joins the last point back to the start, so the stroke gets a
                        // proper join there.
                        if (oStampPath.IsClosed)
                        {
                            pPCB.ClosePath();
                        }
                    };

                    // The path delegate is passed as the outline, so it is rebuilt for the fill
                    // and again for the stroke. line is true, which gives round joins and caps
                    // inside a saved state.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData, rect2, false, true, drawingDelegate, null);
                }
                else if (oData is StampPenStroke)
                {
                    // Pen strokes are handled by the overload that takes StampPenStroke, using the
                    // element rectangle as the centre of rotation.
                    RenderShape(pPCB, pFormObject, pStamp.StampProperties, oData as StampPenStroke, rect);
                }
            }


            // Close out the page
            pStamp.Close();
        }
      //drawingRectangle - PDF units //doesn't include rotation
        private static void RenderShape(PDFContentBuilder contentBuilder, FormObject pFormObject, StampData pPCB, StampElementData elementData, 
            System.Drawing.RectangleF drawingRectangle, Documents.Handler fillDelegate, Documents.Handler drawingDelegate)
        {
            // This overload draws with no clip and no round line styling.
            RenderShape(contentBuilder, pFormObject, pPCB, elementData, drawingRectangle, false, false, fillDelegate, drawingDelegate);
        }

        private static void RenderShape(PDFContentBuilder contentBuilder, FormObject pFormObject, StampData pPCB, StampElementData elementData, 
            System.Drawing.RectangleF drawingRectangle, bool clip, bool line, Documents.Handler fillDelegate, Documents.Handler drawingDelegate)
        {
            // Because painting a path in PDF consumes it, the outline delegate is called once for
            // the fill and again for the stroke. The steps run in order: save state, fill,
            // optional clip with content, stroke, restore.
            bool haveRotation = elementData.Rotation != 0.0f;
            Matrix matrix = null;

            #region fRender

            if (haveRotation || line)
            {
                // State is saved only when rotation or line styling changes it, and the matching
                // Pop below tests the same condition, so saves and restores stay balanced.
                contentBuilder.Push();

                if (haveRotation)
                {
                    PointF centerOfRect = GraphicUtil.FindCenter(drawingRectangle);

                    matrix = new Matrix();
                    // WPF angles turn clockwise in a Y-down space. After the flip to PDF's Y-up
                    // space, the same visual turn needs the negated angle, applied around the
                    // rectangle's centre.
                    matrix.RotateAt((float)(-elementData.Rotation), centerOfRect);
                    contentBuilder.ConcatenateMatrix(matrix);
                }
                if (line)
                {
                    // Line join 1 and line cap 1 are PDF's round join and round cap, so path
                    // corners and ends are rounded.
                    contentBuilder.SetLineJoin(1);
                    contentBuilder.SetLineCap(1);
                }
            }

            // This branch expects at least two gradient stops and uses only the first two, as
            // start and end colours.
            if (elementData.Background is System.Windows.Media.LinearGradientBrush)
            {
                System.Windows.Media.LinearGradientBrush background = elementData.Background as System.Windows.Media.LinearGradientBrush;

                Color startColor = StampControl.ConvertColor(background.GradientStops[0].Color);
                Color lastColor = StampControl.ConvertColor(background.GradientStops[1].Color);
                float dYLG = (float)pPCB.HeightInPixels;

                double width = drawingRectangle.Width;
                double height = drawingRectangle.Height;

                // Brush points are relative (0 to 1). They are scaled by the rectangle size,
                // offset by the element position and flipped. With width 100, height 40, X 10, Y
                // 20 and stamp height 200, StartPoint (0,0) maps to (10,180) and EndPoint (1,1)
                // maps to (110,140).
                PointF startPoint = new PointF((float)(elementData.X + background.StartPoint.X * width), (float)(dYLG - (elementData.Y + background.StartPoint.Y * height)));
                PointF endPoint = new PointF((float)(elementData.X + background.EndPoint.X * width), (float)(dYLG - (elementData.Y + background.EndPoint.Y * height)));

                if (matrix != null)
                {
                    // PDF patterns ignore transformations added to the content stream and use the
                    // form's default space, so the rotation is applied to the gradient endpoints
                    // directly.
                    PointF[] points = new[] { startPoint, endPoint };
                    matrix.TransformPoints(points);
                    startPoint = points[0];
                    endPoint = points[1];
                }

                // Colour channels are scaled to PDF's 0–1 range, and the alpha of the stops is not
                // used.
                float redStart = startColor.R / 255.0f;
                float greenStart = startColor.G / 255.0f;
                float blueStart = startColor.B / 255.0f;
                float redEnd = lastColor.R / 255.0f;
                float greenEnd = lastColor.G / 255.0f;
                float blueEnd = lastColor.B / 255.0f;

                // A linear function from the start colour to the end colour over 0–1 feeds an
                // axial shading between the two points. That shading is wrapped in a pattern,
                // registered under a unique name and selected as the fill colour.
                var linearShading = new LinearShadingLeaf(pFormObject.Doc, new float[] { 0f, 1f }, new float[] { redStart, greenStart, blueStart }, new float[] { redEnd, greenEnd, blueEnd }, 1.0f);
                var aggregateShading = new AxialShadingContainer(pFormObject.Doc, pFormObject, linearShading, startPoint, endPoint);
                var linearGradient = new LinearGradientPattern(pFormObject.Doc, pFormObject, aggregateShading);

                string patternName = pFormObject.GetUniqueResourceName("Pattern", "BBPTRN");
                pFormObject.AddResource("Pattern", patternName, linearGradient.Create());

                contentBuilder.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
                contentBuilder.SetFillColor(patternName);

                fillDelegate();

                contentBuilder.FillOddEven();
            }
            else
            {
                // Should I fill the item?
                Color fillColor = StampControl.ConvertColor(elementData.Background);
                // A transparent background skips the fill entirely, and the outline delegate is
                // not called for it.
                if (!Annotations.Annotation.IsColorTransparent(fillColor))
                {
                    contentBuilder.SetFillRGB(fillColor);

                    fillDelegate();

                    contentBuilder.FillOddEven();
                }
            }


            // Need to clip to the boundaries of the shape?
            if (clip)
            {
                // The clip has its own Push and Pop, so it limits only the content delegate. The
                // border stroked afterwards is not clipped.
                contentBuilder.Push();
                contentBuilder.Rectangle(drawingRectangle);
                contentBuilder.Clip();
                contentBuilder.Noop();
            }

            if (drawingDelegate != null)
            {
                drawingDelegate();
            }

            // Restore the state if we clipped
            if (clip)
            {
                contentBuilder.Pop();
            }


            // Determine if we need to stroke
            float lineWidth = (float)elementData.LineWidth;
            // A zero or negative line width draws no border.
            bool haveLine = lineWidth > 0f;
            if (haveLine)
            {
                contentBuilder.SetLineWidth(lineWidth);

                Color colStroke = StampControl.ConvertColor(elementData.BorderBrush);
                contentBuilder.SetStrokeRGB(colStroke);

                // Draw the stroke
                fillDelegate();

                contentBuilder.Stroke();
            }

            // Restore the state of the flip and rotation if necessary
            if (haveRotation || line)
            {
                contentBuilder.Pop();
            }
            if (matrix != null)
            {
                matrix.Dispose();
            }
            #endregion
        }
        /// <summary>
        /// Pen strokes always save state. Any exception is reported and swallowed, so the stamp's
        /// remaining elements still render.
        /// </summary>
        private static void RenderShape(PDFContentBuilder contentBuilder, FormObject pFormObject, StampData pPCB, StampPenStroke elementData, 
            System.Drawing.RectangleF drawingRectangle)
        {
            try
            {
                bool haveRotation = elementData.Rotation != 0.0f;
                Matrix matrix = null;

                contentBuilder.Push();

                if (haveRotation)
                {
                    PointF centerOfRect = GraphicUtil.FindCenter(drawingRectangle);

                    matrix = new Matrix();
                    matrix.RotateAt((float)(-elementData.Rotation), centerOfRect);
                    contentBuilder.ConcatenateMatrix(matrix);
                }

                System.Windows.Ink.Stroke s = elementData.PenStroke;

                contentBuilder.SetLineJoin(1);
                contentBuilder.SetLineCap(1);

                float lineWidth = (float)elementData.LineWidth;
                contentBuilder.SetLineWidth(lineWidth);

                float stampHeight = (float)pPCB.HeightInPixels;
                float xbase = (float)elementData.X;
                float ybase = (float)elementData.Y;

                // Pressure is used unless the stroke's drawing attributes ignore it.
                bool hasPressure = !s.DrawingAttributes.IgnorePressure;

                List<PointF> lstPoints = new List<PointF>();
                List<int> lstPressures = new List<int>();
                PointF pLast = new PointF(-1, -1);

                for (int i = 0; i < s.StylusPoints.Count; i++)
                {
                    PointF pThis = new PointF();
                    pThis.X = xbase + (float)s.StylusPoints[i].X;
                    // Stylus points are relative to the element and are mapped to PDF space in the
                    // same way as path points.
                    pThis.Y = stampHeight - (ybase + (float)s.StylusPoints[i].Y);

                    // The pressure factor is scaled by 255 and floored at 1, so a factor of 0.5
                    // gives 127 and a factor of 0 gives 1.
                    int pressure = Math.Max(1, (int)(s.StylusPoints[i].PressureFactor * 255));
                    
                    // Consecutive duplicate points are merged, which keeps the point and pressure
                    // lists the same length. pLast starts at (−1,−1) so the first point is kept.
                    // For a duplicate in the first half of the stroke its pressure replaces the
                    // stored one; in the second half the earlier pressure is kept.
                    if (pThis == pLast)     // Same points - replace the pressure in the first half of the stroke
                    {
                        if (hasPressure && i < s.StylusPoints.Count/2)
                        {
                            lstPressures[lstPressures.Count - 1] = pressure;
                        }

                    }
                    else                    // Not the same point, create a new stylus point
                    {
                        if (hasPressure)
                        {
                            lstPressures.Add(pressure);
                        }
                        pLast = pThis;
                        lstPoints.Add(pThis);
                    }
                }

                PointF[] points = lstPoints.ToArray();
                List<PointF[]> p = new List<PointF[]>();
                p.Add(points);

                // The pressure-fitted outline is painted with the fill colour, while the plain
                // fitted curve is stroked, which is why each branch sets a different colour.
                if (hasPressure)
                {
                    int[] pressures = lstPressures.ToArray();
                    List<int[]> pPressures = new List<int[]>();
                    pPressures.Add(pressures);

                    contentBuilder.SetFillRGB(StampControl.ConvertColor(s.DrawingAttributes.Color));
                    contentBuilder.FitCurvePressure(p, pPressures, 256, lineWidth);
                }
                else
                {
                    contentBuilder.SetStrokeRGB(StampControl.ConvertColor(s.DrawingAttributes.Color));

                    contentBuilder.FitCurve(p, false, true);
                }

                contentBuilder.Pop();

                if (matrix != null)
                {
                    matrix.Dispose();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, "Problem rendering a StampPenStroke");
            }
        }
    }
}
