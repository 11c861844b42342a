using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Mirilix.Core.Graphics;
using Mirilix.Stamp.StampElements;
using DradeZa;
using DradeZa.PDFGraphics;

namespace Mirilix.Stamp
{
    /// <summary>
    /// Draws the shapes of a StampControl (its background, rectangles, ellipses and paths) into the
    /// content of a stamp page. The page's y axis runs up, the stamp's down, so y is flipped.
    /// </summary>
    public static class StampRenderer2
    {
        public static void Render(StampControl pStamp, Document pDoc, Page pPage, PDFContentBuilder pPCB, string pFileName, string pPathName)
        {
            float width = (float)pStamp.StampProperties.WidthInPixels;
            float height = (float)pStamp.StampProperties.HeightInPixels;
            System.Windows.Size size = new System.Windows.Size(width, height);

            // Layout must run before the elements' positions and sizes are read.
            pStamp.Measure(size);
            pStamp.Arrange(new Rect(size));
            pStamp.UpdateLayout();

            // Everything is clipped to the stamp bounds; Noop ends the clip path without painting it.
            pPCB.Push();
            pPCB.Rectangle(0f, 0f, width, height);
            pPCB.Clip();
            pPCB.Noop();

            System.Drawing.Color background = StampControl.ConvertColor(pStamp.StampProperties.BackgroundBrush);
            if (background.A != 0)
            {
                pPCB.SetFillRGB(new BBColor(background));
                pPCB.Rectangle(0f, 0f, width, height);
                pPCB.Fill();
            }

            foreach (object item in pStamp.Items)
            {
                StampElementData element = item as StampElementData;
                if (element == null)
                    continue;

                System.Drawing.Color fill = StampControl.ConvertColor(element.Background);
                System.Drawing.Color stroke = StampControl.ConvertColor(element.BorderBrush);
                bool bFill = fill.A != 0;
                bool bStroke = stroke.A != 0 && element.LineWidth > 0;
                if (!bFill && !bStroke)
                    continue;

                float x = (float)element.X;
                float w = (float)element.ActualWidth;
                float h = (float)element.ActualHeight;
                float y = height - (float)element.Y - h;

                if (element is StampRectangle)
                {
                    pPCB.Rectangle(x, y, w, h);
                }
                else if (element is StampEllipse)
                {
                    pPCB.Ellipse(new BBRectangleF(x, y, w, h));
                }
                else if (element is StampPath)
                {
                    StampPath path = (StampPath)element;
                    PathFigure figure = new PathFigure(path.StartPoint, path.Segments, path.IsClosed);
                    PathGeometry geometry = new PathGeometry(new PathFigure[] { figure });
                    PathGeometry flat = geometry.GetFlattenedPathGeometry();
                    foreach (PathFigure f in flat.Figures)
                    {
                        pPCB.MoveTo((float)(element.X + f.StartPoint.X), height - (float)(element.Y + f.StartPoint.Y));
                        foreach (PathSegment segment in f.Segments)
                        {
                            PolyLineSegment poly = segment as PolyLineSegment;
                            if (poly == null)
                                continue;
                            foreach (System.Windows.Point p in poly.Points)
                                pPCB.LineTo((float)(element.X + p.X), height - (float)(element.Y + p.Y));
                        }
                        if (f.IsClosed)
                            pPCB.ClosePath();
                    }
                    bFill = bFill && path.IsClosed;
                }
                else
                {
                    continue;
                }

                if (bFill)
                    pPCB.SetFillRGB(new BBColor(fill));
                if (bStroke)
                {
                    pPCB.SetStrokeRGB(new BBColor(stroke));
                    pPCB.SetLineWidth((float)element.LineWidth);
                }
                if (bFill && bStroke)
                    pPCB.FillStroke();
                else if (bFill)
                    pPCB.Fill();
                else
                    pPCB.Stroke();
            }

            pPCB.Pop();
        }
    }
}
