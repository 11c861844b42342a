/*
 * Declares marker attributes for flagging code that needs refactoring, each deriving from
 * DocumentationAttribute and carrying no members of its own. Every one is itself marked Obsolete,
 * so applying any of them makes the compiler warn with the attached message wherever it is used.
 */
using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Obsolete without true as a second argument yields a warning, not an error, so tagged code
    /// still builds.
    /// </summary>
    [Obsolete("Refactor required")]
    public class RefactorAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Has ambient-context dependencies... refactor by using method, property or constructor injection")]
    public class HasAmbientContextDependenciesAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Has too many parameters... refactor by using a objects (i.e. services or value-objects)")]
    public class TooManyParametersAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Has too many responsibilities... refactor by breaking down the method or introducing new services")]
    public class TooManyResponsibilitiesAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Is duplicate code...")]
    public class DuplicateCodeAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Functionality depends on the state of the object... refactor by using method injection instead of property injection")]
    public class AnemicAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Requires a rename...")]
    public class RenameToAttribute : DocumentationAttribute
    {
        /// <summary>
        /// Applying this attribute requires a string argument, as in [RenameTo("NewName")].
        /// </summary>
        public RenameToAttribute(string name)
        {
        }
    }

    [Obsolete("Should move to an event handler")]
    public class ChangeToEventHandlerAttribute : DocumentationAttribute
    {
    }

    [Obsolete("Does not belong in the IStudioContainer interface")]
    public class DoesntBelongInStudioContainerAttribute : DocumentationAttribute
    {
    }
}
