/*
 * Separates horizontal from vertical writing. Horizontal is 0, so a default-initialized value
 * reads as horizontal.
 */
using DradeZa.PDFTypes;
using DradeZa.Dependencies;
using DradeZa.PDFTypes.Filters;
using DradeZa.Fonts.TrueType;
using DradeZa.Fonts.Cache;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.TextData;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.Type3;
using DradeZa.PDFGraphics;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Fonts
{
    public enum WritingModeEnum
    {
        Horizontal,
        Vertical
    };
}
