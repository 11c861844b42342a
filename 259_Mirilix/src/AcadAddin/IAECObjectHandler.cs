/*
 * Declares a contract that converts an AutoCAD DBObject into an AECObject and exposes a settable
 * Assembly.
 */
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Core.Database;
using g3;

namespace Mirilix.AcadAddin
{
    public interface IAECObjectHandler
    {
        Assembly AecBaseMgdAssembly
        {
            get;
            set;
        }

        AECObject Process(DBObject currentObj);
    }
}
