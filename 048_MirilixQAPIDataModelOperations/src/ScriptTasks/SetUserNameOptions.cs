/*
 * Formats the user name as a single script argument wrapped in single quotes, so "reviewer"
 * becomes 'reviewer' and a null name becomes ''.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SetUserNameOptions : OperationOptions
    {

        public string UserName { get; set; }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            sb.Append("'" + UserName+ "'");

            paramString = sb.ToString();

            return paramString;
        }
    }
}
