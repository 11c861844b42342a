using System;
using Mirilix.Core.Logger;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.InAppUpdate
{
    public static partial class RetryHelper
    {
        /// <summary>
        /// Runs the operation up to <paramref name="times"/> times while it throws <typeparamref name="TException"/>,
        /// waiting baseDelay seconds before the second try and twice as long before each later one; the last
        /// failure is rethrown.
        /// </summary>
        public static async Task RetryOnExceptionAsync<TException>(int times, int baseDelay, Func<Task> operation, ILogger logger = null)
            where TException : Exception
        {
            if (times <= 0)
                throw new ArgumentOutOfRangeException(nameof(times));

            int attempts = 0;
            while (true)
            {
                try
                {
                    attempts++;
                    await operation();
                    return;
                }
                catch (TException exc) when (attempts < times)
                {
                    logger?.Err(nameof(RetryOnExceptionAsync), "attempt " + attempts + " of " + times + " failed", exc);
                    await Task.Delay(TimeSpan.FromSeconds(baseDelay * Math.Pow(2, attempts - 1)));
                }
            }
        }
    }
}
