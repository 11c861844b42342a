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
            #region IAcadViewports
            /// <summary>
            /// Collection of viewports. DefaultMember("Item") and DISPID 0 on Item make Item the
            /// default member, so late-bound callers can index the collection directly. Enumeration
            /// goes through the hidden _NewEnum entry below.
            /// </summary>
            [ComImport, Guid("49C7B6C0-8613-44CB-980B-7CE1371EA912"), TypeLibType(((short)(4160))), DefaultMember("Item")]
            public interface IAcadViewports : IAcadObject, System.Collections.IEnumerable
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

                #region IAcadViewports Methods
                // No member listed, please check the documentation for specific information.
                [DispId(0)]
                AcadViewport Item(object Index);
                /// <summary>
                /// DISPID -4 is DISPID_NEWENUM, and TypeLibFunc 65 marks it hidden and restricted.
                /// The marshaler maps it to IEnumerator, which is what lets foreach walk the
                /// collection.
                /// </summary>
                [TypeLibFunc(((short)(65)))]
                [DispId(-4)]
                new System.Collections.IEnumerator GetEnumerator();
                // No member listed, please check the documentation for specific information.
                [DispId(2)]
                AcadViewport Add(string Name);
                // No member listed, please check the documentation for specific information.
                [DispId(3)]
                void DeleteConfiguration(string Name);
                #endregion

                #region IAcadViewports Properties
                /// <summary>
                /// Item above takes a VARIANT Index, so both an integer position and a string name
                /// marshal through the same parameter.
                /// </summary>
                string Handle { get; }
                string ObjectName { get; }
                long ObjectID { get; }
                object Application { get; }
                AcadDatabase Database { get; }
                bool HasExtensionDictionary { get; }
                long OwnerID { get; }
                object Document { get; }
                int Count { get; }
                #endregion
            }
            #endregion

        }
    }
}
