namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class ReduceFileSizeOptions : OperationOptions
    {
        #region properties

        public ReduceImageLevelEnum ReduceImageLevel { get; set; }
        public int ImageDPI { get; set; }
        public bool DropFonts { get; set; }
        public bool DropMiscellaneous { get; set; }
        public bool CompressAllStreams { get; set; }

        #endregion


        #region methods

        public ReduceFileSizeOptions()
            : base()
        {
            ReduceImageLevel = ReduceImageLevelEnum.Low;
            ImageDPI = 150;
            DropFonts = true;
            DropMiscellaneous = true;
            CompressAllStreams = true;
        }


        public override string ToParamString()
        {
            // With the constructor defaults the result is "Low",150,True,True,True, because each
            // bool is written as True or False.
            string jsImageLevel = ReduceImageLevelEnum2String(ReduceImageLevel);
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append("\"" + jsImageLevel + "\"");
            arrayBuilder.Append("," + ImageDPI);
            arrayBuilder.Append("," + DropFonts);
            arrayBuilder.Append("," + DropMiscellaneous);
            arrayBuilder.Append("," + CompressAllStreams);

            paramString = arrayBuilder.ToString();

            return paramString;
        }


        /// <summary>
        /// Maps each of the three named levels to its own name and any other value, such as an
        /// integer cast to the enum, to "Low", so the first field is always one of three strings.
        /// </summary>
        protected string ReduceImageLevelEnum2String(ReduceImageLevelEnum reduceImageLevel)
        {
            switch (reduceImageLevel)
            {
                case ReduceImageLevelEnum.Low:
                    return "Low";
                case ReduceImageLevelEnum.Medium:
                    return "Medium";
                case ReduceImageLevelEnum.High:
                    return "High";
                default:
                    return "Low";
            }
        }

        #endregion
    }
}
