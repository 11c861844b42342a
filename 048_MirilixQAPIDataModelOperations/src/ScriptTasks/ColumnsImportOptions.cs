/*
 * Wraps the input file name for a columns import task in double quotes and returns it as the only
 * argument.
 */
using System.Linq;
using System.Text;

using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class ColumnsImportOptions : OperationOptions
    {
        /// <summary>
        /// Input filename.
        /// </summary>
        private string columnsFileName;
        public string ColumnsFileName { get { return columnsFileName; } set { columnsFileName = value; } }

        /// <summary>
        /// The name starts as null, because no constructor sets it; null concatenates as nothing,
        /// so an unassigned name yields "".
        /// </summary>
        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            options.Append("\"" + this.ColumnsFileName + "\"");

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
