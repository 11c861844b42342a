/*
 * Fixed-message exception that SaveOptions throws when the target exists and OutputOption is Fail.
 */
namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System;

    public class WillNotOverwriteFileException : Exception
    {
        public WillNotOverwriteFileException()
            : base("This file already exists. File will not be overwritten")
        { }
    }
}
