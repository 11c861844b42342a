/*
 * Declares the COM-imported interface of a multileader entity, which holds several leaders, each
 * of which can own leader lines made of vertices, plus one text or block content. Leaders are
 * named by the int index AddLeader returns, and lines by the index AddLeaderLine or
 * AddLeaderLineEx returns. GetLeaderIndex and GetLeaderLineIndexes translate between these two
 * numberings. Object and entity members are declared again because a ComImport interface does not
 * take in its bases' slots, and declaration order fixes the slot each early-bound call uses.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Guid must equal the native interface identifier; a cast to this type succeeds only if
    /// the object answers to it.
    /// </summary>
    [Guid("dd704bae-4beb-482e-8cd6-6fa8fd3803ae")]
    [TypeLibType(4160)]
    [ComImport]
    public interface IAcadMLeader : IAcadEntity, IAcadObject
    {
        /// <summary>
        /// The dogleg direction is kept per leader, so leaderIndex is a leader index, not a line
        /// index, and the vector comes back as a VARIANT.
        /// </summary>
        [DispId(0x29)]
        object GetDoglegDirection(int leaderIndex);
        /// <summary>
        /// dirVec goes in as a VARIANT, so its length and element type are checked only on the
        /// native side.
        /// </summary>
        [DispId(0x2a)]
        void SetDoglegDirection(int leaderIndex, [MarshalAs(UnmanagedType.Struct), In] object dirVec);
        /// <summary>
        /// The id parameter is a 64-bit long, the same width as ObjectID, and the attribute value
        /// comes back as a BSTR.
        /// </summary>
        [DispId(0x2c)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetBlockAttributeValue(long attdefId);
        [DispId(0x2d)]
        void SetBlockAttributeValue(long attdefId, [MarshalAs(UnmanagedType.BStr), In] string Value);
        /// <summary>
        /// GetXData through Erase reuse ids 0x402, 0x403, 0x404, 0x409 and 0x475, the same numbers
        /// the other object interfaces use, so late-bound code reaches the common members alike.
        /// </summary>
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [DispId(0x403)]
        void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [In, MarshalAs(UnmanagedType.Struct)] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();
        /// <summary>
        /// 0x505 to 0x512 is the entity range shared with the sibling interfaces, and arrays,
        /// copies and mirrors come back as untyped objects.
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
        void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [In, MarshalAs(UnmanagedType.Struct)] object Point2, double RotationAngle);
        [DispId(0x50c)]
        object Mirror([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2);
        [DispId(0x50d)]
        object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [In, MarshalAs(UnmanagedType.Struct)] object point3);
        [DispId(0x50e)]
        void ScaleEntity([In, MarshalAs(UnmanagedType.Struct)] object BasePoint, double ScaleFactor);
        [DispId(0x50f)]
        void TransformBy([In, MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);
        [DispId(0x510)]
        void Update();
        [DispId(0x511)]
        void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);
        [DispId(0x512)]
        object IntersectWith([MarshalAs(UnmanagedType.Struct), In] object IntersectObject, AcExtendOption option);
        /// <summary>
        /// AddLeader returns the new leader's index, the value that AddLeaderLine, RemoveLeader,
        /// GetLeaderLineIndexes and the dogleg calls take.
        /// </summary>
        [DispId(0x1b)]
        int AddLeader();
        [DispId(0x1c)]
        void RemoveLeader(int leaderIndex);
        /// <summary>
        /// AddLeaderLine takes a leader index plus a VARIANT of points and returns the index of the
        /// new line.
        /// </summary>
        [DispId(0x1d)]
        int AddLeaderLine(int leaderIndex, [MarshalAs(UnmanagedType.Struct), In] object pointArray);
        /// <summary>
        /// AddLeaderLineEx takes only the points, with no leader index, and returns a line index;
        /// GetLeaderIndex can then report which leader holds that line.
        /// </summary>
        [DispId(30)]
        int AddLeaderLineEx([MarshalAs(UnmanagedType.Struct), In] object pointArray);
        /// <summary>
        /// From here down, calls take a leaderLineIndex, a numbering separate from the leaderIndex
        /// used above, so a value from one must not be passed as the other.
        /// </summary>
        [DispId(0x1f)]
        void RemoveLeaderLine(int leaderLineIndex);
        [DispId(0x20)]
        void SetLeaderLineVertices(int leaderLineIndex, [MarshalAs(UnmanagedType.Struct), In] object pointArray);
        /// <summary>
        /// Vertices come back in one VARIANT, and GetVertexCount gives their number for a line
        /// without unpacking that array.
        /// </summary>
        [DispId(0x21)]
        object GetLeaderLineVertices(int leaderLineIndex);
        [DispId(0x23)]
        int GetLeaderIndex(int leaderLineIndex);
        /// <summary>
        /// GetLeaderLineIndexes returns the line indexes under one leader as a VARIANT; it is the
        /// reverse lookup of GetLeaderIndex.
        /// </summary>
        [DispId(0x24)]
        object GetLeaderLineIndexes(int leaderIndex);
        [DispId(0x25)]
        int GetVertexCount(int leaderLineIndex);

        string Handle { get; }

        string ObjectName { get; }

        /// <summary>
        /// ObjectID and OwnerID are C# long, so the native side must return 64-bit values.
        /// </summary>
        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        /// <summary>
        /// TrueColor and LeaderLineColor are AcadAcCmColor interface pointers, separate from the
        /// ACAD_COLOR enumeration held by color.
        /// </summary>
        AcadAcCmColor TrueColor { [param: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor)), In] set; [return: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; }

        string Layer { [param: In, MarshalAs(UnmanagedType.BStr)] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        string Linetype { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        double LinetypeScale { [return: MarshalAs(UnmanagedType.R8)] [param: MarshalAs(UnmanagedType.R8)] [TypeLibFunc(0x40)] get; [param: MarshalAs(UnmanagedType.R8), In] [TypeLibFunc(0x40)] set; }

        bool Visible { [return: MarshalAs(UnmanagedType.VariantBool)] get; [param: MarshalAs(UnmanagedType.VariantBool), In] set; }

        string PlotStyleName { [param: MarshalAs(UnmanagedType.BStr), In] set; [param: MarshalAs(UnmanagedType.BStr)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        ACAD_LWEIGHT Lineweight { get; set; }

        string EntityTransparency { [param: MarshalAs(UnmanagedType.BStr), In] [TypeLibFunc(0x40)] set; [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(0x40)] get; }

        AcadHyperlinks Hyperlinks { get; }

        string Material { [param: In, MarshalAs(UnmanagedType.BStr)] set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        string EntityName { [return: MarshalAs(UnmanagedType.BStr)] get; }

        int EntityType { get; }

        ACAD_COLOR color { get; set; }

        double ScaleFactor { [return: MarshalAs(UnmanagedType.R8)] get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        AcMLeaderType LeaderType { get; set; }

        AcadAcCmColor LeaderLineColor { set; [param: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; }

        string LeaderLinetype { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        ACAD_LWEIGHT LeaderLineWeight { get; set; }

        AcDimArrowheadType ArrowheadType { get; set; }

        double ArrowheadSize { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        /// <summary>
        /// DogLegged turns the dogleg on or off and DoglegLength sizes it, while each leader's
        /// direction is set through SetDoglegDirection.
        /// </summary>
        bool DogLegged { get; set; }

        double DoglegLength { get; set; }

        /// <summary>
        /// ContentBlockName, BlockConnectionType and BlockScale describe block content, and the
        /// Text members below describe text content.
        /// </summary>
        string ContentBlockName { set; [return: MarshalAs(UnmanagedType.BStr)] get; }

        AcBlockConnectionType BlockConnectionType { set; get; }

        double BlockScale { [return: MarshalAs(UnmanagedType.R8)] get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        string TextString { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        string TextStyleName { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        AcAttachmentPoint TextJustify { get; set; }

        AcDrawingDirection TextDirection { get; set; }

        double TextWidth { [return: MarshalAs(UnmanagedType.R8)] get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double TextHeight { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double TextRotation { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double TextLineSpacingFactor { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        double TextLineSpacingDistance { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        AcLineSpacingStyle TextLineSpacingStyle { get; set; }

        bool TextBackgroundFill { get; set; }

        AcTextAttachmentDirection TextAttachmentDirection { get; set; }

        AcTextAttachmentType TextLeftAttachmentType { get; set; }

        AcTextAttachmentType TextRightAttachmentType { get; set; }

        AcVerticalTextAttachmentType TextTopAttachmentType { get; set; }

        AcVerticalTextAttachmentType TextBottomAttachmentType { get; set; }

        double LandingGap { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        string ArrowheadBlock { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        AcPredefBlockType ContentBlockType { get; set; }

        /// <summary>
        /// LeaderCount has a getter only; leaders are added and removed with AddLeader and
        /// RemoveLeader.
        /// </summary>
        int LeaderCount { get; }

        AcMLeaderContentType ContentType { get; set; }

        bool TextFrameDisplay { get; set; }

        string StyleName { [param: MarshalAs(UnmanagedType.BStr), In] set; [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
