/*
 * Builds the error text for a failed validation test, preferring the Validate node's own message.
 */
#region

using System;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal static class DOMTemplateExtensions
    {
        public static String ValidationErrorMessage(this Validate validation, String testTitle, String name)
        {
            var message = String.Empty;

            if (validation != null) message = validation.GetMessage(testTitle);

            // A null validation, or a message that is empty or whitespace, falls back to the
            // resource format with name filled in.
            return String.IsNullOrWhiteSpace(message)
                ? String.Format(Properties.Resources.ValidationFailedMessage, name)
                : message;
        }
    }
}
