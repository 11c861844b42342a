using System;
using System.Reflection;

namespace Mirilix.Studio.API.Areas.HelpPage.ModelDescriptions
{
    /// <summary>
    /// A model documentation provider for generating descriptions for the model.
    /// </summary>
    public interface IModelDocumentationProvider
    {
        /// <summary>
        /// Gets the documentation for a specified <see cref="MemberInfo"/>.
        /// </summary>
        /// <param name="member">The <see cref="MemberInfo"/> to return documentation for.</param>
        /// <returns>The documentation for the member.</returns>
        string GetDocumentation(MemberInfo member);

        /// <summary>
        /// Gets the documentation for a specified <see cref="Type"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to return documentation for.</param>
        /// <returns>The documentation for the type.</returns>
        string GetDocumentation(Type type);
    }
}
