using DradeZa;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Gives the temporary document in which header and footer templates are laid out.
    /// </summary>
    public delegate Document TempDocumentGetter();
}
