#pragma warning disable 1591

namespace Mirilix.Interop.acad17
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using Microsoft.Win32;

    /// <summary>3DPoly types</summary>
    [Guid("94D392F7-19A3-4DE8-B5A9-F71BFA660BFC")]
    public enum Ac3DPolylineType
    {
        /// <summary>
        /// Unlike AcPolylineType, which puts acFitCurvePoly at 1, the spline kinds here sit at 1
        /// and 2. Converting between the two enums by a plain cast therefore misaligns them:
        /// acQuadSpline3DPoly (1) casts to acFitCurvePoly.
        /// </summary>
        acSimple3DPoly = 0,
        acQuadSpline3DPoly = 1,
        acCubicSpline3DPoly = 2,
    }

    [Guid("AD152C95-AD11-4519-B2EE-D758012B6A54")]
    public enum AcARXDemandLoad
    {
        /// <summary>
        /// These three values are mutually exclusive modes rather than bits, so a setting holds
        /// exactly one of 0, 1 or 2.
        /// </summary>
        acDemanLoadDisable = 0,
        acDemandLoadOnObjectDetect = 1,
        acDemandLoadCmdInvoke = 2,
    }

    /// <summary>Active space types</summary>
    [Guid("1A60B58E-BD75-40AE-816D-3EF13BA54DFD")]
    public enum AcActiveSpace
    {
        /// <summary>
        /// Because acPaperSpace is 0, default(AcActiveSpace) and any uninitialised field of this
        /// type read as paper space, not model space.
        /// </summary>
        acPaperSpace = 0,
        acModelSpace = 1,
    }

    [Guid("422A3D2D-1C78-40A0-8866-648ED67DE413")]
    public enum AcAlignmentPointAcquisition
    {
        acAlignPntAcquisitionAutomatic = 0,
        acAlignPntAcquisitionShiftToAcquire = 1,
    }

    /// <summary>Angle unit types</summary>
    [Guid("3B599DAA-7AFA-4D80-9F86-2F63EBA2E1BF")]
    public enum AcAngleUnits
    {
        acDegrees = 0,
        acDegreeMinuteSeconds = 1,
        acGrads = 2,
        acRadians = 3,
    }

    [Guid("D3623EAB-4389-4C4F-9905-B24DC87290C4")]
    public enum AcAttributeMode
    {
        /// <summary>
        /// Normal is 0 and the other modes are distinct bits 1, 2, 4 and 8, so modes combine with
        /// bitwise OR; for example, invisible plus preset gives 9. Without a [Flags] attribute,
        /// ToString on 9 prints "9" rather than member names. Test a mode with (mode &amp; X) != 0,
        /// since normal, being zero, cannot be detected that way.
        /// </summary>
        acAttributeModeNormal = 0,
        acAttributeModeInvisible = 1,
        acAttributeModeConstant = 2,
        acAttributeModeVerify = 4,
        acAttributeModePreset = 8,
    }

    /// <summary>Dynamic Block parameter scale types</summary>
    [Guid("C7AA41C8-6125-4660-8EF3-C10F790F9465")]
    public enum AcBlockScaling
    {
        /// <summary>
        /// acAny is 0, so an unset scaling value means any scaling rather than uniform.
        /// </summary>
        acAny = 0,
        acUniform = 1,
    }

    /// <summary>Boolean type</summary>
    [Guid("D02A91CB-ACC6-463E-9B12-AEDF8EECC87C")]
    public enum AcBoolean
    {
        /// <summary>
        /// acTrue is 1 and acFalse is 0, and C# has no implicit conversion from bool. Map a flag
        /// explicitly, for example b ? AcBoolean.acTrue : AcBoolean.acFalse, and compare against
        /// acTrue rather than casting to bool.
        /// </summary>
        acFalse = 0,
        acTrue = 1,
    }

    /// <summary>Boolean operation types</summary>
    [Guid("03DDEE01-D126-45FF-96CA-BA5051A8982F")]
    public enum AcBooleanType
    {
        /// <summary>
        /// The three operations are exclusive choices, numbered from 0 with union as the default
        /// value.
        /// </summary>
        acUnion = 0,
        acIntersection = 1,
        acSubtraction = 2,
    }

    /// <summary>TableStyle cell edge mask values.  These are combined as a bitmask</summary>
    [Guid("09C29BC6-0ED2-4F1F-A999-7AAFF6BDDBB2")]
    public enum AcCellEdgeMask
    {
        /// <summary>
        /// Each edge owns one bit, so masks are ORed together: top plus bottom is 1|4 = 5, and all
        /// four edges give 15.
        /// </summary>
        acTopMask = 1,
        acRightMask = 2,
        acBottomMask = 4,
        acLeftMask = 8,
    }

    /// <summary>TableStyle cell type values</summary>
    [Guid("36B6539D-9EDF-47CA-A3C0-AEFCC2841253")]
    public enum AcCellType
    {
        /// <summary>
        /// acUnknownCell occupies 0, so a default-initialised cell type reads as unknown rather
        /// than text.
        /// </summary>
        acUnknownCell = 0,
        acTextCell = 1,
        acBlockCell = 2,
    }

    /// <summary>Color method types</summary>
    [Guid("6FC4D585-5C4A-4155-850E-13E393DD47B3")]
    public enum AcColorMethod
    {
        /// <summary>
        /// The values form a sparse range starting at 192 (0xc0). Both default(AcColorMethod),
        /// which is 0, and 196 (0xc4) name no member, so Enum.IsDefined returns false for them and
        /// ToString prints the bare number.
        /// </summary>
        acColorMethodByLayer = 0xc0, // 192
        acColorMethodByBlock = 0xc1, // 193
        acColorMethodByRGB = 0xc2, // 194
        acColorMethodByACI = 0xc3, // 195
        acColorMethodForeground = 0xc5, // 197
    }

    /// <summary>Coordinate system types</summary>
    [Guid("89EE4602-77C7-4919-8E52-F02459AEAEDC")]
    public enum AcCoordinateSystem
    {
        /// <summary>
        /// The values run 0 to 4 without gaps, and acWorld is the default.
        /// </summary>
        acWorld = 0,
        acUCS = 1,
        acDisplayDCS = 2,
        acPaperSpaceDCS = 3,
        acOCS = 4,
    }

    [Guid("0E6E80B0-1874-4E41-A08F-F9A507C9461D")]
    public enum AcDimArcLengthSymbol
    {
        acSymInFront = 0,
        acSymAbove = 1,
        acSymNone = 2,
    }

    /// <summary>Center mark types</summary>
    [Guid("4C5B3CDE-48B2-441F-9C8C-7F99A66ABE19")]
    public enum AcDimCenterType
    {
        /// <summary>
        /// The values are exclusive; acCenterNone is 2, not 0, so the default value selects a
        /// center mark.
        /// </summary>
        acCenterMark = 0,
        acCenterLine = 1,
        acCenterNone = 2,
    }

    /// <summary>Dimension fit types</summary>
    [Guid("B7E2D5F8-AD0F-4486-B20A-D9CD36E1DECD")]
    public enum AcDimFit
    {
        /// <summary>
        /// The fit modes are exclusive and numbered 0 to 3; acBestFit is the highest and is not a
        /// combination of the others.
        /// </summary>
        acTextAndArrows = 0,
        acArrowsOnly = 1,
        acTextOnly = 2,
        acBestFit = 3,
    }

    /// <summary>Fraction type selections</summary>
    [Guid("6450DDF7-D30A-438D-A511-58399790A8A9")]
    public enum AcDimFractionType
    {
        acHorizontal = 0,
        acDiagonal = 1,
        acNotStacked = 2,
    }

    /// <summary>Text horizontal position types</summary>
    [Guid("88AA72CF-5858-454D-B7BF-A147941A2735")]
    public enum AcDimHorizontalJustification
    {
        /// <summary>
        /// The values run 0 to 4 without gaps, and centered is the default.
        /// </summary>
        acHorzCentered = 0,
        acFirstExtensionLine = 1,
        acSecondExtensionLine = 2,
        acOverFirstExtension = 3,
        acOverSecondExtension = 4,
    }

    /// <summary>Linear dimension unit types</summary>
    [Guid("7F662C31-9846-4892-B326-8872CA641CF0")]
    public enum AcDimLUnits
    {
        /// <summary>
        /// Numbering starts at 1, so default(AcDimLUnits), which is 0, names no member and must not
        /// be passed as a valid unit.
        /// </summary>
        acDimLScientific = 1,
        acDimLDecimal = 2,
        acDimLEngineering = 3,
        acDimLArchitectural = 4,
        acDimLFractional = 5,
        acDimLWindowsDesktop = 6,
    }

    /// <summary>Text movement types</summary>
    [Guid("5C2540CF-0AA8-465B-BC81-1A11B7D0794D")]
    public enum AcDimTextMovement
    {
        /// <summary>
        /// The values run 0 to 2, and placing the dimension line with the text is the default.
        /// </summary>
        acDimLineWithText = 0,
        acMoveTextAddLeader = 1,
        acMoveTextNoLeader = 2,
    }

    /// <summary>
    /// Tolerance and limit vertical justification
    /// </summary>
    [Guid("9D7DB87C-DB29-479D-97F2-6B48F274747F")]
    public enum AcDimToleranceJustify
    {
        /// <summary>
        /// The order goes bottom, middle, top as 0, 1, 2, so a greater value means a higher
        /// position.
        /// </summary>
        acTolBottom = 0,
        acTolMiddle = 1,
        acTolTop = 2,
    }

    /// <summary>Tolerance display types</summary>
    [Guid("197CB8BA-66AA-4740-BA52-E78CF287E9A2")]
    public enum AcDimToleranceMethod
    {
        /// <summary>
        /// acTolNone is 0, so an unset tolerance method shows no tolerance.
        /// </summary>
        acTolNone = 0,
        acTolSymmetrical = 1,
        acTolDeviation = 2,
        acTolLimits = 3,
        acTolBasic = 4,
    }

    /// <summary>Text vertical position types</summary>
    [Guid("E3C31ABC-1B6D-4894-8D65-4B77FF34223A")]
    public enum AcDimVerticalJustification
    {
        /// <summary>
        /// The values run 0 to 3, and centered is the default.
        /// </summary>
        acVertCentered = 0,
        acAbove = 1,
        acOutside = 2,
        acJIS = 3,
    }

    /// <summary>Specify Object Mode options</summary>
    [Guid("FF50ACDB-E183-4CC3-8866-9AFA4AD4102D")]
    public enum AcDragDisplayMode
    {
        /// <summary>
        /// The values rise from never displaying (0) to displaying automatically (2).
        /// </summary>
        acDragDoNotDisplay = 0,
        acDragDisplayOnRequest = 1,
        acDragDisplayAutomatically = 2,
    }

    [Guid("03742203-F994-4B92-8ED2-A0EAC256F19D")]
    public enum AcDrawingAreaSCMCommand
    {
        /// <summary>
        /// These three values are exclusive settings rather than bits.
        /// </summary>
        acEnter = 0,
        acEnableSCMOptions = 1,
        acEnableSCM = 2,
    }

    [Guid("E4C88913-DD60-4BB2-9FC6-0732AE4FD0F5")]
    public enum AcDrawingAreaSCMDefault
    {
        acRepeatLastCommand = 0,
        acSCM = 1,
    }

    [Guid("B92B2AFD-36A5-4A78-8ED2-65870F0460D8")]
    public enum AcDrawingAreaSCMEdit
    {
        acEdRepeatLastCommand = 0,
        acEdSCM = 1,
    }

    [Guid("288B7127-EA11-4B26-8696-EA04E96EB98C")]
    public enum AcDrawingAreaShortCutMenu
    {
        acNoDrawingAreaShortCutMenu = 0,
        acUseDefaultDrawingAreaShortCutMenu = 1,
    }

    /// <summary>Drawing direction types</summary>
    [Guid("F136C49C-6C73-46C4-99CD-038C30D650FC")]
    public enum AcDrawingDirection
    {
        /// <summary>
        /// Numbering starts at 1, so 0 names no member; acByStyle (5) follows the four explicit
        /// directions.
        /// </summary>
        acLeftToRight = 1,
        acRightToLeft = 2,
        acTopToBottom = 3,
        acBottomToTop = 4,
        acByStyle = 5,
    }

    [Guid("92937887-B1D0-4922-A87C-00CF0E4C28E2")]
    public enum AcDynamicBlockReferencePropertyUnitsType
    {
        /// <summary>
        /// acNoUnits is 0, so a default value means the property carries no units.
        /// </summary>
        acNoUnits = 0,
        acAngular = 1,
        acDistance = 2,
        acArea = 3,
    }

    [Guid("D75BE9C1-93E2-4B1B-B93E-99F25E834F99")]
    public enum AcExtendOption
    {
        /// <summary>
        /// acExtendBoth is 3, which numerically equals acExtendThisEntity (1) OR
        /// acExtendOtherEntity (2). A value can therefore be tested bitwise for each side.
        /// </summary>
        acExtendNone = 0,
        acExtendThisEntity = 1,
        acExtendOtherEntity = 2,
        acExtendBoth = 3,
    }

    /// <summary>Options for NTextStrings; some may be combined with +</summary>
    [Guid("696B6C9F-ADF5-4175-9D75-267BBDA2201F")]
    public enum AcFormatOption
    {
        /// <summary>
        /// The zero member uses a k prefix but combines like the rest. Adding distinct options
        /// works, for example acForEditing + acUseMaximumPrecision = 5. Adding the same option
        /// twice carries into another bit, however: acForEditing + acForEditing = 2, which equals
        /// acForExpression, whereas bitwise OR would keep it at 1.
        /// </summary>
        kFormatOptionNone = 0,
        acForEditing = 1,
        acForExpression = 2,
        acUseMaximumPrecision = 4,
        acIgnoreMtextFormat = 8,
    }

    /// <summary>Gradient pattern types</summary>
    [Guid("F5AD247C-FE01-44D7-8A0A-16DB9601F477")]
    public enum AcGradientPatternType
    {
        /// <summary>
        /// Predefined is 0 and is therefore the default gradient type.
        /// </summary>
        acPreDefinedGradient = 0,
        acUserDefinedGradient = 1,
    }

    /// <summary>TableStyle cell grid line type values</summary>
    [Guid("FAEBD012-A21E-4FB4-9B20-38ABA8660500")]
    public enum AcGridLineType
    {
        /// <summary>
        /// Zero marks an invalid line, and each grid line has its own bit. All horizontal lines
        /// give 1|2|4 = 7, all vertical lines give 8|16|32 = 56, and every line gives 63.
        /// </summary>
        acInvalidGridLine = 0,
        acHorzTop = 1,
        acHorzInside = 2,
        acHorzBottom = 4,
        acVertLeft = 8,
        acVertInside = 16, // 0x00000010
        acVertRight = 32, // 0x00000020
    }

    [Guid("E5F4C123-005C-40E3-8D9B-12186822149F")]
    public enum AcHatchObjectType
    {
        /// <summary>
        /// Plain hatch is 0 and gradient is 1, so the default is an ordinary hatch.
        /// </summary>
        acHatchObject = 0,
        acGradientObject = 1,
    }

    /// <summary>Hatch style types</summary>
    [Guid("127C44B6-3969-4344-994F-411F7546D6EA")]
    public enum AcHatchStyle
    {
        /// <summary>
        /// The styles are exclusive, and normal (0) is the default.
        /// </summary>
        acHatchStyleNormal = 0,
        acHatchStyleOuter = 1,
        acHatchStyleIgnore = 2,
    }

    /// <summary>Constraint types</summary>
    [Guid("303FC3C9-A597-4E6F-A88C-4D332A197070")]
    public enum AcHelixConstrainType
    {
        /// <summary>
        /// The values are exclusive and name which quantity is held fixed; acTurnHeight (0) is the
        /// default.
        /// </summary>
        acTurnHeight = 0,
        acTurns = 1,
        acHeight = 2,
    }

    /// <summary>Twist types</summary>
    [Guid("5AE820B3-8873-4FFB-B358-8CA843159079")]
    public enum AcHelixTwistType
    {
        /// <summary>
        /// acCCW is 0, so an unset twist is counterclockwise.
        /// </summary>
        acCCW = 0,
        acCW = 1,
    }

    [Guid("D82BBDB9-8EA1-4F13-B550-CCBCE17EEA32")]
    public enum AcHorizontalAlignment
    {
        /// <summary>
        /// The values run 0 to 5 without gaps, and left is the default.
        /// </summary>
        acHorizontalAlignmentLeft = 0,
        acHorizontalAlignmentCenter = 1,
        acHorizontalAlignmentRight = 2,
        acHorizontalAlignmentAligned = 3,
        acHorizontalAlignmentMiddle = 4,
        acHorizontalAlignmentFit = 5,
    }

    /// <summary>Insert units action types</summary>
    [Guid("4ED01EC9-51AB-4459-A29C-3E06453707DE")]
    public enum AcInsertUnitsAction
    {
        /// <summary>
        /// Prompt (0) is the default action.
        /// </summary>
        acInsertUnitsPrompt = 0,
        acInsertUnitsAutoAssign = 1,
    }

    /// <summary>Keyboard accelerator preferences</summary>
    [Guid("D91C11FC-2D22-40BF-AAAA-8AB5F800FF89")]
    public enum AcKeyboardAccelerator
    {
        acPreferenceClassic = 0,
        acPreferenceCustom = 1,
    }

    /// <summary>Keyboard key priority preferences</summary>
    [Guid("F7A427F9-E7D6-46E2-8882-DAB0AD719A59")]
    public enum AcKeyboardPriority
    {
        /// <summary>
        /// The values run 0 to 2; the default, 0, gives running object snaps priority.
        /// </summary>
        acKeyboardRunningObjSnap = 0,
        acKeyboardEntry = 1,
        acKeyboardEntryExceptScripts = 2,
    }

    /// <summary>Leader types</summary>
    [Guid("29994366-BB7A-408F-89BC-A52A1AA657B0")]
    public enum AcLeaderType
    {
        /// <summary>
        /// As numbered, bit 1 separates spline (1, 3) from line (0, 2), and bit 2 separates arrow
        /// (2, 3) from no arrow (0, 1).
        /// </summary>
        acLineNoArrow = 0,
        acSplineNoArrow = 1,
        acLineWithArrow = 2,
        acSplineWithArrow = 3,
    }

    [Guid("1DCA6AC9-9DF5-4B74-8E60-8D57DCF01104")]
    public enum AcLineSpacingStyle
    {
        /// <summary>
        /// Numbering starts at 1, so 0 names no member.
        /// </summary>
        acLineSpacingStyleAtLeast = 1,
        acLineSpacingStyleExactly = 2,
    }

    /// <summary>Load tool palette preferences</summary>
    [Guid("EBC78356-9EF9-4A8E-BE15-86805465772E")]
    public enum AcLoadPalette
    {
        /// <summary>
        /// By-drawing (0) is the default.
        /// </summary>
        acPaletteByDrawing = 0,
        acPaletteBySession = 1,
    }

    [Guid("F2A849D3-DD62-4F9B-9E60-F5C532CBA018")]
    public enum AcLoftedSurfaceNormalType
    {
        /// <summary>
        /// The values run 0 to 6 without gaps; acUseDraftAngles (6) is the highest.
        /// </summary>
        acRuled = 0,
        acSmooth = 1,
        acFirstNormal = 2,
        acLastNormal = 3,
        acEndsNormal = 4,
        acAllNormal = 5,
        acUseDraftAngles = 6,
    }

    /// <summary>Loop types</summary>
    [Guid("362F15AB-5052-4BDD-960C-E220D016DDD8")]
    public enum AcLoopType
    {
        /// <summary>
        /// The default type is 0 and the others are single bits that can be ORed; for example,
        /// external plus polyline gives 3. Testing for the default needs an equality check, not a
        /// mask.
        /// </summary>
        acHatchLoopTypeDefault = 0,
        acHatchLoopTypeExternal = 1,
        acHatchLoopTypePolyline = 2,
        acHatchLoopTypeDerived = 4,
        acHatchLoopTypeTextbox = 8,
    }

    /// <summary>Mline justification types</summary>
    [Guid("336775EF-875B-4CED-AC7B-749C80CCA539")]
    public enum AcMLineJustification
    {
        /// <summary>
        /// acZero sits between top and bottom as 1, so the numeric order follows the vertical
        /// order.
        /// </summary>
        acTop = 0,
        acZero = 1,
        acBottom = 2,
    }

    /// <summary>Measurement types</summary>
    [Guid("ABB8D32E-8A75-4FC9-B921-0186CC10CA16")]
    public enum AcMeasurementUnits
    {
        /// <summary>
        /// English (0) is the default measurement.
        /// </summary>
        acEnglish = 0,
        acMetric = 1,
    }

    [Guid("F2C2E163-B00A-4479-B57C-8CB79952BE81")]
    public enum AcMenuFileType
    {
        /// <summary>
        /// Compiled is 0 and source is 1.
        /// </summary>
        acMenuFileCompiled = 0,
        acMenuFileSource = 1,
    }

    /// <summary>Menu Group types</summary>
    [Guid("9DC92AB9-3B00-4573-93C9-342BB5331335")]
    public enum AcMenuGroupType
    {
        /// <summary>
        /// Base is 0 and partial is 1.
        /// </summary>
        acBaseMenuGroup = 0,
        acPartialMenuGroup = 1,
    }

    /// <summary>Menu item types</summary>
    [Guid("D6E0AE0F-0834-4D9A-A8E8-4A898E4E45D1")]
    public enum AcMenuItemType
    {
        /// <summary>
        /// The values are exclusive item kinds numbered 0 to 2.
        /// </summary>
        acMenuItem = 0,
        acMenuSeparator = 1,
        acMenuSubMenu = 2,
    }

    /// <summary>Ole plot quality types</summary>
    [Guid("8E3A501D-A9F6-421A-9104-93C64EB54E70")]
    public enum AcOlePlotQuality
    {
        /// <summary>
        /// The values rise from monochrome (0) to high graphics (2).
        /// </summary>
        acOPQMonochrome = 0,
        acOPQLowGraphics = 1,
        acOPQHighGraphics = 2,
    }

    /// <summary>Ole quality types</summary>
    [Guid("F53EF7C8-E403-4692-B287-33D3DB3EC8B4")]
    public enum AcOleQuality
    {
        /// <summary>
        /// The values run 0 to 4 without gaps.
        /// </summary>
        acOQLineArt = 0,
        acOQText = 1,
        acOQGraphics = 2,
        acOQPhoto = 3,
        acOQHighPhoto = 4,
    }

    /// <summary>Ole types</summary>
    [Guid("50A4CF3E-88B2-4DC6-BB59-AC49584BB197")]
    public enum AcOleType
    {
        /// <summary>
        /// Numbering starts at 1, so 0 names no member.
        /// </summary>
        acOTLink = 1,
        acOTEmbedded = 2,
        acOTStatic = 3,
    }

    /// <summary>OnOff types</summary>
    [Guid("2C8B8708-E0EF-4821-9839-16939061FB44")]
    public enum AcOnOff
    {
        /// <summary>
        /// The values are numerically identical to AcBoolean, but the two enums are distinct types
        /// and need a cast between them.
        /// </summary>
        acOff = 0,
        acOn = 1,
    }

    /// <summary>Parse text format string flags</summary>
    [Guid("D7D1E418-6A29-4F6F-AEFB-FCBF7C978D08")]
    public enum AcParseOption
    {
        /// <summary>
        /// Zero means no option, and the two others are separate bits that can be combined to give
        /// 3.
        /// </summary>
        acParseOptionNone = 0,
        acSetDefaultFormat = 1,
        acPreserveMtextFormat = 2,
    }

    /// <summary>Pattern types</summary>
    [Guid("E57B2472-58AF-4D83-9B05-9A2112D3EB9F")]
    public enum AcPatternType
    {
        /// <summary>
        /// User-defined is 0, so an unset pattern type means user-defined, not predefined.
        /// </summary>
        acHatchPatternTypeUserDefined = 0,
        acHatchPatternTypePreDefined = 1,
        acHatchPatternTypeCustomDefined = 2,
    }

    /// <summary>Plot orientation types</summary>
    [Guid("20918B2D-5B49-47A2-BF76-0761CCEF7E66")]
    public enum AcPlotOrientation
    {
        /// <summary>
        /// Portrait is 0 and is the default.
        /// </summary>
        acPlotOrientationPortrait = 0,
        acPlotOrientationLandscape = 1,
    }

    /// <summary>Plot paper unit types</summary>
    [Guid("67A69824-144F-4F72-9C49-DBB7B9159CDB")]
    public enum AcPlotPaperUnits
    {
        /// <summary>
        /// The values run 0 to 2, and inches is the default.
        /// </summary>
        acInches = 0,
        acMillimeters = 1,
        acPixels = 2,
    }

    [Guid("C2DF57B1-B57D-4E06-B792-D69CD52B840D")]
    public enum AcPlotPolicy
    {
        /// <summary>
        /// Named is 0 and legacy is 1.
        /// </summary>
        acPolicyNamed = 0,
        acPolicyLegacy = 1,
    }

    [Guid("B77E8EF7-7413-4A3D-8B5E-6E5A188F6E9E")]
    public enum AcPlotPolicyForLegacyDwgs
    {
        /// <summary>
        /// The values run 0 to 2, and default (0) comes first.
        /// </summary>
        acPolicyLegacyDefault = 0,
        acPolicyLegacyQuery = 1,
        acPolicyLegacyLegacy = 2,
    }

    [Guid("AEFCC8EC-7412-417F-BE76-C0E89D6B6FC7")]
    public enum AcPlotPolicyForNewDwgs
    {
        /// <summary>
        /// The values are 0 and 1, with default first.
        /// </summary>
        acPolicyNewDefault = 0,
        acPolicyNewLegacy = 1,
    }

    /// <summary>Plot rotation types</summary>
    [Guid("C8D48938-4EB9-4D89-9662-C1C069751C58")]
    public enum AcPlotRotation
    {
        /// <summary>
        /// The value times 90 gives the angle in the name; for example, ac270degrees is 3, and 3 ×
        /// 90 = 270.
        /// </summary>
        ac0degrees = 0,
        ac90degrees = 1,
        ac180degrees = 2,
        ac270degrees = 3,
    }

    /// <summary>Plot type selections</summary>
    [Guid("DFD7EDBF-B02D-4446-9969-F5DC293DEEEC")]
    public enum AcPlotType
    {
        /// <summary>
        /// The values run 0 to 5 without gaps, and display is the default.
        /// </summary>
        acDisplay = 0,
        acExtents = 1,
        acLimits = 2,
        acView = 3,
        acWindow = 4,
        acLayout = 5,
    }

    /// <summary>Polyline types</summary>
    [Guid("51BBED2F-2DFA-4BC8-98AD-3E8DC20F5CCE")]
    public enum AcPolylineType
    {
        /// <summary>
        /// acFitCurvePoly occupies 1, so the spline kinds start at 2 here.
        /// </summary>
        acSimplePoly = 0,
        acFitCurvePoly = 1,
        acQuadSplinePoly = 2,
        acCubicSplinePoly = 3,
    }

    /// <summary>PolyMesh types</summary>
    [Guid("3A8548E8-2CF7-47B8-B044-B946DD720DAB")]
    public enum AcPolymeshType
    {
        /// <summary>
        /// The values are sparse: 0, 5, 6 and 8. Casting any of 1 to 4 or 7 produces an unnamed
        /// value.
        /// </summary>
        acSimpleMesh = 0,
        acQuadSurfaceMesh = 5,
        acCubicSurfaceMesh = 6,
        acBezierSurfaceMesh = 8,
    }

    /// <summary>Preview types</summary>
    [Guid("A77C5132-0837-4D48-AF08-9B663163E641")]
    public enum AcPreviewMode
    {
        /// <summary>
        /// Partial (0) is the default preview.
        /// </summary>
        acPartialPreview = 0,
        acFullPreview = 1,
    }

    /// <summary>Printer spool settings</summary>
    [Guid("99C02A11-A521-4DBF-A2E5-F10D3E4020A7")]
    public enum AcPrinterSpoolAlert
    {
        /// <summary>
        /// The values run 0 to 3, from always alerting to never alerting.
        /// </summary>
        acPrinterAlwaysAlert = 0,
        acPrinterAlertOnce = 1,
        acPrinterNeverAlertLogOnce = 2,
        acPrinterNeverAlert = 3,
    }

    /// <summary>Proxy image settings</summary>
    [Guid("5CA6A9E1-E8E5-48D4-98A1-4D8B265B9D97")]
    public enum AcProxyImage
    {
        /// <summary>
        /// Not showing (0) is the default.
        /// </summary>
        acProxyNotShow = 0,
        acProxyShow = 1,
        acProxyBoundingBox = 2,
    }

    /// <summary>Regeneration types</summary>
    [Guid("3A38CD4B-6D95-48C2-838E-0CD72846B988")]
    public enum AcRegenType
    {
        /// <summary>
        /// Active viewport (0) is the default.
        /// </summary>
        acActiveViewport = 0,
        acAllViewports = 1,
    }

    /// <summary>Rotation angle types</summary>
    [Guid("59CA57B5-E51F-4E84-92D1-910521E3F932")]
    public enum AcRotationAngle
    {
        /// <summary>
        /// The underlying type is a signed int, so -1 is valid for unknown.
        /// default(AcRotationAngle) is acDegrees000, not unknown. The remaining values times 90
        /// give the named angle, matching AcPlotRotation, whose values line up when cast.
        /// </summary>
        acDegreesUnknown = -1,
        acDegrees000 = 0,
        acDegrees090 = 1,
        acDegrees180 = 2,
        acDegrees270 = 3,
    }

    [Guid("38D304E7-6729-4F9B-9894-9BE61A609651")]
    public enum AcRowType
    {
        /// <summary>
        /// Zero means unknown, and the three row kinds are single bits; for example, title plus
        /// header gives 6 when combined with OR.
        /// </summary>
        acUnknownRow = 0,
        acDataRow = 1,
        acTitleRow = 2,
        acHeaderRow = 4,
    }
}

#pragma warning restore 1591
