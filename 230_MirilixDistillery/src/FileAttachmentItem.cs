/*
 * Immutable record of a file to attach, with its page number and one anchor point. The constructor
 * stores the four values and the getters return them unchanged.
 */
namespace Mirilix.Distillery
{
    public class FileAttachmentItem
    {
        private int _page;
        private float _x;
        private float _y;
        private string _filename;
        
        /// <summary>
        /// Stores the filename as passed, without checking that the file exists or that the page is
        /// in range.
        /// </summary>
        public FileAttachmentItem(int page, float x, float y, string filename)
        {
            this._page = page;
            this._x = x;
            this._y = y;
            this._filename = filename;
        }
        
        public int Page 
        {
            get { return this._page; }
        }
        
        public float X 
        {
            get { return this._x; }
        }
        
        public float Y 
        {
            get { return this._y; }
        }
        
        public string Filename 
        {
            get { return this._filename; }
        }
    }
}
