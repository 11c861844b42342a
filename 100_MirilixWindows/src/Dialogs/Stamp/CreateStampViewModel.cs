using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Input;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Properties;

namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// Creates a new stamp: its subject and author, its size in the application's units, the
    /// template that draws its text and border, their colours, and the blend mode, opacity and
    /// rotation it is placed with. OK hands the stamp, sized in points, to the stamp creator.
    /// </summary>
    public class CreateStampViewModel : StampViewModel, ICreateStampViewModel
    {
        private readonly IStampCreator _stampCreator;
        private readonly IAppUnitConverter _unitConverter;
        private string _subject;
        private string _author;
        private BBColor _textColor;
        private BBColor _lineColor;
        private DropDownItem<StampTemplateEnum> _selectedTemplateOption;

        public CreateStampViewModel(IStampCreator pStampCreator, IAppUnitConverter pUnitConverter, string pAuthor)
        {
            _stampCreator = pStampCreator;
            _unitConverter = pUnitConverter;
            _subject = string.Empty;
            _author = pAuthor;
            _textColor = BBColor.Black;
            _lineColor = BBColor.Black;

            UnitTypeName = pUnitConverter.ApplicationUnitsName;
            Width = new TextFieldViewModel<float>(FloatFormatter.Default, new FloatValidator(float.Epsilon));
            Height = new TextFieldViewModel<float>(FloatFormatter.Default, new FloatValidator(float.Epsilon));
            Width.PropertyChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();
            Height.PropertyChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();
            Opacity.PropertyChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();
            Rotation.PropertyChanged += (s, e) => OkCommand.RaiseCanExecuteChanged();

            TemplateOptions = new List<DropDownItem<StampTemplateEnum>>
            {
                new DropDownItem<StampTemplateEnum>(StampTemplateEnum.blank, CoreLoc.Translated.StrBlank),
                new DropDownItem<StampTemplateEnum>(StampTemplateEnum.text, CoreLoc.Translated.StrText),
                new DropDownItem<StampTemplateEnum>(StampTemplateEnum.textWithBorder, Resources.StrStampTemplateTextWithBorder),
                new DropDownItem<StampTemplateEnum>(StampTemplateEnum.textWithDateAndBorder, Resources.StrStampTemplateTextWidthDateAndBorder),
                new DropDownItem<StampTemplateEnum>(StampTemplateEnum.textWithRoundedBorder, Resources.StrStampTemplateTextWithRoundedBorder)
            };
            _selectedTemplateOption = TemplateOptions[0];
        }

        public override string Title => CoreLoc.Translated.StrCreateStamp;

        public string Subject
        {
            get { return _subject; }
            set
            {
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged(nameof(Subject));
                    OkCommand.RaiseCanExecuteChanged();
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

        public string UnitTypeName { get; }

        /// <summary>
        /// Width in the application's units.
        /// </summary>
        public TextFieldViewModel<float> Width { get; }

        /// <summary>
        /// Height in the application's units.
        /// </summary>
        public TextFieldViewModel<float> Height { get; }

        /// <summary>
        /// The range the opacity field accepts, in percent.
        /// </summary>
        public int OpacityMinimum => 0;

        public int OpacityMaximum => 100;

        public BBColor TextColor
        {
            get { return _textColor; }
            set
            {
                if (_textColor != value)
                {
                    _textColor = value;
                    RaisePropertyChanged(nameof(TextColor));
                }
            }
        }

        public BBColor LineColor
        {
            get { return _lineColor; }
            set
            {
                if (_lineColor != value)
                {
                    _lineColor = value;
                    RaisePropertyChanged(nameof(LineColor));
                }
            }
        }

        public List<DropDownItem<StampTemplateEnum>> TemplateOptions { get; }

        IEnumerable<DropDownItem<StampTemplateEnum>> ICreateStampViewModel.TemplateOptions => TemplateOptions;

        public DropDownItem<StampTemplateEnum> SelectedTemplateOption
        {
            get { return _selectedTemplateOption; }
            set
            {
                if (_selectedTemplateOption != value)
                {
                    _selectedTemplateOption = value;
                    RaisePropertyChanged(nameof(SelectedTemplateOption));
                }
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return !string.IsNullOrWhiteSpace(Subject) && Width.IsValid && Height.IsValid && Opacity.IsValid && Rotation.IsValid;
        }

        protected override void OnOkExecute(object arg)
        {
            _stampCreator.CreateStamp(Subject, Author,
                _unitConverter.ConvertUnitsToPoints(Width.Value), _unitConverter.ConvertUnitsToPoints(Height.Value),
                Opacity.Value, Rotation.Value, SelectedTemplateOption.Value, SelectedBlendMode.Value.ToString(),
                TextColor, LineColor);
            base.OnOkExecute(arg);
        }
    }
}
