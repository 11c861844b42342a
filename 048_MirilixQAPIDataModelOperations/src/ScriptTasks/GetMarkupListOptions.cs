/*
 * Holds a page index and renders it as a single unquoted integer parameter, so index 3 gives 3.
 */
#region Using Directives

using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class GetMarkupListOptions : OperationOptions
    {
        public GetMarkupListOptions()
            : base()
        {
            // Repeats the field initializer. The default of 1 is written as is, and no range check
            // stops zero or negative values.
            this.PageIndex = 1;
        }

        private int _PageIndex = 1;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            bufferWriter.Append(this.PageIndex);
            results = bufferWriter.ToString();
            return results;
        }
    }
}
