using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    /// <summary>
    /// Holds the settings for page thumbnails. By default these are JPEG images of all pages ("-"),
    /// with popups hidden.
    /// </summary>
    public class CreateThumbnailOptions : OperationOptions
    {
        public CreateThumbnailOptions() 
        {
            this.PageFormat = "JPEG";
            this.PageRange = "-";
            this.ShowPopups = false;
         }

        /// <summary>
        /// Width of the exported page(s)
        /// </summary>
        private float width;
        public float Width { get { return width; } set { width = value; } }

        /// <summary>
        /// Height of the thumbnail.
        /// </summary>
        private float height;
        public float Height { get { return height; } set { height = value; } }

        /// <summary>
        /// File paths of the image(s) to create.
        /// </summary>
        private string outputFileName;
        public string OutputFileName { get { return outputFileName; } set { outputFileName = value; } }

        /// <summary>
        /// Image file type - "JPEG" or "PNG".
        /// </summary>
        private string pageFormat;
        public string PageFormat { get { return pageFormat; } set { pageFormat = value; } }

        /// <summary>
        /// (-) All pages (default). To specify a range, type the first sheet number, a dash, 
        /// and the last sheet number (Commonly "Start-End").
        /// </summary>
        private string pageRange;
        public string PageRange { get { return pageRange; } set { pageRange = value; } }

        /// <summary>
        /// Indicates whether to show markups that are popup comments.
        /// </summary>
        private Boolean showPopups;
        public Boolean ShowPopups { get { return showPopups; } set { showPopups = value; } }

        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // Width and Height are left at 0 unless they are set, and they print using the invariant
            // culture's decimal separator.
            options.Append(this.Width.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.Height.ToString(CultureInfo.InvariantCulture));
            options.Append(", \"" + this.OutputFileName + "\"");
            // PageFormat is passed through exactly as set, so its value is not checked against
            // "JPEG" or "PNG".
            options.Append(", \"" + this.PageFormat + "\"");
            options.Append(", \"" + this.PageRange + "\"");
            // A bool prints as "True" or "False".
            options.Append(", " + this.ShowPopups);

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
