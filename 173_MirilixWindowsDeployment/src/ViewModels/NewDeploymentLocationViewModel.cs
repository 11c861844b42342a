using System.Collections.Generic;
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Windows.Deployment.Models;

namespace Mirilix.Windows.Deployment.ViewModels
{
    /// <summary>
    /// Deployment location view model used for creating a new deployment
    /// </summary>
    public class NewDeploymentLocationViewModel : DeploymentLocationViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">The deployment model</param>
        /// <param name="steps">List of progress items</param>
        public NewDeploymentLocationViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
            : base(model, steps)
        {
            InstructionText = $"{Resources.StrSelectYourMirilixRevuMsi} {Resources.StrThisLocationShouldBeOnACentrallyLocatedNetworkDrive} {Resources.StrToUseCustomParamtersAddMST}";
            TitleText = Resources.StrNewDeploymentLocation;
            LabelText = Resources.StrMsiColon;
            // Run once here so IsValidated matches the starting field values before any edit.
            ValidateVm();
        }

        /// <summary>
        /// Mark this screen complete if all fields are filled
        /// </summary>
        protected override void ValidateVm()
        {
            // Folder and MSI are always required; the MST is required only when reusing the
            // previous configuration. An empty string counts as unfilled, the same as null.
            IsValidated = !string.IsNullOrEmpty(DeploymentFolderPath) && !string.IsNullOrEmpty(MsiPath) &&
                          (!UseConfigFromPrev || !string.IsNullOrEmpty(MstPath));
        }
    }
}
