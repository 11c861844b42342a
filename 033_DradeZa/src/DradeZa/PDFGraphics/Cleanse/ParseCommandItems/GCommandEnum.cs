/*
 * Enumerates graphics command kinds as an internal enum backed by byte. It has 80 members,
 * numbered 0 to 79 with no gaps, so each kind fits in a single byte.
 */
namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
  /// <summary>
  /// Parsed graphics command kinds
  /// </summary>
  internal enum GCommandEnum : byte
  {
    /// <summary>
    /// Every member carries an explicit value, so inserting a new kind does not renumber the
    /// existing ones. The byte backing caps values at 255, and a larger literal fails to compile.
    /// </summary>
    PushGS = 0,
    PopGS = 1,
    PopText = 2,
    Stroke = 3,
    StrokeLine = 4,
    StrokeRect = 5,
    Fill = 6,
    FillStroke = 7,
    FillPattern = 8,
    FillStrokePattern = 9,
    FillRect = 10,
    FillStrokeRect = 11,
    FillPatternRect = 12,
    FillStrokePatternRect = 13,
    Shade = 14,
    Noop = 15,
    NoopRect = 16,
    PDFPathBuilder = 17,
    BeginText = 18,
    EndText = 19,
    TextTJ = 20,
    TextTj = 21,
    ShowTextCommand = 22,
    ShowTextH = 23,
    SkipTextH = 24,
    ShowTextV = 25,
    Do = 26,
    BeginCompatibility = 27,
    EndCompatibility = 28,
    LineWidth = 29,
    /// <summary>
    /// Several kinds come in pairs whose second name ends in _R, such as LineWidth 29 with
    /// LineWidth_R 30. The color pairs are interleaved instead: StrokeColor 59 goes with
    /// StrokeColor_R 61, and FillColor 60 with FillColor_R 62.
    /// </summary>
    LineWidth_R = 30,
    LineCap = 31,
    LineCap_R = 32,
    LineJoin = 33,
    LineJoin_R = 34,
    MiterLimit = 35,
    MiterLimit_R = 36,
    DashPattern = 37,
    ColorRenderIntent = 38,
    FlattnessTolerance = 39,
    CGMatrix = 40,
    ClipNonZeroWinding = 41,
    ClipOddEven = 42,
    TextCharSpace = 43,
    TextWordSpace = 44,
    TestHorizScale = 45,
    TextLeading = 46,
    TextFontSize = 47,
    TextFontSizeLoad = 48,
    TextRenderMode = 49,
    TextRise = 50,
    TextMatrix = 51,
    TextMatrixCommand = 52,
    TextTranslate = 53,
    TextNewLine = 54,
    TextNewLineCommand = 55,
    TextNewLineLeading = 56,
    Textd0 = 57,
    Textd1 = 58,
    StrokeColor = 59,
    FillColor = 60,
    StrokeColor_R = 61,
    FillColor_R = 62,
    OptionalContentBegin = 63,
    OptionalContentEnd = 64,
    ImageBI = 65,
    ImageBIPattern = 66,
    ImageDo = 67,
    ImageDoPattern = 68,
    PutADrawImage = 69,
    PutADrawImagePattern = 70,
    PageContentDraw = 71,
    BlendMode = 72,
    TransparentStroke = 73,
    TransparentFill = 74,
    BuildSMask = 75,
    ApplySMask = 76,
    ClearSMask = 77,
    RecoverState = 78,
    /// <summary>
    /// This is the highest value in use, so the next free value is 80.
    /// </summary>
    DroppedCommand = 79
  }
}
