/*
 * Wraps the output file name for a PDF/A report task in double quotes as the single argument.
 */
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class CreatePDFAReportOptions : OperationOptions
    {
        /// <summary>
        /// Output filename.
        /// </summary>
        private string fileName;
        public string FileName { get { return fileName; } set { fileName = value; } }

        /// <summary>
        /// An unassigned name is null and concatenates as nothing, so the result is then "".
        /// </summary>
        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            options.Append("\"" + this.FileName + "\"");

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
