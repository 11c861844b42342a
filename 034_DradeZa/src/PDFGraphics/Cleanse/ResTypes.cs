// ResourceCounter keys its tables by it and the cleanse passes hand it to DocObject.GetResource /
// DeleteResource(string pResType, ...), so each member is the name of a resource-dictionary
// category (PDF 32000-1, 7.8.3).
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class ResTypes
    {
        public const string ColorSpace = "ColorSpace";
        public const string ExtGState = "ExtGState";
        public const string Shading = "Shading";
        public const string XObject = "XObject";
    }
}
