using System;
using System.Runtime.InteropServices;


namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {

            #region IAcadUnderlay
            /// <summary>
            /// COM interface for an underlay entity, bound by this IID. The GUID must match the
            /// program's type library or the cast from the COM object fails. TypeLibType 4160 marks
            /// it dual and dispatchable, so both vtable calls and IDispatch calls can reach it.
            /// </summary>
            [ComImport, Guid("3008DB35-3F6A-4DE4-8A07-71F6FBCCAFC9"), TypeLibType(((short)(4160)))]
            public interface IAcadUnderlay : Mirilix.Interop.acad.IAcadEntity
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
                /// <summary>
                /// TypeLibFunc 64 hides Erase from type browsers only; it stays callable through
                /// this interface.
                /// </summary>
                [TypeLibFunc(((short)(64)))]
                [DispId(1141)]
                new void Erase();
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

                #region IAcadEntity Properties
                /// <summary>
                /// TrueColor takes an AcadAcCmColor object, while color below takes the ACAD_COLOR
                /// enum value.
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

                #region IAcadUnderlay Methods
                // No member listed, please check the documentation for specific information.
                [DispId(11)]
                void ClipBoundary(object boundry);
                #endregion

                #region IAcadUnderlay Properties
                /// <summary>
                /// The ClipBoundary above is DISPID 11 on this interface, while the raster-image
                /// one is 13. The number comes from each interface's own type library entry and
                /// cannot be copied from one to the other.
                /// </summary>
                int Contrast { get; set; }
                int Fade { get; set; }
                /// <summary>
                /// Position is a VARIANT, not a typed array, so the caller builds the coordinate
                /// array and casts the value read back.
                /// </summary>
                object Position { get; set; }
                double Rotation { get; set; }
                double Width { get; set; }
                double Height { get; set; }
                string UnderlayName { get; set; }
                string ItemName { get; set; }
                bool Monochrome { get; set; }
                bool AdjustForBackground { get; set; }
                double ScaleFactor { get; set; }
                string File { get; set; }
                bool UnderlayVisibility { get; set; }
                bool ClippingEnabled { get; set; }
                /// <summary>
                /// Enum values marshal as plain integers, so a value outside
                /// AcUnderlayLayerOverrideType is not rejected on this side.
                /// </summary>
                AcUnderlayLayerOverrideType UnderlayLayerOverrideApplied { get; set; }
                #endregion
            }
            #endregion

        }
    }
}
