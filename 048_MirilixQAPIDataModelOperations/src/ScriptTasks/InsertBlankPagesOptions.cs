/*
 * Holds where to insert blank pages, how many, their size and a page style, and renders these as
 * five unquoted, comma-separated numbers.
 */
#region Using Directives
using System.Linq;
using System.Text;
using System.Globalization;
using Mirilix.Q.API.DataModel.Operations.Base;
#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class InsertBlankPagesOptions : OperationOptions
    {
        /// <summary>
        /// Sets the same values as the field initializers: index 0, an 8.5 by 11 page, one page and
        /// the Blank style.
        /// </summary>
        public InsertBlankPagesOptions()
            : base()
        {
            this.PageIndex = 0;
            this.Width = 8.5f;
            this.Height = 11f;
            this.PageCount = 1;
            this.PageStyle = PageStyleEnum.Blank;
        }

        /// <summary>
        /// Starts at 0, unlike the page indexes in the neighbouring option classes, which start at
        /// 1. The value is written as given, with no range check.
        /// </summary>
        private int _PageIndex = 0;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// Width and height accept any float, including zero or negative values. They are written
        /// as numbers only, with no unit attached.
        /// </summary>
        private float _PageWidth = 8.5f;
        public float Width
        {
            get { return _PageWidth; }
            set { _PageWidth = value; }
        }

        private float _PageHeight = 11.0f;
        public float Height
        {
            get { return _PageHeight; }
            set { _PageHeight = value; }
        }

        private int _PageCount = 1;
        /// <summary>
        /// A count of zero or less is not rejected here and is passed through as written.
        /// </summary>
        public int PageCount
        {
            get { return _PageCount; }
            set { _PageCount = value; }
        }

        private PageStyleEnum _PageStyle = PageStyleEnum.Blank;
        public PageStyleEnum PageStyle
        {
            get { return _PageStyle; }
            set { _PageStyle = value;}
        }

        /// <summary>
        /// Order is index, width, height, count and style number, none of them quoted. Example with
        /// defaults: 0, 8.5, 11, 1, 0 if Blank is 0. Floats use the invariant culture, so the
        /// decimal separator is always a period.
        /// </summary>
        public override string ToParamString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(PageIndex);
            stringBuilder.Append(", " + Width.ToString(CultureInfo.InvariantCulture));
            stringBuilder.Append(", " + Height.ToString(CultureInfo.InvariantCulture));
            stringBuilder.Append(", " + PageCount);
            // The enum is cast to its integer value, so the style appears as a number rather than
            // a name.
            stringBuilder.Append(", " + (int)PageStyle);

            return stringBuilder.ToString();
        }
    }
}
