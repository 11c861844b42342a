using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    /// <summary>
    /// Describes a contract for mapping <see cref="IProjectFileNode"/> state to a value recognized by Revu core as <see cref="ADMSCheckoutState"/>.
    /// </summary>
    public interface IStateMapper
    {
        /// <summary>
        /// Maps <paramref name="pProjectFile"/> to <see cref="ADMSCheckoutState"/>.
        /// </summary>
        ADMSCheckoutState GetADMSState(IProjectFileNode pProjectFile);
    }
}
