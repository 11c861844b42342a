using autocad = Autodesk.AutoCAD;
using System.Reflection;


namespace Mirilix.AcadAddin
{
    /// <summary>
    /// Interface for methods to handle the specific actions of various autocad versions.
    /// </summary>
    public interface IAECObjectHandler
    {
        Assembly AecBaseMgdAssembly { get; set; }
        AECObject Process(autocad::DatabaseServices.DBObject currentObj);
    }

    public enum Command
    {
        /// <summary>
        /// Values start at 1, so the default value 0 is not a command.
        /// </summary>
        Pdf3D = 1,
        U3D = 2,
        Clipboard = 3
    }
}
