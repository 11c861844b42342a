/*
 * Defines an exception with the usual four constructors, one of them protected for rebuilding it
 * from serialized data; any message comes from the caller unchanged.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

 

namespace Mirilix.Studio.Client.Cache.Exceptions

{

    [Serializable]
    public class AccountConfigurationsNotFoundException : Exception

    {


        public AccountConfigurationsNotFoundException()
        {
        }

        public AccountConfigurationsNotFoundException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// The serialization runtime calls this to rebuild the exception, and subclasses reach it
        /// through their own serialization constructors.
        /// </summary>
        [SecuritySafeCritical]
        protected AccountConfigurationsNotFoundException
            (SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public AccountConfigurationsNotFoundException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

    }


}
