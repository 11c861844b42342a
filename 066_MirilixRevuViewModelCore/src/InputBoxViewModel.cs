namespace Mirilix.Revu.ViewModel.Core
{
    /// <summary>
    /// A simple prompt dialog. The title, statement and prompt are fixed when it is built, and only
    /// the response can change.
    /// </summary>
    public class InputBoxViewModel : WindowViewModel
    {
        public InputBoxViewModel(string pTitle = null, string pStatement = null, string pPrompt = null, bool displayCancelButton = false)
        {
            Title = pTitle;
            Statement = pStatement;
            Prompt = pPrompt;
            DisplayCancelButton = displayCancelButton;
        }

        #region Properties
        /// <summary>
        /// Title that appears at the top of the window.
        /// </summary>
        public override string Title { get; }

        /// <summary>
        /// Statement that appears directly below the Title.
        /// </summary>
        public string Statement { get; }

        /// <summary>
        /// The actual prompt that a user would respond to.
        /// </summary>
        public string Prompt { get; }

        /// <summary>
        /// Whether the window offers a Cancel button beside OK.
        /// </summary>
        public bool DisplayCancelButton { get; }

        private string _value;
        /// <summary>
        /// The response entered by a user
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Raises a change notice only on a real change, so setting the same response again
                // stays quiet.
                if(_value != value)
                {
                    _value = value;
                    RaisePropertyChanged("Value");
                }
            }
        }
        #endregion
    }
}
