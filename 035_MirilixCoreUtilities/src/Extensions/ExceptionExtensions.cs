using System;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="Exception"/>
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Checks if the current exception or its inner exceptions are of a certain type.
        /// </summary>
        /// <typeparam name="T">The exception type to Check for</typeparam>
        /// <param name="exception">The current exception.</param>
        public static bool Contains<T>(this Exception exception) where T : Exception
        {
            do
            {
                if (exception is T)
                {
                    return true;
                }

                exception = exception.InnerException;
            } while (exception != null);

            return false;
        }

        /// <summary>
        /// Searches the current exception and inner exceptions
        /// </summary>
        /// <typeparam name="T">The exception type to Get</typeparam>
        /// <param name="exception">The current exception.</param>
        public static T GetInnerException<T>(this Exception exception) where T : Exception
        {
            while (exception != null)
            {
                var ret = exception as T;

                if (ret != null)
                {
                    return ret;
                }

                exception = exception.InnerException;
            }

            return null;
        }
    }
}
