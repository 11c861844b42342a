using System;

namespace Mirilix.MIP
{
    /// <summary>
    /// A protected (MIP) document could not be processed: its protection could not be read or removed. The
    /// message says why and is shown to the user.
    /// </summary>
    public class MipProcessingException : Exception
    {
        public MipProcessingException(string pMessage, Exception pInnerException = null)
            : base(pMessage, pInnerException)
        {
        }
    }
}
