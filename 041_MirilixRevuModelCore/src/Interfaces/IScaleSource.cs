using Mirilix.Types.Core.Measurements;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	/// <summary>
	/// Supplies the X and Y scales and the precision used for measurements; changes are raised
	/// through PropertyChanged.
	/// </summary>
	public interface IScaleSource : INotifyPropertyChanged
	{
		/// <summary>Represents current X scale value used by this modelWrapper.</summary>
		Scale XScale { get; set; }
		/// <summary>Represents current Y scale value used by this modelWrapper.</summary>
		Scale YScale { get; set; }
		/// <summary>Represents current active precision value used by this modelWrapper.</summary>
		APrecision Precision { get; set; }
	}
}
