/*
 * Exception for a lost studio connection, optionally wrapping the failure that caused it.
 */
using System;
namespace Mirilix.Studio.API.Client
{
    public class StudioUnreachableException : Exception
    {
        private const string MESSAGE = "Connection to studio has been lost.";

        /// <summary>
        /// Passes nothing to the base, so Message is the runtime's default text rather than
        /// MESSAGE.
        /// </summary>
        public StudioUnreachableException()
        {
        }

        /// <summary>
        /// Pairs the fixed MESSAGE with the caught cause.
        /// </summary>
        public StudioUnreachableException(Exception innerException)
        : base(Mirilix.Studio.API.Client.StudioUnreachableException.MESSAGE, innerException)
        {
        }
    }
}
