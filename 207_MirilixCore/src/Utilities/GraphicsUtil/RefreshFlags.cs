using System;
namespace Mirilix.Core.Utilities.GraphicsUtil;
[Flags]
public enum RefreshFlags
{
    None = 0,
    Annotations = 1 << 0,
    /// <summary>
    /// PageContent is 3 and includes the Annotations bit, so a page content refresh also satisfies
    /// HasFlag(Annotations).
    /// </summary>
    PageContent = 1 << 1 | Annotations
}
