using System;
using Revu;
using Xunit;

namespace Mirilix.Tests.RevuLauncher
{
    // The COM launcher that SharePoint's "open documents" control calls (Revu.Launcher, IOpenDocuments3).
    public class LauncherJobs
    {
        [Fact]
        public void OpeningADocumentWithoutRevuInstalledAnswersFalse()
        {
            // No HKLM\SOFTWARE\Mirilix Software\Revu key here: no Revu.exe to start, so every open request is refused.
            IOpenDocuments3 oLauncher = new Launcher3();
            const string sUrl = "http%3A%2F%2Flocalhost%2Fsite%2FShared%20Documents%2Fa.pdf";
            Assert.False(oLauncher.ViewDocument(sUrl, null));
            Assert.False(oLauncher.EditDocument2(null, sUrl));
            Assert.False(new Launcher().CheckoutDocumentPrompt(sUrl, true, null));
            // creating a new document is never offered; the launcher never prompts
            Assert.False(oLauncher.CreateNewDocument("t.pdf", "/tmp"));
            Assert.False(oLauncher.PromptedOnLastOpen());
        }

        [Fact]
        public void ScriptingSafetyIsDeclaredForBothOptions()
        {
            // the browser asks IObjectSafety before scripting the control: safe for scripting and for initialization (1|2)
            Launcher oLauncher = new Launcher2();
            Guid iid = Guid.Empty;
            Assert.Equal(0, oLauncher.GetInterfaceSafetyOptions(ref iid, out int supported, out int enabled));
            Assert.Equal(3, supported);
            Assert.Equal(3, enabled);
            Assert.Equal(0, oLauncher.SetInterfaceSafetyOptions(ref iid, 3, 3));
        }
    }
}
