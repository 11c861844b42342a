using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {
            #region IAcadViews
            /// <summary>
            /// Named views collection. It uses the same default-member and enumerator pattern as
            /// IAcadViewports, with Item at DISPID 0 and Add at DISPID 2.
            /// </summary>
            [ComImport, Guid("C08E2EA0-FF82-4DF6-A85C-5DF79B033929"), TypeLibType(((short)(4160))), DefaultMember("Item")]
            public interface IAcadViews : IAcadObject, System.Collections.IEnumerable
            {
                #region IAcadObject Methods
                // No member listed, please check the documentation for specific information.
                [DispId(1026)]
                new void GetXData(string AppName, out object XDataType, out object XDataValue);
                // No member listed, please check the documentation for specific information.
                [DispId(1027)]
                new void SetXData(object XDataType, object XDataValue);
                // No member listed, please check the documentation for specific information.
                [DispId(1028)]
                new void Delete();
                // No member listed, please check the documentation for specific information.
                [DispId(1033)]
                new AcadDictionary GetExtensionDictionary();
                // No member listed, please check the documentation for specific information.
                [TypeLibFunc(((short)(64)))]
                [DispId(1141)]
                new void Erase();
                #endregion

                #region IAcadViews Methods
                // No member listed, please check the documentation for specific information.
                [DispId(0)]
                AcadView Item(object Index);
                /// <summary>
                /// DISPID -4 with flags 65, hidden and restricted. Keep both so foreach keeps
                /// working and the method stays out of type browsers.
                /// </summary>
                [TypeLibFunc(((short)(65)))]
                [DispId(-4)]
                new System.Collections.IEnumerator GetEnumerator();
                // No member listed, please check the documentation for specific information.
                [DispId(2)]
                AcadView Add(string Name);
                #endregion

                #region IAcadObject Properties
                string Handle { get; }
                string ObjectName { get; }
                long ObjectID { get; }
                object Application { get; }
                AcadDatabase Database { get; }
                bool HasExtensionDictionary { get; }
                long OwnerID { get; }
                object Document { get; }
                #endregion

                #region IAcadViews Properties
                /// <summary>
                /// Each read of Count is a call into the program. A cached value is only valid
                /// while the collection does not change.
                /// </summary>
                int Count { get; }
                #endregion
            }
            #endregion

        }
    }
}
