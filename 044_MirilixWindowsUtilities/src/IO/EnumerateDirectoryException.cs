namespace Mirilix.Windows.Utilities.IO
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The attribute and the serialization constructor must stay together.
    /// </summary>
    [Serializable]
    public class EnumerateDirectoryException : Exception
    {
        //
        // For guidelines regarding the creation of new exception types, see
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpgenref/html/cpconerrorraising.asp
        // and
        //    http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dncscol/html/csharp07192001.asp
        //

        public EnumerateDirectoryException()
        {
        }

        public EnumerateDirectoryException(string pMessage) : base(pMessage)
        {
        }

        /// <summary>
        /// pInner becomes InnerException, which keeps the original cause.
        /// </summary>
        public EnumerateDirectoryException(string pMessage, Exception pInner) : base(pMessage, pInner)
        {
        }

        /// <summary>
        /// Deserialization calls this constructor to rebuild the exception from pInfo, so removing
        /// it makes deserialization fail.
        /// </summary>
        protected EnumerateDirectoryException(SerializationInfo pInfo, StreamingContext pContext) : base(pInfo, pContext)
        {
        }
        
        // constructor is needed for serialization when exception propagates from a remoting server to the client.  
    }
}
