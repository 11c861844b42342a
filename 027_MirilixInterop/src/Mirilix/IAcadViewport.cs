using System;
using System.Runtime.InteropServices;

namespace Mirilix
{
    namespace Interop
    {
        namespace acad
        {
            #region IAcadViewport
            /// <summary>
            /// Viewport configuration entry. Its own methods carry DISPIDs 17 to 22, separate from
            /// the shared IAcadObject range of 1026 to 1141. The repeated IAcadObject members keep
            /// their slots on this interface.
            /// </summary>
            [ComImport, Guid("37113848-87F7-4A28-BEA7-4B8559C603C7"), TypeLibType(((short)(4160)))]
            public interface IAcadViewport : IAcadObject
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

                #region IAcadViewport Methods
                // No member listed, please check the documentation for specific information.
                [DispId(17)]
                void Split(AcViewportSplitType NumWins);
                // No member listed, please check the documentation for specific information.
                [DispId(18)]
                void GetGridSpacing(out double XSpacing, out double YSpacing);
                // No member listed, please check the documentation for specific information.
                [DispId(19)]
                void SetGridSpacing(double XSpacing, double YSpacing);
                // No member listed, please check the documentation for specific information.
                [DispId(20)]
                void GetSnapSpacing(out double XSpacing, out double YSpacing);
                // No member listed, please check the documentation for specific information.
                [DispId(21)]
                void SetSnapSpacing(double XSpacing, double YSpacing);
                // No member listed, please check the documentation for specific information.
                [DispId(22)]
                void SetView(AcadView View);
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

                #region IAcadViewport Properties
                /// <summary>
                /// Grid and snap spacing come back from GetGridSpacing and GetSnapSpacing as out
                /// double pairs. The setters take the same X, Y order.
                /// </summary>
                object Center { get; set; }
                double Height { get; set; }
                double Width { get; set; }
                object Target { get; set; }
                object Direction { get; set; }
                /// <summary>
                /// Name is a plain string; Split above takes an AcViewportSplitType enum value
                /// rather than a window count.
                /// </summary>
                string Name { get; set; }
                bool GridOn { get; set; }
                bool OrthoOn { get; set; }
                /// <summary>
                /// SnapBasePoint is a VARIANT point; the caller supplies and unpacks the coordinate
                /// array.
                /// </summary>
                object SnapBasePoint { get; set; }
                bool SnapOn { get; set; }
                double SnapRotationAngle { get; set; }
                bool UCSIconOn { get; set; }
                bool UCSIconAtOrigin { get; set; }
                /// <summary>
                /// The corners have no setters on this interface, so nothing here assigns them
                /// directly.
                /// </summary>
                object LowerLeftCorner { get; }
                object UpperRightCorner { get; }
                /// <summary>
                /// ArcSmoothness is an int, so fractional values cannot be passed.
                /// </summary>
                int ArcSmoothness { get; set; }
                #endregion
            }
            #endregion

        }
    }
}
