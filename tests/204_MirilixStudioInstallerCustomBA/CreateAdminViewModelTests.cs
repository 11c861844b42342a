using System.Collections.Generic;
using Mirilix.Studio.Installer.CustomBA.ViewModels;
using Xunit;

namespace Mirilix.Tests.StudioInstallerCustomBA
{
    internal class RecordingAccountWindow : ICreateAccountWindow
    {
        public readonly List<string> Errors = new List<string>();
        public bool Accepted;
        public bool Canceled;
        public void ShowError(string message) { Errors.Add(message); }
        public void Accept() { Accepted = true; }
        public void Cancel() { Canceled = true; }
    }

    public class CreateAdminViewModelTests
    {
        private static (CreateAdminViewModel, RecordingAccountWindow) Dialog(string email, string password, string confirmation)
        {
            var window = new RecordingAccountWindow();
            var vm = new CreateAdminViewModel { Window = window, AdminEmail = email, AdminPassword = password, AdminPasswordConfirmation = confirmation };
            return (vm, window);
        }

        [Fact]
        public void OkAcceptsOnlyAValidEmailAndAStrongConfirmedPassword()
        {
            var (vm, window) = Dialog("admin@example.com", "Str0ng#Pass", "Str0ng#Pass");
            vm.OK.Execute(null);
            Assert.True(window.Accepted);
            Assert.Empty(window.Errors);

            // Only the first failing check is shown, and the dialog stays open.
            (vm, window) = Dialog("not-an-address", "weak", "other");
            vm.OK.Execute(null);
            Assert.False(window.Accepted);
            Assert.Equal(new[] { "Please enter a valid Email." }, window.Errors);

            (vm, window) = Dialog("admin@example.com", "Str0ng#Pass", "Str0ng#pass");
            vm.OK.Execute(null);
            Assert.False(window.Accepted);
            Assert.Equal(new[] { "Cannot confirm the password you specified due to a password mismatch." }, window.Errors);

            (vm, window) = Dialog("admin@example.com", "x", "x");
            vm.Cancel.Execute(null);
            Assert.True(window.Canceled);
        }

        [Fact]
        public void PasswordRuleNeedsEveryCharacterClassAndLength8To32()
        {
            foreach (var bad in new[] { "", "Sh0rt#a", "alllower1#x", "ALLUPPER1#X", "NoDigits#xx", "NoSpecial1xx", "Aa1#" + new string('x', 29) })
            {
                var (vm, _) = Dialog("admin@example.com", bad, bad);
                Assert.False(vm.IsAdminPasswordValid().Valid, bad);
            }
            foreach (var good in new[] { "Abcdef1!", "Aa1#" + new string('x', 28) })
            {
                var (vm, _) = Dialog("admin@example.com", good, good);
                Assert.True(vm.IsAdminPasswordValid().Valid, good);
            }
            Assert.Equal("Please enter an Email.", Dialog("", "Abcdef1!", "Abcdef1!").Item1.IsAdminEmailValid().Message);
            Assert.True(Dialog("first.last@sub.example.org", "", "").Item1.IsAdminEmailValid().Valid);
            Assert.False(Dialog("a..b@example.com", "", "").Item1.IsAdminEmailValid().Valid);
        }
    }
}
