namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class ReplacePagesOptions : OperationOptions
    {
        #region properties

        public string SourceFileName { get; set; }

        public string SourcePages { get; set; }

        public string PagesToReplace { get; set; }

        public bool ContentOnly { get; set; }

        #endregion

        #region methods

        public ReplacePagesOptions()
            : base()
        {
            ContentOnly = false;
        }


        public override string ToParamString()
        {
            string jsonString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append("\"" + SourceFileName + "\"");
            arrayBuilder.Append(",\"" + SourcePages + "\"");
            arrayBuilder.Append(",\"" + PagesToReplace + "\"");
            // ContentOnly defaults to false and prints as False, so "b.pdf","1-2","3-4",False is a
            // typical result.
            arrayBuilder.Append("," + ContentOnly);

            jsonString = arrayBuilder.ToString();

            return jsonString;
        }

        #endregion
    }
}
