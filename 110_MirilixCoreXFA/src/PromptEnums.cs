/*
 * PromptResult starts at 1, so default(PromptResult) is 0 and names no member; PromptButtonId and
 * PromptIconId start at 0.
 */
namespace Mirilix.Core.XFA
{
    public enum PromptResult
    {
        OK = 1,
        Cancel = 2,
        No = 3,
        Yes = 4
    }

    public enum PromptButtonId
    {
        OK = 0,
        OKCancel,
        YesNo,
        YesNoCancel
    }
    public enum PromptIconId
    {
        Error = 0,
        Warning,
        Question,
        Exclamation,
        StatusError,
    }
}
