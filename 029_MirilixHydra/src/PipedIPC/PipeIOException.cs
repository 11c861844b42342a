/*
 * A serializable exception that carries only a message and adds no fields of its own.
 */
using System;
using System.Runtime.Serialization;
using SysIO = System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Runtime.Remoting.Contexts;
using Mirilix.Brewery;
using Mirilix.PRC;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection.Emit;


namespace Mirilix.Hydra.PipedIPC
{
    [Serializable]
    class PipeIOException : Exception
    {
        public PipeIOException(string text) : base(text) { }
        /// <summary>
        /// Deserialization constructor: the base class restores the message, so binary formatters
        /// can rebuild the exception across a serialization boundary.
        /// </summary>
        protected PipeIOException( SerializationInfo info, StreamingContext context) : base(info,context) {}
    }
}
