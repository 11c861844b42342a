using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Thrown when a stored markup's blob cannot be read to find its icon type.
    /// </summary>
    public class CantParseMarkupException : Exception
    {
        public CantParseMarkupException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
