/*
 * Formats a page index, markup id and normal-property text as a script argument list, with the
 * index bare and the strings single-quoted.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetMarkupCommandOptions : OperationOptions
    {

        public int PageIndex { get; set; }

        public string MarkupId { get; set; }

        public string NormalPropertiesToChange { get; set; }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            // PageIndex 0, MarkupId "m7" and text "a=b" give 0, 'm7', 'a=b'.
            sb.Append(PageIndex);
            sb.Append(", '" + MarkupId + "'");
            sb.Append(", '" + NormalPropertiesToChange + "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}
