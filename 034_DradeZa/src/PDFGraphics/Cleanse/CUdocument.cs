// PDFContentCleanseDeleteHeaders compares ParseCommandItem.Command with CUdocument.Do to find the
// form XObjects a page draws, so Do is the Do operator's code, its characters packed high byte
// first: ('D' << 8) + 'o'.
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class CUdocument
    {
        /// <summary>Do</summary>
        public const int Do = ('D' << 8) + 'o';
    }
}
