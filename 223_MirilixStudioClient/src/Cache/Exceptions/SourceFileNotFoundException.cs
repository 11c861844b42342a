/*
 * Defines an exception whose messages are built from resource strings, either a fixed message or a
 * template filled with a file path.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using Mirilix.Studio.Client.Properties;


namespace Mirilix.Studio.Client.Cache.Exceptions
{

    [Serializable]
    public class SourceFileNotFoundException : Exception
    {


        public SourceFileNotFoundException()
            : base(Resources.ErrTheSourceFileDoesNotExistInTheCache)
        {
        }

        /// <summary>
        /// The argument is a path, not a message: it fills the template's placeholder, and a null
        /// path formats as empty text.
        /// </summary>
        public SourceFileNotFoundException(String path)
            : base(String.Format(Resources.ErrTheSourceFileXDoesNotExistInTheCache, path))
        {
        }

        [SecuritySafeCritical]
        protected SourceFileNotFoundException
            (SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public SourceFileNotFoundException(String path, Exception innerException)
            : base(String.Format(Resources.ErrTheSourceFileXDoesNotExistInTheCache, path), 
                innerException)
        {
        }

    }


}
