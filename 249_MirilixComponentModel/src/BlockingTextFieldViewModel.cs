/*
 * Variant of the text field view model that refuses invalid edits. A text change that fails
 * parsing or validation is undone by writing the previous text back, so Value, IsValid and Error
 * keep describing the last accepted text.
 */
namespace Mirilix.ComponentModel
{
    public class BlockingTextFieldViewModel<T> : TextFieldViewModel<T>
    {
        public BlockingTextFieldViewModel(IFormatter<T> pFormatter, IValidator<T> pValidator, T pDefaultValue = default(T))
            : base(pFormatter, pValidator, pDefaultValue) { }

        protected override void OnTextChanged(string pOldText, string pCurrentText)
        {
            RaiseTextChanged(pOldText, pCurrentText);
            UpdateFromText(pOldText);
        }

        private void UpdateFromText(string pOldText)
        {
            if (_update.IsRunning)
            {
                return;
            }

            using (_update.Start())
            {
                T value;
                string error;

                // On failure the else branch writes the old text back. That re-entry into
                // OnTextChanged is ignored because the transaction is still running.
                if (Formatter.TryParse(Text, out value, out error) && Validator.TryValidate(value, out error))
                {
                    Value = value;
                    IsValid = true;
                    Error = null;
                }
                else
                {
                    // revert to previous text
                    Text = pOldText;
                }
            }
        }
    }
}
