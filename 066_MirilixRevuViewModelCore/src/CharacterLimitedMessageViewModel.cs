/*
 * Tracks message text against an optional character limit and keeps a localized remaining-count
 * string and an over-limit flag current as RawText changes. A null limit turns limiting off and
 * leaves the count string empty. A zero or negative limit is rejected in the constructor.
 */
using System;

using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
    public class CharacterLimitedMessageViewModel : ViewModel
    {
        bool _isOverLimit;
        string _rawText;
        string _characterCountString;
        readonly int? _characterLimit;

        public CharacterLimitedMessageViewModel(int? pCharacterLimit, string pWatermarkNote = "", bool pIsInitiallyFocused = false)
        {
            // A lifted comparison with null is false, so a null limit passes and only values of
            // zero or less throw.
            if(pCharacterLimit <= 0)
            {
                throw new ArgumentException($"{nameof(pCharacterLimit)} must be greater than zero (or null to disable limiting).");
            }

            _rawText = string.Empty;
            _characterCountString = string.Empty;
            _characterLimit = pCharacterLimit;
            IsCharacterLimiting = _characterLimit.HasValue;
            WatermarkNote = pWatermarkNote;
            IsInitiallyFocused = pIsInitiallyFocused;

            // Fills the count string right away; for example, a limit of 200 with empty text
            // formats a remaining count of 200 against 200.
            UpdateCharacterCount();
        }

        #region Properties
        public bool IsCharacterLimiting { get; }

        public string WatermarkNote { get; }

        public bool IsInitiallyFocused { get; }

        /// <summary>Indicates whether the text is over than limit.</summary>
        public bool IsOverLimit
        {
            get
            {
                return _isOverLimit;
            }
            private set
            {
                if(value != _isOverLimit)
                {
                    _isOverLimit = value;
                    RaisePropertyChanged("IsOverLimit");
                }
            }
        }

        /// <summary>Raw text, get or set.</summary>
        public string RawText
        {
            get
            {
                return _rawText;
            }
            set
            {
                if(value != _rawText)
                {
                    _rawText = value;
                    RaisePropertyChanged("RawText");

                    // Without a limit the count string stays empty, so there is nothing to
                    // recompute.
                    if(IsCharacterLimiting)
                    {
                        UpdateCharacterCount();
                    }
                }
            }
        }

        /// <summary>How many character are left.</summary>
        public string CharacterCountString
        {
            get
            {
                return _characterCountString;
            }
            private set
            {
                if(value != _characterCountString)
                {
                    _characterCountString = value;
                    RaisePropertyChanged("CharacterCountString");
                }
            }
        }
        #endregion

        private void UpdateCharacterCount()
        {
            if(!_characterLimit.HasValue)
            {
                CharacterCountString = string.Empty;
                return;
            }

            // For a limit of 10 and 12 characters of text, the difference is -2, which sets
            // IsOverLimit and is formatted as a negative remaining count.
            var difference = _characterLimit - RawText.Length;

            IsOverLimit = difference < 0;

            CharacterCountString = string.Format(CoreLoc.Translated.StrXofYCharactersRemaining, difference, _characterLimit);
        }
    }
}
