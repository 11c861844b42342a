/*
 * Defines a progress sink: Begin takes an integer range, while StepTo and Increment take doubles,
 * and DoInvoke receives a parameterless handler delegate to run.
 */
namespace Mirilix.Core.Utilities.GUI
{
	public delegate void ProgressCallbackDelegate(ProgressCallbackHandler pHandler);
	public delegate void ProgressCallbackHandler();

	public interface IProgressCallback
	{
		void Begin(int minimum, int maximum);
		void SetText(System.String text);
		void StepTo(double val);
		void Increment(double val);
		bool IsAborting { get; }
		int Result { get; set; }
		void End();
		void DoInvoke(ProgressCallbackHandler pHandler);
	}
}
