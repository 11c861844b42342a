/*
 * Declares the COM-imported interface for a named view in the host drawing database. It extends
 * IAcadObject, redeclares the inherited methods with `new` and their original DispIds, and adds
 * view geometry and association properties.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {

            #region IAcadView
            /// <summary>
            /// The Guid must equal the interface id the COM server registers; TypeLibType 4160
            /// combines the FDispatchable and FDual flags.
            /// </summary>
            [ComImport, Guid("46A58B9D-5804-49B7-8D92-1D626863A025"), TypeLibType(((short)(4160)))]
            public interface IAcadView : IAcadObject
            {
                #region IAcadObject Methods and Properties
                /// <summary>
                /// For a ComImport interface, member order sets the vtable slots, so moving, adding
                /// or removing members here shifts every later call to the wrong slot.
                /// </summary>
                string Handle { get; }
                string ObjectName { get; }
                // No member listed, please check the documentation for specific information.
                [DispId(1026)]
                new void GetXData(string AppName, out object XDataType, out object XDataValue);
                // No member listed, please check the documentation for specific information.
                [DispId(1027)]
                new void SetXData(object XDataType, object XDataValue);
                // No member listed, please check the documentation for specific information.
                [DispId(1028)]
                new void Delete();
                long ObjectID { get; }
                object Application { get; }
                AcadDatabase Database { get; }
                bool HasExtensionDictionary { get; }
                // No member listed, please check the documentation for specific information.
                [DispId(1033)]
                new AcadDictionary GetExtensionDictionary();
                long OwnerID { get; }
                object Document { get; }
                /// <summary>
                /// TypeLibFunc 64 is FHidden, marking Erase as hidden in the type library.
                /// </summary>
                [TypeLibFunc(((short)(64)))]
                [DispId(1141)]
                new void Erase();
                #endregion

                #region IAcadView Properties
                /// <summary>
                /// Center, Target and Direction are typed object, so callers must convert the
                /// values they read and pass values in a form the server accepts.
                /// </summary>
                object Center { get; set; }
                double Height { get; set; }
                double Width { get; set; }
                object Target { get; set; }
                object Direction { get; set; }
                string Name { get; set; }
                string CategoryName { get; set; }
                long LayoutId { get; set; }
                string LayerState { get; set; }
                bool HasVpAssociation { get; set; }
                #endregion

            }
            #endregion

        }
    }
}
