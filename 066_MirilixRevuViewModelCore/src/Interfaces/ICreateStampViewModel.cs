using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GUI;
using static Mirilix.Core.Utilities.Utilities;
using Mirilix.Revu.ViewModel.Core.Input;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// The interface for the dialog that creates a Stamp.
  /// </summary>
  public interface ICreateStampViewModel : IWindowViewModel, IOkCancelViewModel
  {
    /// <summary>
    /// The subject of the stamp.
    /// </summary>
    string Subject { get; set; }

    /// <summary>
    /// The author of the stamp.
    /// </summary>
    string Author { get; set; }

    /// <summary>
    /// The name of the unit type (metric or imperial).
    /// </summary>
    string UnitTypeName { get; }

    /// <summary>
    /// The width of the stamp.
    /// </summary>
    TextFieldViewModel<float> Width { get; }

    /// <summary>
    /// The height of the stamp.
    /// </summary>
    TextFieldViewModel<float> Height { get; }

    /// <summary>
    /// The opacity of the stamp.
    /// </summary>
    TextFieldViewModel<int> Opacity { get; }

    /// <summary>
    /// The minimum opacity.
    /// </summary>
    int OpacityMinimum { get; }

    /// <summary>
    /// The maximum opacity.
    /// </summary>
    int OpacityMaximum { get; }

    /// <summary>
    /// The angle to rotate the stamp.
    /// </summary>
    TextFieldViewModel<int> Rotation { get; }

    /// <summary>
    /// The color of the stamp text.
    /// </summary>
    BBColor TextColor { get; set; }

    /// <summary>
    /// The color of the stamp line.
    /// </summary>
    BBColor LineColor { get; set; }

    /// <summary>
    /// The option for how to create the boundary.
    /// </summary>
    DropDownItem<Mirilix.Types.Core.Enums.StampTemplateEnum> SelectedTemplateOption { get; set; }

    /// <summary>
    /// The blend mode for the stamp.
    /// </summary>
    DropDownItem<Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum> SelectedBlendMode { get; set; }

    /// <summary>
    /// The options for boundary creation.
    /// </summary>
    System.Collections.Generic.IEnumerable<DropDownItem<Mirilix.Types.Core.Enums.StampTemplateEnum>> TemplateOptions { get; }

    /// <summary>
    /// The options for the blend modes.
    /// </summary>
    System.Collections.Generic.IEnumerable<DropDownItem<Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum>> BlendModeOptions { get; }
  }
}
