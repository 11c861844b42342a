/*
 * Carries input text to validation handlers, which can set the inherited Cancel flag to answer the
 * raiser.
 */
namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
  public class ValidateInputEventArgs : System.ComponentModel.CancelEventArgs
  {
    private readonly string inputText;

    public ValidateInputEventArgs(string pInputText)
    {
      inputText = pInputText;
    }

    public string InputText
    {
      get
      {
        return inputText;
      }
    }
  }
}
