/*
 * Wraps the output file name for a columns export task in double quotes and returns it as the only
 * argument.
 */
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class ColumnsExportOptions : OperationOptions
    {

        /// <summary>
        /// Output filename.
        /// </summary>
        private string outputFileName;
        public string OutputFileName { get { return outputFileName; } set { outputFileName = value; } }

        /// <summary>
        /// No constructor sets the name, so until it is assigned, the null value concatenates as
        /// nothing and the result is "".
        /// </summary>
        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            options.Append("\"" + this.OutputFileName + "\"");

            parameterSettings = options.ToString();

            return parameterSettings;

        }
    }
}
