/*
 * Declares managed counterparts of a COM type library: int-backed enums that name the constants
 * passed across the COM boundary, and Acad3DFaceClass, a ComImport class whose methods have no
 * managed bodies. Each method is extern with MethodImplOptions.InternalCall, so the runtime
 * forwards every call to the wrapped COM object through the interfaces the class lists. DispId
 * fixes the member number used for late-bound dispatch. Parameters marked UnmanagedType.Struct
 * travel as VARIANTs, so point and matrix arguments typed as object must already be in a variant
 * form the COM side accepts; strings go as BSTRs and returned objects as IDispatch or interface
 * pointers. ComSourceInterfaces exposes the object's events to managed handlers through
 * IAcadObjectEvents_Event.
 */
namespace Mirilix.Interop.acad17 {
    using System.Runtime.InteropServices;

    /// AcSaveAsType
    [System.Runtime.InteropServices.GuidAttribute("5BC4EECD-F0D4-4738-AD57-3DF8842CCB40")]
    public enum AcSaveAsType {

        /// <summary>
        /// Negative and outside every other value here, so it cannot collide with a real format.
        /// The constants are not contiguous, so casting an arbitrary int such as 2 or 3 yields a
        /// value that Enum.IsDefined rejects and ToString prints as a bare number.
        /// </summary>
        acUnknown = -1,

        /// <summary>
        /// Values come in per-release groups. There is a lone dxf at 1 and dwg/dxf pairs at 4–5 and
        /// 8–9. After that come dwg, dxf and Template triples at 12–14, 24–26 and 36–38, with each
        /// triple's members one apart.
        /// </summary>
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

        /// <summary>
        /// acNative has the same value as ac2007_dwg (36), so the two compare equal and a switch
        /// may list only one of them as a case label. Converting 36 back to a name can produce
        /// either one.
        /// </summary>
        acNative = 36,

        /// <summary>
        /// acR15_dwg, acR15_dxf and acR15_Template repeat 12, 13 and 14 from the ac2000_* members.
        /// Code that maps values to names, or keys a dictionary by name, must expect two names per
        /// value.
        /// </summary>
        acR15_dwg = 12,

        acR15_dxf = 13,

        acR15_Template = 14,

        /// <summary>
        /// The acR18_* members likewise repeat 24, 25 and 26 from the ac2004_* members, so
        /// Enum.GetValues yields each of those numbers twice.
        /// </summary>
        acR18_dwg = 24,

        acR18_dxf = 25,

        acR18_Template = 26,
    }

    /// AcSectionGeneration
    [System.Runtime.InteropServices.GuidAttribute("FFE3ABB3-524D-46E6-803B-285209A8DC82")]
    public enum AcSectionGeneration {

        /// <summary>
        /// Source values sit in the low bits (1, 2) and destination values in bits 4 to 6 (16, 32,
        /// 64), so one of each can be OR'd into a single int. For example, SourceSelectedObjects |
        /// DestinationFile is 2 | 64 = 66.
        /// </summary>
        acSectionGenerationSourceAllObjects = 1,

        acSectionGenerationSourceSelectedObjects = 2,

        /// <summary>
        /// No member has value 0 and the enum has no Flags attribute. As a result,
        /// default(AcSectionGeneration) is unnamed and a combined value such as 1 | 16 = 17 prints
        /// as the number.
        /// </summary>
        acSectionGenerationDestinationNewBlock = 16,

        acSectionGenerationDestinationReplaceBlock = 32,

        acSectionGenerationDestinationFile = 64,
    }

    /// AcSectionState
    [System.Runtime.InteropServices.GuidAttribute("1ADD202A-5040-4EE7-BE8E-27F9C1B7342A")]
    public enum AcSectionState {

        /// <summary>
        /// Each state is a distinct power of two (1, 2, 4). Zero is not a member, so an unassigned
        /// field of this type holds no named state.
        /// </summary>
        acSectionStatePlane = 1,

        acSectionStateBoundary = 2,

        acSectionStateVolume = 4,
    }

    /// AcSectionSubItem
    [System.Runtime.InteropServices.GuidAttribute("78F611A9-3357-4DBD-9169-AF414B4A743F")]
    public enum AcSectionSubItem {

