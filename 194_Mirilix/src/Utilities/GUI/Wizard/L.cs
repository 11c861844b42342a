// Only the six texts that Wizard.cs reads, in plain words (the English texts its own comments give
// where it names them).
namespace Mirilix.Utilities.GUI.Wizard
{
    internal static class L
    {
        internal static readonly Texts t = new Texts();

        internal sealed class Texts
        {
            public string Next { get { return "Next >"; } }
            public string Finish { get { return "Finish"; } }
            /// <summary>{0} the wizard's title, {1} the current page's title.</summary>
            public string TitleAndPage { get { return "{0} - {1}"; } }
            /// <summary>{0} the current step, {1} the number of steps.</summary>
            public string StepNOfN { get { return "Step {0} of {1}"; } }
            public string DesignerError { get { return "The wizard has no pages to show."; } }
            public string ProgramError { get { return "Program error"; } }
        }
    }
}
