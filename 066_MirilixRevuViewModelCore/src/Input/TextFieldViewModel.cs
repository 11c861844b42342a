/*
 * Keeps a text field's string, typed value and validation state in step both ways. Setting Text
 * parses and validates it, and copies the result into Value only when both succeed; setting Value,
 * Formatter or Validator rewrites Text from Value and revalidates. A shared Transaction guard
 * keeps the nested property sets from bouncing back. Each change raises PropertyChanged, then its
 * own change event, then runs the update.
 */
using Mirilix.Revu.ViewModel.Core.EventArgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class TextFieldViewModel<T> : ITextFieldViewModel<T>, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by both update paths; each path returns early while it is running, so a Value set
        /// does not reformat Text mid-parse.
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
                throw new ArgumentNullException("pFormatter");
            }

            if (pValidator == null)
            {
                throw new ArgumentNullException("pValidator");
            }

            this._update = new Transaction();
            this._formatter = pFormatter;
            this._validator = pValidator;
            this.DefaultValue = pDefaultValue;
            // The fields are set directly, so construction raises no events and runs neither
            // update path.
            this._value = this.DefaultValue;
            this._text = this.Formatter.Format(this._value);
            // The default value is validated too: a default of 0 with Int32Validator(1, 10) starts
            // the field invalid, with its range error already set.
            this._isValid = this.Validator.TryValidate(this._value, out this._error);
        }

        public T DefaultValue { get; }

        public IFormatter<T> Formatter
        {
            get { return this._formatter; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Only a different instance counts as a change; assigning the same formatter again
                // raises nothing and does not reformat.
                if (object.ReferenceEquals(this._formatter, value) == false)
                {
                    this._formatter = value;
                    this.RaisePropertyChanged("Formatter");
                    this.OnFormatterChanged();
                }
            }
        }

        public IValidator<T> Validator
        {
            get { return this._validator; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (object.ReferenceEquals(this._validator, value) == false)
                {
                    this._validator = value;
                    this.RaisePropertyChanged("Validator");
                    this.OnValidatorChanged();
                }
            }
        }

        public string Text
        {
            get { return this._text; }
            set
            {
                if (this._text != value)
                {
                    var oldText = this._text;
                    this._text = value;
                    this.RaisePropertyChanged("Text");
                    this.OnTextChanged(oldText, this._text);
                }
            }
        }

        public T Value
        {
            get { return this._value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this._value, value) == false)
                {
                    var oldValue = this._value;
                    this._value = value;
                    this.RaisePropertyChanged("Value");
                    this.OnValueChanged(oldValue, this._value);
                }
            }
        }

        public bool IsValid
        {
            get { return this._isValid; }
            protected set
            {
                if (this._isValid != value)
                {
                    this._isValid = value;
                    this.RaisePropertyChanged("IsValid");
                    this.OnIsValidChanged();
                }
            }
        }

        public string Error
        {
            get { return this._error; }
            protected set
            {
                if (this._error != value)
                {
                    this._error = value;
                    this.RaisePropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Empty virtual hooks for the start, pending end and end of an edit; the base class does
        /// nothing with them.
        /// </summary>
        public virtual void OnEditBegan()
        {
        }

        public virtual void OnEditEnding(CancelEventArgs e)
        {
        }

        public virtual void OnEditEnded()
        {
        }

        /// <summary>
        /// Forces Text back to the formatted Value, for example replacing unparsable typed text
        /// with the text of the last accepted value; does nothing if called during an update.
        /// </summary>
        public void FormatText()
        {
            this.UpdateFromValue();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<ValueChangedEventArgs<string>> TextChanged;
        public event EventHandler<ValueChangedEventArgs<T>> ValueChanged;
        public event EventHandler IsValidChanged;
        public event EventHandler FormatterChanged;
        public event EventHandler ValidatorChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseTextChanged(string pOldText, string pCurrentText)
        {
            this.TextChanged?.Invoke(this, new ValueChangedEventArgs<string>(pOldText, pCurrentText));
        }

        protected void RaiseValueChanged(T pOldValue, T pCurrentValue)
        {
            this.ValueChanged?.Invoke(this, new ValueChangedEventArgs<T>(pOldValue, pCurrentValue));
        }

        protected void RaiseIsValidChanged()
        {
            this.IsValidChanged?.Invoke(this, System.EventArgs.Empty);
        }

        protected void RaiseFormatterChanged()
        {
            this.FormatterChanged?.Invoke(this, System.EventArgs.Empty);
        }

        protected void RaiseValidatorChanged()
        {
            this.ValidatorChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// TextChanged fires before parsing, so its handlers still see the previous Value, Error
        /// and IsValid.
        /// </summary>
        protected virtual void OnTextChanged(string pOldText, string pCurrentText)
        {
            this.RaiseTextChanged(pOldText, pCurrentText);
            this.UpdateFromText();
        }

        /// <summary>
        /// ValueChanged fires before Text is reformatted, so its handlers see the new Value next to
        /// the old Text.
        /// </summary>
        protected virtual void OnValueChanged(T pOldValue, T pCurrentValue)
        {
            this.RaiseValueChanged(pOldValue, pCurrentValue);
            this.UpdateFromValue();
        }

        protected virtual void OnIsValidChanged()
        {
            this.RaiseIsValidChanged();
        }

        protected virtual void OnFormatterChanged()
        {
            this.RaiseFormatterChanged();
            this.UpdateFromValue();
        }

        /// <summary>
        /// Revalidates Value and rewrites Text from it rather than reparsing the current text, so
        /// text that failed to parse is replaced.
        /// </summary>
        protected virtual void OnValidatorChanged()
        {
            this.RaiseValidatorChanged();
            this.UpdateFromValue();
        }

        protected virtual void UpdateFromText()
        {
            // Reached from UpdateFromValue's own Text set; returning here is required, because
            // Transaction.Start would throw.
            if (this._update.IsRunning)
            {
                return;
            }

            using (this._update.Start())
            {
                T value;
                string error;

                // The && stops at a failed parse, so error keeps the parse message; after a good
                // parse the validator overwrites it, and it ends null on success.
                bool isValid = this.Formatter.TryParse(this.Text, out value, out error) 
                               && this.Validator.TryValidate(value, out error);

                // Example, for an integer field validated to 1..10: "12" parses but fails, so
                // Value keeps its last accepted number; "05" sets Value to 5, and the nested
                // reformat is skipped, so the typed text stays as it is.
                if (isValid)
                {
                    this.Value = value;
                }

                this.Error = error;
                this.IsValid = isValid;
            }
        }

        protected void UpdateFromValue()
        {
            if (this._update.IsRunning)
            {
                return;
            }

            using (this._update.Start())
            {
                // This Text set raises the Text events, but its UpdateFromText returns at the
                // guard, so the formatted text is never reparsed.
                this.Text = this.Formatter.Format(this.Value);

                string error;
                bool isValid = this.Validator.TryValidate(this.Value, out error);
                this.Error = error;
                this.IsValid = isValid;
            }
        }
    }
}
