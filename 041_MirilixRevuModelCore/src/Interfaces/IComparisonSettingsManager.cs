using Mirilix.Types.Core.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Defines a manager responsible for handling comparison settings presets and defaults.
	/// </summary>
	public interface IComparisonSettingsManager : IUserSettings, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the collection of available comparison presets.
		/// </summary>
		ObservableCollection<IComparisonSettingsModel> Presets { get; }

		/// <summary>
		/// Gets or sets the currently active comparison preset.
		/// </summary>
		IComparisonSettingsModel Active { get; set; }

		/// <summary>
		/// Performs initialization of default presets and loading user-defined presets.
		/// </summary>
		void Initialize();
	}
}
