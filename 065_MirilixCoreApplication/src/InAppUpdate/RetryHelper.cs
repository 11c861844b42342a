/*
 * Retries on any exception by forwarding to the generic RetryOnExceptionAsync with Exception as
 * the type argument.
 */
using System;
using Mirilix.Core.Logger;
using System.Threading.Tasks;

namespace Mirilix.Core.Application.InAppUpdate
{
    public static partial class RetryHelper
    {
        public static async Task RetryOnExceptionAsync(int times, int baseDelay, Func<Task> operation, ILogger logger = null) =>
            await RetryOnExceptionAsync<Exception>(times, baseDelay, operation, logger);
    }
}
