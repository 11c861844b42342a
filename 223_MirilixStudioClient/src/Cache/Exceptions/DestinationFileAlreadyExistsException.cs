/*
 * The messages come from the localized core strings rather than from the caller: either a fixed
 * text or a template with the destination path formatted into it.
 */
using System;
using System.Runtime.Serialization;
using Mirilix.Core.Localization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class DestinationFileAlreadyExistsException : Exception
    {
        public DestinationFileAlreadyExistsException() : base(CoreLoc.Translated.ErrTheDestinationFileAlreadyExistsInTheCache) { }

        /// <summary>
        /// string.Format places the path into the template's placeholder, and a null path formats
        /// as empty text.
        /// </summary>
        public DestinationFileAlreadyExistsException(string path) : base(string.Format(CoreLoc.Translated.ErrTheDestinationFileXAlreadyExistsInTheCache, path)) { }

        [System.Security.SecuritySafeCritical]
        protected DestinationFileAlreadyExistsException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public DestinationFileAlreadyExistsException(string path, Exception innerException) : base(string.Format(CoreLoc.Translated.ErrTheDestinationFileXAlreadyExistsInTheCache, path), innerException) { }
    }
}
