namespace Mirilix.Revu.ViewModel.Core.Input
{
    /// <summary>
    /// A text field that never keeps invalid text and snaps back to the last valid text.
    /// </summary>
    public class BlockingTextFieldViewModel<T> : TextFieldViewModel<T>
    {
        public BlockingTextFieldViewModel(IFormatter<T> pFormatter,
                                          IValidator<T> pValidator, T pDefaultValue = default)
                                          : base(pFormatter, pValidator, pDefaultValue)
        {
        }

        // On text change, the text is validated and parsed into a valid value.
        // If the parsing succeeds, the value setter updates the text, ensuring that 
        // the text shown to the user is properly formatted. Otherwise, the last valid
        // text is shown to the user.
        protected override void OnTextChanged(string pOldText, string pCurrentText)
        {
            RaiseTextChanged(pOldText, pCurrentText);
            UpdateFromText(pOldText);
        }

        private void UpdateFromText(string pOldText)
        {
            // Setting Value or Text below raises text changes again; this guard stops that
            // re-entry.
            if (_update.IsRunning)
            {
                return;
            }

            using (_update.Start())
            {
                if (Formatter.TryParse(Text, out T parsedValue, out string error) && 
                    Validator.TryValidate(parsedValue, out error))
                {
                    Value = parsedValue;
                    IsValid = true;
                    Error = null;
                }
                else
                {
                    // Reverting the text leaves Value, IsValid and Error as they were.
                    Text = pOldText;
                }
            }
        }
    }
}
