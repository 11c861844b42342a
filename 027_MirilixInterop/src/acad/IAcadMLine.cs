/*
 * Declares the COM-imported interface of a multiline entity. It carries the shared object and
 * entity methods for extended data, deletion, arrays, transforms, highlighting, bounds and
 * intersection. It adds a read-only style name, the full vertex list as one VARIANT, a
 * justification and a scale. The base members are declared again because a ComImport interface
 * does not take in its bases' slots, so reordering any member shifts later calls onto the wrong
 * native slot.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the native interface identifier, or a cast to this type fails.
    /// </summary>
    [TypeLibType(4160)]
    [Guid("37341d94-0544-4a89-9afa-b7d604a1eef5")]
    [ComImport]
    public interface IAcadMLine : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// GetXData through Erase use ids 0x402, 0x403, 0x404, 0x409 and 0x475, matching the other
        /// object interfaces.
        /// </summary>
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        /// <summary>
        /// Type codes and values go in as two separate VARIANTs, and keeping them aligned is
        /// checked only by the native side.
        /// </summary>
        [DispId(0x403)]
        void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [DispId(0x475), TypeLibFunc(0x40)]
        void Erase();
        /// <summary>
        /// ArrayPolar through IntersectWith sit in the shared entity range 0x505 to 0x512; new
        /// copies and arrays come back as untyped objects.
        /// </summary>
        [DispId(0x505)]
        object ArrayPolar(int NumberOfObjects, double AngleToFill, [MarshalAs(UnmanagedType.Struct), In] object CenterPoint);
        [DispId(0x506)]
        object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels);
        [DispId(0x507)]
        void Highlight(bool HighlightFlag);
        [DispId(0x508)]
        object Copy();
        [DispId(0x509)]
        void Move([MarshalAs(UnmanagedType.Struct), In] object FromPoint, [MarshalAs(UnmanagedType.Struct), In] object ToPoint);
        [DispId(0x50a)]
        void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, double RotationAngle);
        [DispId(0x50c)]
        object Mirror([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2);
        [DispId(0x50d)]
        object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [MarshalAs(UnmanagedType.Struct), In] object point3);
        [DispId(0x50e)]
        void ScaleEntity([MarshalAs(UnmanagedType.Struct), In] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy([MarshalAs(UnmanagedType.Struct), In] object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        /// <summary>
        /// Both corners come back through out VARIANTs rather than as a return value.
        /// </summary>
        [DispId(0x511)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith([MarshalAs(UnmanagedType.Struct), In] object IntersectObject, AcExtendOption option);

        /// <summary>
        /// Handle through Document repeat the base object members in the same order used by the
        /// sibling interfaces.
        /// </summary>
        string Handle { get; }

        string ObjectName { get; }

        /// <summary>
        /// ObjectID and OwnerID are 64-bit C# long values.
        /// </summary>
        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        /// <summary>
        /// TrueColor is an AcadAcCmColor interface pointer, while color further down is the
        /// ACAD_COLOR enumeration.
        /// </summary>
        AcadAcCmColor TrueColor { [param: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor)), In] set; [return: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; }

        string Layer { [param: In, MarshalAs(UnmanagedType.BStr)] set; [param: MarshalAs(UnmanagedType.BStr)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        string Linetype { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        double LinetypeScale { [TypeLibFunc(0x40)] get; [param: In, MarshalAs(UnmanagedType.R8)] [TypeLibFunc(0x40)] set; }

        /// <summary>
        /// Visible crosses as a 16-bit VARIANT_BOOL, where true is -1.
        /// </summary>
        bool Visible { [param: MarshalAs(UnmanagedType.VariantBool), In] set; [return: MarshalAs(UnmanagedType.VariantBool)] get; }

        string PlotStyleName { [param: MarshalAs(UnmanagedType.BStr), In] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        ACAD_LWEIGHT Lineweight { get; set; }

        string EntityTransparency { [param: In, MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40)] set; [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40)] get; }

        AcadHyperlinks Hyperlinks { get; }

        string Material { [param: MarshalAs(UnmanagedType.BStr), In] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        string EntityName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        int EntityType { get; }

        ACAD_COLOR color { get; set; }

        /// <summary>
        /// StyleName has a getter only, so this interface cannot switch the multiline style.
        /// </summary>
        string StyleName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Coordinates carries all vertices in one VARIANT; the getter names no marshal, so it uses
        /// the default COM marshaling for object, which is also a VARIANT.
        /// </summary>
        object Coordinates { get; [param: MarshalAs(UnmanagedType.Struct), In] set; }

        AcMLineJustification Justification { get; set; }

        /// <summary>
        /// MLineScale is an 8-byte double both ways.
        /// </summary>
        double MLineScale { [return: MarshalAs(UnmanagedType.R8)] get; [param: In, MarshalAs(UnmanagedType.R8)] set; }
    }
}
