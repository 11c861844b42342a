namespace Mirilix.Core.Utilities.Text
{
    /// <summary>
    /// A service for dealing with XML related tasks
    /// </summary>
    public interface IXmlHelper
    {
        /// <summary>
        /// Determines if the character provided can be stored in an XML Document
        /// </summary>
        /// <returns><c>true</c>, if pChar is an XML character, <c>false</c> otherwise.</returns>
        /// <param name="pChar">The character to check.</param>
        bool IsXmlChar(char pChar);
    }
}
