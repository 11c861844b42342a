/*
 * Wraps one file name for a delete task in double quotes and returns it as the single argument.
 */
using System.Linq;
using System.Text;

using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class DeleteFileOptions : OperationOptions
    {

        /// <summary>
        /// File paths of the files to be deleted.
        /// </summary>
        private string fileName;
        public string FileName { get { return fileName; } set { fileName = value; } }

        /// <summary>
        /// The name is null until it is set; null concatenates as nothing, so an unset name gives
        /// "".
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
