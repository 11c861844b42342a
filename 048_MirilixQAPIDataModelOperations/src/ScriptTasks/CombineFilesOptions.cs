/*
 * Holds the input PDF paths and an output path for a combine task. ToParamString writes only the
 * input paths, each in double quotes and separated by a comma and space. Clone copies both
 * properties onto a new object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class CombineFilesOptions : OperationOptions
    {
        /// <summary>
        /// File paths of the PDF or PDFs.
        /// </summary>
        private List<string> inputFileNames;
        public List<string> InputFileNames { get { return inputFileNames; } set { inputFileNames = value; } }

        /// <summary>
        /// The local file path for the newly combined PDF.
        /// </summary>
        private string outputFileName;
        public string OutputFileName { get { return outputFileName; } set { outputFileName = value; } }

        public override string ToParamString()
        {
            // A null or empty list gives an empty string rather than "", so the task receives no
            // argument at all.
            if (this.InputFileNames == null || this.InputFileNames.Count == 0) return string.Empty;
            
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // The counter only marks the first item, which gets no leading separator: ["a.pdf",
            // "b.pdf"] gives "a.pdf", "b.pdf".
            var i = 0;
            foreach (var img in this.InputFileNames)
            {
                if (i == 0)
                {
                    options.Append("\"" + img + "\"");
                }
                else
                {
                    options.Append(", \"" + img + "\"");
                }
                i++;
            }

            parameterSettings = options.ToString();

            return parameterSettings;
        }

        /// <summary>
        /// The list is assigned by reference, so the clone and the original share one list, and a
        /// path added through either object shows in both.
        /// </summary>
        public Mirilix.Q.API.DataModel.Operations.ScriptTasks.CombineFilesOptions Clone()
        {
            Mirilix.Q.API.DataModel.Operations.ScriptTasks.CombineFilesOptions result = new Mirilix.Q.API.DataModel.Operations.ScriptTasks.CombineFilesOptions();
            result.InputFileNames = this.InputFileNames;
            result.OutputFileName = this.OutputFileName;
            return result;
        }
    }
}
