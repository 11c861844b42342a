using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Q.API.DataModel.Operations.Base;
using Mirilix.Q.API.DataModel.Operations.ScriptTasks;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    /// <summary>
    /// Stores values that represent the markup's properties
    /// </summary>
    public class Markup
    {
        /// <summary>
        /// Private value indicating the markup's unique, immutable ID
        /// used for CRUD operations.
        /// </summary>
        private string id;

        /// <summary>
        /// Private field representing the PageIndex of the Markup.
        /// </summary>
        private int pageIndex;

        /// <summary>
        /// Private field indicating the type of markup
        /// </summary>
        private string type;

        /// <summary>
        /// Private field indicating the page of the markup on the document.
        /// </summary>
        private int page;

        /// <summary>
        /// Private field indicating the author of the markup.
        /// </summary>
        private string author;

        /// <summary>
        /// Private field indicating the subject of the markup.
        /// </summary>
        private string subject;

        /// <summary>
        /// Private field indicating the comment of the markup.
        /// </summary>
        private string comment;

        /// <summary>
        /// Private field indicating the color of the markup.
        /// </summary>
        private string color;

        /// <summary>
        /// Private field indicating the "color" (actually opacity assignment) of the fill -- if applicable.
        /// </summary>
        private string colorFill;

        /// <summary>
        /// Private field indicating the "color" (actually opacity assignment) of the text -- if applicable.
        /// </summary>
        private string colorText;

        /// <summary>
        /// Private field indicating the opacity of the markup.
        /// </summary>
        private float opacity;

        /// <summary>
        /// Private field indicating the opacity of the markup's fill attribute.
        /// </summary>
        private float opacityFill;

        /// <summary>
        /// Private field indicating the rotation of the markup.
        /// </summary>
        private float rotation;

        /// <summary>
        /// Private field indicating the parent id of the markup.
        /// </summary>
        private string parent;

        /// <summary>
        /// Private field indicating whether the markup is in a group or not.
        /// </summary>
        private bool grouped;

        /// <summary>
        /// Private field indicating the status of the markup.
        /// </summary>
        private string status;
 
        /// <summary>
        /// Private field indicating whether the markup is checked or not.
        /// </summary>
        private bool isChecked;
        
        /// <summary>
        /// Private field indicating whether the markup is locked or not.
        /// </summary>
        private bool isLocked;

        /// <summary>
        /// Private field indicating the date the markup was created.
        /// </summary>
        private DateTime dateCreated;
        
        /// <summary>
        /// Private field indicating the date the markup was last modified.
        /// </summary>
        private DateTime dateModified;
        
        /// <summary>
        /// Private field indicating the width of the markup's line
        /// </summary>
        private float lineWidth;
        
        /// <summary>
        /// Private field indicating the line style of the markup.
        /// </summary>
        private string lineStyle;

        /// <summary>
        /// Private field indicating the x position of the markup.
        /// </summary>
        private float x;

        /// <summary>
        /// Private field indicating the y position of the markup.
        /// </summary>
        private float y;

        /// <summary>
        /// Private field indicating the width of the markup.
        /// </summary>
        private float width;

        /// <summary>
        /// Private field indicating the height of the markup.
        /// </summary>
        private float height;

        /// <summary>
        /// Private field indicating the name of the space.
        /// </summary>
        private string space;

        /// <summary>
        /// Private field indicating the name of the layer.
        /// </summary>
        private string layer;

        /// <summary>
        /// Private field representing the collection of ExtendedProperties
        /// </summary>
        private Dictionary<string, string> extendedProperties;

        /// <summary>
        /// Link to the internal markup.
        /// </summary>
        private Markup original;

        #region Properties

        /// <summary>
        /// Gets the id of the markup.
        /// </summary>
        public string Id
        {
            get { return this.id; }
            private set { this.id = value; }
        }

        /// <summary>
        /// Gets the page index of the markup. Pretty much does what you expect it to.
        /// </summary>
        public int PageIndex
        {
            get { return this.pageIndex; }
            private set { this.pageIndex = value; }
        }

        /// <summary>
        /// Gets or sets the type of markup
        /// </summary>
        public string Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        /// <summary>
        /// Gets or sets the page of the markup on the document.
        /// </summary>
        public int Page
        {
            get { return this.page; }
            private set { this.page = value; }
        }

        /// <summary>
        /// Gets or sets the author of the markup
        /// </summary>
        public string Author
        {
            get { return this.author; }
            set { this.author = value; }
        }

        /// <summary>
        /// Gets or sets the subject of the markup
        /// </summary>
        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }

        /// <summary>
        /// Gets or sets the comment of markup
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        /// <summary>
        /// Gets or sets the color of the markup.
        /// </summary>
        public string Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        /// <summary>
        /// Gets or sets the "color" (actually opacity assignment) of the fill -- if applicable.
        /// </summary>
        public string ColorFill
        {
            get { return this.colorFill; }
            set { this.colorFill = value; }
        }

        /// <summary>
        /// Gets or sets the "color" (actually opacity assignment) of the text -- if applicable.
        /// </summary>
        public string ColorText
        {
            get { return this.colorText; }
            set { this.colorText = value; }
        }

        /// <summary>
        /// Gets or sets the opacity of the markup.
        /// </summary>
        public float Opacity
        {
            get { return this.opacity; }
            set { this.opacity = value; }
        }

        /// <summary>
        /// Gets or sets the opacity of the markup's fill attribute.
        /// </summary>
        public float OpacityFill
        { 
            get { return this.opacityFill; }
            set { this.opacityFill = value; }
        }

        /// <summary>
        /// Gets or sets the rotation of the markup.
        /// </summary>
        public float Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        /// <summary>
        /// Gets or sets the parent id of the markup.
        /// </summary>
        public string Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        /// <summary>
        /// Gets or sets whether the markup is grouped or not
        /// </summary>
        public bool Grouped
        {
            get { return this.grouped; }
            set { this.grouped = value; }
        }

        /// <summary>
        /// Gets or sets the status of the markup.
        /// </summary>
        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Gets or sets whether the markup is checked or not.
        /// </summary>
        public bool Checked
        {
            get { return this.isChecked; }
            set { this.isChecked = value; }
        }

        /// <summary>
        /// Gets or sets whether the markup is locked or not
        /// </summary>
        public bool Locked
        {
            get { return this.isLocked; }
            set { this.isLocked = value; }
        }

        /// <summary>
        /// Gets or sets the date created of the markup
        /// </summary>
        public DateTime DateCreated 
        {
            get { return this.dateCreated; }
            set { this.dateCreated = value; }
        }

        /// <summary>
        /// Gets or sets the date the markup was last modified.
        /// </summary>
        public DateTime DateModified
        {
            get { return this.dateModified; }
            set { this.dateModified = value; }
        }

        /// <summary>
        /// Gets or sets the width of the markup's border.
        /// </summary>
        public float LineWidth
        {
            get { return this.lineWidth; }
            set { this.lineWidth = value; }
        }

        /// <summary>
        /// Gets or set the line style of the markup.
        /// </summary>
        public string LineStyle
        {
            get { return this.lineStyle; }
            set { this.lineStyle = value; }
        }

        /// <summary>
        /// Gets or sets the x location of the markup.
        /// </summary>
        public float X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        /// <summary>
        /// Gets or sets the y location of the markup.
        /// </summary>
        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        /// <summary>
        /// Gets or sets the width of the markup's bounding rectangle.
        /// </summary>
        public float Width 
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// Gets or sets the height of the markup's bounding rectangle.
        /// </summary>
        public float Height 
        { 
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Gets or sets the name of the space.
        /// </summary>
        public string Space 
        {
            get { return this.space; }
            set { this.space = value; }
        }

        /// <summary>
        /// Gets or sets the name of the layer upon which the markup appears.
        /// </summary>
        public string Layer 
        {
            get { return this.layer; }
            set { this.layer = value; }
        }

        /// <summary>
        /// Gets or sets the dictionary of extended properties (could be custom) for markup operations.
        /// </summary>
        public Dictionary<string, string> ExtendedProperties
        {
            get { return this.extendedProperties; }
            set { this.extendedProperties = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new, empty instance of the <see cref="Markup"/> class.
        /// </summary>
        protected Markup()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Markup"/> class.
        /// </summary>
        /// <param name="getMarkupresult">The get markupresult.</param>
        /// <param name="markupId">The markup id.</param>
        /// <param name="pageIndex">Index of the page.</param>
        public Markup(GetMarkupResult getMarkupresult, string markupId, int pageIndex)
        {
            // The dictionary must exist before the loop, because any property name not matched in
            // TransformMarkupProperty is added to it; without it every unknown name would throw
            // and be swallowed.
            this.ExtendedProperties = new Dictionary<string, string>();

            this.Id = markupId;
            this.PageIndex = pageIndex;

            // Properties are applied in the order given. A repeated known name overwrites the
            // earlier value; a repeated unknown name makes Dictionary.Add throw, the catch
            // swallows it, and the first value is kept.
            foreach (MarkupProperty markupProperty in getMarkupresult.MarkupProperties)
            {
                this.TransformMarkupProperty(markupProperty);
            }      

            // The snapshot must be taken after all properties are applied, so GetChangedProperties
            // reports only edits made after construction. Instances built with the protected
            // constructor have no snapshot, and the change methods would then throw on the null
            // reference.
            this.original = this.Clone();
        }

        /// <summary>
        /// Creates a copy of the markup (basically for later retrieval of changed properties.
        /// </summary>
        /// <returns></returns>
        public Markup Clone()
        {
            // The copy gets no snapshot of its own, so calling GetChangedProperties on a clone
            // throws.
            Markup markup = new Markup();

            markup.Id = this.Id;
            markup.PageIndex = this.PageIndex;

            markup.Type = this.Type;
            markup.Page = this.Page;
            markup.Author = this.Author;
            markup.Subject = this.Subject;
            markup.Comment = this.Comment;
            markup.Color = this.Color;
            markup.ColorFill = this.ColorFill;
            markup.ColorText = this.ColorText;
            markup.Opacity = this.Opacity;
            markup.OpacityFill = this.OpacityFill;
            markup.Rotation = this.Rotation;
            markup.Parent = this.Parent;
            markup.Grouped = this.Grouped;
            markup.Status = this.Status;
            markup.Checked = this.Checked;
            markup.Locked = this.Locked;
            markup.DateCreated = this.DateCreated;
            markup.DateModified = this.DateModified;
            markup.LineWidth = this.LineWidth;
            markup.LineStyle = this.LineStyle;
            markup.X = this.X;
            markup.Y = this.Y;
            markup.Width = this.Width;
            markup.Height = this.Height;
            markup.Space = this.Space;
            markup.Layer = this.Layer;

            // Extended properties are copied into a new dictionary so later edits to this markup's
            // entries do not show up in the snapshot. The values are strings, so copying the
            // references is enough.
            markup.ExtendedProperties = new Dictionary<string, string>();

            // A null dictionary on the source becomes an empty one on the copy.
            if (this.ExtendedProperties != null)
            {
                foreach (string key in this.ExtendedProperties.Keys)
                {
                    markup.ExtendedProperties.Add(key, this.ExtendedProperties[key]);
                }
            }

            return markup;
        }

        /// <summary>
        /// Gets the changed properties of the markup -- used as payload for SetMarkupProperties.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetChangedProperties()
        {
            // Each value is compared against the snapshot taken at construction. The result holds
            // only the fields that differ, keyed by MarkupPropertyName, and every value is escaped
            // before it is returned.
            Dictionary<string, string> changedProperties = new Dictionary<string, string>();

            // String comparison with != is ordinal, by value. Null and empty count as different,
            // so changing a null field to "" is reported.
            if (this.Type != this.original.Type)
            {
                changedProperties.Add(MarkupPropertyName.Type, this.Type);
            }

            if (this.Page != this.original.Page)
            {
                changedProperties.Add(MarkupPropertyName.Page, this.Page.ToString());
            }

            if (this.Author != this.original.Author)
            {
                changedProperties.Add(MarkupPropertyName.Author, this.Author);
            }

            if (this.Subject != this.original.Subject)
            {
                changedProperties.Add(MarkupPropertyName.Subject, this.Subject);
            }

            if (this.Comment != this.original.Comment)
            {
                changedProperties.Add(MarkupPropertyName.Comment, this.Comment);
            }

            if (this.Color != this.original.Color)
            {
                changedProperties.Add(MarkupPropertyName.Color, this.Color);
            }

            if (this.ColorFill != this.original.ColorFill)
            {
                changedProperties.Add(MarkupPropertyName.ColorFill, this.ColorFill);
            }

            if (this.ColorText != this.original.ColorText)
            {
                changedProperties.Add(MarkupPropertyName.ColorText, this.ColorText);
            }

            // Float fields are compared exactly and written with the current culture. For example,
            // 0.5 becomes "0,5" under a culture that uses a comma as the decimal separator.
            if (this.Opacity != this.original.Opacity)
            {
                changedProperties.Add(MarkupPropertyName.Opacity, this.Opacity.ToString()); 
            }

            if (this.OpacityFill != this.original.OpacityFill)
            {
                changedProperties.Add(MarkupPropertyName.OpacityFill, this.OpacityFill.ToString()); 
            }

            if (this.Rotation != this.original.Rotation)
            {
                changedProperties.Add(MarkupPropertyName.Rotation, this.Rotation.ToString());
            }

            if (this.Parent != this.original.Parent)
            {
                changedProperties.Add(MarkupPropertyName.Parent, this.Parent); 
            }

            if (this.Grouped != this.original.Grouped)
            {
                // Boolean.ToString gives "True" or "False", which Boolean.TryParse in
                // TransformMarkupProperty reads back.
                changedProperties.Add(MarkupPropertyName.Grouped, this.Grouped.ToString()); 
            }
            
            if (this.Status != this.original.Status)
            {
                changedProperties.Add(MarkupPropertyName.Status, this.Status);
            }

            if (this.Checked != this.original.Checked)
            {
                changedProperties.Add(MarkupPropertyName.Checked, this.Checked.ToString()); 
            }

            if (this.Locked != this.original.Locked)
            {
                changedProperties.Add(MarkupPropertyName.Locked, this.Locked.ToString()); 
            }

            // DateTime.ToString uses the current culture's general format, which drops fractional
            // seconds. Reading the value back can therefore give a different DateTime from the one
            // sent.
            if (this.DateCreated != this.original.DateCreated)
            {
                changedProperties.Add(MarkupPropertyName.DateCreated, this.DateCreated.ToString());
            }

            if (this.DateModified != this.original.DateModified)
            {
                changedProperties.Add(MarkupPropertyName.DateModified, this.DateModified.ToString()); 
            }

            if (this.LineWidth != this.original.LineWidth)
            {
                changedProperties.Add(MarkupPropertyName.LineWidth, this.LineWidth.ToString()); 
            }

            if (this.LineStyle != this.original.LineStyle)
            {
                changedProperties.Add(MarkupPropertyName.LineStyle, this.LineStyle);
            }

            if (this.X != this.original.X)
            {
                changedProperties.Add(MarkupPropertyName.X, this.X.ToString());
            }

            if (this.Y != this.original.Y)
            {
                changedProperties.Add(MarkupPropertyName.Y, this.Y.ToString()); 
            }

            if (this.Width != this.original.Width)
            {
                changedProperties.Add(MarkupPropertyName.Width, this.Width.ToString()); 
            }

            if (this.Height != this.original.Height)
            {
                changedProperties.Add(MarkupPropertyName.Height, this.Height.ToString()); 
            }

            if (this.Space != this.original.Space)
            {
                changedProperties.Add(MarkupPropertyName.Space, this.Space); 
            }

            if (this.Layer != this.original.Layer)
            {
                changedProperties.Add(MarkupPropertyName.Layer, this.Layer); 
            }

            // Keys are copied with ToList first, because assigning through the indexer while
            // enumerating the live key collection throws InvalidOperationException. A null value
            // stays null.
            foreach (string key in changedProperties.Keys.ToList())
            {
                changedProperties[key] = EscapeValue((string)changedProperties[key]);
            }

            return changedProperties;
        }

        /// <summary>
        /// Gets the changed extended properties of the markup -- used as payload for SetMarkupProperties.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetChangedExtendedProperties()
        {
            // Only keys present in the snapshot are checked. Keys added after construction, and
            // keys removed since, are never reported.
            Dictionary<string, string> changedExtendedProperties = new Dictionary<string, string>();

            // This only guards the snapshot. If the current ExtendedProperties has been set to
            // null, ContainsKey throws.
            if (this.original.ExtendedProperties != null)
            {
                foreach (string key in this.original.ExtendedProperties.Keys)
                {
                    if (this.ExtendedProperties.ContainsKey(key))
                    {
                        if (this.ExtendedProperties[key] != this.original.ExtendedProperties[key])
                        {
                            changedExtendedProperties.Add(key, EscapeValue((string)this.ExtendedProperties[key]));
                        }
                    }
                }
            }

            return changedExtendedProperties;
        }

        /// <summary>
        /// Each single quote, double quote or pipe gets a backslash in front of it. Existing
        /// backslashes are not escaped. For example, a|b"c becomes a\|b\"c.
        /// </summary>
        private string EscapeValue(string input)
        {
            if (input == null)
            {
                return null;
            }

            // The positions are gathered from the unchanged input before any backslash is
            // inserted, so inserted characters never shift a pending position.
            string result = (string)input.Clone();

            List<char> escapeCharacters = new List<char>();

            escapeCharacters.Add('\'');
            escapeCharacters.Add('"');
            escapeCharacters.Add('|');

            List<int> sortedUnescapePositions = new List<int>();

            foreach (char escapeChar in escapeCharacters)
            {
                sortedUnescapePositions.AddRange(FindCharacterPositions(result, escapeChar));
            }

            // Sorting and then reversing inserts from the end backwards. Each insertion then
            // leaves every smaller index valid. Inserting from the front would move later
            // characters one place per insertion.
            sortedUnescapePositions.Sort();
            sortedUnescapePositions.Reverse();

            foreach (int pos in sortedUnescapePositions)
            {
                result = result.Insert(pos, @"\");
            }

            return result;
        }

        /// <summary>
        /// Returns the index of every occurrence of desiredChar, in ascending order. An empty list
        /// means none were found.
        /// </summary>
        List<int> FindCharacterPositions(string input, char desiredChar)
        {
            List<int> positions = new List<int>();

            string output = (string)input.Clone();

            if (output.Contains(desiredChar))
            {
                // The loop runs exactly as many times as the character occurs. Because of that,
                // IndexOf always finds a match and never returns -1.
                int count = output.Count((char x) => x.Equals(desiredChar));
                int index = 0;

                while (positions.Count < count)
                {
                    index = output.IndexOf(desiredChar, index);
                    positions.Add(index);

                    // Searching starts one past the last hit, so the same occurrence is never
                    // found twice.
                    index++;
                }
            }

            return positions;
        }

        /// <summary>
        /// Transforms the markup property from a MarkupProperty instance to the matching property of the markup.
        /// </summary>
        /// <param name="markupProperty">The markup property.</param>
        protected void TransformMarkupProperty(MarkupProperty markupProperty)
        {
            // Try Catch Block as we many times don't know the type of the content being parsed.
            // Necessary to keep your own sanity.
            try
            {
                // A parse failure here, such as a bad date in Convert.ToDateTime or a duplicate
                // extended key, is silently ignored. The property then keeps its default, and the
                // rest of the properties are still applied.
                switch (markupProperty.Name)
                {
                    case ScriptTasks.MarkupPropertyName.Author:
                        this.Author = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Checked:
                        bool isChecked = false;
                        // On a bad value TryParse sets the result to false, and that is stored.
                        // The initial value in each of these cases is always overwritten.
                        Boolean.TryParse(markupProperty.Value, out isChecked);
                        this.Checked = isChecked;
                        break;
                    case ScriptTasks.MarkupPropertyName.Color:
                        this.Color = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.ColorFill:
                        this.ColorFill = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.ColorText:
                        this.ColorText = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Comment:
                        this.Comment = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.DateCreated:
                        this.DateCreated = Convert.ToDateTime(markupProperty.Value);
                        break;
                    case ScriptTasks.MarkupPropertyName.DateModified:
                        this.DateModified = Convert.ToDateTime(markupProperty.Value);
                        break;
                    case ScriptTasks.MarkupPropertyName.Grouped:
                        bool grouped = false;
                        Boolean.TryParse(markupProperty.Value, out grouped);
                        this.Grouped = grouped;
                        break;
                    case ScriptTasks.MarkupPropertyName.LineWidth:
                        float lineWidth = 0.0f;
                        float.TryParse(markupProperty.Value, out lineWidth);
                        this.LineWidth = lineWidth;
                        break;
                    case ScriptTasks.MarkupPropertyName.LineStyle:
                        this.LineStyle = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Locked:
                        bool isLocked = false;
                        Boolean.TryParse(markupProperty.Value, out isLocked);
                        this.Locked = isLocked;
                        break;
                    case ScriptTasks.MarkupPropertyName.Opacity:
                        float opacity = 0.0f;
                        float.TryParse(markupProperty.Value, out opacity);
                        this.Opacity = opacity;
                        break;
                    case ScriptTasks.MarkupPropertyName.OpacityFill:
                        float opacityFill = 0.0f;
                        float.TryParse(markupProperty.Value, out opacityFill);
                        this.OpacityFill = opacityFill;
                        break;
                    case ScriptTasks.MarkupPropertyName.Page:
                        // The 1 is never used. Int32.TryParse sets page to 0 when parsing fails,
                        // and 0 is what gets stored.
                        int page = 1;
                        Int32.TryParse(markupProperty.Value, out page);
                        this.Page = page;
                        break;
                    case ScriptTasks.MarkupPropertyName.Parent:
                        this.Parent = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Rotation:
                        float rotation = 0.0f;
                        float.TryParse(markupProperty.Value, out rotation);
                        this.Rotation = rotation;
                        break;
                    case ScriptTasks.MarkupPropertyName.Status:
                        this.Status = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Subject:
                        this.Subject = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Type:
                        this.Type = markupProperty.Value;
                        break;
                    case ScriptTasks.MarkupPropertyName.Width:
                        float width = 0.0f;
                        float.TryParse(markupProperty.Value, out width);
                        this.Width = width;
                        break;
                    case ScriptTasks.MarkupPropertyName.Height:
                        float height = 0.0f;
                        float.TryParse(markupProperty.Value, out height);
                        this.Height = height;
                        break;
                    case ScriptTasks.MarkupPropertyName.X:
                        float x = 0.0f;
                        float.TryParse(markupProperty.Value, out x);
                        this.X = x;
                        break;
                    case ScriptTasks.MarkupPropertyName.Y:
                        float y = 0.0f;
                        float.TryParse(markupProperty.Value, out y);
                        this.Y = y;
                        break;
                    default:
                        // Any name not listed above lands here under NameAsString. A repeated name
                        // throws on Add, which the catch below ignores.
                        this.ExtendedProperties.Add(markupProperty.NameAsString, markupProperty.Value);
                        break;
                }
            }
            catch
            {
            }
        }
    }
}
