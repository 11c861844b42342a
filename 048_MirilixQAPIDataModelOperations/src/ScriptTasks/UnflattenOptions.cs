/*
 * Formats an optional page range: a null or empty range gives no arguments at all, otherwise "1-3"
 * becomes '1-3'.
 */
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class UnflattenOptions : OperationOptions
    {

        public string PageRange { get; set; }

        public override string ToParamString()
        {
            if (string.IsNullOrEmpty(PageRange))
            {
                return string.Empty;
            }
            return "'" + PageRange + "'";
        }
    }
}
