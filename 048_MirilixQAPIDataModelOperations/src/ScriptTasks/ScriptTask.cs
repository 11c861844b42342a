/*
 * Builds a script activity whose body is a call expression: the Command name, then the parameter
 * text from Options, wrapped in parentheses.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Internal;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{

    public class ScriptTask : QTask
    {

        public string Command { get; set; }

        public override Mirilix.Q.API.DataModel.Internal.Activity CreateActivity()
        {

            Activity activity = new Activity()
            { Type = "QScript" };

            activity.Body = CreateBody();

            return activity;
        }

        /// <summary>
        /// For Command "Split" and parameter text "'all','out', False" this yields
        /// Split('all','out', False); a null Options throws here.
        /// </summary>
        protected string CreateBody()
        {
            StringBuilder body = new StringBuilder();

            body.Append(Command + "(");

            body.Append(Options.ToParamString());

            body.Append(")");

            return body.ToString();
        }

    }
}
