namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Globalization;
    using System.Text;
    using Base;

    public class PasteMarkupsOptions : OperationOptions
    {
        #region properties

        public int DestinationPageIndex { get; set; }


        public string MarkupDataXmlFileName { get; set; }


        public float XCoordinate { get; set; }


        public float YCoordinate { get; set; }

        #endregion


        #region methods

        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayBuilder = new StringBuilder();

            arrayBuilder.Append(DestinationPageIndex);
            arrayBuilder.Append(",'" + MarkupDataXmlFileName + "'");
            // With no constructor the values start at 0 and null; invariant culture keeps a dot
            // decimal, so 2, "m.xml", 10.5 and 20 give 2,'m.xml',10.5,20.
            arrayBuilder.Append("," + XCoordinate.ToString(CultureInfo.InvariantCulture));
            arrayBuilder.Append("," + YCoordinate.ToString(CultureInfo.InvariantCulture));

            paramString = arrayBuilder.ToString();

            return paramString;
        }

        #endregion
    }
}
