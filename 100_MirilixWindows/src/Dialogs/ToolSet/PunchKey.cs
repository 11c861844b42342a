namespace Mirilix.Windows.Dialogs.ToolSet
{
    /// <summary>
    /// A punch key's text fields: the subject it is filed under, its code and its value.
    /// PunchKeyEx adds the outline and fill colours, the shape and the layer while it is edited.
    /// </summary>
    internal struct PunchKey
    {
        public string subject;
        public string code;
        public string value;
    }
}
