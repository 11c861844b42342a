namespace Mirilix.Studio.Client
{
    /// <summary>
    /// The client actions whose support a server is asked about (IStudioWebService.IsFeatureSupported,
    /// IProjectContext.IsFeatureSupported) before they are offered.
    /// </summary>
    public enum Feature
    {
        DownloadProjectFileRevision,
        DeleteProject,
        RefreshProject,
        ReplaceFile,
        CheckinProjectFile,
        CheckoutProjectFile,
        CopyProjectItem,
        CreateNewProject,
        CreateNewSession,
        CreateProjectFolder,
        CutProjectItem,
        DeleteProjectItem,
        DownloadProjectFile,
        JoinProject,
        JoinSession,
        SendProjectFileToNewSession,
        SendProjectFileToExistingSession,
        ListProjectItems,
        ManageGroupMembership,
        ManageProjectPermissions,
        ManageProjectCheckoutReview,
        ManageProjectEmailNotifications,
        ManageProjectUserAccess,
        OpenProjectFile,
        RenameProjectItem,
        RevokeCheckoutOnProjectFile,
        SendProjectInvitation,
        SignIn,
        UploadProjectFile,
        ViewProjectFileVersionHistory,
        ViewProjectItemProperties,
        ViewRecentProjects,
        ViewRecentSessions,
        ViewSessionsAssociatedWithProject,
        ShareLink,
        EditOffline,
        BeginCheckoutToExistingPath,
        V2_1_1_ReturnProjectFile,
        ProjectCopy,
        OpenPdfFromAWS
    }
}
