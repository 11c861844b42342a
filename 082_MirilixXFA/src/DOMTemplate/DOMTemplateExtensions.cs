/*
 * Builds the text shown when a validation test fails: the message that the Validate element gives
 * for the test title, or a resource-formatted default naming the item.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.Properties;

namespace Mirilix.XFA.DOMTemplate
{
    internal static class DOMTemplateExtensions
    {
        public static string ValidationErrorMessage( this Validate validation, string testTitle, string name )
        {
            string message = string.Empty;

            if( validation != null )
            {
                message = validation.GetMessage( testTitle );
            }

            // A null validation and a blank or whitespace message both lead to the default text.
            if( string.IsNullOrWhiteSpace( message ) )
            {
                return string.Format( Resources.ValidationFailedMessage, name );
            }
            else
            {
                return message;
            }
        }
    }
}
