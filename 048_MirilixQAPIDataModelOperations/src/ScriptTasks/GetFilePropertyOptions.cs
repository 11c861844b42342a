/*
 * Holds one property name and renders it as a single double-quoted parameter, so Title becomes
 * "Title".
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class GetFilePropertyOptions : OperationOptions
    {
        string _FilePropertyName;
        public string FilePropertyName
        {
            get { return _FilePropertyName; }
            set { _FilePropertyName = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // An unset name is null, which concatenates as empty text and yields a pair of quotes.
            bufferWriter.Append(@"""" + FilePropertyName + @"""");

            results = bufferWriter.ToString();
            return results;
        }


    }
}
