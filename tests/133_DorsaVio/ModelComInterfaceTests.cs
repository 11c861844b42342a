extern alias dorsavio;
using System.IO;
using System.Text;
using dorsavio::DorsaVio;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.DorsaVio
{
    // SketchUp's extension streams a model into the COM class ModelComInterface and asks for the PDF.
    // The class hooks its assembly resolver on creation; 013's resolver test must not run beside it.
    [Collection("Assembly resolvers")]
    public class ModelComInterfaceTests
    {
        // The job: one square face streamed in as the extension does; GeneratePDF writes the model's
        // U3D beside the PDF's name, then stops at the licence check (no SketchUp licence here), and no PDF is made.
        [Fact]
        public void StreamedFaceIsWrittenAsU3DBeforeTheLicenceCheck()
        {
            WinUtilitiesFactory.Create(true);
            // The process's registration, against the refusing licensing stand-in, is made first;
            // the add-in's own Init then finds it made.
            Assert.NotNull(Mirilix.Tests.CoreRegistration.RegistrationHost.Registration);
            string pdf = Path.Combine(Path.GetTempPath(), "dorsavio-square.pdf");
            string u3d = pdf + ".u3d";
            File.Delete(u3d);
            File.Delete(pdf);

            IUtilitiesFactory before = UtilitiesFactory.Worker;
            var worker = new U3DReadingFactory(u3d);
            UtilitiesFactory.Worker = worker;
            try
            {
                var model = new ModelComInterface();
                model.SetOptions(pdf, false);
                model.SetCamera("5,5,40|5,5,0|0,1,0|false|35|20");
                model.AddLayer("Layer0", true, "", "200,10,10", 1.0);
                model.SetMaterial("Red", "200,10,10", "", 1.0);
                model.SetComponentInfo("Square", false);
                model.AddVertex(0, 0, 0);
                model.AddVertex(10, 0, 0);
                model.AddVertex(10, 10, 0);
                model.AddVertex(0, 10, 0);
                model.EndFace("Red", "", "Layer0", 1, false);
                model.EndComponent();

                model.GeneratePDF();

                Assert.Equal("U3D\0", worker.Head);
                Assert.False(File.Exists(pdf));
            }
            finally
            {
                UtilitiesFactory.Worker = before;
                dorsavio::AssemblyResolver.Disconnect();
            }
        }

        // The exporter deletes its U3D once the converter step ends. The add-in logs through the
        // program's factory, and this factory's logger reads the U3D's head at the first line
        // logged while the U3D stands.
        private sealed class U3DReadingFactory : WinUtilitiesFactory
        {
            private readonly U3DReadingLogger m_oLogger;

            public U3DReadingFactory(string u3d)
            {
                m_oLogger = new U3DReadingLogger(u3d);
            }

            public string Head => m_oLogger.Head;

            public override ILogger GetLogger() => m_oLogger;
        }

        private sealed class U3DReadingLogger : DiskLogger, ILogger
        {
            private readonly string m_sU3D;
            public string Head;

            public U3DReadingLogger(string u3d)
            {
                m_sU3D = u3d;
            }

            void ILogger.Debug(string pLocation, string pMessage)
            {
                if (Head == null && File.Exists(m_sU3D))
                {
                    byte[] b = File.ReadAllBytes(m_sU3D);
                    if (b.Length >= 4) Head = Encoding.ASCII.GetString(b, 0, 4);
                }
                Debug(pLocation, pMessage);
            }
        }
    }
}
