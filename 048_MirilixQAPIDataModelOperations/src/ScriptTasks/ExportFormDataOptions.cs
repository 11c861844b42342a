/*
 * Holds one file name and renders it as a single double-quoted parameter, so out.xml becomes
 * "out.xml".
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class ExportFormDataOptions : OperationOptions
    {
        string _FormDataFileName;
        public string FormDataFileName
        {
            get { return _FormDataFileName; }
            set { _FormDataFileName = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // Null concatenates as empty text, so an unset name gives a pair of quotes with
            // nothing between them.
            bufferWriter.Append(@"""" + FormDataFileName + @"""");

            results = bufferWriter.ToString();
            return results;
        }


    }
}
