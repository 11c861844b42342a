/*
 * Adds a PasswordChar string to the text edit field members.
 */
namespace Mirilix.Core.XFA.DOMLayout.Interfaces
{
    public interface IXFAPasswordEdit : IXFATextEditField
    {
        string PasswordChar { get; }
    }
}
