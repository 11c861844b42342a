using Mirilix.Core.Utilities.Eventing;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Mirilix.Windows.UI.WPF.Controls
{
    /// <summary>
    /// SelectedColor is nullable, so null is a separate state from any color. Colors here are WPF
    /// Media colors, not System.Drawing ones.
    /// </summary>
    public interface IBBColorPickerPopup
    {
        event Action CloseRequested;

        /// <summary>
        /// Event called when the color chosen by the color picker has been changed
        /// </summary>
        event System.Action<Color> ColorChanged;

        /// <summary>
        /// ShowAdvanced has no setter here, so this event is how hosts learn that it changed.
        /// </summary>
        event Action ShowAdvancedChangedEvent;

        /// <summary>
        /// Before and After are a pair around one eye-dropper read, so handlers should undo in
        /// After what they did in Before.
        /// </summary>
        event Action BeforeEyeDropperGetColor;

        event Action AfterEyeDropperGetColor;

        /// <summary>
        /// Applies the desired height for the popup based on the current content
        /// </summary>
        void ApplyDesiredHeight();

        /// <summary>
        /// The selected color
        /// </summary>
        Color? SelectedColor { get; set; }

        /// <summary>
        /// Determines if the advanced section is visible.
        /// </summary>
        bool ShowAdvanced { get; }

        /// <summary>
        /// Show the eye dropper control
        /// </summary>
        bool ShowEyeDropper { get; set; }

        /// <summary>
        /// Show the transparent selector
        /// </summary>
        bool AllowTransparent { get; set; }

        /// <summary>
        /// Custom colors collection
        /// </summary>
        ObservableCollection<Color> CustomColors { get; set; }

        /// <summary>
        /// Used to handle the Delete key press in Adornos
        /// </summary>
        RelayCommand<object> DeleteKeyCommand { get; }
    }
}
