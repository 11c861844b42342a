/*
 * Carries input text to check, with the Cancel flag inherited from CancelEventArgs for handlers to
 * set.
 */
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio
{
	public class ValidateInputEventArgs : CancelEventArgs
	{
		private readonly string _InputText;
		public ValidateInputEventArgs(string pInputText)
		{
			_InputText = pInputText;
		}

		public string InputText
		{
			get { return _InputText; }
		}
	}
}
