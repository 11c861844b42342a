namespace Mirilix.Core.Utilities.Dependencies;

/// <summary>
/// Timers and stopwatches are obtained here instead of constructed directly, so implementations can
/// be replaced.
/// </summary>
public interface ITimeFactory
{
    ISynchronousTimer CreateSynchronousTimer();
    IStopwatch CreateStopwatch();
}
