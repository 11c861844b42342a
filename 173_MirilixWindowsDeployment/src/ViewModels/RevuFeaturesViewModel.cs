/*
 * Exposes nine feature switches of a deployment model to the view as bindable booleans. Each
 * property reads straight from the wrapped model and writes straight back to it, so the model
 * remains the only store of these values. A change notification is raised only when a setter
 * actually changes the value.
 */
using Mirilix.Windows.Deployment.Models;
using System.Collections.Generic;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public class RevuFeaturesViewModel : ErrorNotifiableViewModel
    {
        /// <summary>
        /// Typed view of the model passed to the constructor; every property below reads and writes
        /// through it.
        /// </summary>
        private IDeploymentModel _model = null;

        /// <summary>
        /// The model arrives as the base interface but is cast to IDeploymentModel, so a model
        /// lacking the feature properties throws InvalidCastException here rather than on first
        /// use. The steps list is kept by reference, so the caller and this view model share one
        /// list.
        /// </summary>
        public RevuFeaturesViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
        {
            _model = (IDeploymentModel)model;
            Steps = steps;
        }

        public bool Administrator
        {
            get { return _model.Administrator; }
            set
            {
                // Writing the current value is a no-op: if Administrator is already true, setting
                // true neither writes nor notifies, while setting false writes false and notifies
                // once. The other properties follow the same pattern.
                if (_model.Administrator != value)
                {
                    _model.Administrator = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool DigitalSignatures
        {
            get { return _model.DigitalSignatures; }
            set
            {
                if (_model.DigitalSignatures != value)
                {
                    _model.DigitalSignatures = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool EditText
        {
            get { return _model.EditText; }
            set
            {
                if (_model.EditText != value)
                {
                    _model.EditText = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool ExportToOffice
        {
            get { return _model.ExportToOffice; }
            set
            {
                if (_model.ExportToOffice != value)
                {
                    _model.ExportToOffice = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool ProductUpdates
        {
            get { return _model.ProductUpdates; }
            set
            {
                if (_model.ProductUpdates != value)
                {
                    _model.ProductUpdates = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool Redaction
        {
            get { return _model.Redaction; }
            set
            {
                if (_model.Redaction != value)
                {
                    _model.Redaction = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool RegisterLicense
        {
            get { return _model.RegisterLicense; }
            set
            {
                if (_model.RegisterLicense != value)
                {
                    _model.RegisterLicense = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool SelfSignCertificates
        {
            get { return _model.SelfSignCertificates; }
            set
            {
                if (_model.SelfSignCertificates != value)
                {
                    _model.SelfSignCertificates = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public bool TranslateMarkups
        {
            get { return _model.TranslateMarkups; }
            set
            {
                if (_model.TranslateMarkups != value)
                {
                    _model.TranslateMarkups = value;
                    NotifyPropertyChanged();
                }
            }
        }
    }
}
