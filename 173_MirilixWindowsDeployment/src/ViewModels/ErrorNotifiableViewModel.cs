// The wizard pages' base class. It carries what the pages and MainViewModel call: change notification,
// per-property errors, the page's validated state, its progress row and the page enter/leave hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public abstract class ErrorNotifiableViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();
        private bool _isValidated = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>Progress row shown on this page.</summary>
        public List<ProgressItem> Steps { get; set; }

        public bool IsFirstPage { get; set; }

        public bool IsMenuPage { get; set; }

        /// <summary>Whether the page's fields are complete; a page that is not validated has errors.</summary>
        public bool IsValidated
        {
            get { return _isValidated; }
            set
            {
                if (_isValidated != value)
                {
                    _isValidated = value;
                    NotifyPropertyChanged(nameof(IsValidated));
                    NotifyPropertyChanged(nameof(HasErrors));
                }
            }
        }

        public bool HasErrors
        {
            get { return !_isValidated || _errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            List<string> errors;
            if (propertyName != null && _errors.TryGetValue(propertyName, out errors))
            {
                return errors;
            }

            return new string[0];
        }

        /// <summary>Called when the wizard shows this page.</summary>
        public virtual void OnPageEnter()
        {
        }

        /// <summary>Called when Next is pressed; false keeps the wizard on this page.</summary>
        public virtual Task<bool> OnPageLeave()
        {
            return Task.FromResult(true);
        }

        protected void AddError(string propertyName, string error)
        {
            _errors[propertyName] = new List<string> { error };
            OnErrorsChanged(propertyName);
        }

        protected void RemoveError(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                OnErrorsChanged(propertyName);
            }
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            NotifyPropertyChanged(nameof(HasErrors));
        }
    }
}
