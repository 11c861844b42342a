using System;
using System.Threading.Tasks;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Studio.Previewer;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The host's callbacks and services as the collaboration view models read them
    /// (StudioViewModel.Descriptor); StudioDescriptor holds them.
    /// </summary>
    public interface IStudioDescriptor
    {
        string UserAgent { get; }
        IStudioBehaviors StudioBehaviors { get; }

        IStudioDialogService DialogService { get; }

        Documents Documents { get; }

        IBatchAnnotationManager BatchAnnotationManager { get; }

        Action<string> LaunchWebTab { get; }

        Action LaunchStudioTutorial { get; }

        ServerProvider ServerProvider { get; }

        Action SetDefaultInteraction { get; }

        IDMSManager DMSManager { get; }

        IPdfPreviewer PdfPreviewer { get; }

        bool ShowSessionsEnabled { get; }

        /// <summary>
        ///     Replaces the given project file with a new file and records it as a modified pending change.
        /// </summary>
        Func<StudioProjectItemId, string, StudioProjectViewModel, Task> CreatePendingChange { get; }

        Func<FileTransitionArgs, bool> FileTransition { get; }

        Action CloseSetAndSetDocuments { get; }

        Func<bool> CheckoutOnOpen { get; }

        Func<Document, IProjectFileNode> CheckIfRevisionDocument { get; }

        Action<IProjectFileNode> DoBeforeRestoringVersion { get; }

        IMainThreadInvoker MainThreadInvoker { get; }

        IEntitlementService EntitlementService { get; }

        ISuspendResumeRefresh SuspendResumeRefresh { get; }
    }
}
