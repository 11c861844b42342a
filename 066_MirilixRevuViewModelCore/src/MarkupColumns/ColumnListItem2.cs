/*
 * Represents one row of a column list. A row is either a built-in column with its own stored key
 * and text, or a custom column whose key, name and numbered type label are read from the wrapped
 * ICustomColumn on each get. The Visible, DisplayWarningImage and ToolTipText setters raise a
 * property-change notification only when the value actually changes.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns
{
    public class ColumnListItem2 : WeakPropertyChangedNotifier, IColumnItem
    {
        private readonly string _key;
        private bool _visible;
        private string _text;

        /// <summary>
        /// Built-in form: CustomColumn stays null, which is fine because every getter that reads it
        /// first checks BuiltIn. Setting Visible through the property raises a change when pVisible
        /// is true, since the field starts out false.
        /// </summary>
        public ColumnListItem2(string pText, string pKey, bool pVisible)
        {
            _text = pText;
            _key = pKey;
            
            BuiltIn = true;
            Visible = pVisible;
        }

        /// <summary>
        /// Custom form: _key and _text stay null and are never read, because Key and Text defer to
        /// CustomColumn whenever BuiltIn is false.
        /// </summary>
        public ColumnListItem2(ICustomColumn pCustomColumn, bool pVisible)
        {
            CustomColumn = pCustomColumn;

            BuiltIn = false;
            Visible = pVisible;
        }

        public ICustomColumn CustomColumn { get; }

        public string Key
        {
            get
            {
                if (BuiltIn)
                {
                    return _key;
                }
                else
                {
                    return CustomColumn.Key;
                }
            }
        }

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }

        public string Text
        {
            get
            {
                if (BuiltIn)
                {
                    return _text;
                }
                else
                {
                    return CustomColumn.Name;
                }
            }
        }

        public bool BuiltIn { get; }

        public string DisplayType
        {
            get
            {
                if (BuiltIn)
                {
                    return CoreLoc.Translated.StrBuiltIn;
                }
                else
                {
					// DisplayIndex is zero-based, so the label is one-based: index 0 shows as "#1"
					// and index 4 as "#5".
					return CoreLoc.Translated.StrCustomColumn + " #" + (CustomColumn.DisplayIndex + 1).ToString();
                }
            }
        }

        private bool _displayWarningImage;
        private string _toolTipText;
        public bool DisplayWarningImage
        {
            get => _displayWarningImage;
            set
            {
                if (_displayWarningImage != value)
                {
                    _displayWarningImage = value;
                    RaisePropertyChanged(nameof(DisplayWarningImage));
                }
            }
        }

        public string ToolTipText
        {
            get => _toolTipText;
            set
            {
                if (_toolTipText != value)
                {
                    _toolTipText = value;
                    RaisePropertyChanged(nameof(ToolTipText));
                }
            }
        }

        public string WarningImage
        {
            get
            {
                // Every item returns the same constant here, whatever DisplayWarningImage holds.
                return CoreLoc.Const.StrStudioBadgeRogueImage;
            }
        }
    }
}
