/*
 * Writes the image paths for an images-to-PDF task as quoted, comma-separated arguments, one per
 * image, in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class ConvertImagesToPDFOptions : OperationOptions
    {
        /// <summary>
        /// File paths of the image or images.
        /// </summary>
        private List<string> imageFileNames;
        public List<string> ImageFileNames { get { return imageFileNames; } set { imageFileNames = value; } }

        public override string ToParamString()
        {
            // A null or empty list returns an empty string, so nothing at all is passed instead of
            // an empty quoted value.
            if (this.ImageFileNames == null || this.ImageFileNames.Count == 0) return string.Empty;

            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            // Only the first path is written without a leading comma and space; for example,
            // ["p1.png", "p2.png"] becomes "p1.png", "p2.png".
            var i = 0;
            foreach (string img in this.ImageFileNames)
            {
                if (i == 0)
                {
                    options.Append("\"" + img + "\"");
                }
                else
                {
                    options.Append(", \"" + img + "\"");
                }
                i++;
            }

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
