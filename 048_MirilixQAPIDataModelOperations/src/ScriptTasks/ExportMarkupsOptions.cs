/*
 * Holds an output file name and an optional user id, and writes them as one or two double-quoted
 * parameters separated by a comma.
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class ExportMarkupsOptions : OperationOptions
    {
        string _OutputBAXFileName;
        public string OutputBAXFileName
        {
            get { return _OutputBAXFileName; }
            set { _OutputBAXFileName = value; }
        }

        string _UserId;
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder();
            // The file name is written even when it is unset, as an empty quoted value.
            bufferWriter.Append(@"""" + OutputBAXFileName + @"""");

            // Null and empty ids are both skipped, so m.bax alone gives "m.bax", while adding the
            // id u1 gives "m.bax", "u1".
            if (!string.IsNullOrEmpty(UserId))
            {
                bufferWriter.Append(@", " + @"""" + UserId + @"""");
            }
            results = bufferWriter.ToString();
            return results;
        }


    }
}
