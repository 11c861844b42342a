/*
 * Formats a page index, markup id and extended-property text as a script argument list, quoting
 * the two strings with single quotes.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetColumnDataOptions : OperationOptions
    {

        public int PageIndex { get; set; }

        public string MarkupId { get; set; }

        public string ExtendedPropertiesToChange { get; set; }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            // PageIndex 2, MarkupId "A1" and text "k=v" give 2, 'A1', 'k=v'.
            sb.Append(PageIndex);
            sb.Append(", '" + MarkupId + "'");
            sb.Append(", '" + ExtendedPropertiesToChange + "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}
