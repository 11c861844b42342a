namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Text;
    using Base;

    public class PageSizeOptions : OperationOptions
    {
        #region Properties

        public int PageIndex { get; set; }


        #endregion

        #region methods

        public PageSizeOptions()
            : base()
        {
            PageIndex = 1;
        }


        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayString = new StringBuilder();

            // No separators or quotes are added because only one value is sent.
            arrayString.Append(PageIndex);

            paramString = arrayString.ToString();

            return paramString;
        }

        #endregion
    }
}
