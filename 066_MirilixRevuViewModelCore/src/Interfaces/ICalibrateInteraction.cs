using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Used by the annotation interaction to show the calibrate options dialog.
  /// </summary>
  public interface ICalibrateInteraction
  {
    /// <summary>
    /// The <see cref="ICalibrateViewModel"/> used to determine settings from the user.
    /// </summary>
    ICalibrateViewModel CalibrateVM { set; }

    /// <summary>
    /// Helper that contains logic to handle calibrate logic.
    /// </summary>
    ICalibrationHelper CalibrationHelper { get; set; }
  }
}
