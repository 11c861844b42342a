/*
 * Declares the value sets and COM interface shapes that managed code uses to drive a host
 * application's automation model: enums whose integer values cross the interop boundary unchanged,
 * and two [ComImport] interfaces for 3D face and 3D polyline entities. Callers get objects
 * implementing these interfaces from the host, and the runtime routes each call to the COM object,
 * marshalling strings as BSTRs and object parameters as VARIANTs. The numeric values and the
 * member order are part of the contract with the host, so renumbering members or reordering
 * interface members changes what the host receives.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	#region Enums

	/// <summary>
	/// Every member after None is a distinct power of two, so options can be OR-ed together:
	/// CopyDuplicates | IgnoreNewStyles gives 9. The type has no [Flags] attribute, so ToString on
	/// 9 prints "9" rather than the two names.
	/// </summary>
	public enum AcMergeCellStyleOption
	{
		acMergeCellStyleNone = 0,
		acMergeCellStyleCopyDuplicates = 1,
		acMergeCellStyleOverwriteDuplicates = 2,
		acMergeCellStyleConvertDuplicatesToOverrides = 4,
		acMergeCellStyleIgnoreNewStyles = 8,
	}

	public enum AcMeshCreaseType
	{
		/// <summary>
		/// No member has an initializer, so the values run 0, 1, 2 in declaration order. Inserting
		/// a member would shift the later ones.
		/// </summary>
		acNoneCrease,
		acAlwaysCrease,
		acCreaseByLevel,
	}

	public enum AcOlePlotQuality
	{
		acOPQMonochrome = 0,
		acOPQLowGraphics = 1,
		acOPQHighGraphics = 2,
	}

	public enum AcOleQuality
	{
		acOQLineArt = 0,
		acOQText = 1,
		acOQGraphics = 2,
		acOQPhoto = 3,
		acOQHighPhoto = 4,
	}

	/// <summary>
	/// Numbering starts at 1, so default(AcOleType), which is 0, matches no member. An
	/// uninitialised field of this type therefore holds an unnamed value.
	/// </summary>
	public enum AcOleType
	{
		acOTLink = 1,
		acOTEmbedded = 2,
		acOTStatic = 3,
	}

	public enum AcOnOff
	{
		/// <summary>
		/// acOff is 0, so a default-initialised AcOnOff reads as off.
		/// </summary>
		acOff,
		acOn,
	}

	/// <summary>
	/// None is 0, and the two options are separate bits that can be combined to 3.
	/// </summary>
	public enum AcParseOption
	{
		acParseOptionNone,
		acSetDefaultFormat = 1,
		acPreserveMtextFormat = 2,
	}

	public enum AcPatternType
	{
		acHatchPatternTypeUserDefined,
		acHatchPatternTypePreDefined,
		acHatchPatternTypeCustomDefined,
	}

	public enum AcPlotOrientation
	{
		acPlotOrientationPortrait,
		acPlotOrientationLandscape,
	}

	public enum AcPlotPaperUnits
	{
		acInches,
		acMillimeters,
		acPixels,
	}

	public enum AcPlotPolicy
	{
		acPolicyNamed,
		acPolicyLegacy,
	}

	public enum AcPlotPolicyForLegacyDwgs
	{
		acPolicyLegacyDefault,
		acPolicyLegacyQuery,
		acPolicyLegacyLegacy,
	}

	public enum AcPlotPolicyForNewDwgs
	{
		acPolicyNewDefault,
		acPolicyNewLegacy,
	}

	public enum AcPlotRotation
	{
		ac0degrees,
		ac90degrees,
		ac180degrees,
		ac270degrees,
	}

	/// <summary>
	/// Only acScaleToFit is pinned. Every later member counts up from it, so ac1_1 is 16 and
	/// ac100_1 is 32, and inserting a member would renumber everything after it.
	/// </summary>
	public enum AcPlotScale
	{
		acScaleToFit = 0,
		ac1_128in_1ft,
		ac1_64in_1ft,
		ac1_32in_1ft,
		ac1_16in_1ft,
		ac3_32in_1ft,
		ac1_8in_1ft,
		ac3_16in_1ft,
		ac1_4in_1ft,
		ac3_8in_1ft,
		ac1_2in_1ft,
		ac3_4in_1ft,
		ac1in_1ft,
		ac3in_1ft,
		ac6in_1ft,
		ac1ft_1ft,
		ac1_1,
		ac1_2,
		ac1_4,
		ac1_5,
		ac1_8,
		ac1_10,
		ac1_16,
		ac1_20,
		ac1_30,
		ac1_40,
		ac1_50,
		ac1_100,
		ac2_1,
		ac4_1,
		ac8_1,
		ac10_1,
		ac100_1,
	}

	public enum AcPlotType
	{
		acDisplay,
		acExtents,
		acLimits,
		acView,
		acWindow,
		acLayout,
	}

	public enum AcPointCloudColorType
	{
		acTrueColor,
		acByColor,
	}

	public enum AcPointCloudExStylizationType
	{
		acRGB,
		acObject,
		acNormals,
		acIntensities,
		acElevation,
		acClassification,
	}

	public enum AcPointCloudIntensityStyle
	{
		acIntensityGrayscale,
		acIntensityRainbow,
		acIntensityRed,
		acIntensityGreen,
		acIntensityBlue,
		acIntensityEditableFlag,
	}

	public enum AcPointCloudStylizationType
	{
		acScanColor,
		acObjectColor,
		acNormal,
		acIntensity,
	}

	public enum AcPolylineType
	{
		acSimplePoly,
		acFitCurvePoly,
		acQuadSplinePoly,
		acCubicSplinePoly,
	}

	/// <summary>
	/// acCubicSurfaceMesh has no initializer, so it takes 6, one past acQuadSurfaceMesh. The values
	/// 1–4 and 7 have no name.
	/// </summary>
	public enum AcPolymeshType
	{
		acSimpleMesh,
		acQuadSurfaceMesh = 5,
		acCubicSurfaceMesh,
		acBezierSurfaceMesh = 8,
	}

	public enum AcPredefBlockType
	{
		acBlockImperial,
		acBlockSlot,
		acBlockCircle,
		acBlockBox,
		acBlockHexagon,
		acBlockTriangle,
		acBlockUserDefined,
	}

	public enum AcPreviewMode
	{
		acPartialPreview,
		acFullPreview,
	}

	public enum AcPrinterSpoolAlert
	{
		acPrinterAlwaysAlert,
		acPrinterAlertOnce,
		acPrinterNeverAlertLogOnce,
		acPrinterNeverAlert,
	}

	public enum AcProxyImage
	{
		acProxyNotShow,
		acProxyShow,
		acProxyBoundingBox,
	}

	public enum AcRegenType
	{
		acActiveViewport,
		acAllViewports,
	}

	/// <summary>
	/// The stored values are quarter-turn indices, not degree counts. acDegrees180 is 2, so casting
	/// 180 yields an unnamed value, and -1 marks an unknown angle.
	/// </summary>
	public enum AcRotationAngle
	{
		acDegreesUnknown = -1,
		acDegrees000 = 0,
		acDegrees090 = 1,
		acDegrees180 = 2,
		acDegrees270 = 3,
	}

	/// <summary>
	/// The named row kinds are single bits above an unknown value of 0, so a mask such as Title |
	/// Header is 6.
	/// </summary>
	public enum AcRowType
	{
		acUnknownRow = 0,
		acDataRow = 1,
		acTitleRow = 2,
		acHeaderRow = 4,
	}

	/// <summary>
	/// Several names share a value: acNative and ac2018_dwg are both 64, and each acR15_* and
	/// acR18_* name equals the matching ac2000_* and ac2004_* name. For such a value, Enum.ToString
	/// and Enum.GetName may return either alias, and a switch cannot list two aliases as separate
	/// cases.
	/// </summary>
	public enum AcSaveAsType
	{
		acUnknown = -1,
		acR12_dxf = 1,
		acR13_dwg = 4,
		acR13_dxf = 5,
		acR14_dwg = 8,
		acR14_dxf = 9,
		ac2000_dwg = 12,
		ac2000_dxf = 13,
		ac2000_Template = 14,
		ac2004_dwg = 24,
		ac2004_dxf = 25,
		ac2004_Template = 26,
		ac2007_dwg = 36,
		ac2007_dxf = 37,
		ac2007_Template = 38,
		ac2010_dwg = 48,
		ac2010_dxf = 49,
		ac2010_Template = 50,
		ac2013_dwg = 60,
		ac2013_dxf = 61,
		ac2013_Template = 62,
		ac2018_dwg = 64,
		ac2018_dxf = 65,
		ac2018_Template = 66,
		acNative = 64,
		acR15_dwg = 12,
		acR15_dxf = 13,
		acR15_Template = 14,
		acR18_dwg = 24,
		acR18_dxf = 25,
		acR18_Template = 26,
	}

	/// <summary>
	/// Source values sit in bits 0x1–0x2 and destination values in 0x10–0x40, so a source and a
	/// destination can be OR-ed without overlap: SelectedObjects | NewBlock is 0x12.
	/// </summary>
	public enum AcSectionGeneration
	{
		acSectionGenerationSourceAllObjects = 0x1,
		acSectionGenerationSourceSelectedObjects = 0x2,
		acSectionGenerationDestinationNewBlock = 0x10,
		acSectionGenerationDestinationReplaceBlock = 0x20,
		acSectionGenerationDestinationFile = 0x40,
	}

	public enum AcSectionState
	{
		acSectionStatePlane = 0x1,
		acSectionStateBoundary = 0x2,
		acSectionStateVolume = 0x4,
	}

	/// <summary>
	/// Same-named states carry different bits here than in AcSectionState (Boundary is 0x4 here and
	/// 0x2 there). A cast between the two types therefore mislabels values, so map them by name.
	/// </summary>
	public enum AcSectionState2
	{
		acSectionState2Plane = 0x1,
		acSectionState2Slice = 0x2,
		acSectionState2Boundary = 0x4,
		acSectionState2Volume = 0x8,
	}

	public enum AcSectionSubItem
	{
		/// <summary>
		/// Zero means no sub-item. Every other member is a single bit up to 0x80, so any set of
		/// parts fits in one byte-sized mask: SectionLine | BackLine is 0x9.
		/// </summary>
		acSectionSubItemkNone,
		acSectionSubItemSectionLine = 0x1,
		acSectionSubItemSectionLineTop = 0x2,
		acSectionSubItemSectionLineBottom = 0x4,
		acSectionSubItemBackLine = 0x8,
		acSectionSubItemBackLineTop = 0x10,
		acSectionSubItemBackLineBottom = 0x20,
		acSectionSubItemVerticalLineTop = 0x40,
		acSectionSubItemVerticalLineBottom = 0x80,
	}

	public enum AcSectionType
	{
		/// <summary>
		/// Each section type is a single bit, so a value can test for several types with a bitwise
		/// AND.
		/// </summary>
		acSectionTypeLiveSection = 0x1,
		acSectionType2dSection = 0x2,
		acSectionType3dSection = 0x4,
	}

	/// <summary>
	/// The values are explicit and are neither contiguous nor single bits (acDegrees90 is 6,
	/// acDegreesHorz is 12), so they act as distinct codes, not combinable flags. The values 5 and
	/// 7–11 have no name.
	/// </summary>
	public enum AcSegmentAngleType
	{
		acDegreesAny,
		acDegrees15 = 1,
		acDegrees30 = 2,
		acDegrees45 = 3,
		acDegrees60 = 4,
		acDegrees90 = 6,
		acDegreesHorz = 12,
	}

	public enum AcSelect
	{
		acSelectionSetWindow,
		acSelectionSetCrossing,
		acSelectionSetFence,
		acSelectionSetPrevious,
		acSelectionSetLast,
		acSelectionSetAll,
		acSelectionSetWindowPolygon,
		acSelectionSetCrossingPolygon,
	}

	public enum AcSelectType
	{
		/// <summary>
		/// Numbering starts at 1, so acTableSelectCrossing is 2 and 0 is unnamed.
		/// </summary>
		acTableSelectWindow = 1,
		acTableSelectCrossing,
	}

	public enum AcShadePlot
	{
		acShadePlotAsDisplayed,
		acShadePlotWireframe,
		acShadePlotHidden,
		acShadePlotRendered,
	}

	public enum AcShadowDisplayType
	{
		acCastsAndReceivesShadows,
		acCastsShadows,
		acReceivesShadows,
		acIgnoreShadows,
	}

	public enum AcSplineFrameType
	{
		acShow,
		acHide,
	}

	public enum AcSplineKnotParameterizationType
	{
		acChord,
		acSqrtChord,
		acUniformParam,
		/// <summary>
		/// The custom value is pinned at 15, so the values 3–14 have no name.
		/// </summary>
		acCustomParameterization = 15,
	}

	public enum AcSplineMethodType
	{
		acFit,
		acControlVertices,
	}

	public enum AcTableDirection
	{
		acTableTopToBottom,
		acTableBottomToTop,
	}

	public enum AcTableFlowDirection
	{
		/// <summary>
		/// Each flow direction is its own bit, so a value such as Right | DownOrUp (3) can be
		/// tested member by member.
		/// </summary>
		acTableFlowRight = 0x1,
		acTableFlowDownOrUp = 0x2,
		acTableFlowLeft = 0x4,
	}

	/// <summary>
	/// The codes fall in blocks separated by unnamed gaps such as 27–39: 1–26 for table and row
	/// settings, 40–57 for grid colours, 70–87 for grid lineweights, 100–117 for grid visibility
	/// and 130–148 for single cells. Within each grid block the title, header and data codes come
	/// in runs of six, so acTitleHorzTopColor 40 leads to acHeaderHorzTopColor 46 and
	/// acDataHorzTopColor 52.
	/// </summary>
	public enum AcTableStyleOverrides
	{
		acTitleSuppressed = 1,
		acHeaderSuppressed = 2,
		acFlowDirection = 3,
		acHorzCellMargin = 4,
		acVertCellMargin = 5,
		acTitleRowColor = 6,
		acHeaderRowColor = 7,
		acDataRowColor = 8,
		acTitleRowFillNone = 9,
		acHeaderRowFillNone = 10,
		acDataRowFillNone = 11,
		acTitleRowFillColor = 12,
		acHeaderRowFillColor = 13,
		acDataRowFillColor = 14,
		acTitleRowAlignment = 15,
		acHeaderRowAlignment = 16,
		acDataRowAlignment = 17,
		acTitleRowTextStyle = 18,
		acHeaderRowTextStyle = 19,
		acDataRowTextStyle = 20,
		acTitleRowTextHeight = 21,
		acHeaderRowTextHeight = 22,
		acDataRowTextHeight = 23,
		acTitleRowDataType = 24,
		acHeaderRowDataType = 25,
		acDataRowDataType = 26,
		acTitleHorzTopColor = 40,
		acTitleHorzInsideColor = 41,
		acTitleHorzBottomColor = 42,
		acTitleVertLeftColor = 43,
		acTitleVertInsideColor = 44,
		acTitleVertRightColor = 45,
		acHeaderHorzTopColor = 46,
		acHeaderHorzInsideColor = 47,
		acHeaderHorzBottomColor = 48,
		acHeaderVertLeftColor = 49,
		acHeaderVertInsideColor = 50,
		acHeaderVertRightColor = 51,
		acDataHorzTopColor = 52,
		acDataHorzInsideColor = 53,
		acDataHorzBottomColor = 54,
		acDataVertLeftColor = 55,
		acDataVertInsideColor = 56,
		acDataVertRightColor = 57,
		acTitleHorzTopLineWeight = 70,
		acTitleHorzInsideLineWeight = 71,
		acTitleHorzBottomLineWeight = 72,
		acTitleVertLeftLineWeight = 73,
		acTitleVertInsideLineWeight = 74,
		acTitleVertRightLineWeight = 75,
		acHeaderHorzTopLineWeight = 76,
		acHeaderHorzInsideLineWeight = 77,
		acHeaderHorzBottomLineWeight = 78,
		acHeaderVertLeftLineWeight = 79,
		acHeaderVertInsideLineWeight = 80,
		acHeaderVertRightLineWeight = 81,
		acDataHorzTopLineWeight = 82,
		acDataHorzInsideLineWeight = 83,
		acDataHorzBottomLineWeight = 84,
		acDataVertLeftLineWeight = 85,
		acDataVertInsideLineWeight = 86,
		acDataVertRightLineWeight = 87,
		acTitleHorzTopVisibility = 100,
		acTitleHorzInsideVisibility = 101,
		acTitleHorzBottomVisibility = 102,
		acTitleVertLeftVisibility = 103,
		acTitleVertInsideVisibility = 104,
		acTitleVertRightVisibility = 105,
		acHeaderHorzTopVisibility = 106,
		acHeaderHorzInsideVisibility = 107,
		acHeaderHorzBottomVisibility = 108,
		acHeaderVertLeftVisibility = 109,
		acHeaderVertInsideVisibility = 110,
		acHeaderVertRightVisibility = 111,
		acDataHorzTopVisibility = 112,
		acDataHorzInsideVisibility = 113,
		acDataHorzBottomVisibility = 114,
		acDataVertLeftVisibility = 115,
		acDataVertInsideVisibility = 116,
		acDataVertRightVisibility = 117,
		acCellAlign = 130,
		acCellBackgroundFillNone = 131,
		acCellBackgroundColor = 132,
		acCellContentColor = 133,
		acCellTextStyle = 134,
		acCellTextHeight = 135,
		acCellTopGridColor = 136,
		acCellRightGridColor = 137,
		acCellBottomGridColor = 138,
		acCellLeftGridColor = 139,
		acCellTopGridLineWeight = 140,
		acCellRightGridLineWeight = 141,
		acCellBottomGridLineWeight = 142,
		acCellLeftGridLineWeight = 143,
		acCellTopVisibility = 144,
		acCellRightVisibility = 145,
		acCellBottomVisibility = 146,
		acCellLeftVisibility = 147,
		acCellDataType = 148,
	}

	public enum AcTextAlignmentType
	{
		acLeftAlignment,
		acCenterAlignment,
		acRightAlignment,
	}

	public enum AcTextAngleType
	{
		acInsertAngle,
		acHorizontalAngle,
		acAlwaysRightReadingAngle,
	}

	public enum AcTextAttachmentDirection
	{
		acAttachmentHorizontal,
		acAttachmentVertical,
	}

	public enum AcTextAttachmentType
	{
		acAttachmentTopOfTop,
		acAttachmentMiddleOfTop,
		acAttachmentBottomOfTop,
		acAttachmentBottomOfTopLine,
		acAttachmentMiddle,
		acAttachmentMiddleOfBottom,
		acAttachmentBottomOfBottom,
		acAttachmentBottomLine,
		acAttachmentAllLine,
	}

	public enum AcTextFontStyle
	{
		acFontRegular,
		acFontItalic,
		acFontBold,
		acFontBoldItalic,
	}

	public enum AcTextGenerationFlag
	{
		/// <summary>
		/// No member is 0, so a default value names nothing. The two bits combine to 0x6 when both
		/// flags apply.
		/// </summary>
		acTextFlagBackward = 0x2,
		acTextFlagUpsideDown = 0x4,
	}

	public enum AcToolbarDockStatus
	{
		acToolbarDockTop,
		acToolbarDockBottom,
		acToolbarDockLeft,
		acToolbarDockRight,
		acToolbarFloating,
	}

	public enum AcToolbarItemType
	{
		acToolbarButton,
		acToolbarSeparator,
		acToolbarControl,
		acToolbarFlyout,
	}

	public enum AcUnderlayLayerOverrideType
	{
		acNoOverrides,
		acApplied,
	}

	public enum AcUnits
	{
		/// <summary>
		/// -1 selects the default units, and 1–5 name explicit formats, so 0 is an unnamed value.
		/// </summary>
		acDefaultUnits = -1,
		acScientific = 1,
		acDecimal = 2,
		acEngineering = 3,
		acArchitectural = 4,
		acFractional = 5,
	}

	/// <summary>
	/// Each type is a single bit, written partly in decimal and partly in hex (0x80, then 256, then
	/// 512), so a mask can allow several types at once.
	/// </summary>
	public enum AcValueDataType
	{
		acUnknownDataType = 0,
		acLong = 1,
		acDouble = 2,
		acString = 4,
		acDate = 8,
		acPoint2d = 0x10,
		acPoint3d = 0x20,
		acObjectId = 0x40,
		acBuffer = 0x80,
		acResbuf = 256,
		acGeneral = 512,
	}

	public enum AcValueUnitType
	{
		/// <summary>
		/// Unitless is 0, and each unit kind is one bit that can be combined with others.
		/// </summary>
		acUnitless = 0,
		acUnitDistance = 1,
		acUnitAngle = 2,
		acUnitArea = 4,
		acUnitVolume = 8,
	}

	public enum AcVerticalAlignment
	{
		acVerticalAlignmentBaseline,
		acVerticalAlignmentBottom,
		acVerticalAlignmentMiddle,
		acVerticalAlignmentTop,
	}

	public enum AcVerticalTextAttachmentType
	{
		acAttachmentCenter,
		acAttachmentLinedCenter,
	}

	/// <summary>
	/// The ordinals differ from AcPlotScale for the same ratio, and this enum adds acVpCustomScale
	/// and acVp1and1_2in_1ft. A cast between the two is therefore wrong: AcPlotScale.ac1_1 is 16,
	/// but (AcViewportScale)16 is acVp8_1.
	/// </summary>
	public enum AcViewportScale
	{
		acVpScaleToFit,
		acVpCustomScale,
		acVp1_1,
		acVp1_2,
		acVp1_4,
		acVp1_5,
		acVp1_8,
		acVp1_10,
		acVp1_16,
		acVp1_20,
		acVp1_30,
		acVp1_40,
		acVp1_50,
		acVp1_100,
		acVp2_1,
		acVp4_1,
		acVp8_1,
		acVp10_1,
		acVp100_1,
		acVp1_128in_1ft,
		acVp1_64in_1ft,
		acVp1_32in_1ft,
		acVp1_16in_1ft,
		acVp3_32in_1ft,
		acVp1_8in_1ft,
		acVp3_16in_1ft,
		acVp1_4in_1ft,
		acVp3_8in_1ft,
		acVp1_2in_1ft,
		acVp3_4in_1ft,
		acVp1in_1ft,
		acVp1and1_2in_1ft,
		acVp3in_1ft,
		acVp6in_1ft,
		acVp1ft_1ft,
	}

	public enum AcViewportSplitType
	{
		acViewport2Horizontal,
		acViewport2Vertical,
		acViewport3Left,
		acViewport3Right,
		acViewport3Horizontal,
		acViewport3Vertical,
		acViewport3Above,
		acViewport3Below,
		acViewport4,
	}

	public enum AcWindowState
	{
		/// <summary>
		/// Numbering starts at 1, so acMin is 2, acMax is 3 and 0 has no name.
		/// </summary>
		acNorm = 1,
		acMin,
		acMax,
	}

	public enum AcWireframeType
	{
		acIsolines,
		acIsoparms,
	}

	public enum AcXRefDemandLoad
	{
		acDemandLoadDisabled,
		acDemandLoadEnabled,
		acDemandLoadEnabledWithCopy,
	}

	public enum AcZoomScaleType
	{
		acZoomScaledAbsolute,
		acZoomScaledRelative,
		acZoomScaledRelativePSpace,
	}

	public enum AcadSecurityParamsConstants
	{
		/// <summary>
		/// The single constant keeps an identifier value that is passed to the host unchanged, so
		/// it must not be renumbered.
		/// </summary>
		ACADSECURITYPARAMS_ALGID_RC4 = 0x6801,
	}

	public enum AcadSecurityParamsType
	{
		/// <summary>
		/// The encryption bits (0x1, 0x2) and the signing and timestamp bits (0x10, 0x20) do not
		/// overlap, so EncryptData | SignData gives 0x11.
		/// </summary>
		ACADSECURITYPARAMS_ENCRYPT_DATA = 0x1,
		ACADSECURITYPARAMS_ENCRYPT_PROPS = 0x2,
		ACADSECURITYPARAMS_SIGN_DATA = 0x10,
		ACADSECURITYPARAMS_ADD_TIMESTAMP = 0x20,
	}

	#endregion

	#region Interfaces

	#region IAcad3DFace

	// Interface: IAcad3DFace
	[Guid("9B8BE788-0D7C-4E0C-9DD2-FC6F901B55B9")]
	[ComImport]
	[TypeLibType(4160)]
	public interface IAcad3DFace : IAcadEntity, IAcadObject
	{
		/// <summary>
		/// Members already declared on IAcadEntity and IAcadObject are declared again because a
		/// .NET COM interface gets vtable slots only for its own members. This list, in this order,
		/// lays out the slots, so moving or dropping one shifts every later call.
		/// </summary>
		string Handle { get; }

		string ObjectName { get; }

		long ObjectID { get; }

		object Application { get; }

		AcadDatabase Database { get; }

		bool HasExtensionDictionary { get; }

		long OwnerID { get; }

		object Document { get; }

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

		/// <summary>
		/// The whole point list is exchanged as a single VARIANT, so callers read and assign it as
		/// object.
		/// </summary>
		object Coordinates { get; set; }

		bool VisibilityEdge1 { get; set; }

		bool VisibilityEdge2 { get; set; }

		bool VisibilityEdge3 { get; set; }

		bool VisibilityEdge4 { get; set; }

		/// <summary>
		/// This indexed property appears as a get/set method pair because C# interfaces cannot
		/// declare named indexed properties. One point is chosen by Index and travels as object.
		/// </summary>
		object get_Coordinate(int Index);
		void set_Coordinate(int Index, object pVal);

		/// <summary>
		/// Both results come back through out parameters marshalled as VARIANTs, with AppName sent
		/// as a BSTR. SetXData takes its two arguments in the same VARIANT form.
		/// </summary>
		[DispId(1026)]
		void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

		[DispId(1027)]
		void SetXData([In][MarshalAs(UnmanagedType.Struct)] object XDataType, [In][MarshalAs(UnmanagedType.Struct)] object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[TypeLibFunc((short)64)]
		[DispId(1141)]
		void Erase();

		/// <summary>
		/// CenterPoint is marshalled as a VARIANT, and the result is returned as a single object
		/// that the caller must cast or unpack.
		/// </summary>
		[DispId(1285)]
		object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In][MarshalAs(UnmanagedType.Struct)] object CenterPoint);

		[DispId(1286)]
		object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

		[DispId(1287)]
		void Highlight([In] bool HighlightFlag);

		[DispId(1288)]
		object Copy();

		[DispId(1289)]
		void Move([In][MarshalAs(UnmanagedType.Struct)] object FromPoint, [In][MarshalAs(UnmanagedType.Struct)] object ToPoint);

		[DispId(1290)]
		void Rotate([In][MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);

		[DispId(1291)]
		void Rotate3D([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);

		[DispId(1292)]
		object Mirror([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2);

		[DispId(1293)]
		object Mirror3D([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2, [In][MarshalAs(UnmanagedType.Struct)] object point3);

		[DispId(1294)]
		void ScaleEntity([In][MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);

		[DispId(1295)]
		void TransformBy([In][MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);

		[DispId(1296)]
		void Update();

		/// <summary>
		/// Both corners come back as out VARIANTs and are only assigned when the call returns
		/// normally.
		/// </summary>
		[DispId(1297)]
		void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);

		/// <summary>
		/// IntersectObject has no MarshalAs, so the default object marshalling for COM, which is a
		/// VARIANT, applies. The result is returned as one object.
		/// </summary>
		[DispId(1298)]
		object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);

		/// <summary>
		/// One edge's flag is read by Index, and SetInvisibleEdge writes it through the same index.
		/// </summary>
		[DispId(6)]
		bool GetInvisibleEdge([In] int Index);

		[DispId(7)]
		void SetInvisibleEdge([In] int Index, [In] bool State);
	}

	#endregion

	#region IAcad3DPolyline

	// Interface: IAcad3DPolyline
	[Guid("7DDB8F04-D663-44AE-BA05-A6257593FD11")]
	[ComImport]
	[TypeLibType(4160)]
	public interface IAcad3DPolyline : IAcadEntity, IAcadObject
	{
		/// <summary>
		/// As with the face interface, the inherited members are repeated here to fill this
		/// interface's vtable slots in order, so this sequence must not be rearranged.
		/// </summary>
		string Handle { get; }

		string ObjectName { get; }

		long ObjectID { get; }

		object Application { get; }

		AcadDatabase Database { get; }

		bool HasExtensionDictionary { get; }

		long OwnerID { get; }

		object Document { get; }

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

		object Coordinates { get; set; }

		/// <summary>
		/// The single point is read or written by Index through a method pair, standing in for an
		/// indexed property that C# cannot declare on an interface.
		/// </summary>
		object get_Coordinate(int Index);
		void set_Coordinate(int Index, object pVal);

		/// <summary>
		/// Type takes a value of Ac3DPolylineType, which is passed to the host as its integer
		/// value.
		/// </summary>
		Ac3DPolylineType Type { get; set; }

		bool Closed { get; set; }

		double Length { get; }

		[DispId(1026)]
		void GetXData([In][MarshalAs(UnmanagedType.BStr)] string AppName, [MarshalAs(UnmanagedType.Struct)] out object XDataType, [MarshalAs(UnmanagedType.Struct)] out object XDataValue);

		[DispId(1027)]
		void SetXData([In][MarshalAs(UnmanagedType.Struct)] object XDataType, [In][MarshalAs(UnmanagedType.Struct)] object XDataValue);

		[DispId(1028)]
		void Delete();

		[DispId(1033)]
		AcadDictionary GetExtensionDictionary();

		[TypeLibFunc((short)64)]
		[DispId(1141)]
		void Erase();

		[DispId(1285)]
		object ArrayPolar([In] int NumberOfObjects, [In] double AngleToFill, [In][MarshalAs(UnmanagedType.Struct)] object CenterPoint);

		[DispId(1286)]
		object ArrayRectangular([In] int NumberOfRows, [In] int NumberOfColumns, [In] int NumberOfLevels, [In] double DistBetweenRows, [In] double DistBetweenCols, [In] double DistBetweenLevels);

		[DispId(1287)]
		void Highlight([In] bool HighlightFlag);

		[DispId(1288)]
		object Copy();

		[DispId(1289)]
		void Move([In][MarshalAs(UnmanagedType.Struct)] object FromPoint, [In][MarshalAs(UnmanagedType.Struct)] object ToPoint);

		[DispId(1290)]
		void Rotate([In][MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double RotationAngle);

		[DispId(1291)]
		void Rotate3D([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2, [In] double RotationAngle);

		[DispId(1292)]
		object Mirror([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2);

		[DispId(1293)]
		object Mirror3D([In][MarshalAs(UnmanagedType.Struct)] object Point1, [In][MarshalAs(UnmanagedType.Struct)] object Point2, [In][MarshalAs(UnmanagedType.Struct)] object point3);

		[DispId(1294)]
		void ScaleEntity([In][MarshalAs(UnmanagedType.Struct)] object BasePoint, [In] double ScaleFactor);

		[DispId(1295)]
		void TransformBy([In][MarshalAs(UnmanagedType.Struct)] object TransformationMatrix);

		[DispId(1296)]
		void Update();

		[DispId(1297)]
		void GetBoundingBox([MarshalAs(UnmanagedType.Struct)] out object MinPoint, [MarshalAs(UnmanagedType.Struct)] out object MaxPoint);

		[DispId(1298)]
		object IntersectWith([In] object IntersectObject, [In] AcExtendOption option);

		/// <summary>
		/// The new vertex is passed as a VARIANT, so any point form the host accepts must be boxed
		/// as object.
		/// </summary>
		[DispId(2)]
		void AppendVertex([In][MarshalAs(UnmanagedType.Struct)] object vertex);

		/// <summary>
		/// The result comes back as a single object, which callers cast or unpack themselves.
		/// </summary>
		[DispId(3)]
		object Explode();
	}

	#endregion

	#endregion
}
