/*
 * Holds the name of a form data file and renders it as a single double-quoted parameter, so in.xml
 * becomes "in.xml".
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class ImportFormDataOptions : OperationOptions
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
            // When the name was never set it is null, which concatenates as empty text and leaves
            // "".
            bufferWriter.Append(@"""" + FormDataFileName + @"""");

            results = bufferWriter.ToString();
            return results;
        }


    }
}