        /// <summary>
        /// Zero stands for no sub-item, and every other member is a single bit from 1 to 128, so
        /// all eight bits fit in one byte. A set of sub-items is tested with a mask, for example
        /// (value &amp; 8) != 0 for acSectionSubItemBackLine.
        /// </summary>
        acSectionSubItemkNone = 0,

        acSectionSubItemSectionLine = 1,

        acSectionSubItemSectionLineTop = 2,

        acSectionSubItemSectionLineBottom = 4,

        acSectionSubItemBackLine = 8,

        acSectionSubItemBackLineTop = 16,

        acSectionSubItemBackLineBottom = 32,

        acSectionSubItemVerticalLineTop = 64,

        acSectionSubItemVerticalLineBottom = 128,
    }

    /// AcSectionType
    [System.Runtime.InteropServices.GuidAttribute("A4FEF5D9-C95C-4B7B-98CD-16847507B343")]
    public enum AcSectionType {

        /// <summary>
        /// Powers of two like the section states, so a mask can hold several types.
        /// default(AcSectionType) is 0 and matches no member.
        /// </summary>
        acSectionTypeLiveSection = 1,

        acSectionType2dSection = 2,

        acSectionType3dSection = 4,
    }

    /// AcSelect
    [System.Runtime.InteropServices.GuidAttribute("545FCA33-0BD0-4E00-9BF3-A60E1A78D6DA")]
    public enum AcSelect {

        /// <summary>
        /// Consecutive values 0 to 7. Because the first is 0, a field of this type that is never
        /// assigned holds acSelectionSetWindow rather than an undefined value.
        /// </summary>
        acSelectionSetWindow = 0,

        acSelectionSetCrossing = 1,

        acSelectionSetFence = 2,

        acSelectionSetPrevious = 3,

        acSelectionSetLast = 4,

        acSelectionSetAll = 5,

        acSelectionSetWindowPolygon = 6,

        acSelectionSetCrossingPolygon = 7,
    }

    /// AcSelectType
    [System.Runtime.InteropServices.GuidAttribute("AC361ECD-5ADA-4033-825F-4917079F8C8D")]
    public enum AcSelectType {

        /// <summary>
        /// Starts at 1, so default(AcSelectType) is 0 and names neither member. The similarly named
        /// window and crossing modes in AcSelect are 0 and 1, so casting between the enums by int
        /// shifts the meaning: (int)acSelectionSetCrossing is 1, which is acTableSelectWindow here.
        /// </summary>
        acTableSelectWindow = 1,

        acTableSelectCrossing = 2,
    }

    /// AcShadePlot
    [System.Runtime.InteropServices.GuidAttribute("7F8C0AC0-CB06-4C0A-9D4A-D815ED3E16D3")]
    public enum AcShadePlot {

        /// <summary>
        /// Consecutive 0 to 3, with 0 as the value an unassigned field takes.
        /// </summary>
        acShadePlotAsDisplayed = 0,

        acShadePlotWireframe = 1,

        acShadePlotHidden = 2,

        acShadePlotRendered = 3,
    }

    /// AcShadowDisplayType
    [System.Runtime.InteropServices.GuidAttribute("9A44132B-59BF-46D4-B86C-97AD8F744B65")]
    public enum AcShadowDisplayType {

        /// <summary>
        /// Numbered 0 to 3 in sequence with no Flags attribute. Although 1 | 2 happens to equal 3,
        /// compare values with == rather than testing bits.
        /// </summary>
        acCastsAndReceivesShadows = 0,

        acCastsShadows = 1,

        acReceivesShadows = 2,

        acIgnoreShadows = 3,
    }

    /// AcTableDirection
    [System.Runtime.InteropServices.GuidAttribute("2B82CFA0-334C-4497-BA89-4EB8E2D73885")]
    public enum AcTableDirection {

        /// <summary>
        /// Two values, 0 and 1, so an unassigned field reads as acTableTopToBottom.
        /// </summary>
        acTableTopToBottom = 0,

        acTableBottomToTop = 1,
    }

    /// AcTableStyleOverrides
    [System.Runtime.InteropServices.GuidAttribute("BE7D9EB3-B79A-454D-9D00-A35890F9A511")]
    public enum AcTableStyleOverrides {

        /// <summary>
        /// Numbers are grouped by what they override. 1 to 5 are table-wide settings, 6 to 26 are
        /// row properties, 40 to 117 are row-edge properties and 130 to 148 are single-cell
        /// properties. 0 and the gaps 27–39, 58–69, 88–99 and 118–129 are unnamed.
        /// </summary>
        acTitleSuppressed = 1,

