using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.DocumentModel;
using Mirilix.Fonts;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

/// <summary>
///     Interface representing a legend annotation.
/// </summary>
public interface IAnnotationLegendModel : IAnnotationMarkupModel,
    ILayerable, ILineColorable, IOpacitable, ILineWeightable, IFillColorable, IFillOpacitable
{
    /// <summary>
    ///     Gets or sets the font of the legend's symbol cells.
    /// </summary>
    IFontItem Font { get; set; }

    /// <summary>
    ///     Gets or sets the color of the annotation's text.
    /// </summary>
    BBColor FontColor { get; set; }

    /// <summary>
    ///     Gets or sets the scale of the legend's symbols.
    /// </summary>
    float SymbolScale { get; set; }

    /// <summary>
    ///     Gets or sets the style of the legend's table.
    /// </summary>
    LegendTableStyle TableStyle { get; set; }

    /// <summary>
    ///     Gets or sets the annotation's title.
    /// </summary>
    string Title { get; set; }

    /// <summary>
    ///     Gets or sets the show title.
    /// </summary>
    bool ShowTitle { get; set; }

    /// <summary>
    ///     Gets or sets the size of the title's font.
    /// </summary>
    float TitleFontSize { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the title is bold.
    /// </summary>
    bool IsTitleBold { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the title is italicized.
    /// </summary>
    bool IsTitleItalic { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the title has underline applied.
    /// </summary>
    bool IsTitleUnderline { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the title has strike through applied.
    /// </summary>
    bool IsTitleStrikeThrough { get; set; }

    /// <summary>
    ///     Gets or sets the size of the cell font.
    /// </summary>
    float CellFontSize { get; set; }

    /// <summary>
    ///     Gets or sets the cell horizontal alignment.
    /// </summary>
    HorizontalAlignmentEnum CellHorizontalAlignment { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the cell text is bold.
    /// </summary>
    bool IsCellBold { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the cell text is italicized.
    /// </summary>
    bool IsCellItalic { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the cell text has underline applied.
    /// </summary>
    bool IsCellUnderline { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the cell text has strike through applied.
    /// </summary>
    bool IsCellStrikeThrough { get; set; }

    /// <summary>
    ///     Gets or sets the margin.
    /// </summary>
    float Margin { get; set; }

    /// <summary>
    ///     Gets or sets the show column headers.
    /// </summary>
    bool ShowColumnHeaders { get; set; }

    /// <summary>
    ///     Gets or sets the size of the column header font.
    /// </summary>
    float ColumnHeaderFontSize { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the column headers are bold.
    /// </summary>
    bool IsColumnHeaderBold { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the column header text is italicized.
    /// </summary>
    bool IsColumnHeaderItalic { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the column header text has underline applied.
    /// </summary>
    bool IsColumnHeaderUnderline { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether the column header text has strike through applied.
    /// </summary>
    bool IsColumnHeaderStrikeThrough { get; set; }

    /// <summary>
    ///     Gets or sets the annotation's description display.
    /// </summary>
    LegendDescriptionDisplayItem DescriptionDisplay { get; set; }

    /// <summary>
    ///     Gets or sets the annotation's custom source pages.
    /// </summary>
    List<int> CustomSourcePages { get; set; }

    /// <summary>
    ///     Gets or sets the legend's source pages.
    /// </summary>
    PageRangeFlags SourcePagesType { get; set; }
}
