/*
 * Declares the asset deployment contract: observable tool and profile lists, and options for a new
 * profile folder and silent import.
 */
using Mirilix.Windows.Deployment.Localization;
using System.Collections.ObjectModel;

namespace Mirilix.Windows.Deployment.Models
{
    public interface IAssetModel : IBaseDeploymentModel
    {
        ObservableCollection<ToolItem> Tools { get; }

        ObservableCollection<ProfileItem> Profiles { get; }

        bool DesignateNewProfileDir { get; set; }

        string NewProfileDir { get; set; }

        bool SilentImport { get; set; }
    }
}
