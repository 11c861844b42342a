/*
 * An exception that carries one ReplacePagesErrorEnu value, set at construction and read-only
 * afterwards.
 */
using System;

namespace Mirilix.Core.Application
{
    public class ReplacePagesException : Exception
    {
        public ReplacePagesViewModel.ReplacePagesErrorEnu Error { get; private set; }

        public ReplacePagesException(ReplacePagesViewModel.ReplacePagesErrorEnu pError)
        {
            Error = pError;
        }
    }
}
