using System.Linq;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    public partial class StudioSession
    {
        /// <summary>
        /// The public ID of the user's project that lists this session among its sessions; null
        /// when none does.
        /// </summary>
        public async Task<string> GetAssociatedProjectID()
        {
            var projects = await user.GetProjects();
            var project = projects.FirstOrDefault(p => p.Sessions != null && p.Sessions.Any(s => s.PublicID == Id.Value));
            return project?.Id.Value;
        }
    }
}
