/*
 * Formats a file property name and value as two single-quoted script arguments joined by a comma
 * with no space.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetFilePropertyOptions : OperationOptions
    {

        public string FilePropertyName { get; set; }

        public string FilePropertyValue { get; set; }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            // Name "Title" and value "Plan" give 'Title','Plan'; a null value gives ''.
            sb.Append("'" + FilePropertyName + "'");
            sb.Append(",'" + FilePropertyValue + "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}