        acHeaderSuppressed = 2,

        acFlowDirection = 3,

        acHorzCellMargin = 4,

        acVertCellMargin = 5,

        /// <summary>
        /// From here to 26, each property takes three consecutive values in the order Title,
        /// Header, Data, so the Title value is 6 + 3k. For example, the text-height property is k =
        /// 5, giving 21, 22 and 23.
        /// </summary>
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

        /// <summary>
        /// Edge members follow base + 6 × row + edge. Row is Title 0, Header 1, Data 2; edge is
        /// HorzTop 0, HorzInside 1, HorzBottom 2, VertLeft 3, VertInside 4, VertRight 5. For
        /// example, acHeaderVertLeftColor is 40 + 6 + 3 = 49.
        /// </summary>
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

        /// <summary>
        /// Line weights repeat the colour layout 30 higher, so adding 30 to any edge colour gives
        /// the matching line weight. acTitleHorzTopColor 40 becomes acTitleHorzTopLineWeight 70,
        /// and acDataVertRightColor 57 becomes 87.
        /// </summary>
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

        /// <summary>
        /// Visibility adds another 30 on top of line weight, so the three values for one edge step
        /// by 30. HeaderHorzInside, for instance, is 47, 77 and 107 for colour, line weight and
        /// visibility.
        /// </summary>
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

        /// <summary>
        /// Cell-level members start at 130. The grid members list sides in the order Top, Right,
        /// Bottom, Left, which differs from the row-edge order above, and each grid property uses
        /// four consecutive values.
        /// </summary>
        acCellAlign = 130,

        acCellBackgroundFillNone = 131,

        acCellBackgroundColor = 132,

        acCellContentColor = 133,

        acCellTextStyle = 134,

        acCellTextHeight = 135,

        /// <summary>
        /// Grid colour, line weight and visibility start at 136, 140 and 144, so the same side is 4
        /// apart between properties. The bottom side, for example, is 138, 142 and 146.
        /// </summary>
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

    /// AcTextFontStyle
    [System.Runtime.InteropServices.GuidAttribute("3A5DF06C-3B0A-4105-95A0-62C357F60EBE")]
    public enum AcTextFontStyle {

        /// <summary>
        /// Italic is 1 and bold is 2, so acFontBoldItalic (3) equals acFontBold | acFontItalic, and
        /// 0 means neither bit is set.
        /// </summary>
        acFontRegular = 0,

        acFontItalic = 1,

        acFontBold = 2,

        acFontBoldItalic = 3,
    }

    /// AcTextGenerationFlag
    [System.Runtime.InteropServices.GuidAttribute("437A7529-F274-4958-983C-88987F0738E6")]
    public enum AcTextGenerationFlag {

        /// <summary>
        /// Only the values 2 and 4 are named. 0, 1 and the combination 6 have no member, so such
        /// values print as numbers and Enum.IsDefined reports false for them.
        /// </summary>
        acTextFlagBackward = 2,

        acTextFlagUpsideDown = 4,
    }

    /// AcToolbarDockStatus
    [System.Runtime.InteropServices.GuidAttribute("2F7EC0CE-E194-4B74-9940-2F3E2AB05693")]
    public enum AcToolbarDockStatus {

        /// <summary>
        /// Four docked positions 0 to 3 are followed by floating at 4, so an unassigned field reads
        /// as docked top.
        /// </summary>
        acToolbarDockTop = 0,

        acToolbarDockBottom = 1,

        acToolbarDockLeft = 2,

        acToolbarDockRight = 3,

        acToolbarFloating = 4,
    }

    /// AcToolbarItemType
    [System.Runtime.InteropServices.GuidAttribute("0F2BBF5B-5FBE-447C-BE85-7DB2E736C841")]
    public enum AcToolbarItemType {

        /// <summary>
        /// Sequential 0 to 3, with the button kind as the zero default.
        /// </summary>
        acToolbarButton = 0,

        acToolbarSeparator = 1,

        acToolbarControl = 2,

        acToolbarFlyout = 3,
    }

    /// AcUnits
    [System.Runtime.InteropServices.GuidAttribute("1DEB060D-A8D1-4E9B-9A4C-1AB28571963D")]
    public enum AcUnits {

