/*
 * Writes the page index and the id of one markup as the two arguments of a copy task.
 */
using System;
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks
{
    public class CopyMarkupOptions : OperationOptions
    {
        /// <summary>
        /// page Index of the markup.
        /// </summary>
        private int markupPageIndex;
        public int MarkupPageIndex { get { return markupPageIndex; } set { markupPageIndex = value; } }

        /// <summary>
        /// Markup ID
        /// </summary>
        private string markupId;
        public string MarkupId { get { return markupId; } set { markupId = value; } }

        /// <summary>
        /// The index is written as a bare number and the id between single quotes, not the double
        /// quotes most options here use: index 3 and id X1 give 3, 'X1'. An unset index writes 0.
        /// </summary>
        public override string ToParamString()
        {
            string parameterSettings = string.Empty;

            StringBuilder options = new StringBuilder();

            options.Append(this.MarkupPageIndex);
            options.Append(", '" + this.MarkupId + "'");

            parameterSettings = options.ToString();

            return parameterSettings;

        }        
    }
}
