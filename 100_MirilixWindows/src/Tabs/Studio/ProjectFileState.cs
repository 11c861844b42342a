/*
 * IProjectFileStateCalculator.Calculate returns one of these states for a ProjectFile, and each
 * state carries a LocalizableDescription key matching its name.
 */
namespace Mirilix.Windows.Tabs.Studio
{
    public enum ProjectFileState
    {
        [LocalizableDescription("Available")]
        Available,

        [LocalizableDescription("CheckedOut")]
        CheckedOut,

        [LocalizableDescription("CheckedOutByMe")]
        CheckedOutByMe,

        [LocalizableDescription("InSession")]
        InSession
    }
}
