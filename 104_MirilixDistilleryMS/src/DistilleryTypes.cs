namespace Mirilix.DistilleryMS
{
    /// An item encapsulating a file attachment tp be added to the PDF being converted.
    public class FileAttachmentItem
    {
        /// <summary>
        /// Values are stored as given, with no range check, and cannot change after construction.
        /// </summary>
        public FileAttachmentItem(int page, float x, float y, string filename)
        {
            _page = page;
            _x = x;
            _y = y;
            _filename = filename;
        }

        /// The page on which the file attachment is placed
        public int Page
        {
            get { return _page; }
        }

        public float X
        {
            get { return _x; }
        }

        public float Y
        {
            get { return _y; }
        }

        public string Filename
        {
            get => _filename;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Members
        /////////////////////////////////////////////////////////////////////////////////
        private int _page;
        private float _x;
        private float _y;
        private string _filename;
    }

    /// An item in memory encapsulating a stamp to be added to the PDF being converted. 
    public class StampItem
    {
        /// <summary>
        /// Read-only after construction. Opacity, blend mode, rotation and scale are kept as
        /// passed, without clamping or conversion.
        /// </summary>
        public StampItem(string fileName, int page, float x, float y, float opacity, int blendMode, float rotation, float scale)
        {
            _fileName = fileName;
            _page = page;
            _x = x;
            _y = y;
            _opacity = opacity;
            _blendMode = blendMode;
            _rotation = rotation;
            _scale = scale;
        }

        /// The source file for the stamp
        public string FileName
        {
            get { return _fileName; }
        }

        public int Page
        {
            get { return _page; }
        }

        public float X { get { return _x; } }
        public float Y { get { return _y; } }
        public float Opacity { get { return _opacity; } }
        public int BlendMode { get { return _blendMode; } }
        public float Rotation { get { return _rotation; } }
        public float Scale { get { return _scale; } }

        /////////////////////////////////////////////////////////////////////////////////
        // Members
        /////////////////////////////////////////////////////////////////////////////////
        string _fileName;
        int _page;
        float _x, _y;
        float _opacity;
        int _blendMode;
        float _rotation;
        float _scale;
    }

    /// An in-memory encapsulation of a digital signature to be signed into the PDF being converted 
    public class DigSigItem
    {
        /// <summary>
        /// Both corners are stored as passed, in the order given, and cannot change afterwards.
        /// </summary>
        public DigSigItem(int page, float x1, float y1, float x2, float y2, string name, string description)
        {
            _page = page;
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
            _name = name;
            _description = description;
        }

        /// The page on which the digital signature is to be placed
        public int Page { get { return _page; } }

        /// The coordinates, in the standard coordinate system, of the upper left corner of the digital signature 
        public float X1 { get { return _x1; } }

        /// The coordinates, in the standard coordinate system, of the upper left corner of the digital signature 
        public float Y1 { get { return _y1; } }

        /// The coordinates, in the standard coordinate system, of the lower right corner of the digital signature 
        public float X2 { get { return _x2; } }

        /// The coordinates, in the standard coordinate system, of the lower right corner of the digital signature 
        public float Y2 { get { return _y2; } }

        /// The name of the person signing the document
        public string Name { get { return _name; } }

        /// The reason for signing the document 
        public string Description { get { return _description; } }

        /////////////////////////////////////////////////////////////////////////////////
        // Members
        /////////////////////////////////////////////////////////////////////////////////
        int _page;
        float _x1, _y1, _x2, _y2;
        string _name;
        string _description;
    }
}
