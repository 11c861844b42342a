/*
 * Declares a COM-imported interface through which managed code drives an inserted block entity
 * laid out as a grid of Rows by Columns. Every call is forwarded to the native object, with
 * strings sent as BSTRs, points and arrays as VARIANTs, and booleans as VARIANT_BOOL. A ComImport
 * interface does not take in its bases' slots, so the members of the object, entity and
 * block-reference bases are declared again here. The whole list, in declaration order, then forms
 * the table each early-bound call is bound through. Inserting, removing or reordering a member
 * shifts every later call onto a different native slot.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid is the interface identifier the runtime asks the native object for when a reference
    /// is cast to this type, so it must match the native interface exactly. ComImport means no
    /// managed code implements any member here.
    /// </summary>
    [Guid("a6aac55e-ed54-4011-86e3-0be7920972ec")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadMInsertBlock : IAcadBlockReference, IAcadEntity, IAcadObject
    {
        /// <summary>
        /// DispId 1026 is 0x402 in hexadecimal, the number the sibling interfaces give GetXData, so
        /// late-bound callers reach the same member by the same id. Both outputs come back as
        /// VARIANTs, so their element types are known only at run time.
        /// </summary>
        [DispId(1026)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        /// <summary>
        /// XDataType and XDataValue go in as two separate VARIANTs, and nothing in the managed
        /// signature ties their lengths or types together. Any mismatch is found only by the native
        /// object and surfaces as a COMException.
        /// </summary>
        [DispId(1027)]
        void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        /// <summary>
        /// 1028 is 0x404, and 1033 below is 0x409, the same ids the other object interfaces use for
        /// Delete and GetExtensionDictionary.
        /// </summary>
        [DispId(1028)]
        void Delete();
        [DispId(1033)]
        AcadDictionary GetExtensionDictionary();
        /// <summary>
        /// TypeLibFunc 0x40 marks Erase as hidden in the type library; it stays callable, and only
        /// browsing tools leave it out.
        /// </summary>
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();
        /// <summary>
        /// ArrayPolar through IntersectWith use ids 0x505 to 0x512, the range shared with the other
        /// entity interfaces. Copies and arrays come back as untyped objects that the caller must
        /// cast or unpack.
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
        void Rotate([MarshalAs(UnmanagedType.Struct), In] object BasePoint, double RotationAngle);
        [DispId(0x50b)]
        void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, double RotationAngle);
        [DispId(0x50c)]
        object Mirror([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2);
        [DispId(0x50d)]
        object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, [MarshalAs(UnmanagedType.Struct), In] object point3);
        [DispId(0x50e)]
        void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy([MarshalAs(UnmanagedType.Struct), In] object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        [DispId(0x511)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith([MarshalAs(UnmanagedType.Struct), In] object IntersectObject, AcExtendOption option);
        /// <summary>
        /// Explode, GetAttributes and GetConstantAttributes use ids 8 to 10, and the dynamic-block
        /// members use 0x202 to 0x205, numbers kept apart from the shared entity range.
        /// </summary>
        [DispId(8)]
        object Explode();
        [DispId(9)]
        object GetAttributes();
        [DispId(10)]
        object GetConstantAttributes();
        [DispId(0x202)]
        object GetDynamicBlockProperties();
        [DispId(0x203)]
        void ResetBlock();
        [DispId(0x204)]
        void ConvertToAnonymousBlock();
        /// <summary>
        /// The new name crosses as an In BSTR and nothing is returned. A failing HRESULT is turned
        /// by the runtime into a COMException rather than a return code.
        /// </summary>
        [DispId(0x205)]
        void ConvertToStaticBlock([In, MarshalAs(UnmanagedType.BStr)] string newBlockName);

        /// <summary>
        /// Handle through Document repeat the base object members in the same order as every other
        /// object interface in this namespace, and they must stay after the methods above to keep
        /// their slots.
        /// </summary>
        string Handle { get; }

        string ObjectName { get; }

        /// <summary>
        /// ObjectID and OwnerID are C# long, so the native slot must deliver 64-bit values.
        /// </summary>
        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        /// <summary>
        /// TrueColor is read and written as an AcadAcCmColor interface pointer, while the color
        /// property further down uses the ACAD_COLOR enumeration instead.
        /// </summary>
        AcadAcCmColor TrueColor { [return: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; [param: In, MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] set; }

        string Layer { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        string Linetype { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        double LinetypeScale { [TypeLibFunc(0x40)] get; [param: In, MarshalAs(UnmanagedType.R8)] [TypeLibFunc(0x40)] set; }

        /// <summary>
        /// The setter sends a 16-bit VARIANT_BOOL, in which true is -1 and false is 0.
        /// </summary>
        bool Visible { [param: MarshalAs(UnmanagedType.VariantBool)] get; [param: MarshalAs(UnmanagedType.VariantBool), In] set; }

        string PlotStyleName { [param: MarshalAs(UnmanagedType.BStr)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        ACAD_LWEIGHT Lineweight { get; set; }

        string EntityTransparency { [TypeLibFunc(0x40)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40)] set; }

        AcadHyperlinks Hyperlinks { get; }

        string Material { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        string EntityName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        int EntityType { get; }

        ACAD_COLOR color { get; set; }

        /// <summary>
        /// InsertionPoint and Normal travel as VARIANTs, so whatever array the caller builds passes
        /// unchecked until the native setter inspects it.
        /// </summary>
        object InsertionPoint { [return: MarshalAs(UnmanagedType.Struct)] get; [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        string Name { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        object Normal { [param: In, MarshalAs(UnmanagedType.Struct)] set; [param: MarshalAs(UnmanagedType.Struct)] [return: MarshalAs(UnmanagedType.Struct)] get; }

        double Rotation { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        double XScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        double YScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        double ZScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        bool HasAttributes { [return: MarshalAs(UnmanagedType.VariantBool)] get; }

        string EffectiveName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        bool IsDynamicBlock { get; }

        double XEffectiveScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        double YEffectiveScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        double ZEffectiveScaleFactor { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        /// <summary>
        /// InsUnits and InsUnitsFactor have getters only, so the unit settings can be read but not
        /// changed through this interface.
        /// </summary>
        string InsUnits { [return: MarshalAs(UnmanagedType.BStr)] get; }

        double InsUnitsFactor { get; }

        /// <summary>
        /// Columns and Rows are 32-bit counts, and ColumnSpacing and RowSpacing are doubles;
        /// together they are the grid members this interface adds beyond the block-reference ones.
        /// </summary>
        int Columns { get; set; }

        double ColumnSpacing { get; [param: In, MarshalAs(UnmanagedType.R8)] [TypeLibFunc(0x40)] set; }

        int Rows { get; set; }

        double RowSpacing { get; set; }
    }
}
