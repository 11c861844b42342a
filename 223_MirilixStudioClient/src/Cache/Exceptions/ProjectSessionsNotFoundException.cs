/*
 * Adds no state or behaviour to System.Exception; the four constructors only forward a message, an
 * inner exception or serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Client.Cache.Exceptions
{
    [Serializable]
    public class ProjectSessionsNotFoundException : Exception
    {
        public ProjectSessionsNotFoundException() { }

        public ProjectSessionsNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Called by the formatter to restore a serialized instance.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        protected ProjectSessionsNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ProjectSessionsNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
