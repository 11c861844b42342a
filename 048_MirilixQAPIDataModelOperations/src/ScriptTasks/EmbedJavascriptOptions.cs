/*
 * Holds two text settings and turns them into one parameter string, with each value wrapped in
 * double quotes and the two joined by a comma and a space.
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class EmbedJavascriptOptions : OperationOptions
    {
        string _JavaScriptCodeName;
        public string JavascriptCodeName
        {
            get { return _JavaScriptCodeName; }
            set { _JavaScriptCodeName = value; }
        }

        private string _JavascriptFileName;
        public string JavascriptFileName
        {
            get { return _JavascriptFileName; }
            set { _JavascriptFileName = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // A null value concatenates as empty text, so unset settings give "", "". A code name
            // of init with the file a.js gives "init", "a.js".
            bufferWriter.Append(@"""" + JavascriptCodeName + @"""");
            bufferWriter.Append(", " + @"""" + JavascriptFileName + @"""");

            results = bufferWriter.ToString();
            return results;
        }


    }
}
