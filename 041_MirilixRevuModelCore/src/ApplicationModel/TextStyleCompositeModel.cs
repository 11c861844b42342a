using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Events;
using Mirilix.Fonts;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    /// <summary>
    /// The text style of the active markups of the active document, read and written as one. A value
    /// reads as null when the markups differ; setting a value writes the text style of every
    /// editable markup in one batch. Null is never written.
    /// </summary>
    public class TextStyleCompositeModel : PropertyChangedNotifier, ITextStyleExtendedModel
    {
        private readonly IRevuContextModel _revuContextModel;
        private readonly IBatchDataManager _batchManager;

        public TextStyleCompositeModel(IRevuContextModel pRevuContextModel, IBatchDataManager pBatchManager)
        {
            _revuContextModel = pRevuContextModel;
            _batchManager = pBatchManager;
        }

        private IEnumerable<IAnnotationModel> Items
        {
            get
            {
                return (IEnumerable<IAnnotationModel>)_revuContextModel?.ActiveDocumentContextModel?.ActiveAnnotations
                    ?? Enumerable.Empty<IAnnotationModel>();
            }
        }

        private IEnumerable<ITextStyleModel> Styles
        {
            get { return Items.OfType<ITextStyleable>().Select(x => x.TextStyle).Where(x => x != null); }
        }

        private IEnumerable<ITextStyleExtendedModel> ExtendedStyles
        {
            get { return Items.OfType<ITextStyleableExtended>().Select(x => x.TextStyleExtended).Where(x => x != null); }
        }

        /// <summary>
        /// Gets whether any active markup's text style can be edited.
        /// </summary>
        public bool IsEditable
        {
            get { return Styles.Any(x => x.IsEditable); }
        }

        public IFontItem FontItem
        {
            get { return Common(Styles, x => x.FontItem); }
            set
            {
                if (value != null)
                    Apply(Styles, x => x.FontItem = value);
            }
        }

        public float? Size
        {
            get { return Common(Styles, x => x.Size); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.Size = value);
            }
        }

        public BBColor? Color
        {
            get { return Common(Styles, x => x.Color); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.Color = value);
            }
        }

        public bool? IsBold
        {
            get { return Common(Styles, x => x.IsBold); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsBold = value);
            }
        }

        public bool? IsItalic
        {
            get { return Common(Styles, x => x.IsItalic); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsItalic = value);
            }
        }

        public bool? IsStrikeThrough
        {
            get { return Common(Styles, x => x.IsStrikeThrough); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsStrikeThrough = value);
            }
        }

        public bool? IsUnderline
        {
            get { return Common(Styles, x => x.IsUnderline); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsUnderline = value);
            }
        }

        public bool? IsSubscript
        {
            get { return Common(Styles, x => x.IsSubscript); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsSubscript = value);
            }
        }

        public bool? IsSuperScript
        {
            get { return Common(Styles, x => x.IsSuperScript); }
            set
            {
                if (value.HasValue)
                    Apply(Styles, x => x.IsSuperScript = value);
            }
        }

        public float? Margin
        {
            get { return Common(ExtendedStyles, x => x.Margin); }
            set
            {
                if (value.HasValue)
                    Apply(ExtendedStyles, x => x.Margin = value);
            }
        }

        public float? LineHeight
        {
            get { return Common(ExtendedStyles, x => x.LineHeight); }
            set
            {
                if (value.HasValue)
                    Apply(ExtendedStyles, x => x.LineHeight = value);
            }
        }

        public HorizontalAlignmentEnum? Justification
        {
            get { return Common(ExtendedStyles, x => x.Justification); }
            set
            {
                if (value.HasValue)
                    Apply(ExtendedStyles, x => x.Justification = value);
            }
        }

        public VerticalAlignmentEnum? VerticalAlignment
        {
            get { return Common(ExtendedStyles, x => x.VerticalAlignment); }
            set
            {
                if (value.HasValue)
                    Apply(ExtendedStyles, x => x.VerticalAlignment = value);
            }
        }

        private static TValue Common<TStyle, TValue>(IEnumerable<TStyle> pStyles, Func<TStyle, TValue> pGet)
        {
            var values = pStyles.Select(pGet).ToList();
            if (values.Count == 0)
                return default(TValue);
            var first = values[0];
            return values.All(x => Equals(x, first)) ? first : default(TValue);
        }

        private void Apply<TStyle>(IEnumerable<TStyle> pStyles, Action<TStyle> pSet, [System.Runtime.CompilerServices.CallerMemberName] string pPropertyName = null)
            where TStyle : ITextStyleModel
        {
            var styles = pStyles.Where(x => x.IsEditable).ToList();
            if (styles.Count == 0)
                return;
            var document = _revuContextModel?.ActiveDocumentContextModel?.DocumentModel;
            var inBatch = document != null && _batchManager != null;
            if (inBatch)
                _batchManager.Begin(document, pPropertyName);
            try
            {
                foreach (var style in styles)
                    pSet(style);
            }
            finally
            {
                if (inBatch)
                    _batchManager.End(document);
            }
            NotifyPropertyChanged(pPropertyName);
        }
    }
}
