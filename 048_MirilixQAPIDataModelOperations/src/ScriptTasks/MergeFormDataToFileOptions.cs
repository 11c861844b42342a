/*
 * Holds an output file name, a subfolder switch and a list of paths. They are written as the
 * quoted output name, the switch as True or False, and then each path in quotes.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class MergeFormDataToFileOptions : OperationOptions
    {
        /// <summary>
        /// Starts as an empty list. ToParamString loops over it directly, so it must not be set to
        /// null.
        /// </summary>
        List<string> _pathNames = new List<string>();
        public List<string> PathNames
        {
            get { return _pathNames; }
            set { _pathNames = value; }
        }

        bool _IncludeSubfolders = false;
        public bool IncludeSubfolders
        {
            get { return _IncludeSubfolders; }
            set { _IncludeSubfolders = value; }
        }

        string _ForOutputFileName;
        public string OutputFileName
        {
            get { return _ForOutputFileName; }
            set { _ForOutputFileName = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder();
            bufferWriter.Append(@"""" + OutputFileName + @"""");
            bufferWriter.Append(", " + IncludeSubfolders);
            
            // With no paths, only two values are written. The output out.xml with paths a and b
            // gives "out.xml", False, "a", "b".
            foreach (string pathName in PathNames)
            {
                bufferWriter.Append(@", " + @"""" + pathName + @"""");
            }

            results = bufferWriter.ToString();
            return results;
        }
    }
}
