/*
 * Lists the marker shapes a count measurement can take: five fixed shapes plus Custom and
 * MarkupTapeMeasure. Values run 0 to 6 in declaration order.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using static DradeZa.Fonts.PDFFont;
using DradeZa.Dependencies;
using DradeZa.Annotations;
using DradeZa.Fonts;
using Mirilix.Core.Utilities.Extensions;
using DradeZa.Actions;
using DradeZa.Forms;
using System.Diagnostics.CodeAnalysis;
using ICSharpCode.SharpZipLib.Zip;

namespace DradeZa.Annotations
{
    public enum MeasureCountStyleEnum
    {
        Square,
        Circle,
        Triangle,
        Diamond,
        Checkmark,
        Custom,
        MarkupTapeMeasure,
    }
}
