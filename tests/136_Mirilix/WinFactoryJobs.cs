using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    /// <summary>The program's factory (136's WinFactory) installed as the engine's Factory, and the jobs it takes over.</summary>
    public class WinFactoryJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "winfactory-" + Guid.NewGuid().ToString("N"));

        public WinFactoryJobs()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_program_factory_resolves_link_paths_against_the_documents_folder()
        {
            Factory.Create(new WinFactory());
            WinPDFFactoryBase.Create(true);
            string file = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(file, true, out Documents.DocumentOpenResultEnu result);
            Assert.NotNull(doc);

            IPathResolver resolver = Factory.Worker.GetPathResolver();
            Assert.IsType<WinPathResolver>(resolver);
            bool isUri = false;
            string full = resolver.GetFullPathForEditRelative(doc, Path.Combine("sheets", "a1.pdf"), ref isUri, out bool isRelative);
            Assert.True(isRelative);
            Assert.False(isUri);
            Assert.Equal(Path.Combine(m_sDir, "sheets", "a1.pdf"), full);
        }

        [Fact]
        public void The_program_factory_keys_ProjectWise_names_by_their_lower_cased_name_without_extension()
        {
            Factory.Create(new WinFactory());

            Assert.Equal(@"pw:site\plan.v2", Factory.Worker.CleanseFilenameForLookup(@"PW:Site\Plan.V2.DWG"));
            // A PDF keeps its extension.
            Assert.Equal(@"pw:site\plan.pdf", Factory.Worker.CleanseFilenameForLookup(@"PW:Site\Plan.PDF"));
        }

        [Fact]
        public void A_launch_the_document_asks_for_by_itself_needs_the_open_action_warnings_yes()
        {
            var documents = new Documents();
            // With nobody to answer, the open action's launch is refused; a launch the user asked for goes through.
            Assert.False(documents.DoInboundAction(new InboundActionEventArgs(InboundAction.LaunchUnsafe, null, "tool.exe")));
            Assert.True(documents.DoInboundAction(new InboundActionEventArgs(InboundAction.LaunchSafe, null, "tool.exe")));

            documents.OnOpenActionWarning += command => command == "tool.exe";
            Assert.True(documents.DoInboundAction(new InboundActionEventArgs(InboundAction.LaunchUnsafe, null, "tool.exe")));

            // A handler of the inbound actions decides for every kind.
            documents.OnInboundAction += e => e.Cancel = e.Action != InboundAction.Resource;
            Assert.False(documents.DoInboundAction(new InboundActionEventArgs(InboundAction.LaunchSafe, null, "tool.exe")));
            Assert.True(documents.DoInboundAction(new InboundActionEventArgs(InboundAction.Resource, null, "sheet.pdf")));
        }
    }
}
