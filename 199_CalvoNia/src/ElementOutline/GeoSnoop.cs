using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;

namespace ElementOutline
{
    /// <summary>
    /// Draws element outlines into a bitmap.
    /// </summary>
    public static class GeoSnoop
    {
        /// <summary>
        /// Pixels per millimetre, the same scale as the projection SVG.
        /// </summary>
        private const double Scale = 0.04;

        /// <summary>
        /// Draws the loops of the given elements, in the order of ids, on white: as black outlines,
        /// or, for the shape image, filled with each element's shape colour and no outline.
        /// </summary>
        public static Bitmap DrawLoops(Dictionary<int, JtLoops> loops, List<ElementId> ids, bool shapeImage = false)
        {
            var box = new JtBoundingBox2dInt();
            foreach (var loop in loops.Values)
            {
                box.ExpandToContain(loop.BoundingBox);
            }

            int width = Math.Max(1, (int)Math.Ceiling(box.Width * Scale) + 1);
            int height = Math.Max(1, (int)Math.Ceiling(box.Height * Scale) + 1);
            var bmp = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(bmp))
            {
                graphics.Clear(System.Drawing.Color.White);
                foreach (var id in ids)
                {
                    JtLoops elementLoops;
                    if (!loops.TryGetValue(id.IntegerValue, out elementLoops))
                    {
                        continue;
                    }
                    foreach (var loop in elementLoops)
                    {
                        // Y grows downwards in the image and upwards in the model.
                        var points = loop.Select(p => new PointF((float)((p.X - box.Min.X) * Scale), (float)((box.Max.Y - p.Y) * Scale))).ToArray();
                        if (points.Length < 3)
                        {
                            continue;
                        }
                        if (shapeImage)
                        {
                            using (var brush = new SolidBrush(elementLoops.ShapeColor))
                            {
                                graphics.FillPolygon(brush, points);
                            }
                        }
                        else
                        {
                            graphics.DrawPolygon(Pens.Black, points);
                        }
                    }
                }
            }
            return bmp;
        }
    }
}
