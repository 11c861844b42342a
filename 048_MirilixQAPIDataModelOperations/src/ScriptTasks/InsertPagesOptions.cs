/*
 * Holds the settings for inserting pages from another file: a target page index, the file name and
 * five switches. ToParamString writes them in that order, quoting only the file name and printing
 * each switch as True or False.
 */
#region Using Directives
using System.Linq;
using System.Text;
using Mirilix.Q.API.DataModel.Operations.Base;
#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class InsertPagesOptions : OperationOptions
    {
        /// <summary>
        /// Assigns the same defaults as the field initializers: page 1 and every switch off.
        /// </summary>
        public InsertPagesOptions()
            : base()
        {
            this.PageIndex = 1;
            this.InsertBookmarks = false;
            this.InsertAttachments = false;
            this.MergeProperties = false;
            this.MergeLayers = false;
            this.UseFileNameAsPageLabel = false;
        }
        private int _PageIndex = 1;
        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        /// <summary>
        /// Starts null. If it is left unset, the rendered string still has a quoted slot for it,
        /// written as "".
        /// </summary>
        private string _FileNameToInsert  = null;
        public string FileNameToInsert
        {
            get { return _FileNameToInsert; }
            set { _FileNameToInsert = value; }
        }

        private bool _InsertBookmarks = false;
        public bool InsertBookmarks
        {
            get { return _InsertBookmarks; }
            set { _InsertBookmarks = value; }
        }

        private bool _InsertAttachments = false;
        public bool InsertAttachments
        {
            get { return _InsertAttachments; }
            set { _InsertAttachments = value; }
        }

        private bool _MergeProperties = false;
        public bool MergeProperties
        {
            get { return _MergeProperties; }
            set { _MergeProperties = value; }
        }

        private bool _MergeLayers = false;
        public bool MergeLayers
        {
            get { return _MergeLayers; }
            set { _MergeLayers = value; }
        }

        private bool _UseFileNameAsPageLabel = false;
        public bool UseFileNameAsPageLabel
        {
            get { return _UseFileNameAsPageLabel; }
            set { _UseFileNameAsPageLabel = value; }
        }

        public override string ToParamString()
        {
            string results = string.Empty;
            StringBuilder bufferWriter = new StringBuilder(0);
            // The values carry no names, only their position, so the order of these appends
            // defines the output. Page 1 with b.pdf and the default switches gives 1, "b.pdf",
            // False, False, False, False, False.
            bufferWriter.Append(PageIndex);
            bufferWriter.Append(@", " + @"""" + FileNameToInsert + @"""");
            // Concatenating a bool with a string calls bool.ToString, which yields True or False
            // with a capital first letter.
            bufferWriter.Append(", " + InsertBookmarks);
            bufferWriter.Append(", " + InsertAttachments);
            bufferWriter.Append(", " + MergeProperties);
            bufferWriter.Append(", " + MergeLayers);
            bufferWriter.Append(", " + UseFileNameAsPageLabel);
            
            results = bufferWriter.ToString();
            return results;
        }


    }
}
