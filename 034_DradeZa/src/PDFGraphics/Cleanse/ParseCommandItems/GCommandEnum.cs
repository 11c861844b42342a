/*
 * Names the drawing-command kinds as byte-sized codes. Values are implicit and consecutive,
 * running from PushGS = 0 to DroppedCommand = 80 across 81 members. Several operations appear in
 * plain, Pattern, Rect and _R forms, each with its own value. Because every value comes from its
 * position, inserting a member shifts the value of every member after it, and any stored byte
 * would then read as a different command.
 */
namespace DradeZa.PDFGraphics.Cleanse.ParseCommandItems
{
    public enum GCommandEnum : byte
    {
        PushGS = 0,
        PopGS,
        PopText,
        Stroke,
        StrokeLine,
        StrokeDot,
        StrokeRect,
        Fill,
        FillStroke,
        FillPattern,
        FillStrokePattern,
        FillRect,
        FillStrokeRect,
        FillPatternRect,
        FillStrokePatternRect,
        Shade,
        Noop,
        NoopRect,
        PDFPathBuilder,
        BeginText,
        EndText,
        TextTJ,
        TextTj,
        ShowTextCommand,
        ShowTextH,
        SkipTextH,
        ShowTextV,
        Do,
        BeginCompatibility,
        EndCompatibility,
        LineWidth,
        LineWidth_R,
        LineCap,
        LineCap_R,
        LineJoin,
        LineJoin_R,
        MiterLimit,
        MiterLimit_R,
        DashPattern,
        ColorRenderIntent,
        FlattnessTolerance,
        CGMatrix,
        ClipNonZeroWinding,
        ClipOddEven,
        TextCharSpace,
        TextWordSpace,
        TestHorizScale,
        TextLeading,
        TextFontSize,
        TextFontSizeLoad,
        TextRenderMode,
        TextRise,
        TextMatrix,
        TextMatrixCommand,
        TextTranslate,
        TextNewLine,
        TextNewLineCommand,
        TextNewLineLeading,
        Textd0,
        Textd1,
        StrokeColor,
        FillColor,
        StrokeColor_R,
        FillColor_R,
        OptionalContentBegin,
        OptionalContentEnd,
        ImageBI,
        ImageBIPattern,
        ImageDo,
        ImageDoPattern,
        PutADrawImage,
        PutADrawImagePattern,
        PageContentDraw,
        BlendMode,
        TransparentStroke,
        TransparentFill,
        BuildSMask,
        ApplySMask,
        ClearSMask,
        RecoverState,
        /// <summary>
        /// DroppedCommand is last at 80, so members appended after it leave every existing value
        /// unchanged.
        /// </summary>
        DroppedCommand
    };
}
