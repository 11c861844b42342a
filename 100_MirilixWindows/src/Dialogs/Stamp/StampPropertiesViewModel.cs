using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Properties;

namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// Edits the properties of a stamp document: subject, author, blend mode, opacity and rotation,
    /// read from the stamp's document information and written back on OK.
    /// </summary>
    public class StampPropertiesViewModel : StampViewModel, IStampPropertiesViewModel
    {
        private readonly IStampServiceAPI _stampService;
        private string _subject;
        private string _author;

        public StampPropertiesViewModel(IStampServiceAPI pStampService)
        {
            _stampService = pStampService;

            Dictionary<string, string> properties = pStampService.GetStampProperties();
            string value;
            _subject = properties.TryGetValue("Title", out value) ? value : string.Empty;
            _author = properties.TryGetValue("Author", out value) ? value : string.Empty;

            BlendModeEnum blendMode;
            if (properties.TryGetValue("BlendMode", out value) && Enum.TryParse(value, out blendMode))
            {
                SelectedBlendMode = BlendModeOptions.FirstOrDefault(o => o.Value == blendMode) ?? SelectedBlendMode;
            }

            // The opacity is stored as a fraction and shown in percent.
            float number;
            if (properties.TryGetValue("Opacity", out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                Opacity.Value = (int)Math.Round(number * 100);
            }

            if (properties.TryGetValue("Rotation", out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                Rotation.Value = (int)Math.Round(number);
            }
        }

        public override string Title => Resources.StrStampProperties;

        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged(nameof(Subject));
                }
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                if (_author != value)
                {
                    _author = value;
                    RaisePropertyChanged(nameof(Author));
                }
            }
        }

        public bool CanUpdateStampProperties(out string pErrorSubject, out string pErrorDescription)
        {
            if (!Opacity.IsValid)
            {
                pErrorSubject = CoreLoc.Translated.StrOpacity;
                pErrorDescription = Opacity.Error;
                return false;
            }

            if (!Rotation.IsValid)
            {
                pErrorSubject = CoreLoc.Translated.StrRotation;
                pErrorDescription = Rotation.Error;
                return false;
            }

            pErrorSubject = null;
            pErrorDescription = null;
            return true;
        }

        protected override void OnOkExecute(object arg)
        {
            string errorSubject;
            string errorDescription;
            if (!CanUpdateStampProperties(out errorSubject, out errorDescription))
            {
                DialogService.ShowAlert(errorSubject, errorDescription, AlertButtons.Ok, AlertIcons.Error);
                return;
            }

            _stampService.SetStampProperties(Subject, Author, SelectedBlendMode.Value, Opacity.Value, Rotation.Value);
            base.OnOkExecute(arg);
        }
    }
}
