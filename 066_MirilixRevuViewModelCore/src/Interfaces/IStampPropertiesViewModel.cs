/*
 * Holds stamp properties edited in an OK/Cancel popup: subject, author, opacity and rotation as
 * integer text fields, and a blend mode picked from drop-down options.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.ViewModel.Core.Input;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface IStampPropertiesViewModel : IWindowViewModel, IOkCancelViewModel
    {
        string Subject { get; set; }

        string Author { get; set; }

        TextFieldViewModel<int> Opacity { get; }

        TextFieldViewModel<int> Rotation { get; }

        DropDownItem<BlendModeEnum> SelectedBlendMode { get; set; }

        IEnumerable<DropDownItem<BlendModeEnum>> BlendModeOptions { get; }

        /// <summary>
        /// Returns false when the properties cannot be applied, with an error subject and
        /// description given through the out parameters.
        /// </summary>
        bool CanUpdateStampProperties(out string pErrorSubject, out string pErrorDescription);
    }
}
