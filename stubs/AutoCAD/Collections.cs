// Stand-in for AutoCAD's collection types in Autodesk.AutoCAD.Geometry (acdbmgd.dll): AutoCAD is a host program
// and is not rebuilt. Only the types that the AutoCAD add-ins name.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public class UInt32Collection : List<uint> { }
    public class IntPtrCollection : List<IntPtr> { }
}
