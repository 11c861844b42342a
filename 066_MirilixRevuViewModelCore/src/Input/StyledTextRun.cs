/*
 * An immutable piece of text paired with a display color; a styled line is a list of these runs.
 */
namespace Mirilix.Revu.ViewModel.Core.Input
{
    public class StyledTextRun
    {
        public StyledTextRun(string pText, TextColorEnum pTextColor = TextColorEnum.Default)
        {
            this.Text = pText;
            this.TextColor = pTextColor;
        }

        public string Text { get; }
        public TextColorEnum TextColor { get; }
    }
}
