/*
 * Exception type for comparison failures that carries only a message.
 */
using System;

namespace Mirilix.Revu.ViewModel.Core.CompareDocuments
{
    public class CompareDocumentsException : Exception
    {
        public CompareDocumentsException(string pMsg) : base(pMsg)
        {

        }
    }
}
