/*
 * Declares what the asset and installer deployment contracts share: script generation and storage,
 * a target folder, and analytics reporting.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Windows.Deployment.Models
{
    public interface IBaseDeploymentModel
    {
        string GenerateScript();

        string Script { get; set; }

        string DeploymentFolderPath { get; set; }

        void SendAnalytics(IAnalytics analytics);
    }
}
