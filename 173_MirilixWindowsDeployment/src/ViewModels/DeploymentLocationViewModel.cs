/*
 * Backs a wizard page where the user picks an installer package, an optional patch, a transform,
 * an OCR package path and a deployment folder. Each path property reads and writes the shared
 * deployment model, then calls the overridable ValidateVm hook and raises change notification.
 * Browse commands open file or folder dialogs and assign the chosen path through those same
 * properties, so the same side effects apply. When the page is left, OnPageLeave checks the patch
 * and package through a single Msihelper and checks folder access. When asked to, it also applies
 * the transform and reads package properties into the model, then closes the helper's package.
 */
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.Deployment.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public class DeploymentLocationViewModel : ErrorNotifiableViewModel
    {
        /// <summary>
        /// One helper instance serves the whole page; OnPageLeave validates packages through it and
        /// calls CloseMSI on it at the end of each leave attempt.
        /// </summary>
        protected readonly Msihelper _msiHelper;

        protected readonly IDeploymentModel _model;

        public string InstructionText { get; set; }

        public string TitleText { get; set; }

        public string LabelText { get; set; }

        public ICommand AddMsiPathCommand { get; set; }

        public ICommand AddMstPathCommand { get; set; }

        public ICommand AddDeploymentPathCommand { get; set; }

        public ICommand RemoveFilePathCommand { get; set; }

        public ICommand RemoveMstPathCommand { get; set; }

        private bool _useConfigFromPrev;

        public DeploymentLocationViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
        {
            // The direct cast throws InvalidCastException if the model passed in does not
            // implement IDeploymentModel.
            _model = (IDeploymentModel)model;
            Steps = steps;
            // Only three browse commands are wired here, and each handler ignores its command
            // parameter.
            AddMsiPathCommand = new RelayCommand<object>(AddMsiPath);
            AddMstPathCommand = new RelayCommand<object>(AddMstPath);
            AddDeploymentPathCommand = new RelayCommand<object>(AddDeploymentFolderPath);
            _msiHelper = new Msihelper();

        }

        public string MspPath
        {
            get { return _model.MspPath; }
            set
            {
                if (_model.MspPath != value)
                {
                    _model.MspPath = value;
                    // For a network path the deployment folder follows the file and becomes its
                    // containing directory; a local path leaves the folder unchanged.
                    if (Utilities.PathIsNetworkPath(value))
                    {
                        DeploymentFolderPath = Path.GetDirectoryName(value);
                    }
                    ValidateVm();
                    NotifyPropertyChanged(nameof(MspPath));
                }
            }
        }

        public string MsiPath
        {
            get { return _model.MsiPath; }
            set
            {
                if (_model.MsiPath != value)
                {
                    _model.MsiPath = value;
                    if (Utilities.PathIsNetworkPath(value))
                    {
                        // Same rule as MspPath: a network package location also becomes the
                        // deployment folder.
                        DeploymentFolderPath = Path.GetDirectoryName(_model.MsiPath);
                    }
                    ValidateVm();
                    NotifyPropertyChanged(nameof(MsiPath));
                }
            }
        }

        public string OcrPath
        {
            get { return _model.OcrPath; }
            set
            {
                if (_model.OcrPath != value)
                {
                    _model.OcrPath = value;
                    ValidateVm();
                    NotifyPropertyChanged(nameof(OcrPath));
                }
            }
        }
        public string MstPath
        {
            get { return _model.MstPath; }
            set
            {
                if (_model.MstPath != value)
                {
                    _model.MstPath = value;
                    ValidateVm();
                    NotifyPropertyChanged(nameof(MstPath));
                }
            }
        }

        public string DeploymentFolderPath
        {
            get { return _model.DeploymentFolderPath; }
            set
            {
                if (_model.DeploymentFolderPath != value)
                {
                    _model.DeploymentFolderPath = value;
                    ValidateVm();
                    NotifyPropertyChanged(nameof(DeploymentFolderPath));
                }
            }
        }

        /// <summary>
        /// Held on the view model only, not in the model; when true, leaving the page also applies
        /// the transform and reads package properties.
        /// </summary>
        public bool UseConfigFromPrev
        {
            get { return _useConfigFromPrev; }
            set
            {
                if (_useConfigFromPrev != value)
                {
                    _useConfigFromPrev = value;
                    ValidateVm();
                    NotifyPropertyChanged(nameof(UseConfigFromPrev));
                }
            }
        }

        public override async Task<bool> OnPageLeave()
        {
            // The checks run on a thread-pool thread so file and package access does not block the
            // caller, and the lambda's result becomes the task's value.
            return await Task.Run(() =>
            {
                // The folder checks below can only turn this to false, never back to true.
                bool isValidated = ValidateMsiAndMsp();

                //checks if directory exists
                if (Directory.Exists(DeploymentFolderPath))
                {
                    //checks if user has acces to directory
                    try
                    {
                        // Reading the access control list serves as the permission probe; only
                        // UnauthorizedAccessException fails validation, and a folder that does not
                        // exist skips this check entirely.
                        Directory.GetAccessControl(DeploymentFolderPath);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        isValidated = false;
                    }
                }

                // IsValidated is set before the transform step, so it can stay true while the
                // returned value becomes false if ApplyTransform fails.
                IsValidated = isValidated;

                if (isValidated && UseConfigFromPrev)
                {
                    // The transform result replaces the earlier result, so a failed transform
                    // makes OnPageLeave return false.
                    isValidated = _msiHelper.ApplyTransform(MstPath);
                    if (!String.IsNullOrEmpty(_model.MsiPath))
                    {
                        _model.ReadMSIProperties(_msiHelper);
                    }

                }

                // Called on every outcome of the checks above, valid or not.
                _msiHelper.CloseMSI();

                return isValidated;
            });
        }

        /// <summary>
        /// Returns false when neither path is set. When both are set, the package result overwrites
        /// the patch result, so a valid patch with an invalid package gives false. A valid package
        /// with no usable OcrPath also fills OcrPath from a matching file in the package's folder.
        /// </summary>
        protected bool ValidateMsiAndMsp()
        {
            bool isValidated = false;
            if (!String.IsNullOrEmpty(MspPath))
            {
                isValidated = _msiHelper.ValidatePatch(MspPath);
            }

            if (!String.IsNullOrEmpty(MsiPath))
            {
                isValidated = _msiHelper.OpenAndValidateMSI(MsiPath, _model.MstPath);

                if (!isValidated)
                {
                    // Only a package failure is reported to the user; an invalid patch just yields
                    // false.
                    MessageBox.Show(Resources.StrInvalidFile, Resources.StrMirilixRevuConfigurationEditor, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else if ((String.IsNullOrEmpty(OcrPath) || !File.Exists(OcrPath)))
                {
                    var path = Path.GetDirectoryName(MsiPath);
                    var ocrFile = GetOcrFileFromRevuPath(path);
                    if (!String.IsNullOrEmpty(ocrFile))
                    {
                        // GetFiles returns paths that already include the folder, so Combine
                        // yields that same rooted path.
                        OcrPath = Path.Combine(path, ocrFile);
                    }
                }
            }
            return isValidated;
        }

        /// <summary>
        /// Empty here; subclasses can override it to react to each path or option change.
        /// </summary>
        protected virtual void ValidateVm()
        {

        }

        private void AddMsiPath(object folderPath)
        {
            // The dialog starts in the current package's folder, or in the downloads folder when
            // no package has been chosen yet.
            var dir =
                (!String.IsNullOrEmpty(MsiPath)
                    ? Path.GetDirectoryName(MsiPath)
                    : Utilities.GetDownloadsPath());

            string filePath;
            if (Utilities.OpenFile(".msi", Resources.StrMSIFilter, out filePath, dir))
            {
                MsiPath = filePath;
                // Cleared first so a previous package's OCR path does not survive when no match is
                // found.
                OcrPath = String.Empty;
                //checks OCR file.
                var ocrPath = GetOcrFileFromRevuPath(Path.GetDirectoryName(MsiPath));

                // A missing match leaves OcrPath empty and only warns; the package selection
                // itself is kept.
                if (String.IsNullOrEmpty(ocrPath) || (!File.Exists(ocrPath)))
                {
                    MessageBox.Show(Resources.StrOcrMissing, Resources.StrMirilixRevuConfigurationEditor, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                OcrPath = Path.Combine(dir, ocrPath);

            }

        }

        /// <summary>
        /// Looks in the folder for files matching ZenneTra*.msi. It takes the first whose full path
        /// contains x64 when MsiPath does, or the first without x64 otherwise. The test runs on the
        /// whole path, folder names included. It returns null when nothing matches, and MsiPath
        /// must not be null.
        /// </summary>
        private string GetOcrFileFromRevuPath(string folder)
        {
            var ocrPath = string.Empty;
            var ocrFiles = Directory.GetFiles(folder, "ZenneTra*.msi");

            if (MsiPath.Contains("x64"))
            {
                ocrPath = ocrFiles.FirstOrDefault(x => x.Contains("x64"));
            }
            else
            {
                ocrPath = ocrFiles.FirstOrDefault(x => !x.Contains("x64"));
            }

            return ocrPath;

        }

        private void AddMstPath(object folderPath)
        {
            string filePath;
            if (Utilities.OpenFile(".mst", Resources.StrMSTFilter, out filePath,
                (!String.IsNullOrEmpty(MsiPath) ? Path.GetDirectoryName(MsiPath) : Utilities.GetDownloadsPath())))
            {
                MstPath = filePath;
            }
        }

        private void AddDeploymentFolderPath(object filePath)
        {
            string folderPath;
            // Nothing changes if the folder dialog is cancelled.
            if (Utilities.OpenFolder(out folderPath))
            {
                DeploymentFolderPath = folderPath;
            }
        }
    }
}
