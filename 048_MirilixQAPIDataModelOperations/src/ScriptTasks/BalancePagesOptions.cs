/*
 * Holds the settings for a page balancing script task and writes them as four comma-separated
 * arguments: type, width and height as quoted text, then the page style as a number.
 */
using System;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class BalancePagesOptions : OperationOptions
    {
        public BalancePagesOptions()
        {
            // These defaults make a fresh object produce "width", "auto", "auto" followed by the
            // integer value of PageStyleEnum.Blank.
            this.Type = "width";
            this.Width = "auto";
            this.Height = "auto";
            this.PageStyle = PageStyleEnum.Blank;
        }

        /// <summary>
        /// Type (width - default).
        /// </summary>
        private string type;
        public string Type { get { return type; } set { type = value; } }

        /// <summary>
        /// Width (auto - default), auto | 12.0 (inches, short int)
        /// </summary>
        private string width;
        public string Width { get { return width; } set { width = value; } }

        /// <summary>
        /// Height (auto - default), auto | 12.0 (inches, short int) 
        /// </summary>
        private string height;
        public string Height { get { return height; } set { height = value; } }

        private PageStyleEnum pageStyle;
        public PageStyleEnum PageStyle { get { return pageStyle; } set { pageStyle = value; } }

        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            options.Append("\"" + this.Type + "\"");
            options.Append(", \"" + this.Width + "\"");
            options.Append(", \"" + this.Height + "\"");
            // The enum is cast to int so its number, not its member name, is written; renumbering
            // PageStyleEnum changes the output.
            options.Append(", " + (int)this.PageStyle);

            parameterSettings = options.ToString();

            return parameterSettings;
        }
    }
}
