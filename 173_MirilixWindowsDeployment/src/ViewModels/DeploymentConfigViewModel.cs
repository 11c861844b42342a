/*
 * Binds a deployment model's settings to a configuration view, and every bound property reads from
 * and writes to that model. Toggle and selection setters write through to the model and raise a
 * change notification only when the value really differs. Each of the three paths is paired with a
 * button caption that is either the open caption or the close caption, depending on whether the
 * path is set. The path setters and getters keep that caption in step with the path, and each
 * command reads the caption to decide whether to browse for a path or clear it.
 */
using Mirilix.Windows.Deployment.Localization.Properties;
using Mirilix.Windows.Deployment.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.Deployment.ViewModels
{
    public class DeploymentConfigViewModel : ErrorNotifiableViewModel
    {
        private readonly IDeploymentModel _model;
        /// <summary>
        /// Caption shown while a path is set; pressing the button then clears the path.
        /// </summary>
        private readonly string CLOSE_FILE; 
        private readonly string OPEN_FILE; 
        /// <summary>
        /// Backing fields for the three button captions, each holding either CLOSE_FILE or
        /// OPEN_FILE once the constructor has run.
        /// </summary>
        private string _revuPreferencesContent; 
        private string _jobOptionsContent; 
        private string _netConfigContent;
        public ICommand RevuReferencesPathCommand { get; }
       public ICommand JobOptionsPathCommand { get; }
        public ICommand NetConfigPathCommand { get; }

        public DeploymentConfigViewModel(IBaseDeploymentModel model, List<ProgressItem> steps)
        {
            // The argument must implement IDeploymentModel, or this cast throws
            // InvalidCastException.
            _model = (IDeploymentModel)model;
           
            this.Steps = steps;  
            this.RevuReferencesPathCommand = new RelayCommand<object>(this.AddRevuPreferencesPath, null);
            this.JobOptionsPathCommand = new RelayCommand<object>(this.EditJobsOptionsPath, null);
            this.NetConfigPathCommand = new RelayCommand<object>(this.EditNetConfigPath, null);
            // Both captions must be loaded before the next three lines, which copy them into the
            // button captions.
            CLOSE_FILE = Resources.StrX;
            OPEN_FILE = Resources.StrEllipses;
            // Seeds the captions from the paths already in the model; for example, a stored job
            // options path such as "C:\jobs" gives CLOSE_FILE, while null or "" gives OPEN_FILE.
            JobOptionsContent = !string.IsNullOrEmpty(this._model.JobOptionsPath) ? CLOSE_FILE : OPEN_FILE;
            RevuPreferencesContent = !string.IsNullOrEmpty(this._model.RevuPreferencesPath) ? CLOSE_FILE : OPEN_FILE;
            NetConfigContent = !string.IsNullOrEmpty(this._model.NetConfigPath) ? CLOSE_FILE : OPEN_FILE;
            /* set selection */
            SelectedDefaultPageSize = DefaultPageSizes.FirstOrDefault(x => x.Value == this._model.DefaultPageSize);
            // When the model's language is found in Languages, assigning the matching item changes
            // nothing. When it is not found, FirstOrDefault yields null and the setter writes null
            // back to the model.
            SelectedLanguage = Languages.FirstOrDefault(x => x == this._model.SelectedLanguage);        
        }
        /// <summary>
        /// Handed straight through from the model; no change notification is raised for the
        /// collection itself.
        /// </summary>
        public ICollection<LanguageItem> Languages
        {
            get { return _model.Languages; }
        }
        public ICollection<DefaultPageSizeItem> DefaultPageSizes
        {
            get { return _model.DefaultPageSizes; }
        }        

        public bool DelayedAutorization
        {
            get
            {
                return _model.DelayedAutorization;
            }
            set
            {
                // Comparing before writing means a binding that echoes the same value back raises
                // no second notification; the other boolean settings below follow the same
                // pattern.
                if (this._model.DelayedAutorization != value)
                {
                    _model.DelayedAutorization = value;
                    NotifyPropertyChanged("DelayedAutorization");
                }
            }
        }

        public string DelayedAutorizationToolTip
        {
            get
            {
                // Rebuilt on every read by joining two resource strings with a single space.
                return $"{Resources.StrWhenEnabledRevuDelaysAuthorizing} {Resources.StrRegistrationProcessRunsSilently}";
            }
        }

        public bool SetAsDefaultPdfViewer
        {
            get
            {
                return _model.SetAsDefaultPdfViewer;
            }
            set
            {
                if (this._model.SetAsDefaultPdfViewer != value)
                {
                    _model.SetAsDefaultPdfViewer = value;
                    NotifyPropertyChanged("SetAsDefaultPdfViewer");
                }
            }
        }

        public bool InAppUpdate
        {
            get
            {
                return _model.InAppUpdate;
            }
            set
            {
                if (this._model.InAppUpdate != value)
                {
                    _model.InAppUpdate = value;
                    NotifyPropertyChanged("InAppUpdate");
                }
            }
        }

        public bool EnableWelcomePage
        {
            get
            {
                return _model.EnableWelcomePage;
            }
            set
            {
                if(this._model.EnableWelcomePage != value)
                {
                    _model.EnableWelcomePage = value;
                    NotifyPropertyChanged("EnableWelcomePage");
                }
            }
        }
        
        public bool RevuDesktopShortcut
        {
            get
            {
                return _model.RevuDesktopShortcut;
            }
            set
            {
                if(this._model.RevuDesktopShortcut != value)
                {
                    _model.RevuDesktopShortcut = value;
                    NotifyPropertyChanged("RevuDesktopShortcut");
                }
            }
        }

        public bool StaplerDesktopShortcut
        {
            get
            {
                return _model.StaplerDesktopShortcut;
            }
            set
            {
                if(this._model.StaplerDesktopShortcut != value)
                {
                    _model.StaplerDesktopShortcut = value;
                    NotifyPropertyChanged("StaplerDesktopShortcut");
                }
            }
        }        

        public bool IsLanguageEnabled
        {
            get
            { 
                // The language choice is enabled only while MspPath is null or empty.
                bool isEnabled = string.IsNullOrEmpty(this._model.MspPath);

                if (!isEnabled)
                {
                    // This getter has a side effect: while MspPath is set, each read re-selects
                    // the model's language from Languages, with the same null outcome as in the
                    // constructor when no item matches.
                    SelectedLanguage = Languages.FirstOrDefault(x => x == this._model.SelectedLanguage);
                }

                return isEnabled;
            }
        }
       
        public LanguageItem SelectedLanguage
        {
            get
            {
                return _model.SelectedLanguage;
            }
            set
            {
                if (_model.SelectedLanguage != value)
                {
                    _model.SelectedLanguage = value;
                    NotifyPropertyChanged("SelectedLanguage");
                }
            }
        }
        public DefaultPageSizeItem SelectedDefaultPageSize
        {
            get
            {
                // Only the numeric Value is stored in the model, so the item is looked up again on
                // each read; it is null when no item carries the stored value.
                return DefaultPageSizes.FirstOrDefault(x => x.Value == this._model.DefaultPageSize);
            }
            set
            {
                // The incoming item must not be null, since its Value is read before any
                // comparison.
                if (this._model.DefaultPageSize != value.Value)
                {
                    _model.DefaultPageSize = value.Value;
                    NotifyPropertyChanged("SelectedDefaultPageSize");
                }
            }
        }
        public string RevuPreferencesPath
        {
            get
            {
                /* Check for update */
                RevuPreferencesContent = (string.IsNullOrEmpty( this._model.RevuPreferencesPath) 
                    ? OPEN_FILE : Resources.StrX);  

                return _model.RevuPreferencesPath;
            }
            set
            {
                if (this._model.RevuPreferencesPath != value)
                {
                    // The caption is switched before the model is written, so clearing to null or
                    // "" restores the open caption and any other value shows the close caption.
                    RevuPreferencesContent = ( string.IsNullOrEmpty(value) 
                        ?  OPEN_FILE : Resources.StrX);

                    _model.RevuPreferencesPath = value;
                    NotifyPropertyChanged("RevuPreferencesPath");
                }
            }
        }       
        public string RevuPreferencesContent
        {
            // The caption is bound to the button; its notification fires only on a real change.
            get { return _revuPreferencesContent; }
            set
            {
                if (_revuPreferencesContent != value)
                {
                    _revuPreferencesContent = value;
                    NotifyPropertyChanged("RevuPreferencesContent");
                }
            }
        }

        public int DefaultPageSizeSelectedIndex
        {
            get;
            set;

        }
        public string JobOptionsPath
        {
            get
            {
                // Same caption refresh on read as RevuPreferencesPath.
                JobOptionsContent = (string.IsNullOrEmpty(this._model.JobOptionsPath)
                    ? OPEN_FILE : Resources.StrX);  
                return _model.JobOptionsPath;
            }
            set
            {
                if (this._model.JobOptionsPath != value)
                {
                    // Picks the caption from the new value before storing it, as the preferences
                    // path does.
                    JobOptionsContent = (string.IsNullOrEmpty(value)
                        ? OPEN_FILE : Resources.StrX);
                    _model.JobOptionsPath = value;
                    NotifyPropertyChanged("JobOptionsPath");
                }
            }
        }
        public string JobOptionsContent
        {
            get { return _jobOptionsContent; }
            set
            {
                if (_jobOptionsContent != value)
                {
                    _jobOptionsContent = value;
                    NotifyPropertyChanged("JobOptionsContent");
                }
            }
        }
        public string NetConfigPath
        {
            get
            {
                // Same caption refresh on read as the other two paths.
                NetConfigContent = (string.IsNullOrEmpty(this._model.NetConfigPath)
                    ? OPEN_FILE : Resources.StrX);  
                return _model.NetConfigPath;
            }
            set
            {
                if (this._model.NetConfigPath != value)
                {
                    // Resources.StrEllipses is the same string loaded into OPEN_FILE, so this
                    // follows the same rule as the other two setters.
                    NetConfigContent = (string.IsNullOrEmpty(value) 
                        ? Resources.StrEllipses : Resources.StrX);  
                    _model.NetConfigPath = value;
                    NotifyPropertyChanged("NetConfigPath");
                }
            }
        }

        public string NetConfigContent
        {
            get { return _netConfigContent; }
            set
            {
                if (_netConfigContent != value)
                {
                    _netConfigContent = value;
                    NotifyPropertyChanged("NetConfigContent");
                }
            }
        }

        /// <summary>
        /// The caption doubles as the button's state. While it equals OPEN_FILE, the handler shows
        /// a file dialog with an .xml extension and a preferences filter. Assigning the chosen path
        /// flips the caption to CLOSE_FILE through the setter. If the dialog is cancelled, nothing
        /// changes.
        /// </summary>
        private void AddRevuPreferencesPath(object o)
        {
            if (RevuPreferencesContent == OPEN_FILE)
            {
                string path_;
                if (Utilities.OpenFile(".xml", Resources.StrRevuPreferencesFilter, out path_, null))
                {
                    RevuPreferencesPath = path_;
                }
            }
            else
            {
                // Any other caption means a path is set, so the path is cleared, and the setter
                // turns the caption back to OPEN_FILE.
                RevuPreferencesPath = null;
            }
        }
        /// <summary>
        /// Works like AddRevuPreferencesPath, but the job options path is picked with a folder
        /// dialog instead of a file dialog.
        /// </summary>
        private void EditJobsOptionsPath(object o)
        {
            if (JobOptionsContent == OPEN_FILE)
            {
                string path_;
                // A cancelled folder dialog leaves both the path and the caption as they were.
                if (Utilities.OpenFolder(out path_))
                {
                    JobOptionsPath = path_;
                }
            }
            else
            {
                JobOptionsPath = null;
            }
        }
        /// <summary>
        /// Same browse-or-clear toggle for the network configuration path, also chosen with a
        /// folder dialog.
        /// </summary>
        private void EditNetConfigPath(object o)
        {
            if (NetConfigContent == OPEN_FILE)
            {
                string path_;
                if (Utilities.OpenFolder(out path_))
                {
                    NetConfigPath = path_;
                }
            }
            else
            {
                // Clearing to null routes through the setter, which restores OPEN_FILE so the next
                // press browses again.
                NetConfigPath = null;
            }
        }
    }
}
