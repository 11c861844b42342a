using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {

            #region IAcadWipeout
            /// <summary>
            /// Wipeout entity, declared as an IAcadRasterImage. It repeats the object, entity and
            /// raster-image members so their vtable slots exist on this interface. Reordering any
            /// declaration changes which slot a call reaches.
            /// </summary>
            [ComImport, Guid("ACCE7075-6B20-4289-A2BB-E6061FB57AC2"), TypeLibType(((short)(4160)))]
            public interface IAcadWipeout : IAcadRasterImage
            {
                #region IAcadRasterImage Methods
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
                /// <summary>
                /// TypeLibFunc 64 hides Erase from browsers; it is still callable through this
                /// interface.
                /// </summary>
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

                #region IAcadRasterImage Methods
                // No member listed, please check the documentation for specific information.
                [DispId(13)]
                void ClipBoundary(object boundry);
                #endregion

                #region IAcadObject Properties
                /// <summary>
                /// The ClipBoundary above is DISPID 13, the raster-image number, not the underlay's
                /// 11. The number follows the interface the method is declared under.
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
                /// enum. EntityTransparency is a string, not a number.
                /// </summary>
                AcadAcCmColor TrueColor { get; set; }
                string Layer { get; set; }
                string Linetype { get; set; }
                double LinetypeScale { get; set; }
                bool Visible { get; set; }
                string PlotStyleName { get; set; }
                ACAD_LWEIGHT Lineweight { get; set; }
                string EntityTransparency { get; set; }
                AcadHyperlinks Hyperlinks { get; }
                string Material { get; set; }
                string EntityName { get; }
                int EntityType { get; }
                ACAD_COLOR color { get; set; }
                #endregion

                #region IAcadRasterImage Properties
                /// <summary>
                /// Brightness, Contrast and Fade are ints, so fractional values cannot be passed.
                /// </summary>
                int Brightness { get; set; }
                int Contrast { get; set; }
                int Fade { get; set; }
                /// <summary>
                /// Origin is a VARIANT point, not a typed array, so the caller builds and casts the
                /// coordinates.
                /// </summary>
                object Origin { get; set; }
                double Rotation { get; set; }
                /// <summary>
                /// ImageWidth and ImageHeight have setters, while Height and Width below are
                /// read-only. On this interface, size is set only through the Image pair or
                /// ScaleFactor.
                /// </summary>
                double ImageWidth { get; set; }
                double ImageHeight { get; set; }
                string Name { get; set; }
                string ImageFile { get; set; }
                bool ImageVisibility { get; set; }
                bool ClippingEnabled { get; set; }
                bool transparency { get; set; }
                double Height { get; }
                double Width { get; }
                /// <summary>
                /// ShowRotation is a bool flag; Rotation above is the double angle.
                /// </summary>
                bool ShowRotation { get; set; }
                double ScaleFactor { get; set; }
                #endregion
            }
            #endregion

        }
    }
}
