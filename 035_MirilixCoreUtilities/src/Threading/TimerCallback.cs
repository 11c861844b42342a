/*
 * These are two parameterless callback delegates: one returns an awaitable Task, the other is
 * synchronous.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
    public delegate Task AsyncTimerCallback();
    public delegate void TimerCallback();
}
