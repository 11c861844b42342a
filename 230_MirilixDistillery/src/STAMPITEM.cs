/*
 * Immutable record of a stamp placement: source file, page, position, opacity, blend mode,
 * rotation and scale, set once by the constructor and read through getters.
 */
namespace Mirilix.Distillery
{
    public class StampItem
    {
        /// <summary>
        /// The only constructor overwrites every one of these initializers, so the zero and null
        /// defaults are never observed.
        /// </summary>
        private string _fileName = null;
        private int _page = 0;
        private float _x = 0;
        private float _y = 0;
        private float _opacity = 0;
        private int _blendMode = 0;
        private float _rotation = 0;
        private float _scale = 0;

        /// <summary>
        /// BlendMode is a raw int and no value is range-checked here, so every value reaches
        /// consumers exactly as passed.
        /// </summary>
        public StampItem(string fileName, int page, float x, float y, float opacity, int blendMode, float rotation, float scale)
        {
            this._fileName = fileName;
            this._page = page;
            this._x = x;
            this._y = y;
            this._opacity = opacity;
            this._blendMode = blendMode;
            this._rotation = rotation;
            this._scale = scale;
        }
        
        public string FileName {get {return this._fileName;}}
        public int Page {get {return this._page;}}
        public float X {get {return this._x;}}
        public float Y {get {return this._y;}}
        public float Opacity {get {return this._opacity;}}
        public int BlendMode {get {return this._blendMode;}}
        public float Rotation {get {return this._rotation;}}
        public float Scale {get {return this._scale;}}
    }
}
