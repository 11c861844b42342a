namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class PageExtractOptions : OperationOptions
    {
        #region properties

        public string PageRange { get; set; }
        public string OutputFileNameOrFolder { get; set; }
        public string Prefix { get; set; }

        public string Suffix { get; set; }


        #endregion


        #region methods

        public PageExtractOptions()
            : base()
        {
            PageRange = "all";
            Prefix = string.Empty;
            Suffix = string.Empty;
        }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            // The range goes in bare, so with output "out" the defaults give all,"out","",""; a
            // null output becomes "" because concatenating null yields an empty string.
            arrayBuilder.Append(PageRange);
            arrayBuilder.Append(",\"" + OutputFileNameOrFolder + "\"");
            arrayBuilder.Append(",\"" + Prefix + "\"");
            arrayBuilder.Append(",\"" + Suffix + "\"");

            paramString = arrayBuilder.ToString();

            return paramString;
        }

        #endregion
    }
}
