/*
 * Holds the inputs for drawing lines in a custom line style and has no behaviour of its own; each
 * inner list in Lines is one line of points.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Line;

namespace DradeZa.Annotations.DrawInfo
{
    public class CustomLineStyleDrawInfo
    {
        public LineStyleData LineStyleData { get; set; }
        public FormObject FormObject { get; set; }
        public int PageRotation { get; set; }
        public bool IsClosed { get; set; }
        public BBColor Color { get; set; }
        public float LineWidth { get; set; }
        public float Opacity { get; set; }
        public float FillOpacity { get; set; }
        public List<List<PolyPointItem>> Lines { get; set; }
    }
}
