/*
 * Holds one entry of an alert-subject update: which markup subject to change and the render path
 * to store on it.
 */
namespace Mirilix.Studio.Data
{
    public class AlertSubjectUpdateData
    {
        private int _markupID;
        private string _renderPath;

        /// <summary>
        /// Compared with a subject's Value, not with an ID column.
        /// </summary>
        public int MarkupID
        {
            get
            {
                return _markupID;
            }
            set
            {
                _markupID = value;
            }
        }

        public string RenderPath
        {
            get
            {
                return _renderPath;
            }
            set
            {
                _renderPath = value;
            }
        }
    }
}
