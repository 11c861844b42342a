/*
 * Check-in step contract: one call takes a comment string, the other refreshes the active
 * document.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface ICheckinAgentService
    {
        void CheckinWithComment(string comment);
        void UpdateActiveDocument();
    }
}
