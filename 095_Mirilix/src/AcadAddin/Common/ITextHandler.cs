/*
 * Declares the text style, content, height, rotation and entity for AutoCAD text.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin.Common
{
    internal interface ITextHandler
    {
        string TextStyleName { get; }
        string Text { get; }
        float TextHeight { get; }
        Entity AcadEntity { get; }
        float Rotation { get; }
    }
}
