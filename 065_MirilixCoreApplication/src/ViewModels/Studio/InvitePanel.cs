/*
 * Names the panels of the invitation flow, from getting started to loading.
 */
namespace Mirilix.Core.Application.ViewModels.Studio {
    public enum InvitePanel {
        GettingStarted,
        EmailEntry,
        EmailReview,
        AddFromGroups,
        EmptyGroups,
        AddMessage,
        Loading
    }
}
