/*
 * Describes a move of a studio project document between its two copies: a target path and target
 * state for each copy, plus two methods that return the source documents.
 */
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;

namespace Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions
{
    public interface ITransition
    {
        string TargetProjectCopyPath { get; }
        string TargetWorkingCopyPath { get; }
        AStudioProjectDocComponent.DocType TargetWorkingCopyState { get; }
        AStudioProjectDocComponent.DocType TargetProjectCopyState { get; }

        DMSStudioProjectDocument SourceProjectCopy();
        DMSStudioProjectDocument SourceWorkingCopy();
    }
}
