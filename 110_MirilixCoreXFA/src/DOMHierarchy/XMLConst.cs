// Field.cs names its XFA attribute, property and child element names through it (switch cases and class
// tables), so each constant is the XFA name itself.
namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal static class XMLConst
    {
        public const string access = "access";
        public const string accessKey = "accessKey";
        public const string anchorType = "anchorType";
        public const string assist = "assist";
        public const string bind = "bind";
        public const string bindItems = "bindItems";
        public const string border = "border";
        public const string borderColor = "borderColor";
        public const string borderWidth = "borderWidth";
        public const string calculate = "calculate";
        public const string caption = "caption";
        public const string colSpan = "colSpan";
        public const string connect = "connect";
        public const string dataNode = "dataNode";
        public const string desc = "desc";
        public const string editValue = "editValue";
        public const string errorText = "errorText";
        public const string extras = "extras";
        public const string field = "field";
        public const string fillColor = "fillColor";
        public const string font = "font";
        public const string fontColor = "fontColor";
        public const string format = "format";
        public const string formatMessage = "formatMessage";
        public const string formattedValue = "formattedValue";
        public const string h = "h";
        public const string hAlign = "hAlign";
        public const string items = "items";
        public const string keep = "keep";
        public const string length = "length";
        public const string locale = "locale";
        public const string mandatory = "mandatory";
        public const string mandatoryMessage = "mandatoryMessage";
        public const string margin = "margin";
        public const string maxH = "maxH";
        public const string maxW = "maxW";
        public const string minH = "minH";
        public const string minW = "minW";
        public const string para = "para";
        public const string parentSubform = "parentSubform";
        public const string presence = "presence";
        public const string rawValue = "rawValue";
        public const string relevant = "relevant";
        public const string rotate = "rotate";
        public const string selectedIndex = "selectedIndex";
        public const string setProperty = "setProperty";
        public const string traversal = "traversal";
        public const string ui = "ui";
        public const string vAlign = "vAlign";
        public const string validate = "validate";
        public const string validationMessage = "validationMessage";
        public const string value = "value";
        public const string w = "w";
        public const string x = "x";
        public const string y = "y";
    }
}
