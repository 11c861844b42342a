using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Mirilix.Core.NORTEVEX;
using Mirilix.Fonts;

namespace DradeZa.PDFGraphics3D.PRC
{
    /// <summary>
    /// The IGlyph members of the triangulated glyph: a copy of its triangulation, release (it holds
    /// only managed lists) and its triangulation written out as text.
    /// </summary>
    public partial class TriangulatedGlyph
    {
        /// <summary>
        /// A copy with its own point and index lists.
        /// </summary>
        public IGlyph Clone()
        {
            return new TriangulatedGlyph(null)
            {
                Points = new List<BBVector2>(Points),
                Indices = new List<int>(Indices),
                CenterGlyph = CenterGlyph
            };
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// One line "x y" per point, then one line "a b c" per triangle of point indexes.
        /// </summary>
        public string SerializedPath
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (BBVector2 point in Points)
                {
                    sb.Append(point.X.ToString(CultureInfo.InvariantCulture)).Append(' ')
                      .Append(point.Y.ToString(CultureInfo.InvariantCulture)).AppendLine();
                }
                for (int i = 0; i + 2 < Indices.Count; i += 3)
                {
                    sb.Append(Indices[i]).Append(' ').Append(Indices[i + 1]).Append(' ').Append(Indices[i + 2]).AppendLine();
                }
                return sb.ToString();
            }
        }
    }
}
