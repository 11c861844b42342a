extern alias revu100;
using revu100::Mirilix.Windows;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The main program's start prints without its window only when the command line carries the
    /// print switch (BackgroundActions, read by RevuApplication before the window is made).
    /// </summary>
    public class BackgroundActionsTests
    {
        [Fact]
        public void Only_the_print_switch_makes_a_launch_print_in_the_background()
        {
            Assert.True(BackgroundActions.CheckArgumentsForPrintCommand(new[] { "/s", "/P", "plan.pdf" }));
            Assert.False(BackgroundActions.CheckArgumentsForPrintCommand(new[] { "/s", "plan.pdf", "/bpxdir:c:\\profiles" }));
            Assert.False(BackgroundActions.CheckArgumentsForPrintCommand(null));
        }
    }
}
