/*
 * Keeps a text string and a typed value in step for an editable field. Edits to Text are parsed by
 * the formatter and checked by the validator before they update Value. Changes to Value, the
 * formatter or the validator reformat Text and revalidate. Setters store the field and raise
 * PropertyChanged; all but Error then call a virtual hook that raises the matching event and
 * starts the update. The shared Transaction lets only one update run, so the property writes made
 * by an update do not bounce back into the opposite one.
 */
using Mirilix.ComponentModel.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Mirilix.ComponentModel
{
    public class TextFieldViewModel<T> : ITextFieldViewModel<T>
    {
        /// <summary>
        /// Guards both update methods against re-entry. It is protected so that subclasses can run
        /// their own updates under it.
        /// </summary>
        protected readonly Transaction _update;
        private string _text;
        private T _value;
        private bool _isValid;
        private string _error;
        private IFormatter<T> _formatter;
        private IValidator<T> _validator;

        public TextFieldViewModel(IFormatter<T> pFormatter, IValidator<T> pValidator, T pDefaultValue = default(T))
        {
            if (pFormatter == null)
            {
                throw new ArgumentNullException(nameof(pFormatter));
            }
            if (pValidator == null)
            {
                throw new ArgumentNullException(nameof(pValidator));
            }

            _update = new Transaction();
            _formatter = pFormatter;
            _validator = pValidator;

            // Fields are set directly, so construction raises no events. The default value is
            // formatted into Text and validated, and it may start out invalid.
            DefaultValue = pDefaultValue;
            _value = DefaultValue;
            _text = Formatter.Format(_value);
            _isValid = Validator.TryValidate(_value, out _error);
        }

        public T DefaultValue { get; }

        public IFormatter<T> Formatter
        {
            get { return _formatter; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // Only a different instance counts as a change. Assigning one reformats Text from
                // the current Value, replacing any text that did not parse.
                if (!ReferenceEquals(_formatter, value))
                {
                    _formatter = value;
                    RaisePropertyChanged();
                    OnFormatterChanged();
                }
            }
        }

        public IValidator<T> Validator
        {
            get { return _validator; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                // As with the formatter, a new instance revalidates the current Value and rewrites
                // Text from it.
                if (!ReferenceEquals(_validator, value))
                {
                    _validator = value;
                    RaisePropertyChanged();
                    OnValidatorChanged();
                }
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    var previous = _text;
                    // The field is written before any event, so handlers reading Text see the new
                    // text, while previous carries the old text.
                    _text = value;
                    RaisePropertyChanged();
                    OnTextChanged(previous, _text);
                }
            }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    var previous = _value;
                    _value = value;
                    RaisePropertyChanged();
                    OnValueChanged(previous, _value);
                }
            }
        }

        public bool IsValid
        {
            get { return _isValid; }
            protected set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged();
                    OnIsValidChanged();
                }
            }
        }

        public string Error
        {
            get { return _error; }
            protected set
            {
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Empty hooks for the edit lifecycle, left for subclasses to override.
        /// </summary>
        public virtual void OnEditBegan() { }
        public virtual void OnEditEnding(CancelEventArgs e) { }
        public virtual void OnEditEnded() { }

        /// <summary>
        /// Rewrites Text from the current Value. After "007" is typed into an int field, Value
        /// becomes 7 but Text stays "007", because the update was already running; this call turns
        /// the text into "7".
        /// </summary>
        public void FormatText()
        {
            UpdateFromValue();
        }

        #region View Model Events

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ValueChangedEventArgs<string>> TextChanged;
        public event EventHandler<ValueChangedEventArgs<T>> ValueChanged;
        public event EventHandler IsValidChanged;
        public event EventHandler FormatterChanged;
        public event EventHandler ValidatorChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseTextChanged(string pOldText, string pCurrentText)
        {
            TextChanged?.Invoke(this, new ValueChangedEventArgs<string>(pOldText, pCurrentText));
        }

        protected void RaiseValueChanged(T pOldValue, T pCurrentValue)
        {
            ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>(pOldValue, pCurrentValue));
        }

        protected void RaiseIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseFormatterChanged()
        {
            FormatterChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void RaiseValidatorChanged()
        {
            ValidatorChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Callbacks for Property accessors

        /// <summary>
        /// The event goes out before the update, so TextChanged handlers still see the old Value,
        /// IsValid and Error.
        /// </summary>
        protected virtual void OnTextChanged(string pOldText, string pCurrentText)
        {
            RaiseTextChanged(pOldText, pCurrentText);
            UpdateFromText();
        }

        protected virtual void OnValueChanged(T pOldValue, T pCurrentValue)
        {
            RaiseValueChanged(pOldValue, pCurrentValue);
            UpdateFromValue();
        }

        protected virtual void OnIsValidChanged()
        {
            RaiseIsValidChanged();
        }

        protected virtual void OnFormatterChanged()
        {
            RaiseFormatterChanged();
            UpdateFromValue();
        }

        protected virtual void OnValidatorChanged()
        {
            RaiseValidatorChanged();
            UpdateFromValue();
        }

        #endregion

        #region Update Functions

        /// <summary>
        /// The &amp;&amp; skips the validator when parsing fails, so Error holds the message of
        /// whichever step failed. With an Int32Validator for 0 to 10, "12" parses but fails
        /// validation: Value keeps its last valid value, Error gets the range message, and IsValid
        /// becomes false.
        /// </summary>
        protected virtual void UpdateFromText()
        {
            // The early return is required, because starting the transaction again would throw. It
            // is also how the writes made by UpdateFromValue get ignored.
            if (_update.IsRunning)
            {
                return;
            }

            using (_update.Start())
            {
                T value;
                string error;

                var valid = Formatter.TryParse(Text, out value, out error) && Validator.TryValidate(value, out error);

                if (valid)
                {
                    Value = value;
                }
                // Error is written before IsValid, so IsValid handlers see the matching message.
                Error = error;
                IsValid = valid;
            }
        }

        /// <summary>
        /// Writes Text from Value inside the transaction, so the resulting OnTextChanged does not
        /// parse it back. Validation checks Value, not the new text.
        /// </summary>
        protected void UpdateFromValue()
        {
            if (_update.IsRunning)
            {
                return;
            }

            using (_update.Start())
            {
                Text = Formatter.Format(Value);
                string error;
                var valid = Validator.TryValidate(Value, out error);
                Error = error;
                IsValid = valid;
            }
        }

        #endregion
    }
}
