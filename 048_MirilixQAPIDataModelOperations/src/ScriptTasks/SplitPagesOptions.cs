/*
 * Formats page-splitting settings as script arguments: the quoted page range and output folder,
 * the bare page-label flag, and a quoted page format only when one is set.
 */
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;


namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class SplitPagesOptions : OperationOptions
    {

        public string PageRange { get; set; }

        public string OutputFolder { get; set; }

        public bool UsePageLabels { get; set; }

        public string PageFormat { get; set; }

        public SplitPagesOptions()
        {
            PageRange = "all";
            UsePageLabels = false;
            PageFormat = string.Empty;
        }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder sb = new StringBuilder();

            sb.Append("'" + PageRange + "'");
            sb.Append(",'" + OutputFolder + "'");
            // bool.ToString writes True or False, so the defaults with folder "out" give
            // 'all','out', False.
            sb.Append(", " + UsePageLabels);

            // PageFormat is empty by default, so the fourth argument is left out.
            if (!string.IsNullOrEmpty(PageFormat))
            {
                sb.Append(",'" + PageFormat + "'");
            }

            paramString = sb.ToString();

            return paramString;
        }
    }
}
