/*
 * Exposes the print placement settings a print dialog binds to: X and Y offsets and an integer
 * scale as text-field view models, the scale and alignment modes, and a rotation chosen from
 * drop-down options.
 */
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface IPrintConfigurationViewModel : IViewModel
    {
        TextFieldViewModel<float> X { get; }
        TextFieldViewModel<float> Y { get; }
        TextFieldViewModel<int> Scale { get; }
        PrintScaleTypes PrintScaleType { get; set; }
        PrintAlignmentTypes PrintAlignmentType { get; set; }
        DropDownItem<PrintRotationTypes> SelectedPrintRotation { get; set; }
        IEnumerable<DropDownItem<PrintRotationTypes>> PrintRotationOptions { get; }
        string UnitTypeName { get; }
    }
}
