using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {

            #region IAcadXRecord
            /// <summary>
            /// Extended data record object. Its data is read and written through GetXRecordData and
            /// SetXRecordData, which pass type codes and values as two separate VARIANTs. The two
            /// must stay the same length and in matching order.
            /// </summary>
            [ComImport, Guid("C90BD975-4088-47A3-AA1B-D7DBC1907548"), TypeLibType(((short)(4160)))]
            public interface IAcadXRecord : IAcadObject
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
                [DispId(1141)]
                [TypeLibFunc(((short)(64)))]
                new void Erase();
                #endregion

                #region IAcadXRecord Methods
                // No member listed, please check the documentation for specific information.
                [DispId(2)]
                void GetXRecordData(out object XRecordDataType, out object XRecordDataValue);
                // No member listed, please check the documentation for specific information.
                [DispId(3)]
                void SetXRecordData(object XRecordDataType, object XRecordDataValue);
                #endregion

                #region IAcadObject Properties
                /// <summary>
                /// On Erase above, DispId and TypeLibFunc appear in the reverse order from the
                /// other wrappers. Attribute order has no effect.
                /// </summary>
                string Handle { get; }
                string ObjectName { get; }
                long ObjectID { get; }
                object Application { get; }
                AcadDatabase Database { get; }
                bool HasExtensionDictionary { get; }
                long OwnerID { get; }
                object Document { get; }
                #endregion

                #region IAcadXRecord Properties
                string Name { get; set; }
                /// <summary>
                /// TranslateIDs is a bool flag stored on the record.
                /// </summary>
                bool TranslateIDs { get; set; }
                #endregion
            }
            #endregion


        }
    }
}
