/*
 * Declares the COM-imported interface of a multileader style object: a named, described set of
 * defaults for leader lines, landing, dogleg, arrow, text and block content that entities can
 * follow by name. It holds only the base object methods plus typed properties, with strings as
 * BSTRs and sizes as 8-byte doubles. The base members are declared again because a ComImport
 * interface does not take in its bases' slots, and the order of declarations sets each call's
 * slot.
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
    [Guid("96f5a34e-07ca-4ef1-92f6-d19150a272ac")]
    [ComImport]
    public interface IAcadMLeaderStyle : IAcadObject
    {
        /// <summary>
        /// These five methods use ids 0x402, 0x403, 0x404, 0x409 and 0x475, the same as every other
        /// object interface here.
        /// </summary>
        [DispId(0x402)]
        void GetXData([MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);
        [DispId(0x403)]
        void SetXData([In, MarshalAs(UnmanagedType.Struct)] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);
        [DispId(0x404)]
        void Delete();
        [DispId(0x409)]
        AcadDictionary GetExtensionDictionary();
        [TypeLibFunc(0x40), DispId(0x475)]
        void Erase();

        string Handle { get; }

        string ObjectName { get; }

        long ObjectID { get; }

        object Application { get; }

        AcadDatabase Database { get; }

        bool HasExtensionDictionary { get; }

        long OwnerID { get; }

        object Document { get; }

        string Name { get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        string Description { get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// BitFlags is a raw 32-bit int, so the meaning of its bits is set by the native object,
        /// not by any enumeration here.
        /// </summary>
        int BitFlags { get; set; }

        AcMLeaderContentType ContentType { get; set; }

        AcDrawMLeaderOrderType DrawMLeaderOrderType { get; set; }

        AcDrawLeaderOrderType DrawLeaderOrderType { get; set; }

        int MaxLeaderSegmentsPoints { get; set; }

        AcSegmentAngleType FirstSegmentAngleConstraint { get; set; }

        AcSegmentAngleType SecondSegmentAngleConstraint { get; set; }

        /// <summary>
        /// LeaderLinetype is typed as AcMLeaderType, the enumeration the entity uses for
        /// LeaderType, while the linetype itself is held as a string in LeaderLineTypeId.
        /// </summary>
        AcMLeaderType LeaderLinetype { get; set; }

        AcadAcCmColor LeaderLineColor { [param: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor)), In] set; [return: MarshalAs(UnmanagedType.Interface, SafeArrayUserDefinedSubType=typeof(AcadAcCmColor))] get; }

        string LeaderLineTypeId { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        /// <summary>
        /// LeaderLineWeight uses AcLineWeight here, where the entity interfaces use ACAD_LWEIGHT.
        /// </summary>
        AcLineWeight LeaderLineWeight { get; set; }

        /// <summary>
        /// Each Enable flag sits next to its value: landing with LandingGap, dogleg with
        /// DoglegLength, and further down block scale with BlockScale and block rotation with
        /// BlockRotation.
        /// </summary>
        bool EnableLanding { get; set; }

        double LandingGap { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        bool EnableDogleg { get; set; }

        double DoglegLength { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        string ArrowSymbol { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        double ArrowSize { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        string TextStyle { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        AcTextAttachmentDirection TextAttachmentDirection { get; set; }

        AcTextAttachmentType TextLeftAttachmentType { get; set; }

        AcTextAttachmentType TextRightAttachmentType { get; set; }

        AcVerticalTextAttachmentType TextTopAttachmentType { get; set; }

        AcVerticalTextAttachmentType TextBottomAttachmentType { get; set; }

        AcadAcCmColor TextColor { get; set; }

        double TextHeight { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        bool EnableFrameText { get; set; }

        double AlignSpace { [param: MarshalAs(UnmanagedType.R8), In] set; [return: MarshalAs(UnmanagedType.R8)] get; }

        string Block { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr), In] set; }

        AcadAcCmColor BlockColor { get; set; }

        bool EnableBlockScale { get; set; }

        double BlockScale { get; [param: In, MarshalAs(UnmanagedType.R8)] set; }

        bool EnableBlockRotation { get; set; }

        double BlockRotation { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        AcBlockConnectionType BlockConnectionType { set; get; }

        double ScaleFactor { get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        /// <summary>
        /// OverwritePropChanged has a getter only, so it can be read but not reset through this
        /// interface.
        /// </summary>
        bool OverwritePropChanged { get; }

        bool Annotative { get; set; }

        double BreakSize { [return: MarshalAs(UnmanagedType.R8)] get; [param: MarshalAs(UnmanagedType.R8), In] set; }

        /// <summary>
        /// Only the setter of TextString names BStr; the getter relies on the default COM string
        /// marshaling, which is also BSTR.
        /// </summary>
        string TextString { get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        AcTextAngleType TextAngleType { get; set; }

        AcTextAlignmentType TextAlignmentType { get; set; }
    }
}
