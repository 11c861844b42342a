namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class RotatePageOptions : OperationOptions
    {
        #region properties

        public int RotationAngle { get; set; }

        public bool IncludePortraitPages { get; set; }

        public bool IncludeLandscapePages { get; set; }

        public string PageRange { get; set; }

        #endregion

        #region methods

        public RotatePageOptions()
            : base()
        {
            RotationAngle = 90;
            IncludePortraitPages = true;
            IncludeLandscapePages = true;
            PageRange = "all";
        }


        public override string ToParamString()
        {
            string jsonString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            // The angle goes out as whatever integer was set, and the flags go out as True or
            // False, so the defaults give 90,True,True,"all".
            arrayBuilder.Append(RotationAngle);
            arrayBuilder.Append("," + IncludePortraitPages);
            arrayBuilder.Append("," + IncludeLandscapePages);
            arrayBuilder.Append(",\"" + PageRange + "\"");

            jsonString = arrayBuilder.ToString();

            return jsonString;
        }

        #endregion
    }
}
