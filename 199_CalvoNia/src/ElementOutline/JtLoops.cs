using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ElementOutline
{
    /// <summary>
    /// A 2D point in whole millimetres of the view plane.
    /// </summary>
    public struct Point2dInt
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Point2dInt(int x, int y)
        {
            X = x;
            Y = y;
        }

        public Point2dInt(double x, double y)
        {
            X = (int)Math.Round(x);
            Y = (int)Math.Round(y);
        }
    }

    /// <summary>
    /// A closed polygon.
    /// </summary>
    public class JtLoop : List<Point2dInt>
    {
        /// <summary>
        /// The loop as an SVG path: "M x y L x y ... Z", with Y upwards as in the model.
        /// </summary>
        public string SvgPath
        {
            get
            {
                return "M" + string.Join("L", this.Select(p => p.X + " " + p.Y + " ")) + "Z";
            }
        }
    }

    /// <summary>
    /// The outline of one element: its polygons, its unique id and the colour it is filled with
    /// in the shape image.
    /// </summary>
    public class JtLoops : List<JtLoop>
    {
        public string ElementUniqueId { get; set; }

        public Color ShapeColor { get; set; } = Color.Black;

        public JtBoundingBox2dInt BoundingBox
        {
            get
            {
                var box = new JtBoundingBox2dInt();
                foreach (var loop in this)
                {
                    foreach (var p in loop)
                    {
                        box.ExpandToContain(p);
                    }
                }
                return box;
            }
        }

        public string SvgPath
        {
            get { return string.Join(" ", this.Select(loop => loop.SvgPath)); }
        }
    }

    /// <summary>
    /// An axis-aligned 2D box of integer points; empty until a point is added.
    /// </summary>
    public class JtBoundingBox2dInt
    {
        public Point2dInt Min { get; private set; } = new Point2dInt(int.MaxValue, int.MaxValue);
        public Point2dInt Max { get; private set; } = new Point2dInt(int.MinValue, int.MinValue);

        public bool IsEmpty
        {
            get { return Min.X > Max.X; }
        }

        public int Width
        {
            get { return IsEmpty ? 0 : Max.X - Min.X; }
        }

        public int Height
        {
            get { return IsEmpty ? 0 : Max.Y - Min.Y; }
        }

        public Rectangle Rectangle
        {
            get { return new Rectangle(Min.X, Min.Y, Width, Height); }
        }

        /// <summary>
        /// The SVG viewBox values "min-x min-y width height" of the box.
        /// </summary>
        public List<double> SvgViewBoxList
        {
            get { return IsEmpty ? new List<double> { 0, 0, 0, 0 } : new List<double> { Min.X, Min.Y, Width, Height }; }
        }

        public string SvgViewBox
        {
            get { return string.Join(" ", SvgViewBoxList); }
        }

        public void ExpandToContain(Point2dInt p)
        {
            Min = new Point2dInt(Math.Min(Min.X, p.X), Math.Min(Min.Y, p.Y));
            Max = new Point2dInt(Math.Max(Max.X, p.X), Math.Max(Max.Y, p.Y));
        }

        public void ExpandToContain(JtBoundingBox2dInt box)
        {
            if (box.IsEmpty)
            {
                return;
            }
            ExpandToContain(box.Min);
            ExpandToContain(box.Max);
        }
    }
}
