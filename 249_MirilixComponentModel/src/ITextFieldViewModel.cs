/*
 * Defines a view model for a text field that holds raw text and a typed value, reports validity
 * and an error, and raises events when text, value or validity change.
 */
using System;
using System.ComponentModel;

namespace Mirilix.ComponentModel
{
    public interface ITextFieldViewModel<T> : INotifyPropertyChanged
    {
        string Text { get; set; }
        T Value { get; set; }
        T DefaultValue { get; }

        bool IsValid { get; }

#pragma warning disable CA1716 // Identifiers should not match keywords
        string Error { get; }
#pragma warning restore CA1716 // Identifiers should not match keywords

        IValidator<T> Validator { get; }

        IFormatter<T> Formatter { get; }

        event EventHandler<ValueChangedEventArgs<string>> TextChanged;
        event EventHandler<ValueChangedEventArgs<T>> ValueChanged;
        event EventHandler IsValidChanged;

        /// <summary>
        /// Edit lifecycle hooks called in order: began, ending, ended.
        /// </summary>
        void OnEditBegan();


        /// <summary>
        /// Setting Cancel on e can veto ending the edit.
        /// </summary>
        void OnEditEnding(CancelEventArgs e);

        void OnEditEnded();

        void FormatText();
    }
}