        /// <summary>
        /// acDefaultUnits is -1 and the rest run 1 to 5, so 0 is unnamed. default(AcUnits) is
        /// therefore not acDefaultUnits; code that wants the default must assign -1 explicitly.
        /// </summary>
        acDefaultUnits = -1,

        acScientific = 1,

        acDecimal = 2,

        acEngineering = 3,

        acArchitectural = 4,

        acFractional = 5,
    }

    /// AcValueDataType
    [System.Runtime.InteropServices.GuidAttribute("D383AFEA-F4D1-4DBA-964E-556C7CAE07ED")]
    public enum AcValueDataType {

        /// <summary>
        /// Zero marks an unknown type and each known type is a single bit from 1 to 512, so the ten
        /// named bits fit under the mask 1023. A single type is tested with a mask, for example
        /// (value &amp; 4) != 0 for acString.
        /// </summary>
        acUnknownDataType = 0,

        acLong = 1,

        acDouble = 2,

        acString = 4,

        acDate = 8,

        acPoint2d = 16,

        acPoint3d = 32,

        acObjectId = 64,

        acBuffer = 128,

        acResbuf = 256,

        acGeneral = 512,
    }

    /// AcValueUnitType
    [System.Runtime.InteropServices.GuidAttribute("06C6EFC1-8339-4DEC-B4CA-C0A10C03BAD1")]
    public enum AcValueUnitType {

        /// <summary>
        /// Unitless is 0 and the unit kinds are the bits 1, 2, 4 and 8, so an unassigned field
        /// reads as unitless.
        /// </summary>
        acUnitless = 0,

        acUnitDistance = 1,

        acUnitAngle = 2,

        acUnitArea = 4,

        acUnitVolume = 8,
    }

    /// AcVerticalAlignment
    [System.Runtime.InteropServices.GuidAttribute("1B0BDA89-306B-44B2-9BF8-62B4715358A0")]
    public enum AcVerticalAlignment {

        /// <summary>
        /// Sequential 0 to 3, with baseline as the zero default.
        /// </summary>
        acVerticalAlignmentBaseline = 0,

        acVerticalAlignmentBottom = 1,

        acVerticalAlignmentMiddle = 2,

        acVerticalAlignmentTop = 3,
    }

    /// AcViewportScale
    [System.Runtime.InteropServices.GuidAttribute("DCD15123-5957-4EA8-B115-F44D77521593")]
    public enum AcViewportScale {

        /// <summary>
        /// Fit is 0 and custom is 1. Every acVpN from acVp1 to acVp100 has value N + 1, so acVp57
        /// is 58 and acVp100 is 101.
        /// </summary>
        acVpScaleToFit = 0,

        acVpCustomScale = 1,

        acVp1 = 2,

        acVp2 = 3,

        acVp3 = 4,

        acVp4 = 5,

        acVp5 = 6,

        acVp6 = 7,

        acVp7 = 8,

        acVp8 = 9,

        acVp9 = 10,

        acVp10 = 11,

        acVp11 = 12,

        acVp12 = 13,

        acVp13 = 14,

        acVp14 = 15,

        acVp15 = 16,

        acVp16 = 17,

        acVp17 = 18,

        acVp18 = 19,

        acVp19 = 20,

        acVp20 = 21,

        acVp21 = 22,

        acVp22 = 23,

        acVp23 = 24,

        acVp24 = 25,

        acVp25 = 26,

        acVp26 = 27,

        acVp27 = 28,

        acVp28 = 29,

        acVp29 = 30,

        acVp30 = 31,

        acVp31 = 32,

        acVp32 = 33,

        acVp33 = 34,

        acVp34 = 35,

        acVp35 = 36,

        acVp36 = 37,

        acVp37 = 38,

        acVp38 = 39,

        acVp39 = 40,

        acVp40 = 41,

        acVp41 = 42,

        acVp42 = 43,

        acVp43 = 44,

        acVp44 = 45,

        acVp45 = 46,

        acVp46 = 47,

        acVp47 = 48,

        acVp48 = 49,

        acVp49 = 50,

        acVp50 = 51,

        acVp51 = 52,

        acVp52 = 53,

        acVp53 = 54,

        acVp54 = 55,

        acVp55 = 56,

        acVp56 = 57,

        acVp57 = 58,

        acVp58 = 59,

        acVp59 = 60,

        acVp60 = 61,

        acVp61 = 62,

