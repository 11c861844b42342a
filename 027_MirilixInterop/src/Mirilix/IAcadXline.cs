using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {
            #region IAcadXline

            /// <summary>
            /// Construction line entity. Like the other entity wrappers, it redeclares every
            /// IAcadObject and IAcadEntity member so their vtable slots exist here. Offset, at
            /// DISPID 4, is its only method of its own.
            /// </summary>
            [ComImport, Guid("789381BE-9096-45F8-91D4-E5C472E78811"), TypeLibType(((short)(4160)))]
            public interface IAcadXline : IAcadEntity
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

                #region IAcadEntity Methods
                // No member listed, please check the documentation for specific information.
                [DispId(1285)]
                new object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint);
                // No member listed, please check the documentation for specific information.
                [DispId(1286)]
                new object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
                // No member listed, please check the documentation for specific information.
                [DispId(1287)]
                new void Highlight(bool HighlightFlag);
                // No member listed, please check the documentation for specific information.
                [DispId(1288)]
                new object Copy();
                // No member listed, please check the documentation for specific information.
                [DispId(1289)]
                new void Move(object FromPoint, object ToPoint);
                // No member listed, please check the documentation for specific information.
                [DispId(1290)]
                new void Rotate(object BasePoint, double RotationAngle);
                // No member listed, please check the documentation for specific information.
                [DispId(1291)]
                new void Rotate3D(object Point1, object Point2, double RotationAngle);
                // No member listed, please check the documentation for specific information.
                [DispId(1292)]
                new object Mirror(object Point1, object Point2);
                // No member listed, please check the documentation for specific information.
                [DispId(1293)]
                new object Mirror3D(object Point1, object Point2, object point3);
                // No member listed, please check the documentation for specific information.
                [DispId(1294)]
                new void ScaleEntity(object BasePoint, double ScaleFactor);
                // No member listed, please check the documentation for specific information.
                [DispId(1295)]
                new void TransformBy(object TransformationMatrix);
                // No member listed, please check the documentation for specific information.
                [DispId(1296)]
                new void Update();
                // No member listed, please check the documentation for specific information.
                [DispId(1297)]
                new void GetBoundingBox(out object MinPoint, out object MaxPoint);
                // No member listed, please check the documentation for specific information.
                [DispId(1298)]
                new object IntersectWith(object IntersectObject, AcExtendOption option);
                #endregion

                #region IAcadXline Methods
                // No member listed, please check the documentation for specific information.
                [DispId(4)]
                object Offset(double Distance);
                #endregion

                #region IAcadObject Properties
                /// <summary>
                /// Offset, Copy, Mirror, ArrayPolar and ArrayRectangular above all return object,
                /// which is a VARIANT. The caller casts the result.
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

                #region IAcadEntity Properties
                /// <summary>
                /// TrueColor takes an AcadAcCmColor object, while color below takes the ACAD_COLOR
                /// enum.
                /// </summary>
                AcadAcCmColor TrueColor { get; set; }
                string Layer { get; set; }
                string Linetype { get; set; }
                double LinetypeScale { get; set; }
                bool Visible { get; set; }
                string PlotStyleName { get; set; }
                ACAD_LWEIGHT Lineweight { get; set; }
                /// <summary>
                /// EntityTransparency is a string, not a number.
                /// </summary>
                string EntityTransparency { get; set; }
                AcadHyperlinks Hyperlinks { get; }
                string Material { get; set; }
                string EntityName { get; }
                int EntityType { get; }
                ACAD_COLOR color { get; set; }
                #endregion

                #region IAcadXline Properties
                /// <summary>
                /// BasePoint, SecondPoint and DirectionVector all cross as VARIANTs. Set them with
                /// coordinate arrays and cast the values read back.
                /// </summary>
                object BasePoint { get; set; }
                object SecondPoint { get; set; }
                object DirectionVector { get; set; }
                #endregion
            }
            #endregion
        }
    }
}
