// Stand-in for AutoCAD's entity classes in Autodesk.AutoCAD.DatabaseServices (acdbmgd.dll): AutoCAD is a host
// program and is not rebuilt. Only the members that the G20 add-ins call or name.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0 }

    public abstract class Curve : Entity { }
    public class Polyline : Curve { }

    public class MText : Entity
    {
        public string Contents { get; set; }
        /// <summary>The text without its format codes (here Contents with \P paragraph breaks as new lines).</summary>
        public string Text => (Contents ?? string.Empty).Replace("\\P", "\n");
        public double TextHeight { get; set; }
        public double Rotation { get; set; }
        public string TextStyleName { get; set; } = "Standard";
    }

    public class DBText : Entity
    {
        public string TextString { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public string TextStyleName { get; set; } = "Standard";
    }
}
