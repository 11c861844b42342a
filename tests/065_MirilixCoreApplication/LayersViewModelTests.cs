using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Dependencies;
using EventsCore;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Layers;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The layers panel's view model: it lists the document's layer configurations and tree, applies the
    // configuration the user picks, and follows the program's document switches (EventsCore.Dispatcher).
    public class LayersViewModelTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "layers-vm-" + Guid.NewGuid().ToString("N"));

        public LayersViewModelTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_layers_of_the_active_document_are_listed_a_picked_configuration_applied_and_a_switch_followed()
        {
            // Walls and Doors, both on by default; the alternate configuration "Print" turns Doors off.
            Documents documents = new Documents();
            Document layered = documents.Open(SamplePdf.Write(Path.Combine(m_sDir, "layers.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /OCProperties << /OCGs [4 0 R 5 0 R] /D << /Name (Default) /Order [4 0 R 5 0 R] /ON [4 0 R 5 0 R] >> /Configs [<< /Name (Print) /Order [4 0 R 5 0 R] /ON [4 0 R] /OFF [5 0 R] >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /OCG /Name (Walls) >>",
                "<< /Type /OCG /Name (Doors) >>",
            }), true, out Documents.DocumentOpenResultEnu opened);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, opened);
            int refreshed = 0;
            var descriptor = new LayerDescriptor { Documents = documents, RefreshDocument = () => refreshed++ };

            var vm = new LayersViewModel(descriptor, Context(layered));

            Assert.Equal(2, vm.Configurations.Count);
            Assert.Equal(new[] { "Walls", "Doors" }, new[] { vm.LayerTree.Children[0].Title, vm.LayerTree.Children[1].Title });
            Assert.True(vm.LayerTree.Children[1].Visible);

            vm.ActiveConfig = vm.Configurations[1];

            Assert.Equal(1, refreshed);
            Assert.False(vm.LayerTree.Children[1].Visible);
            Assert.True(vm.LayerTree.Children[0].Visible);

            // The program switches to a document without layers: the panel empties.
            Document plain = documents.Open(SamplePdf.Write(Path.Combine(m_sDir, "plain.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out opened);
            Dispatcher.RaiseDocumentContextSwitch(Context(plain));

            Assert.Null(vm.LayerTree);
            Assert.Empty(vm.Configurations);
        }

        private static IDocumentContextCore Context(Document pDocument)
        {
            return (IDocumentContextCore)new Answer(pDocument).GetTransparentProxy();
        }

        // A document context that answers only its document.
        private class Answer : RealProxy
        {
            private readonly Document m_oDocument;

            public Answer(Document pDocument) : base(typeof(IDocumentContextCore))
            {
                m_oDocument = pDocument;
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "get_Document" ? m_oDocument : null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