        acVp62 = 63,

        acVp63 = 64,

        acVp64 = 65,

        acVp65 = 66,

        acVp66 = 67,

        acVp67 = 68,

        acVp68 = 69,

        acVp69 = 70,

        acVp70 = 71,

        acVp71 = 72,

        acVp72 = 73,

        acVp73 = 74,

        acVp74 = 75,

        acVp75 = 76,

        acVp76 = 77,

        acVp77 = 78,

        acVp78 = 79,

        acVp79 = 80,

        acVp80 = 81,

        acVp81 = 82,

        acVp82 = 83,

        acVp83 = 84,

        acVp84 = 85,

        acVp85 = 86,

        acVp86 = 87,

        acVp87 = 88,

        acVp88 = 89,

        acVp89 = 90,

        acVp90 = 91,

        acVp91 = 92,

        acVp92 = 93,

        acVp93 = 94,

        acVp94 = 95,

        acVp95 = 96,

        acVp96 = 97,

        acVp97 = 98,

        acVp98 = 99,

        acVp99 = 100,

        acVp100 = 101,

        /// <summary>
        /// The ratio-style names from here reuse 2 to 33, the same numbers as acVp1 to acVp32:
        /// acVp1_1 equals acVp1 (2) and acVp1ft_1ft equals acVp32 (33). A switch therefore cannot
        /// list both names of one value, and converting a number back to text may give either name.
        /// </summary>
        acVp1_1 = 2,

        acVp1_2 = 3,

        acVp1_4 = 4,

        acVp1_8 = 5,

        acVp1_10 = 6,

        acVp1_16 = 7,

        acVp1_20 = 8,

        acVp1_30 = 9,

        acVp1_40 = 10,

        acVp1_50 = 11,

        acVp1_100 = 12,

        acVp2_1 = 13,

        acVp4_1 = 14,

        acVp8_1 = 15,

        acVp10_1 = 16,

        acVp100_1 = 17,

        /// <summary>
        /// Values keep rising by one through the foot-based names and stop at 33. None reaches 34,
        /// so these names never alias acVp33 or higher.
        /// </summary>
        acVp1_128in_1ft = 18,

        acVp1_64in_1ft = 19,

        acVp1_32in_1ft = 20,

        acVp1_16in_1ft = 21,

        acVp3_32in_1ft = 22,

        acVp1_8in_1ft = 23,

        acVp3_16in_1ft = 24,

        acVp1_4in_1ft = 25,

        acVp3_8in_1ft = 26,

        acVp1_2in_1ft = 27,

        acVp3_4in_1ft = 28,

        acVp1in_1ft = 29,

        acVp1and1_2in_1ft = 30,

        acVp3in_1ft = 31,

        acVp6in_1ft = 32,

        acVp1ft_1ft = 33,
    }

    /// AcViewportSplitType
    [System.Runtime.InteropServices.GuidAttribute("773A9E2D-7F2F-4095-B307-75F079160C01")]
    public enum AcViewportSplitType {

        /// <summary>
        /// Sequential 0 to 8, one value per split layout, with 0 as the default.
        /// </summary>
        acViewport2Horizontal = 0,

        acViewport2Vertical = 1,

        acViewport3Left = 2,

        acViewport3Right = 3,

        acViewport3Horizontal = 4,

        acViewport3Vertical = 5,

        acViewport3Above = 6,

        acViewport3Below = 7,

        acViewport4 = 8,
    }

    /// AcWindowState
    [System.Runtime.InteropServices.GuidAttribute("0703466C-382C-48BC-A36A-7FADC6806983")]
    public enum AcWindowState {

        /// <summary>
        /// Starts at 1, so default(AcWindowState) is 0 and names no state; assign a value
        /// explicitly before passing one.
        /// </summary>
        acNorm = 1,

        acMin = 2,

        acMax = 3,
    }

    /// AcXRefDemandLoad
    [System.Runtime.InteropServices.GuidAttribute("2AA2E41C-B63E-458A-BC37-06947B684423")]
    public enum AcXRefDemandLoad {

        /// <summary>
        /// Sequential 0 to 2, with disabled at 0, so an unassigned field reads as disabled.
        /// </summary>
        acDemandLoadDisabled = 0,

        acDemandLoadEnabled = 1,

        acDemandLoadEnabledWithCopy = 2,
    }

