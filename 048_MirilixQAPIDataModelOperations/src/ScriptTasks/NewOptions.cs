/*
 * Holds width, height, page count and page style, with defaults set in the constructor, and
 * ToParamString joins the four values in that fixed order into one comma-separated string.
 */
namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    using System.Globalization;
    using System.Text;
    using Base;

    public class NewOptions : OperationOptions
    {
        #region properties

        public float Width { get; set; }

        public float Height { get; set; }

        public int PageCount { get; set; }

        public PageStyleEnum PageStyle { get; set; }

        #endregion

        
        #region methods

        public NewOptions()
            : base()
        {
            Width = 8.5f;
            Height = 11.0f;
            PageCount = 1;
            PageStyle = PageStyleEnum.Notebook;
        }


        public override string ToParamString()
        {
            string paramString = string.Empty;

            StringBuilder arrayString = new StringBuilder();

            // Invariant culture keeps the decimal point a dot, so a comma separator from another
            // culture cannot split one number into two fields; the defaults give "8.5,11,1,"
            // followed by the style's integer value.
            arrayString.Append(Width.ToString(CultureInfo.InvariantCulture) + ",");
            arrayString.Append(Height.ToString(CultureInfo.InvariantCulture) + ",");
            arrayString.Append(PageCount + ",");
            arrayString.Append((int)PageStyle);

            paramString = arrayString.ToString();

            return paramString;
        }

        #endregion
    }
}
