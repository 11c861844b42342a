using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Windows.Deployment.Models;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.Deployment.ViewModels
{
    /// <summary>
    /// Deployment location view model used for creating a new patch deployment
    /// </summary>
    public class PatchDeploymentLocationViewModel : DeploymentLocationViewModel
    {
        #region Public Properties

        /// <summary>
        /// Patch file choose command.
        /// </summary>
        public ICommand AddMspPathCommand { get; set; }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model">The deployment model</param>
        /// <param name="steps">List of progress items</param>
        public PatchDeploymentLocationViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
            : base(model, steps)
        {
            AddMspPathCommand = new RelayCommand<object>(AddMspPath);
            InstructionText = $"{Resources.StrSelectYourMirilixRevuMsp} {Resources.StrThisLocationShouldBeOnACentrallyLocatedNetworkDrive} {Resources.StrYourPreviouslyDeployedRevuInstallation} {Resources.AddMstFileUsedInPreviousDeployment}";
            TitleText = Resources.StrPatchDeploymentLocation;
            LabelText = Resources.StrMSPColon;
            // Set IsValidated from the starting values before any edit.
            ValidateVm();
        }

        /// <summary>
        /// Let the user choose the patch file, starting in the folder of the current one or in Downloads
        /// </summary>
        /// <param name="folderPath">Not used</param>
        private void AddMspPath(object folderPath)
        {
            // Reopen in the folder of the chosen patch so a replacement is picked from the same
            // place; with none chosen yet, start in Downloads.
            var downloadsFolder = !string.IsNullOrEmpty(MspPath) ? Path.GetDirectoryName(MspPath) : Utilities.GetDownloadsPath();
            if (Utilities.OpenFile(".msp", Resources.StrMSPFilter, out string path, downloadsFolder))
            {
                // Only a confirmed choice replaces the path; cancelling the dialog keeps the
                // current one.
                MspPath = path;
            }
        }

        /// <summary>
        /// Mark this screen complete if all fields are filled
        /// </summary>
        protected override void ValidateVm()
        {
            // && binds tighter than ||, so MST and MSI are required only together and only when
            // reusing the previous configuration; folder and MSP are always required.
            if (string.IsNullOrEmpty(DeploymentFolderPath) || string.IsNullOrEmpty(MspPath)
                || UseConfigFromPrev && (string.IsNullOrEmpty(MstPath) || string.IsNullOrEmpty(MsiPath)))
            {
                IsValidated = false;
                return;
            }

            IsValidated = true;
        }
    }
}