    /// AcZoomScaleType
    [System.Runtime.InteropServices.GuidAttribute("494AFDD6-2E78-4F0B-B46D-863189E5479A")]
    public enum AcZoomScaleType {

        /// <summary>
        /// Sequential 0 to 2, with absolute scaling as the zero default.
        /// </summary>
        acZoomScaledAbsolute = 0,

        acZoomScaledRelative = 1,

        acZoomScaledRelativePSpace = 2,
    }

    /// Acad3DFace Class
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad17.IAcadObjectEvents))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.GuidAttribute("8AA16DFC-DFC6-4B51-8FA2-A5D812BE33BF")]
    [System.Runtime.InteropServices.ComImport()]
    public class Acad3DFaceClass : Mirilix.Interop.acad17.IAcad3DFace, Mirilix.Interop.acad17.Acad3DFace, Mirilix.Interop.acad17.IAcadObjectEvents_Event {

        /// GetXData
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1026)]
        public virtual extern void GetXData(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
                string AppName,
                [System.Runtime.InteropServices.Out()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                out object XDataType,
                [System.Runtime.InteropServices.Out()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                out object XDataValue);

        /// SetXData
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1027)]
        public virtual extern void SetXData(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object XDataType,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object XDataValue);

        /// Delete
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1028)]
        public virtual extern void Delete();

        /// GetExtensionDictionary
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1033)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern Mirilix.Interop.acad17.AcadDictionary GetExtensionDictionary();

        /// Erase
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1141)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(64)))]
        public virtual extern void Erase();

        /// ArrayPolar
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1285)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object ArrayPolar(
                [System.Runtime.InteropServices.In()]
                int NumberOfObjects,
                [System.Runtime.InteropServices.In()]
                double AngleToFill,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object CenterPoint);

        /// ArrayRectangular
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1286)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object ArrayRectangular(
                [System.Runtime.InteropServices.In()]
                int NumberOfRows,
                [System.Runtime.InteropServices.In()]
                int NumberOfColumns,
                [System.Runtime.InteropServices.In()]
                int NumberOfLevels,
                [System.Runtime.InteropServices.In()]
                double DistBetweenRows,
                [System.Runtime.InteropServices.In()]
                double DistBetweenCols,
                [System.Runtime.InteropServices.In()]
                double DistBetweenLevels);

        /// Highlight
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1287)]
        public virtual extern void Highlight(
                [System.Runtime.InteropServices.In()]
                bool HighlightFlag);

        /// Copy
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1288)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Copy();

        /// Move
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1289)]
        public virtual extern void Move(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object FromPoint,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object ToPoint);

        /// Rotate
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1290)]
        public virtual extern void Rotate(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object BasePoint,
                [System.Runtime.InteropServices.In()]
                double RotationAngle);

        /// Rotate3D
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1291)]
        public virtual extern void Rotate3D(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point1,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point2,
                [System.Runtime.InteropServices.In()]
                double RotationAngle);

        /// Mirror
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1292)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Mirror(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point1,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point2);

        /// Mirror3D
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1293)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        public virtual extern object Mirror3D(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point1,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object Point2,
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object point3);

        /// ScaleEntity
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1294)]
        public virtual extern void ScaleEntity(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object BasePoint,
                [System.Runtime.InteropServices.In()]
                double ScaleFactor);

        /// TransformBy
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1295)]
        public virtual extern void TransformBy(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                object TransformationMatrix);

        /// Update
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1296)]
        public virtual extern void Update();

        /// GetBoundingBox
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1297)]
        public virtual extern void GetBoundingBox(
                [System.Runtime.InteropServices.Out()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                out object MinPoint,
                [System.Runtime.InteropServices.Out()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
                out object MaxPoint);

        /// IntersectWith
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(1298)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object IntersectWith(
                [System.Runtime.InteropServices.In()]
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
                object IntersectObject,
                [System.Runtime.InteropServices.In()]
                Mirilix.Interop.acad17.AcExtendOption option);

        /// GetInvisibleEdge
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(6)]
        public virtual extern bool GetInvisibleEdge(
                    [System.Runtime.InteropServices.In()]
                    int Index);

        /// SetInvisibleEdge
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(7)]
        public virtual extern void SetInvisibleEdge(
                    [System.Runtime.InteropServices.In()]
                    int Index,
                    [System.Runtime.InteropServices.In()]
                    bool State);
    }
}
