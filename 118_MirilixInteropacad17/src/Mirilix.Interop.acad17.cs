/*
 * Declares COM interop definitions: enumerations whose values cross the COM boundary as plain
 * integers, and two [ComImport] classes whose extern methods the runtime forwards to the
 * underlying COM object. The code holds no state or logic of its own. Each call marshals its
 * arguments (strings as BSTR, object as VARIANT, interface results as IDispatch or vtable
 * pointers), invokes the COM member and unmarshals the result. Enums with power-of-two values can
 * be combined with bitwise OR, while sequential enums are single choices. Events reach managed
 * handlers through the source interfaces named in each class's ComSourceInterfaces attribute.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad17
{
	/// <summary>
	/// Values are implicit: acConnectExtents is 0 and acConnectBase is 1. The COM side receives
	/// only these integers, so reordering members changes what is sent.
	/// </summary>
	[Guid("023A5415-44B4-4241-B5D0-9F3CB0881D4B")]
	public enum AcBlockConnectionType
	{
		acConnectExtents,
		acConnectBase
	}

	[Guid("C3447F6E-6B57-4465-9AD1-1DBD0FE01C2F")]
	public enum AcCellContentLayout
	{
		/// <summary>
		/// acCellContentLayoutStackedHorizontal takes 2 by following 1, so the three members are
		/// the distinct bits 1, 2 and 4.
		/// </summary>
		acCellContentLayoutFlow = 1,
		acCellContentLayoutStackedHorizontal,
		acCellContentLayoutStackedVertical = 4
	}

	[Guid("AECC8773-95BD-46C0-9778-F278270A9157")]
	public enum AcCellContentType
	{
		acCellContentTypeUnknown,
		acCellContentTypeValue,
		acCellContentTypeField,
		/// <summary>
		/// No member has the value 3. Casting 3 to this enum yields an unnamed value, not an error.
		/// </summary>
		acCellContentTypeBlock = 4
	}

	[Guid("96CB693B-8E04-453A-B05B-2554A2132D64")]
	public enum AcCellMargin
	{
		acCellMarginTop = 1,
		/// <summary>
		/// acCellMarginLeft is 2 implicitly, so the six members occupy bits 0 to 5 and can be
		/// combined; for example, top plus left is 3.
		/// </summary>
		acCellMarginLeft,
		acCellMarginBottom = 4,
		acCellMarginRight = 8,
		acCellMarginHorzSpacing = 16,
		acCellMarginVertSpacing = 32
	}

	[Guid("9241051B-84A7-4E9E-BA90-E587BB62E996")]
	public enum AcCellOption
	{
		kCellOptionNone,
		kInheritCellFormat
	}

	[Guid("069D1A54-4469-4F71-8783-FFD92FA42688")]
	public enum AcCellProperty
	{
		acInvalidCellProperty,
		/// <summary>
		/// acLock takes 1 implicitly. The single properties are bits 0 through 18 (1 to 262144),
		/// and the members after acContentLayout are precomputed unions of them.
		/// </summary>
		acLock,
		acDataType = 2,
		acDataFormat = 4,
		acRotation = 8,
		acScale = 16,
		acAlignmentProperty = 32,
		acContentColor = 64,
		acBackgroundColor = 128,
		acTextStyle = 256,
		acTextHeight = 512,
		acMarginLeft = 1024,
		acMarginTop = 2048,
		acMarginRight = 4096,
		acMarginBottom = 8192,
		acEnableBackgroundColor = 16384,
		acAutoScale = 32768,
		acMergeAll = 65536,
		acFlowDirBtoT = 131072,
		acContentLayout = 262144,
		/// <summary>
		/// 6 is acDataType (2) | acDataFormat (4).
		/// </summary>
		acDataTypeAndFormat = 6,
		/// <summary>
		/// 33662 is 2+4+8+16+32+64+256+512+32768: data type, data format, rotation, scale,
		/// alignment, content color, text style, text height and auto-scale. It excludes lock,
		/// background color and the margins.
		/// </summary>
		acContentProperties = 33662,
		/// <summary>
		/// 245760 is 16384+32768+65536+131072: enable-background-color, auto-scale, merge-all and
		/// bottom-to-top flow. acAutoScale is therefore in both this union and acContentProperties.
		/// </summary>
		acBitProperties = 245760,
		/// <summary>
		/// 524287 is 2^19 − 1, every bit from acLock (1) through acContentLayout (262144).
		/// </summary>
		acAllCellProperties = 524287
	}

	[Guid("27172BBF-849F-4B5B-B791-E29115F0C0A6")]
	public enum AcCellState
	{
		/// <summary>
		/// acCellStateNone is 0, so Enum.HasFlag(acCellStateNone) returns true for any value. Test
		/// for no state with equality instead.
		/// </summary>
		acCellStateNone,
		acCellStateContentLocked = 1,
		acCellStateContentReadOnly = 2,
		acCellStateFormatLocked = 4,
		acCellStateFormatReadOnly = 8,
		acCellStateLinked = 16,
		acCellStateContentModified = 32,
		acCellStateFormatModified = 64
	}

	[Guid("F0D8E4B0-5E97-4501-88D0-60E87CA8F174")]
	public enum AcDataLinkUpdateDirection
	{
		/// <summary>
		/// The values start at 1, so default(AcDataLinkUpdateDirection), which is 0, matches no
		/// member.
		/// </summary>
		acUpdateDataFromSource = 1,
		acUpdateSourceFromData
	}

	[Guid("0113FC44-52C0-47C4-9BE5-16C0CF212251")]
	public enum AcDataLinkUpdateOption
	{
		acUpdateOptionNone,
		/// <summary>
		/// The option bits run from bit 17 (131072) to bit 20 (1048576) and can be ORed together.
		/// acUpdateOptionNone is 0, meaning no option set.
		/// </summary>
		acUpdateOptionOverwriteContentModifiedAfterUpdate = 131072,
		acUpdateOptionOverwriteFormatModifiedAfterUpdate = 262144,
		acUpdateOptionUpdateFullSourceRange = 524288,
		acUpdateOptionIncludeXrefs = 1048576
	}

	[Guid("319323ED-1E2D-4C33-99B0-259AF42BE13B")]
	public enum AcDrawLeaderOrderType
	{
		acDrawLeaderHeadFirst,
		acDrawLeaderTailFirst
	}

	[Guid("C64F373D-A786-4082-B558-D9ECE7E3E4B3")]
	public enum AcDrawMLeaderOrderType
	{
		acDrawContentFirst,
		acDrawLeaderFirst
	}

	[Guid("EBA18893-D3DC-4AC3-A2D2-57F732979352")]
	public enum AcGridLineStyle
	{
		/// <summary>
		/// The values start at 1, so a zero-initialised field of this type names no style.
		/// </summary>
		acGridLineStyleSingle = 1,
		acGridLineStyleDouble
	}

	[Guid("9FDA4D6A-DADC-4C54-9078-202D2D4A3061")]
	public enum AcMLeaderContentType
	{
		acNoneContent,
		acBlockContent,
		acMTextContent
	}

	[Guid("D8F520D4-3E82-49F9-835C-77B1A2F28E8E")]
	public enum AcMLeaderType
	{
		/// <summary>
		/// acSplineLeader is 2 by following 1. acInVisibleLeader is listed last but is 0, so it is
		/// the value of default(AcMLeaderType).
		/// </summary>
		acStraightLeader = 1,
		acSplineLeader,
		acInVisibleLeader = 0
	}

	[Guid("78599BAE-5F74-48BD-8AA5-8EA147C872C5")]
	public enum AcMergeCellStyleOption
	{
		/// <summary>
		/// The values after None are the distinct bits 1, 2, 4 and 8, so these options can be
		/// combined.
		/// </summary>
		acMergeCellStyleNone,
		acMergeCellStyleCopyDuplicates,
		acMergeCellStyleOverwriteDuplicates,
		acMergeCellStyleConvertDuplicatesToOverrides = 4,
		acMergeCellStyleIgnoreNewStyles = 8
	}

	[Guid("58B475F4-BBE3-4277-8FB2-5E1F9E1D75E1")]
	public enum AcPredefBlockType
	{
		acBlockImperial,
		acBlockSlot,
		acBlockCircle,
		acBlockBox,
		acBlockHexagon,
		acBlockTriangle,
		acBlockUserDefined
	}

	[Guid("C103FFD4-56F7-4CAF-8001-CAFB7FEF75C5")]
	public enum AcSegmentAngleType
	{
		acDegreesAny,
		acDegrees15,
		acDegrees30,
		acDegrees45,
		acDegrees60,
		/// <summary>
		/// The values jump from 4 to 6 and then to 12, so member order does not match numeric
		/// value. Indexing an array by the value would not line up with the declaration order.
		/// </summary>
		acDegrees90 = 6,
		acDegreesHorz = 12
	}

	[Guid("17D192FD-AC05-4CEC-BEB0-CAC720A8BB34")]
	public enum AcTableFlowDirection
	{
		/// <summary>
		/// The values are the bits 1, 2 and 4, with no member for 0.
		/// </summary>
		acTableFlowRight = 1,
		acTableFlowDownOrUp = 2,
		acTableFlowLeft = 4
	}

	[Guid("6ADF05AF-6DA6-4E8A-906C-9446B7CC3841")]
	public enum AcTextAlignmentType
	{
		acLeftAlignment,
		acCenterAlignment,
		acRightAlignment
	}

	[Guid("4ECC9579-B34F-496A-8644-297F296DD1DA")]
	public enum AcTextAngleType
	{
		acInsertAngle,
		acHorizontalAngle,
		acAlwaysRightReadingAngle
	}

	[Guid("C7B1BE24-FC15-4023-97A2-C96F4C0E807F")]
	public enum AcTextAttachmentType
	{
		/// <summary>
		/// The nine members are numbered 0 to 8 in order, each a single choice rather than a flag.
		/// </summary>
		acAttachmentTopOfTop,
		acAttachmentMiddleOfTop,
		acAttachmentBottomOfTop,
		acAttachmentBottomOfTopLine,
		acAttachmentMiddle,
		acAttachmentMiddleOfBottom,
		acAttachmentBottomOfBottom,
		acAttachmentBottomLine,
		acAttachmentAllLine
	}

	[Guid("04EC5E9D-686D-4C9E-A7B0-8D26C5829F1D")]
	public enum AcUnderlayLayerOverrideType
	{
		acNoOverrides,
		acApplied
	}

	/// <summary>
	/// The implementation of this class lives in COM. FCanCreate marks the coclass as creatable
	/// through its Guid, and ClassInterface None means no class interface is generated, so members
	/// are reached through the implemented interfaces. The ComSourceInterfaces string is a
	/// null-separated list ending in a double null, and it names the event interface behind
	/// _DAcadApplicationEvents_Event.
	/// </summary>
	[ComImport]
	[Guid("6AB55F46-2523-4701-A912-B226F46252BA")]
	[ComSourceInterfaces("Mirilix.Interop.acad17._DAcadApplicationEvents\0\0")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FDispatchable)]
	[ClassInterface(ClassInterfaceType.None)]
	public class AcadApplicationMinorVersion1Class : IAcadApplication, AcadApplicationMinorVersion1, _DAcadApplicationEvents_Event
	{
		/// <summary>
		/// extern with InternalCall means there is no managed body; the runtime dispatches the call
		/// to the COM object. DispId 18 identifies the member for late-bound IDispatch callers. The
		/// VARIANT result is boxed into object, so its runtime type is known only after the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(18)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object ListArx();

		/// <summary>
		/// Name is marshaled one-way as a BSTR, so changes on the COM side never flow back to the
		/// caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(19)]
		public extern virtual void LoadArx([MarshalAs(UnmanagedType.BStr), In] string Name);

		/// <summary>
		/// The result is an IDispatch pointer wrapped as object. Callers use late binding or cast
		/// it to an interface the object implements.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public extern virtual object GetInterfaceObject([MarshalAs(UnmanagedType.BStr), In] string ProgID);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(23)]
		public extern virtual void UnloadArx([MarshalAs(UnmanagedType.BStr), In] string Name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(24)]
		public extern virtual void Update();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(25)]
		public extern virtual void Quit();

		/// <summary>
		/// TypeLibFunc 64 is TypeLibFuncFlags.FHidden, which hides Zoom from type-library browsers.
		/// vParams is passed by reference as a VARIANT, so the caller must supply an assignable
		/// variable.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(26)]
		[TypeLibFunc((short)64)]
		public extern virtual void Zoom([In] int Type, [MarshalAs(UnmanagedType.Struct), In] ref object vParams);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		public extern virtual void LoadDVB([MarshalAs(UnmanagedType.BStr), In] string Name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		public extern virtual void UnloadDVB([MarshalAs(UnmanagedType.BStr), In] string Name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		public extern virtual void Eval([MarshalAs(UnmanagedType.BStr), In] string Expression);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		public extern virtual void RunMacro([MarshalAs(UnmanagedType.BStr), In] string MacroPath);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(36)]
		public extern virtual void ZoomExtents();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		public extern virtual void ZoomAll();

		/// <summary>
		/// Center travels as a VARIANT, so the point value is passed as object and checked only on
		/// the COM side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(38)]
		public extern virtual void ZoomCenter([MarshalAs(UnmanagedType.Struct), In] object Center, [In] double Magnify);

		/// <summary>
		/// ScaleType is marshaled as the integer value of the enum member.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(39)]
		public extern virtual void ZoomScaled([In] double scale, [In] AcZoomScaleType ScaleType);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(40)]
		public extern virtual void ZoomWindow([MarshalAs(UnmanagedType.Struct), In] object LowerLeft, [MarshalAs(UnmanagedType.Struct), In] object UpperRight);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(41)]
		public extern virtual void ZoomPickWindow();

		/// <summary>
		/// The Interface return wraps a vtable pointer in a runtime callable wrapper typed as
		/// AcadState.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(42)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public extern virtual AcadState GetAcadState();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(43)]
		public extern virtual void ZoomPrevious();
	}

	/// <summary>
	/// This class uses the same COM-import pattern, with events supplied by IAcadObjectEvents.
	/// DispIds from 1026 upward cover general object and entity members, while 27 to 47 cover
	/// leader members. DispIds are scoped per interface, so the reuse of 30 and 31 here and in the
	/// application class causes no clash.
	/// </summary>
	[Guid("643A46A9-997A-4E10-8117-0B887D0D435F")]
	[ComSourceInterfaces("Mirilix.Interop.acad17.IAcadObjectEvents\0\0")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class AcadMLeaderClass : IAcadMLeader, AcadMLeader, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Both results come back through out VARIANTs, typed only at run time. SetXData takes the
		/// same pair in the opposite direction.
		/// </summary>
		[DispId(1026)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetXData([MarshalAs(UnmanagedType.BStr), In] string AppName, [MarshalAs(UnmanagedType.Struct), Out] out object XDataType, [MarshalAs(UnmanagedType.Struct), Out] out object XDataValue);

		[DispId(1027)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void SetXData([MarshalAs(UnmanagedType.Struct), In] object XDataType, [MarshalAs(UnmanagedType.Struct), In] object XDataValue);

		[DispId(1028)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Delete();

		[DispId(1033)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public extern virtual AcadDictionary GetExtensionDictionary();

		/// <summary>
		/// FHidden (64) hides Erase in type-library browsers, but it stays callable.
		/// </summary>
		[DispId(1141)]
		[TypeLibFunc((short)64)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Erase();

		/// <summary>
		/// The new objects come back as a single VARIANT boxed into object, not as a typed
		/// collection.
		/// </summary>
		[DispId(1285)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [MarshalAs(UnmanagedType.Struct), In] object CenterPoint);

		[DispId(1286)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

		[DispId(1287)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Highlight([In] bool HighlightFlag);

		[DispId(1288)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public extern virtual object Copy();

		[DispId(1289)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Move([MarshalAs(UnmanagedType.Struct), In] object FromPoint, [MarshalAs(UnmanagedType.Struct), In] object ToPoint);

		[DispId(1290)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Rotate([MarshalAs(UnmanagedType.Struct), In] object BasePoint, [In] double RotationAngle);

		[DispId(1291)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Rotate3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [In] double RotationAngle);

		[DispId(1292)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public extern virtual object Mirror([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2);

		[DispId(1293)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		public extern virtual object Mirror3D([MarshalAs(UnmanagedType.Struct), In] object Point1, [MarshalAs(UnmanagedType.Struct), In] object Point2, [MarshalAs(UnmanagedType.Struct), In] object point3);

		[DispId(1294)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void ScaleEntity([MarshalAs(UnmanagedType.Struct), In] object BasePoint, [In] double ScaleFactor);

		[DispId(1295)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void TransformBy([MarshalAs(UnmanagedType.Struct), In] object TransformationMatrix);

		[DispId(1296)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void Update();

		[DispId(1297)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void GetBoundingBox([MarshalAs(UnmanagedType.Struct), Out] out object MinPoint, [MarshalAs(UnmanagedType.Struct), Out] out object MaxPoint);

		/// <summary>
		/// IntersectObject is passed as IDispatch, so any automation object can be supplied. The
		/// result is a VARIANT whose content depends on the COM side.
		/// </summary>
		[DispId(1298)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object IntersectWith([MarshalAs(UnmanagedType.IDispatch), In] object IntersectObject, [In] AcExtendOption option);

		/// <summary>
		/// By signature, the int returned here is the leaderIndex that RemoveLeader, AddLeaderLine,
		/// GetLeaderLineIndexes and the dogleg methods take.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(27)]
		public extern virtual int AddLeader();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(28)]
		public extern virtual void RemoveLeader([In] int leaderIndex);

		/// <summary>
		/// Leader lines use their own index space (leaderLineIndex), shared by RemoveLeaderLine,
		/// the vertex methods and GetLeaderIndex. AddLeaderLineEx takes only the points and no
		/// leaderIndex.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(29)]
		public extern virtual int AddLeaderLine([In] int leaderIndex, [MarshalAs(UnmanagedType.Struct), In] object pointArray);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(30)]
		public extern virtual int AddLeaderLineEx([MarshalAs(UnmanagedType.Struct), In] object pointArray);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		public extern virtual void RemoveLeaderLine([In] int leaderLineIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(32)]
		public extern virtual void SetLeaderLineVertices([In] int leaderLineIndex, [MarshalAs(UnmanagedType.Struct), In] object pointArray);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(33)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object GetLeaderLineVertices([In] int leaderLineIndex);

		/// <summary>
		/// GetLeaderIndex maps a line index to its leader index. GetLeaderLineIndexes maps the
		/// other way, returning the line indexes as one VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		public extern virtual int GetLeaderIndex([In] int leaderLineIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(36)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object GetLeaderLineIndexes([In] int leaderIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(37)]
		public extern virtual int GetVertexCount([In] int leaderLineIndex);

		/// <summary>
		/// The direction vector is exchanged as a VARIANT, per leader rather than per line.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(41)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public extern virtual object GetDoglegDirection([In] int leaderIndex);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(42)]
		public extern virtual void SetDoglegDirection([In] int leaderIndex, [MarshalAs(UnmanagedType.Struct), In] object dirVec);

		/// <summary>
		/// attdefId is a 64-bit long aliased to LONG_PTR, while the 32-suffixed overloads take int.
		/// Ids beyond the int range can only be passed through this overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(44)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public extern virtual string GetBlockAttributeValue([In][ComAliasName("Mirilix.Interop.acad17.LONG_PTR")] long attdefId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		public extern virtual void SetBlockAttributeValue([In][ComAliasName("Mirilix.Interop.acad17.LONG_PTR")] long attdefId, [MarshalAs(UnmanagedType.BStr), In] string Value);

		/// <summary>
		/// This overload takes an int id and returns the attribute value as a BSTR marshaled to
		/// string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(46)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public extern virtual string GetBlockAttributeValue32([In] int attdefId);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(47)]
		public extern virtual void SetBlockAttributeValue32([In] int attdefId, [MarshalAs(UnmanagedType.BStr), In] string Value);
	}
}
