namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// A column a formula may name: Key is the column's stored key, Name the text the user reads
    /// and types in the formula. A formula is kept with keys and shown with names.
    /// </summary>
    public class FormulaColumnAlias
    {
        public FormulaColumnAlias(string pKey, string pName)
        {
            Key = pKey;
            Name = pName;
        }

        public string Key { get; }

        public string Name { get; }
    }
}
