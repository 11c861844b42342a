using Mirilix.Utilities.GUI;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    /// <summary>
    /// Search textbox to be used when searching should be done through a borderless edit control.
    /// </summary>
    public partial class BBTextBox
    {
        /// <summary>
        /// Text box to be used when text box is being used for searching
        /// </summary>
        public class Search : BBTextBox
        {
            /// <summary>
            /// This runs during base construction, so it cannot depend on fields this class sets in
            /// its own constructor.
            /// </summary>
            protected override System.Windows.Forms.TextBox BuildTextBox() // MUST be called before initilzeing all of the components
            {
                return new TextBoxSearch();
            }
        }
    }
}
