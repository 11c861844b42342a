namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class ProcessColorsOptions : OperationOptions
    {
        #region properties

        public string StartColor { get; set; }

        public string EndColor { get; set; }

        public bool Scale { get; set; }

        public bool ProcessImages { get; set; }

        public string PageRange { get; set; }


        #endregion


        #region methods
        public ProcessColorsOptions()
            : base()
        {
            // Both flags start true and the range starts as "all", while the colors start null and
            // so appear as empty fields until they are set.
            Scale = true;
            ProcessImages = true;
            PageRange = "all";
        }

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append(StartColor);
            arrayBuilder.Append("," + EndColor);
            // A bool concatenates as True or False, so the defaults end in True,True,"all".
            arrayBuilder.Append("," + Scale);
            arrayBuilder.Append("," + ProcessImages);
            arrayBuilder.Append(",\"" + PageRange + "\"");

            paramString = arrayBuilder.ToString();

            return paramString;
        }

        #endregion
    }
}
