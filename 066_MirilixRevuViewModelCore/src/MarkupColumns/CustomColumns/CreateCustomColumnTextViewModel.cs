/*
 * Edits the two settings of a text custom column, a default value and a multiline flag, and builds
 * a CustomColumnText from them. Switching to single line strips line breaks from the default
 * value. Singleline mirrors the flag for binding. IsValidData accepts every state.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class CreateCustomColumnTextViewModel : ViewModel, ICustomColumnViewModel
    {
        private string _defaultValue;
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    RaisePropertyChanged("DefaultValue");
                }
            }
        }

        private bool _multiline;
        public bool Multiline
        {
            get { return _multiline; }
            set
            {
                if (_multiline != value)
                {
                    _multiline = value;
                    // Only whole Environment.NewLine sequences are removed. Where NewLine is
                    // "\r\n", "a\r\nb" becomes "ab", but a lone "\n" stays.
                    if (!_multiline)
                        DefaultValue = DefaultValue.Replace(Environment.NewLine, "");

                    RaisePropertyChanged("Multiline");
                    // Singleline has no backing field, so its change is announced together with
                    // Multiline.
                    RaisePropertyChanged("Singleline");
                }
            }
        }

        public bool Singleline => !_multiline;

        #region Constructors
        public CreateCustomColumnTextViewModel()
        {
            DefaultValue = "";
            Multiline = false;
        }

        /// <summary>
        /// DefaultValue is set before Multiline. For a single-line column the flag already equals
        /// its false default, so the setter does nothing and no stripping runs on the loaded value.
        /// </summary>
        public CreateCustomColumnTextViewModel(CustomColumnText pColumn)
        {
            DefaultValue = pColumn.DefaultValue;
            Multiline = pColumn.Multiline;
        }
        #endregion

        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = default(ColumnLoadStatus), int pOriginalIndex = -1)
        {
            return new CustomColumnText(pName, pDisplayOrder, pLoadStatus, pOriginalIndex, DefaultValue, Multiline);
        }

        public bool IsValidData()
        {
            return true;
        }

        public override string ToString()
        {
            return CoreLoc.Translated.StrText;
        }
    }
}
