// PDFContentCleanseUnflattenAnnotations switches ParseCommandItem.Command on OpCommands.x_Do and then
// resolves the operand as an XObject, so x_Do is the Do operator's code, its characters packed high
// byte first: ('D' << 8) + 'o'.
namespace DradeZa.PDFGraphics.Cleanse
{
    internal static class OpCommands
    {
        /// <summary>Do</summary>
        public const int x_Do = ('D' << 8) + 'o';
    }
}
