using Mirilix.Core.Application.BatchSummary;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Core.Graphics;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.BatchSummary;

/// <summary>
///   One column of the summary's column list: its name, a sample value and whether it is reported
/// </summary>
public class BatchSummaryColumnItem : ViewModel
{
    private bool _isChecked;

    public BatchSummaryColumnItem(string pName, string pSample, string pType, string pDataType, string pKey, bool pIsChecked, BBColor pColor,
                                  MultiDocColumn pMultiDocColumn, MarkupListColumnDefinition pColumnDescription)
    {
        Name = pName;
        Sample = pSample;
        Type = pType;
        DataType = pDataType;
        Key = pKey;
        _isChecked = pIsChecked;
        Color = pColor;
        MultiDocColumn = pMultiDocColumn;
        ColumnDescription = pColumnDescription;
    }

    /// <summary>
    ///   The column's display name
    /// </summary>
    public string Name { get; }

    /// <summary>
    ///   A sample value of the column, or the localized empty text when no markup fills it
    /// </summary>
    public string Sample { get; }

    /// <summary>
    ///   The column's type name (see <see cref="GetColumnType"/>)
    /// </summary>
    public string Type { get; }

    /// <summary>
    ///   How the sample is shown: "TextBlock", "Rectangle" (color) or "Image" (check box)
    /// </summary>
    public string DataType { get; }

    public string Key { get; }

    /// <summary>
    ///   The sample's swatch color for color columns, white otherwise
    /// </summary>
    public BBColor Color { get; }

    /// <summary>
    ///   The column's data across the documents, null for a column no markup fills
    /// </summary>
    public MultiDocColumn MultiDocColumn { get; }

    public MarkupListColumnDefinition ColumnDescription { get; }

    public bool IsChecked
    {
        get => _isChecked;
        set
        {
            if (_isChecked != value)
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }

    /// <summary>
    ///   The type name that tells apart columns of the same name
    /// </summary>
    public static string GetColumnType(MarkupListColumnDefinition pColumnDescription)
    {
        return pColumnDescription.ColumnType.ToString();
    }
}
