/*
 * Declares read-only access to a text entity's style name, string, height, rotation and Entity.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Mirilix.AcadAddin.Common
{
    interface ITextHandler
    {
        string TextStyleName { get; }
        string Text { get; }
        float TextHeight { get; }
        Entity AcadEntity { get; }
        float Rotation { get; }
    }
}
