namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using Mirilix.Q.API.DataModel.Operations.Base;
    using System.Text;

    public class SaveAsPDFAOptions : OperationOptions
    {
        #region properties

        public string OutputFileName { get; set; } 
        
        #endregion

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            // When a name is set the output starts with a comma, as in ,"x.pdf". A null or empty
            // name gives an empty string.
            if (!string.IsNullOrEmpty(OutputFileName))
            {
                arrayBuilder.Append(",\"" + OutputFileName + "\"");
            }

            paramString = arrayBuilder.ToString(); ;

            return paramString;
        }
    }
}
