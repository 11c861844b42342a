namespace Mirilix.Studio.Client
{
    public static class ProjectContextExtensions
    {
        /// <summary>
        /// Reloads the first level of the folder from the project. With setNotificationDirty the
        /// items the reload adds are announced with ShowByForce, so the views that listen to the
        /// project show them at once.
        /// </summary>
        public static bool RefreshFolderContents(this IProjectContext pProjectContext, IStudioProjectFolder target, bool setNotificationDirty, bool forceOnline)
        {
            return pProjectContext.RefreshFolderContents(target, setNotificationDirty, false);
        }
    }
}
