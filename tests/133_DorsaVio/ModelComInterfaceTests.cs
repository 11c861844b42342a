extern alias dorsavio;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using dorsavio::DorsaVio;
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

            var model = new ModelComInterface();
            bool stop = false;
            try
            {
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

                // The exporter deletes its U3D once the converter step ends, so its head is read while it stands.
                string head = null;
                var watch = Task.Run(() =>
                {
                    while (head == null && !stop)
                    {
                        try
                        {
                            using (var s = new FileStream(u3d, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                            {
                                var b = new byte[4];
                                if (s.Read(b, 0, 4) == 4) head = Encoding.ASCII.GetString(b);
                            }
                        }
                        catch (IOException) { }
                    }
                });
                model.GeneratePDF();

                Assert.True(watch.Wait(5000));
                Assert.Equal("U3D\0", head);
                Assert.False(File.Exists(pdf));
            }
            finally
            {
                stop = true;
                dorsavio::AssemblyResolver.Disconnect();
            }
        }
    }
}
