using System.ComponentModel;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    /// <summary>
    /// View Model for ComparisonSettingsModel
    /// </summary>
    public class ComparisonSettingsModel : WeakPropertyChangedNotifier, IComparisonSettingsModel, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// The settings name
        /// </summary>
        private string _name;

        /// <summary>
        /// Our grid for histogram values
        /// </summary>
        private float _gridSize;

        /// <summary>
        /// Threshold for 'removing' changes
        /// </summary>
        private int _sensitivity;

        /// <summary>
        /// Difference threshold for our diff gen
        /// </summary>
        private int _densityThreshold;

        /// <summary>
        /// Will the two files get automatically aligned
        /// </summary>
        private bool _compareAutoAlign;

        /// <summary>
        /// Offset for the X axis, used if we don't auto compare
        /// </summary>
        private float _compareOffsetX;

        /// <summary>
        /// Offset for the Y axis, used if we don't auto compare
        /// </summary>
        private float _compareOffsetY;

        /// <summary>
        /// Our prox detect algorithm that we are using
        /// </summary>
        private int _proxDetect;

        /// <summary>
        /// DPI rendering option
        /// </summary>
        private int _dpi;

        /// <summary>
        /// Should we render markups
        /// </summary>
        private bool _renderMarkups;

        /// <summary>
        /// Ignore anything that is x pixels from each side of the page
        /// </summary>
        private float _marginIgnore;

        /// <summary>
        /// Chosen Color for Markup Applying
        /// </summary>
        private int _markupColorInt;

        /// <summary>
        /// Fill Color for Markup Applying
        /// </summary>
        private int _markupFillColorInt;

        /// <summary>
        /// Opacity for Markup Fill
        /// </summary>
        private int _markupOpacity;

        /// <summary>
        /// Width for Markup Outlines
        /// </summary>
        private float _markupWidth;

        /// <summary>
        /// Should the markups use clouds?
        /// </summary>
        private bool _markupCloud;

        /// <summary>
        /// Should the markups be locked?
        /// </summary>
        private bool _markupLock;

        /// <summary>
        /// What should the subject of the markup be?
        /// </summary>
        private string _markupSubject;

        /// <summary>
        /// What markup to apply a/an individual pdf?
        /// </summary>
        private int _markupApplyInt;

        /// <summary>
        /// Should the batch markup tool use default save location?
        /// </summary>
        private bool _useCustomSavePath;

        /// <summary>
        /// Save path for markup batch application
        /// </summary>
        private string _customSavePath;

        /// <summary>
        ///  Suffix for markup output files
        /// </summary>
        private string _fileSuffix;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ComparisonSettingsModel"/> class.
        /// </summary>
        public ComparisonSettingsModel()
        {
        }

        #region Properties

        /// <summary>
        ///Gets or sets the setting name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Assigning the same value raises no PropertyChanged, so bound views are not
                // refreshed needlessly.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the grid.
        /// </summary>
        public float GridSize
        {
            get
            {
                return _gridSize;
            }

            set
            {
                // Floats are compared exactly here. Any bitwise-different value counts as a change
                // and raises a notification.
                if (_gridSize != value)
                {
                    _gridSize = value;
                    RaisePropertyChanged("GridSize");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sensitivity.
        /// </summary>
        public int Sensitivity
        {
            get
            {
                return _sensitivity;
            }

            set
            {
                if (_sensitivity != value)
                {
                    _sensitivity = value;
                    RaisePropertyChanged("Sensitivity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the density threshold.
        /// </summary>
        public int DensityThreshold
        {
            get
            {
                return _densityThreshold;
            }

            set
            {
                if (_densityThreshold != value)
                {
                    _densityThreshold = value;
                    RaisePropertyChanged("DensityThreshold");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [compare automatic align].
        /// </summary>
        public bool CompareAutoAlign
        {
            get
            {
                return _compareAutoAlign;
            }

            set
            {
                if (_compareAutoAlign != value)
                {
                    _compareAutoAlign = value;
                    RaisePropertyChanged("CompareAutoAlign");
                }
            }
        }

        /// <summary>
        /// Gets or sets the compare offset X.
        /// </summary>
        public float CompareOffsetX
        {
            get
            {
                return _compareOffsetX;
            }

            set
            {
                if (_compareOffsetX != value)
                {
                    _compareOffsetX = value;
                    RaisePropertyChanged("CompareOffsetX");
                }
            }
        }

        /// <summary>
        /// Gets or sets the compare offset Y.
        /// </summary>
        public float CompareOffsetY
        {
            get
            {
                return _compareOffsetY;
            }

            set
            {
                if (_compareOffsetY != value)
                {
                    _compareOffsetY = value;
                    RaisePropertyChanged("CompareOffsetY");
                }
            }
        }

        /// <summary>
        /// Gets or sets the prox detect.
        /// </summary>
        public int ProxDetect
        {
            get
            {
                return _proxDetect;
            }

            set
            {
                if (_proxDetect != value)
                {
                    _proxDetect = value;
                    RaisePropertyChanged("ProxDetect");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DPI
        /// </summary>
        public int Dpi
        {
            get
            {
                return _dpi;
            }

            set
            {
                if (_dpi != value)
                {
                    _dpi = value;
                    RaisePropertyChanged("Dpi");
                }
            }
        }

        /// <summary>
        /// Gets or sets if this diff should burn in markups
        /// </summary>
        public bool RenderMarkups
        {
            get
            {
                return _renderMarkups;
            }

            set
            {
                if (_renderMarkups != value)
                {
                    _renderMarkups = value;
                    RaisePropertyChanged("RenderMarkups");
                }
            }
        }

        /// <summary>
        /// Gets or sets if this diff should burn in markups that are flattened already
        /// </summary>
        public bool IncludeFlattenedMarkups { get; set; }

        /// <summary>
        /// Gets or sets the margin ignore.
        /// </summary>
        public float MarginIgnore
        {
            get
            {
                return _marginIgnore;
            }

            set
            {
                if (_marginIgnore != value)
                {
                    _marginIgnore = value;
                    RaisePropertyChanged("MarginIgnore");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markup color
        /// </summary>
        public int MarkupColorInt
        {
            get
            {
                return _markupColorInt;
            }

            set
            {
                if (_markupColorInt != value)
                {
                    _markupColorInt = value;
                    RaisePropertyChanged("MarkupColorInt");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markup fill color
        /// </summary>
        public int MarkupFillColorInt
        {
            get
            {
                return _markupFillColorInt;
            }

            set
            {
                if (_markupFillColorInt != value)
                {
                    _markupFillColorInt = value;
                    RaisePropertyChanged("MarkupFillColorInt");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markup Line Opacity
        /// </summary>
        public int MarkupLineOpacity { get; set; }

        /// <summary>
        /// Gets or sets the markup Fill Opacity
        /// </summary>
        public int MarkupFillOpacity
        {
            get
            {
                return _markupOpacity;
            }

            set
            {
                if (_markupOpacity != value)
                {
                    _markupOpacity = value;
                    RaisePropertyChanged("MarkupFillOpacity");
                }
            }
        }

        /// <summary>
        /// Gets or sets the markup width.
        /// </summary>
        public float MarkupWidth
        {
            get
            {
                return _markupWidth;
            }

            set
            {
                if (_markupWidth != value)
                {
                    _markupWidth = value;
                    RaisePropertyChanged("MarkupWidth");
                }
            }
        }

        /// <summary>
        /// Gets or sets if we should use clouds for markups
        /// </summary>
        public bool MarkupCloud
        {
            get
            {
                return _markupCloud;
            }

            set
            {
                if (_markupCloud != value)
                {
                    _markupCloud = value;
                    RaisePropertyChanged("MarkupCloud");
                }
            }
        }

        /// <summary>
        /// Gets or sets if we should lock markups
        /// </summary>
        public bool MarkupLock
        {
            get
            {
                return _markupLock;
            }

            set
            {
                if (_markupLock != value)
                {
                    _markupLock = value;
                    RaisePropertyChanged("MarkupLock");
                }
            }
        }

        /// <summary>
        /// Gets or sets the subject of this markup
        /// </summary>
        public string MarkupSubject
        {
            get
            {
                return _markupSubject;
            }

            set
            {
                if (_markupSubject != value)
                {
                    _markupSubject = value;
                    RaisePropertyChanged("MarkupSubject");
                }
            }
        }

        /// <summary>
        /// Gets or sets what we should do to final, single markup pdf object
        /// </summary>
        public MarkupApplyEnu MarkupApply { get; set; }

        /// <summary>
        /// Gets or sets what we should do to each individual, batch markup pdf object
        /// </summary>
        public MarkupApplyEnu BatchMarkupApply { get; set; }

        /// <summary>
        /// Gets or sets what we should do to an individual, markup pdf object
        /// </summary>
        public int MarkupApplyInt
        {
            get
            {
                return _markupApplyInt;
            }

            set
            {
                if (_markupApplyInt != value)
                {
                    _markupApplyInt = value;

                    // UseCustomSavePath is derived here. It becomes true only for Replace or Add,
                    // and any other value turns it off. Setting UseCustomSavePath before
                    // MarkupApplyInt therefore gets overwritten when MarkupApplyInt changes.
                    UseCustomSavePath = (_markupApplyInt == (int)MarkupApplyEnu.Replace) || _markupApplyInt == (int)MarkupApplyEnu.Add;
                    // The dependent UseCustomSavePath notification fires before this one.
                    RaisePropertyChanged("MarkupApplyInt");
                }
            }
        }

        /// <summary>
        /// Gets or sets if we should use the save path for batch markup apply
        /// </summary>
        public bool UseCustomSavePath
        {
            get
            {
                return _useCustomSavePath;
            }

            set
            {
                if (_useCustomSavePath != value)
                {
                    _useCustomSavePath = value;
                    RaisePropertyChanged("UseCustomSavePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the save path to be used for batch markup apply
        /// </summary>
        public string CustomSavePath
        {
            get
            {
                return _customSavePath;
            }

            set
            {
                if (_customSavePath != value)
                {
                    _customSavePath = value;
                    RaisePropertyChanged("CustomSavePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets the suffix added when generating new pdf
        /// </summary>
        public string FileSuffix
        {
            get
            {
                return _fileSuffix;
            }

            set
            {
                if (_fileSuffix != value)
                {
                    _fileSuffix = value;
                    RaisePropertyChanged("FileSuffix");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is hardcoded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is hardcoded; otherwise, <c>false</c>.
        /// </value>
        public bool IsHardcoded
        {
            // This is always true for this type, which is why Clone and UpdateModifiedStatus below
            // refuse to work.
            get { return true; }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <value>
        /// The display text.
        /// </value>
        public string DisplayText
        {
            // This mirrors Name. The Name setter raises a notification only for "Name", not for
            // "DisplayText".
            get { return Name; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Cloning is not supported for hardcoded settings.
        /// </summary>
        /// <returns>
        /// Never returns.
        /// </returns>
        public IComparisonSettingsModel Clone()
        {
            // Callers must check IsHardcoded before cloning, because this always throws.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Updating the modified status is not supported for hardcoded settings.
        /// </summary>
        /// <param name="pOtherSettings">The other settings to compare.</param>
        /// <returns>
        /// Never returns.
        /// </returns>
        public bool UpdateModifiedStatus(IComparisonSettingsModel pOtherSettings)
        {
            // This always throws, so modified-status tracking must not be requested for this type.
            throw new System.NotSupportedException();
        }
        #endregion
    }
}
