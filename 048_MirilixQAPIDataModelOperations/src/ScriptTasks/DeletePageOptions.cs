using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    /// <summary>
    /// Deletes one or more pages of the open PDF.
    /// </summary>
    public class DeletePageOptions : OperationOptions
    {
        /// <summary>
        /// "-" selects all pages, so a default instance deletes every page unless PageRange is set.
        /// </summary>
        public DeletePageOptions()
        {
            this.PageRange = "-";
        }

        /// <summary>
        /// (-) All pages (Default). To specify a range, type the first page number, a dash, and
        /// the last page number (Commonly "Start-End").
        /// </summary>
        private string pageRange;
        public string PageRange { get { return pageRange; } set { pageRange = value; } }

        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // The range is wrapped in single quotes, whereas the other option classes quote their
            // page ranges with double quotes.
            options.Append("'" + this.PageRange + "'");

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
