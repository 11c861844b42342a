/*
 * Holds one page index and writes it as the whole parameter string, unquoted, so page 2 produces
 * 2.
 */
#region Using Directives
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;
#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class GetPageRotationOptions : OperationOptions
    {
        public GetPageRotationOptions()
            : base()
        {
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
            // Appending the int writes its decimal text. The value defaults to 1 through both the
            // field and the constructor, and it is not range checked.
            bufferWriter.Append(this.PageIndex);
            results = bufferWriter.ToString();
            return results;
        }
    }
}
