namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Linq;
    using Mirilix.Core.Utilities.Events;
    using Mirilix.Revu.Model.Core.Enums;
    using Mirilix.Revu.Model.Core.Interfaces;
    using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
    using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
    using Mirilix.Types.Core.Interfaces;

    /// <summary>
    /// The choices the measure tools read when they create a measurement: snapping, whether a
    /// markup is made, the radius type and the subject and label given to new measurements.
    /// The global snap-to-content preference forces snapping on and locks it; a markup is made
    /// only where the active document allows comments.
    /// </summary>
    public class MeasurementCreationContextModel : PropertyChangedNotifier, IMeasurementCreationContextModel, IUserSettings
    {
        private readonly IMeasurementSettings _settings;
        private readonly string _preferenceKey;
        private IRevuContextModel _revuContextModel;
        private bool _showMeasurementTools;
        private bool _snapOrthogonal;
        private bool _snapToContent = true;
        private bool _highlightViewports = true;
        private bool _userWantsAnnotation = true;
        private RadiusTypeEnum _radiusType;
        private string _subject;
        private string _label;
        private string _lastUsedMeasurementKey;
        private bool _useSubject;
        private bool _useLabel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementCreationContextModel"/> class.
        /// </summary>
        /// <param name="pSettings">The global measurement preferences.</param>
        /// <param name="pDefaultMeasurementKey">The measurement key used until the user picks another.</param>
        public MeasurementCreationContextModel(IMeasurementSettings pSettings, string pDefaultMeasurementKey)
        {
            _settings = pSettings;
            _lastUsedMeasurementKey = pDefaultMeasurementKey;
            _preferenceKey = "MeasurementCreation";
            if (_settings != null)
            {
                _settings.OnSnapToContentChanged += OnGlobalSnapToContentChanged;
            }
        }

        /// <summary>
        /// Gets or sets the application context whose active document decides whether a markup may be made.
        /// </summary>
        public IRevuContextModel RevuContextModel
        {
            get
            {
                return _revuContextModel;
            }

            set
            {
                if (_revuContextModel == value)
                {
                    return;
                }

                if (_revuContextModel != null)
                {
                    _revuContextModel.PropertyChanged -= OnRevuContextPropertyChanged;
                }

                _revuContextModel = value;
                if (_revuContextModel != null)
                {
                    _revuContextModel.PropertyChanged += OnRevuContextPropertyChanged;
                }

                NotifyAnnotationStateChanged();
            }
        }

        public bool ShowMeasurementTools
        {
            get { return _showMeasurementTools; }
            set { SetValue(ref _showMeasurementTools, value, "ShowMeasurementTools"); }
        }

        public bool SnapOrthogonal
        {
            get { return _snapOrthogonal; }
            set { SetValue(ref _snapOrthogonal, value, "SnapOrthogonal"); }
        }

        /// <summary>
        /// Gets or sets whether measurements snap to content. Always on while the global
        /// preference is on; the value set is kept for when it is turned off.
        /// </summary>
        public bool SnapToContent
        {
            get { return (_settings != null && _settings.SnapToContent) || _snapToContent; }
            set { SetValue(ref _snapToContent, value, "SnapToContent"); }
        }

        /// <summary>
        /// Gets whether the user may change <see cref="SnapToContent"/>: not while the global preference forces it.
        /// </summary>
        public bool SnapToContentEditable
        {
            get { return _settings == null || !_settings.SnapToContent; }
        }

        public bool HighlightViewports
        {
            get { return _highlightViewports; }
            set { SetValue(ref _highlightViewports, value, "HighlightViewports"); }
        }

        /// <summary>
        /// Gets or sets whether the user asked for a markup with each measurement.
        /// </summary>
        public bool UserWantsAnnotation
        {
            get
            {
                return _userWantsAnnotation;
            }

            set
            {
                if (SetValue(ref _userWantsAnnotation, value, "UserWantsAnnotation"))
                {
                    NotifyPropertyChanged("MakeAnnotation");
                }
            }
        }

        /// <summary>
        /// Gets whether a measurement makes a markup: the user asked for it and the document allows it.
        /// </summary>
        public bool MakeAnnotation
        {
            get { return UserWantsAnnotation && AllowMakeAnnotation; }
        }

        /// <summary>
        /// Gets whether the active document allows markups (comments); false without a document.
        /// </summary>
        public bool AllowMakeAnnotation
        {
            get
            {
                IDocumentModel document = _revuContextModel?.ActiveDocumentContextModel?.DocumentModel;
                if (document == null)
                {
                    return false;
                }

                IDocumentSecurityModel security = document.DocumentSecurity;
                return security == null || security.CanComment;
            }
        }

        public RadiusTypeEnum RadiusType
        {
            get { return _radiusType; }
            set { SetValue(ref _radiusType, value, "RadiusType"); }
        }

        public string Subject
        {
            get { return _subject; }
            set { SetValue(ref _subject, value, "Subject"); }
        }

        public string Label
        {
            get { return _label; }
            set { SetValue(ref _label, value, "Label"); }
        }

        public string LastUsedMeasurementKey
        {
            get { return _lastUsedMeasurementKey; }
            set { SetValue(ref _lastUsedMeasurementKey, value, "LastUsedMeasurementKey"); }
        }

        public bool UseSubject
        {
            get { return _useSubject; }
            set { SetValue(ref _useSubject, value, "UseSubject"); }
        }

        public bool UseLabel
        {
            get { return _useLabel; }
            set { SetValue(ref _useLabel, value, "UseLabel"); }
        }

        /// <summary>
        /// Registers these choices with the preference manager, so they are loaded and saved with the user's preferences.
        /// </summary>
        public void RegisterPreferences(IPreferenceManagerBase preferenceManager)
        {
            preferenceManager?.Register(_preferenceKey, this, false);
        }

        public void LoadUserSettings(XElement pXel)
        {
            if (pXel == null)
            {
                return;
            }

            foreach (XAttribute attribute in pXel.Attributes())
            {
                switch (attribute.Name.LocalName)
                {
                    case "makeAnnotation":
                        UserWantsAnnotation = bool.Parse(attribute.Value);
                        break;
                    case "snap":
                        SnapOrthogonal = bool.Parse(attribute.Value);
                        break;
                    case "snapContent":
                        SnapToContent = bool.Parse(attribute.Value);
                        break;
                    case "hightlightViewports":
                        HighlightViewports = bool.Parse(attribute.Value);
                        break;
                    case "showTools":
                        ShowMeasurementTools = bool.Parse(attribute.Value);
                        break;
                    case "radiustype":
                        RadiusType = attribute.Value == "center" ? RadiusTypeEnum.Center : RadiusTypeEnum.ThreePoint;
                        break;
                    case "subject":
                        Subject = attribute.Value;
                        break;
                    case "label":
                        Label = attribute.Value;
                        break;
                    case "useSubject":
                        UseSubject = bool.Parse(attribute.Value);
                        break;
                    case "useLabel":
                        UseLabel = bool.Parse(attribute.Value);
                        break;
                    case "lastUsed":
                        LastUsedMeasurementKey = attribute.Value;
                        break;
                }
            }
        }

        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteAttributeString("makeAnnotation", _userWantsAnnotation.ToString());
            pXmlTextWriter.WriteAttributeString("snap", _snapOrthogonal.ToString());
            pXmlTextWriter.WriteAttributeString("snapContent", _snapToContent.ToString());
            pXmlTextWriter.WriteAttributeString("hightlightViewports", _highlightViewports.ToString());
            pXmlTextWriter.WriteAttributeString("showTools", _showMeasurementTools.ToString());
            pXmlTextWriter.WriteAttributeString("radiustype", _radiusType == RadiusTypeEnum.Center ? "center" : "threepoint");
            pXmlTextWriter.WriteAttributeString("subject", _subject ?? string.Empty);
            pXmlTextWriter.WriteAttributeString("label", _label ?? string.Empty);
            pXmlTextWriter.WriteAttributeString("useSubject", _useSubject.ToString());
            pXmlTextWriter.WriteAttributeString("useLabel", _useLabel.ToString());
            if (_lastUsedMeasurementKey != null)
            {
                pXmlTextWriter.WriteAttributeString("lastUsed", _lastUsedMeasurementKey);
            }
        }

        private bool SetValue<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return false;
            }

            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        private void OnGlobalSnapToContentChanged(bool pSnap)
        {
            NotifyPropertyChanged("SnapToContent");
            NotifyPropertyChanged("SnapToContentEditable");
        }

        private void OnRevuContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveDocumentContextModel")
            {
                NotifyAnnotationStateChanged();
            }
        }

        private void NotifyAnnotationStateChanged()
        {
            NotifyPropertyChanged("AllowMakeAnnotation");
            NotifyPropertyChanged("MakeAnnotation");
        }
    }
}
