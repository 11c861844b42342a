/*
 * Carries one user string, set by the constructor and publicly writable.
 */
namespace NavisworksExportBIM.Project
{
    class ProjectRequest
    {
        public string User;

        public ProjectRequest(string user)
        {
            this.User = user;
        }
    }
}
