/*
 * Supplies Windows implementations for the synchronous timer and stopwatch interfaces.
 */
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.Dependencies
{
    public class TimeFactory : ITimeFactory
    {
        public ISynchronousTimer CreateSynchronousTimer() => new WinSynchronousTimer();

        public IStopwatch CreateStopwatch() => new WinStopwatch();
    }
}
