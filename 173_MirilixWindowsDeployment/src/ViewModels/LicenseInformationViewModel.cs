/*
 * Backs the licence page, where the user enters a serial number and product key or chooses a
 * trial. The serial and key are stored in the shared deployment model, and each change runs
 * Validate, which asks the model to check both values and records errors per property. Setting the
 * serial to the TRIAL marker clears the key and disables both inputs. UseTrial in turn writes that
 * marker or an empty serial, so the two properties keep each other in step.
 */
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Windows.Deployment.Models;
using System.Collections.Generic;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public class LicenseInformationViewModel : ErrorNotifiableViewModel
    {
        private readonly IDeploymentModel _model;
        private bool _useTrial;
        private bool _isProductKeyEnabled;
        private bool _isSerialEnabled = true;
        /// <summary>
        /// Marker serial that stands for a trial licence; every comparison with it is an exact,
        /// case-sensitive string match.
        /// </summary>
        private const string TRIAL = "TRIAL";

        public LicenseInformationViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
        {
            _model = (IDeploymentModel)model;
            Steps = steps;
            // Picks up a trial already stored in the model; since the serial already equals TRIAL,
            // UseTrial's write of it changes nothing else.
            if (SerialNumber == TRIAL)
            {
                UseTrial = true;
            }
        }

        public string InstructionText
        {
            get
            {
                return string.Format("{0} {1}",
                    Resources.StrEnterYourSerialNumberAndProductKey,
                    Resources.StrIfYouHaveLostYourLicenseCertificate);
            }
        }

        public int LanguageEditionIndex { get; set; }

        public bool UseTrial
        {
            get { return _useTrial; }
            set
            {
                if (_useTrial != value)
                {
                    // The serial is written before the flag. The serial setter calls UseTrial
                    // again, which still sees the old flag, rewrites the same serial as a no-op
                    // and sets the flag, so the recursion stops after one level.
                    SerialNumber = value ? TRIAL : "";

                    _useTrial = value;
                    NotifyPropertyChanged(nameof(UseTrial));
                }
            }
        }

        public string SerialNumber
        {
            get { return _model.SerialNumber; }
            set
            {
                if (_model.SerialNumber != value)
                {
                    _model.SerialNumber = value;
                    // Runs before the trial branch, so this pass checks the old product key;
                    // clearing the key below triggers another Validate.
                    Validate();

                    if (value == TRIAL)
                    {
                        // The key goes empty here, and the disable setters below set it to null
                        // and drop its error whenever they change state.
                        ProductKey = "";
                        IsProductKeyEnabled = false;
                        IsSerialEnabled = false;
                        UseTrial = true;
                    }
                    else
                    {
                        IsProductKeyEnabled = true;
                        IsSerialEnabled = true;
                        UseTrial = false;
                    }
                    NotifyPropertyChanged(nameof(SerialNumber));
                }
            }
        }

        public bool IsSerialEnabled
        {
            get { return _isSerialEnabled; }
            set
            {
                if (_isSerialEnabled != value)
                {
                    // Disabling clears the key and its pending error; enabling leaves the key as
                    // it is.
                    if (!value)
                    {
                        ProductKey = null;
                        RemoveError(nameof(ProductKey));
                    }
                    _isSerialEnabled = value;
                    NotifyPropertyChanged(nameof(IsSerialEnabled));
                }
            }
        }


        public string ProductKey
        {
            get { return _model.ProductKey; }
            set
            {
                if (_model.ProductKey != value)
                {
                    _model.ProductKey = value;
                    Validate();
                    NotifyPropertyChanged(nameof(ProductKey));
                }
            }
        }

        public bool IsProductKeyEnabled
        {
            get { return _isProductKeyEnabled; }
            set
            {
                if (_isProductKeyEnabled != value)
                {
                    if (!value)
                    {
                        ProductKey = null;
                        RemoveError(nameof(ProductKey));
                    }
                    _isProductKeyEnabled = value;
                    NotifyPropertyChanged(nameof(IsProductKeyEnabled));
                }
            }
        }

        /// <summary>
        /// Updates only the SerialNumber error entry from the model's check and returns that
        /// check's result.
        /// </summary>
        public bool IsSerialNumberValid(string value)
        {
            string error;
            var isValidSerial = _model.IsValidSerial(value, out error);
            if (isValidSerial)
            {
                RemoveError(nameof(SerialNumber));
                return isValidSerial;
            }
            AddError(nameof(SerialNumber), error);
            return isValidSerial;
        }

        public bool IsProductKeyValid(string value)
        {
            string error;
            var isValidProductKey = _model.IsValidProductKey(value, out error);
            if (isValidProductKey)
            {
                RemoveError(nameof(ProductKey));
                return isValidProductKey;
            }
            AddError(nameof(ProductKey), error);
            return isValidProductKey;
        }

        /// <summary>
        /// Computes readiness straight from the model without adding or removing any error entry.
        /// </summary>
        public override void OnPageEnter()
        {
            string error;
            IsValidated = _model.IsValidSerial(_model.SerialNumber, out error) && _model.IsValidProductKey(_model.ProductKey, out error);
        }

        public void Validate()
        {
            // The && short-circuits: with an invalid serial the key is not checked, and its error
            // entry stays as it was.
            IsValidated = IsSerialNumberValid(_model.SerialNumber) && IsProductKeyValid(_model.ProductKey);
        }
    }
}
