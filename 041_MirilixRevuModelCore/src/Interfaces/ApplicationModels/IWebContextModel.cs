using System.ComponentModel;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
    /// <summary>
    /// Web tab context. Commands the current mode does not support are null, so check them before
    /// use.
    /// </summary>
    public interface IWebContextModel : INotifyPropertyChanged, IPresentationContextModel
    {
        /// <summary>Command used to execute back navigation functionality. Null if not supported, such as in Tablet mode</summary>
        IBBCommand BackCommand { get; }
        /// <summary>Command used to execute forward navigation functionality. Null if not supported, such as in Tablet mode</summary>
        IBBCommand ForwardCommand { get; }
        /// <summary>Command used to execute stopping the current navigation. Null if not supported, such as in Tablet mode</summary>
        IBBCommand StopCommand { get; }
        /// <summary>Command used to execute the current navigation. Null if not supported, such as in Tablet mode</summary>
        IBBCommand NavigateCommand { get; }
        /// <summary>Command used to execute the current navigation. Null if not supported, such as in Tablet mode</summary>
        IBBCommand ReloadPageCommand { get; }
        /// <summary>Command used to execute displaying favorite editing functionality. Null if not supported, such as in desktop mode</summary>
        IBBCommand EditFavoritesCommand { get; }
        /// <summary>Command used to execute display of further dialog that will allow the adding of a favortite. Null if not supported, such as in desktop mode</summary>
        IBBCommand AddToFavoritesCommand { get; }
		/// <summary>
		/// Control flags used to to determine UI for Web Tab control
		/// </summary>
		WebTabControlFlagsEnum ControlFlags { get; }
        /// <summary>The current address displayed in the URL address bar</summary>
        string URL { get; set; }
		/// <summary>
		/// Internal property that identifies of the web browser control is in the midst of a page load
		/// </summary>
		bool IsPageLoading { get; }
    }
}
