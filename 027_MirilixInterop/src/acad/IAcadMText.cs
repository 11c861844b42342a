/*
 * Declares the COM-imported interface of a multiline text entity. It combines the shared object
 * and entity methods with text content, style, attachment point, drawing direction, size,
 * rotation, placement, line spacing and background fill. FieldCode is the one method it adds. The
 * base members are declared again because a ComImport interface does not take in its bases' slots,
 * and the order of declarations fixes the slot of every early-bound call, so members must not be
 * moved.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the native interface identifier for a cast to this type to succeed.
    /// </summary>
    [TypeLibType(4160)]
    [Guid("234a241f-cf00-4cab-8072-809a1367feb6")]
    [ComImport]
    public interface IAcadMText : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// GetXData through Erase reuse ids 0x402 to 0x409 and 0x475 from the other object
        /// interfaces.
        /// </summary>
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        /// <summary>
        /// XDataType and XDataValue are separate VARIANTs, and their agreement is checked only by
        /// the native object.
        /// </summary>
        [DispId(0x403)]
        void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();
        /// <summary>
        /// 0x505 to 0x512 is the entity range shared with the sibling interfaces, and results come
        /// back as untyped objects.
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
        void Move([MarshalAs(UnmanagedType.Struct), In] object FromPoint, [In, MarshalAs(UnmanagedType.Struct)] object ToPoint);
        [DispId(0x50a)]
        void Rotate([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, double RotationAngle);
        [DispId(0x50c)]
        object Mirror([In, MarshalAs(UnmanagedType.Struct)] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2);
        [DispId(0x50d)]
        object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [MarshalAs(UnmanagedType.Struct), In] object point3);
        [DispId(0x50e)]
        void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        [DispId(0x511)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith([In, MarshalAs(UnmanagedType.Struct)] object IntersectObject, AcExtendOption option);
        /// <summary>
        /// FieldCode is a method rather than a property; it returns a BSTR and has DispId 14,
        /// outside the shared range.
        /// </summary>
        [DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string FieldCode();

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
        /// TrueColor is an AcadAcCmColor interface pointer, separate from the ACAD_COLOR
        /// enumeration in color.
        /// </summary>
        AcadAcCmColor TrueColor { [return: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; [param: In, MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] set; }

        string Layer { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        string Linetype { [param: MarshalAs(UnmanagedType.BStr), In] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        double LinetypeScale { [TypeLibFunc(0x40)] [return: MarshalAs(UnmanagedType.R8)] get; [param: MarshalAs(UnmanagedType.R8), In] [TypeLibFunc(0x40)] set; }

        /// <summary>
        /// Visible crosses as a 16-bit VARIANT_BOOL, where true is -1 and false is 0.
        /// </summary>
        bool Visible { [param: In, MarshalAs(UnmanagedType.VariantBool)] set; [return: MarshalAs(UnmanagedType.VariantBool)] get; }

        string PlotStyleName { [param: In, MarshalAs(UnmanagedType.BStr)] set; [param: MarshalAs(UnmanagedType.BStr)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        ACAD_LWEIGHT Lineweight { get; set; }

        string EntityTransparency { [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40)] set; [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40)] get; }

        AcadHyperlinks Hyperlinks { get; }

        string Material { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        string EntityName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        int EntityType { get; }

        ACAD_COLOR color { get; set; }

        /// <summary>
        /// TextString crosses as a BSTR in both directions.
        /// </summary>
        string TextString { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        string StyleName { [param: MarshalAs(UnmanagedType.BStr), In] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// AttachmentPoint and DrawingDirection are typed enumerations, so only their defined
        /// values fit the managed side.
        /// </summary>
        AcAttachmentPoint AttachmentPoint { get; set; }

        AcDrawingDirection DrawingDirection { get; set; }

        /// <summary>
        /// Width and Height are 8-byte doubles sent as R8.
        /// </summary>
        double Width { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double Height { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double Rotation { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        /// <summary>
        /// InsertionPoint and Normal travel as VARIANTs, so their array shape is checked only when
        /// the native setter reads it.
        /// </summary>
        object InsertionPoint { get; [param: MarshalAs(UnmanagedType.Struct), In] set; }

        object Normal { [param: In, MarshalAs(UnmanagedType.Struct)] set; [param: MarshalAs(UnmanagedType.Struct)] [return: MarshalAs(UnmanagedType.Struct)] get; }

        /// <summary>
        /// LineSpacingFactor, LineSpacingStyle and LineSpacingDistance are separate properties; the
        /// shown code does not derive one from another.
        /// </summary>
        double LineSpacingFactor { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        AcLineSpacingStyle LineSpacingStyle { get; set; }

        double LineSpacingDistance { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        /// <summary>
        /// BackgroundFill names VariantBool only on its setter, which sends true as -1.
        /// </summary>
        bool BackgroundFill { get; [param: MarshalAs(UnmanagedType.VariantBool), In] set; }
    }
}
