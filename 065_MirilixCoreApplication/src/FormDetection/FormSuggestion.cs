using Mirilix.Core.Graphics;
using DradeZa.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Application.FormDetection
{
    /// <summary>
    /// Where the suggestion came from
    /// </summary>
    public enum FormSuggestionSource
    {
        /// <summary>
        /// Suggestion produced by text recognition rather than by the vector markup classifier.
        /// </summary>
        OCR,
        /// <summary>
        /// Suggestion produced by vector markup detection.
        /// </summary>
        Vector,
        /// <summary>
        /// Suggestion made from an underline drawn under or beside text.
        /// </summary>
        Underline,
        /// <summary>
        /// Suggestion made from a blank space next to a line on the page image.
        /// </summary>
        Space,
        /// <summary>
        /// Suggestion made from text grouped between an opening and a closing parenthesis.
        /// </summary>
        Parenthesis,
        /// <summary>
        /// Suggestion made from a blank rectangle on the page image.
        /// </summary>
        Rectangle,
        /// <summary>
        /// Suggestion made from a small square on the page image.
        /// </summary>
        Square
    }

    /// <summary>
    /// Base element
    /// </summary>
    public class PageElement
    {
        /// <summary>
        /// Contains the 'Display Rectangle' rotated. To get the unrotated rectangle use: Rect.Rotate(-Element.Rotation);
        /// </summary>
        public BBRectangleF Rect { get; set; }

        /// <summary>
        /// Use Rotation when calling functions that need the unrotated rectangle.  ie: Rect.Rotate(-Element.Rotation);
        /// </summary>
        public float Rotation { get; set; }

    }

    /// <summary>
    /// A little tag object to indicate the element and if it is a graphic element.
    /// </summary>
    public class GraphicElement : PageElement
    {
        /// <summary>
        /// For graphic elements that have an adjacent text element the 'AdjacentText' property will contain a reference to the associated TextElement.
        /// </summary>
        public TextElement AdjacentText { get; set; } = null;
    }

    /// <summary>
    /// A graphic element used to describe rectangles.
    /// </summary>
    public class RectangleElement : GraphicElement
    {

    }

    /// <summary>
    /// A graphic element used to describe line/underlines.
    /// </summary>
    public class LineElement : GraphicElement
    {

    }

    /// <summary>
    /// A graphic element used to describe spaces.
    /// </summary>
    public class SpaceElement : GraphicElement
    {
        /// <summary>
        /// Indicates if the space adjoins an underlined item.
        /// </summary>
        public bool AdjacentToLine { get; set; } = false;
    }

    /// <summary>
    /// A text element used to describe text.
    /// </summary>
    public class TextElement : PageElement
    {
        public TextElement()
        {
            // Both lists start empty rather than null, so callers can add sub-elements or
            // enumerate without a null check.
            Underlines = new List<TextSubElement>();
            Parenthesis = new List<TextSubElement>();
        }

        /// <summary>
        /// Sub-elements of this text that are rendered with an underline; a setter allows the list
        /// to be replaced, so null is possible after construction.
        /// </summary>
        public List<TextSubElement> Underlines { get; set; }
        public List<TextSubElement> Parenthesis { get; set; }

        /// <summary>
        /// Text is not initialised and may be null.
        /// </summary>
        public string Text { get; set; }
    }

    /// <summary>
    /// A classification for text elements that are 'subordinate', such as those that are rendered with an underline
    /// or adjacently to a parenthesis.
    /// </summary>
    public class TextSubElement : TextElement
    {
        /// <summary>
        /// Records on which side of the sub-element the related text sits; only its presence is set
        /// here, the meaning of true comes from whoever fills it.
        /// </summary>
        public bool IsTextToRight { get; set; }
    }

    /// <summary>
    /// Class describing a "form" that has been detected within a document.
    /// FormSuggestions are created for each detected "field" by vector markup detection.
    /// GroupSuggestions are created for each detected "group" which serves some specific purpose, ie, it may be a set of radio buttons, or
    ///   a table of entries to assist the users entering table data.
    /// </summary>
    public class FormSuggestion : PageElement
    {
        /// <summary>
        /// Identifies the name of the suggested control.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The type of the suggested control, and indicates the shape of the control.
        /// </summary>
        public FormFieldTypeEnu Kind { get; set; }

        /// <summary>
        /// Indicates where the suggestion came from, ie, by OCR, or by the Vector classifier
        /// </summary>
        public FormSuggestionSource Source { get; set; }

        /// <summary>
        /// Context for when the Suggestion is for a radio button or checkbox.  
        /// For radio buttons, the 'GroupName' refers to the group of radiobuttons this suggestion is a part of.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Context for when the suggestion is a text type
        /// </summary>
        public bool IsDateFormat { get; set; }

        /// <summary>
        /// Context for when the suggestion is a multi-line text type.
        /// </summary>
        public bool IsMultiline { get; set; }
    }
}
