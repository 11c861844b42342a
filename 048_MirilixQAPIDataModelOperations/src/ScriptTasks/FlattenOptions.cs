/*
 * Collects a recoverable switch, markup flags, a page range and an optional layer, and writes them
 * as a comma-separated parameter string in which only the layer gets added quotes.
 */
#region Using Directives
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;
#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class FlattenOptions : OperationOptions
    {
        private bool _Recoverable = false;
        public bool Recoverable
        {
            get { return _Recoverable; }
            set { _Recoverable = value; }
        }

        /// <summary>
        /// Holds two quote characters, which is an empty quoted value. Anything set here is written
        /// without added quotes, so a caller must include its own.
        /// </summary>
        private string _PageRangeString = @"""""";
        public string PageRange
        {
            get { return _PageRangeString; }
            set { _PageRangeString = value; }
        }

        private string _LayerName;
        public string LayerName
        {
            get { return _LayerName; }
            set { _LayerName = value; }
        }

        private MarkupFlags _markupFlags = MarkupFlags.Default;
        public MarkupFlags MarkupFlags
        {
            get { return _markupFlags; }
            set { _markupFlags = value; }
        }

        public FlattenOptions():base()
        {
            MarkupFlags = MarkupFlags.Default;
            // Overrides the false field initializer, so a new instance starts out recoverable.
            this.Recoverable = true;
            this.PageRange = @"""""";
        }

        public override string ToParamString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The bool prints as True or False, the flags as their integer value, and the range
            // follows exactly as stored.
            stringBuilder.Append(this.Recoverable.ToString() + ", " + ((int)MarkupFlags) +  ", " + PageRange); 
            if (!string.IsNullOrEmpty(LayerName))
            { 
                // Null and empty layer names are both left out, so the defaults produce three
                // values.
                stringBuilder.Append(@", " + @"""" + LayerName + @"""");
            }
            return stringBuilder.ToString();
        }

    }
}
