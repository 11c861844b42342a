using System;
using System.Globalization;
using System.Linq;
using System.Text;

using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    /// <summary>
    /// Holds the settings for a thumbnail image of a single markup. Percentage starts at 1 and
    /// IncludePageContent starts true.
    /// </summary>
    public class CreateMarkupThumbnailOptions : OperationOptions
    {
        public CreateMarkupThumbnailOptions()
        {
            // Going by the Percentage summary, a value of 1 adds no region around the markup,
            // while 1.4 adds another 20% of the page on each side.
            this.Percentage = 1;
            this.IncludePageContent = true;
        }

        /// <summary>
        /// The page index of the page on which the markup 
        /// is located in the original document.
        /// </summary>
        private int pageIndex;
        public int PageIndex { get { return pageIndex; } set { pageIndex = value; } }

        /// <summary>
        /// The ID of the markup for which to generate a tooltip preview.
        /// </summary>
        private string markupId;
        public string MarkupId { get { return markupId; } set { markupId = value; } }

        /// <summary>
        /// Thumbnail image width.
        /// </summary>
        private float width;
        public float Width { get { return width; } set { width = value; } }

        /// <summary>
        /// Thumbnail image height.
        /// </summary>
        private float height;
        public float Height { get { return height; } set { height = value; } }

        /// <summary>
        /// The region around the markup to include in the image. 
        /// Value of 1.4 would include an additional 20% of the page 
        /// around the markup.
        /// </summary>
        private float percentage;
        public float Percentage { get { return percentage; } set { percentage = value; } }

        /// <summary>
        /// Indicates whether to include the other markups on the 
        /// page or just the area around the specified markup.
        /// </summary>
        private Boolean includePageContent;
        public Boolean IncludePageContent { get { return includePageContent; } set { includePageContent = value; } }

        /// <summary>
        /// The file path of the thumbnail image to create.
        /// </summary>
        private string outputFileName;
        public string OutputFileName { get { return outputFileName; } set { outputFileName = value; } }

        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // The order of the appended values is the argument order. PageIndex comes first and is
            // not quoted.
            options.Append(this.PageIndex);
            options.Append(", \"" + this.MarkupId + "\"");
            // The float values always use a period as the decimal separator.
            options.Append(", " + this.Width.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.Height.ToString(CultureInfo.InvariantCulture));
            options.Append(", " + this.Percentage.ToString(CultureInfo.InvariantCulture));
            // A bool prints as "True" or "False".
            options.Append(", " + this.IncludePageContent);
            options.Append(", \"" + this.OutputFileName + "\"");

            parameterSettings = options.ToString();

            return parameterSettings;

        }
    }
}
