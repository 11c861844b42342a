/*
 * An empty generic node type derived from XFANode, whose type argument must be a value type.
 */
#region

using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMRoots;

#endregion

namespace Mirilix.Core.XFA.DOMHierarchy
{
    internal class DOMTemplateContentEnum<TContentEnum> : XFANode where TContentEnum : struct
    {
    }
}
