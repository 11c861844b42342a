namespace Mirilix.Core.Utilities.GUI;

public delegate void ProgressCallbackHandler();
public delegate void ProgressCallbackDelegate(ProgressCallbackHandler pHandler);

/// <summary>
/// Call Begin with the range, then StepTo for absolute positions or Increment for deltas, and End
/// when finished.
/// </summary>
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
