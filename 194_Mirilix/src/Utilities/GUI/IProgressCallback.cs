/*
 * Declares a progress-reporting contract over a minimum-to-maximum range, with text, stepping, an
 * abort flag and a settable result; ProgressCallbackDelegate and DoInvoke both take a
 * ProgressCallbackHandler.
 */
namespace Mirilix.Utilities.GUI
{
	public delegate void ProgressCallbackHandler();
	public delegate void ProgressCallbackDelegate(ProgressCallbackHandler pHandler);

	public interface IProgressCallback
	{
		void Begin(int minimum, int maximum);
		void SetText(string text);
		void StepTo(double val);
		void Increment(double val);
		bool IsAborting { get; }
		int Result { get; set; }
		void End();
		void DoInvoke(ProgressCallbackHandler pHandler);
	}
}
