/*
 * Immutable record of a page number, two coordinate pairs, a name and a description. The
 * constructor copies all seven arguments into private fields, and the getters return them
 * unchanged, since nothing here assigns them again.
 */
namespace Mirilix.Distillery
{
    public class DigSigItem
    {
        private int _page;
        private float _x1;
        private float _y1;
        private float _x2;
        private float _y2;
        private string _name;
        private string _description;

        /// <summary>
        /// Stores the points as given without ordering or checking them, so nothing here guarantees
        /// X1 ≤ X2 or a positive page.
        /// </summary>
        public DigSigItem(int page, float x1, float y1, float x2, float y2, string name, string description)
        {
            this._page = page;
            this._x1 = x1;
            this._y1 = y1;
            this._x2 = x2;
            this._y2 = y2;
            this._name = name;
            this._description = description;
        }
        
        public int Page {get {return this._page;}}
        public float X1 { get { return this._x1;  } }
        public float Y1 { get { return this._y1;  } }
        public float X2 { get { return this._x2;  } }
        public float Y2 { get { return this._y2;  } }
        public string Name { get { return this._name; } }
        public string Description { get { return this._description; } }
    }
}
