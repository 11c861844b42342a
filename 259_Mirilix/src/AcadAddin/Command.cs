/*
 * Defines the Command enum with three members (Pdf3D, U3D, Clipboard) and explicit values 1 to 3.
 * The using directives bring in AutoCAD, Windows Forms and Mirilix namespaces for this namespace's
 * other code, but the enum itself needs none of them.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using wf = System.Windows.Forms;
using System.Windows.Forms;
using SelviDex;
using Mirilix.Core.Database;
using Mirilix.Core.DBAdapter;
using Mirilix.Core.Utilities.Dependencies;
using Error = Mirilix.Core.ErrorCode.Error;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Core.ErrorCode;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Ink;
using ErrorInfo = SelviDex.ErrorInfo;
using Mirilix.AcadTasks;
using Mirilix.AddInTaskRecords;
using Mirilix.Core.PDF;
using Autodesk.AutoCAD.Geometry;
using g3;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Graph = Mirilix.Core.Database.Graph;
using Mirilix.Core.Utilities;
using Mirilix.Core.Brand;
using Group = Mirilix.Core.Database.Group;
using TransformationMatrix = Mirilix.Core.PDF.TransformationMatrix;
using Mirilix.AcadAddin.AcadTasks.Utilities.Appearance;
using MHU = MakeHtmlUtilities.Common;
using Slab = Mirilix.Core.Database.Slab;
using Geometry.Net;
using Geometry.Net.DCEL;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.ApplicationServices;

namespace Mirilix.AcadAddin
{
    /// <summary>
    /// Values start at 1, so default(Command) and an uninitialized field are 0, which matches no
    /// member; code that switches on Command must handle that case.
    /// </summary>
    public enum Command { Pdf3D = 1, U3D = 2, Clipboard = 3};
}
