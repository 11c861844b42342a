using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.Markups.DtoModels;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The link markups' add/edit dialog ("Associated Sheet" in the viewer): OK on a new web link sends
    // the link markup of the drawn rectangle to the project's markup cache and refreshes the links.
    public class DialogAddEditLinkMarkupTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "link-dialog-" + Guid.NewGuid().ToString("N"));

        public DialogAddEditLinkMarkupTests()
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
        public void Ok_on_a_new_web_link_adds_its_markup_to_the_sheet_version_and_refreshes_the_links()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu opened);
            var sheet = new DrawingSheetVersionInfo(filingCabinetId: "cabinet-7", id: "version-3", drawingNumber: "A-101");
            var added = new List<object[]>();
            var cabinet = Answer.Make<IFilingCabinetProvider>(new Dictionary<string, Func<object[], object>>
            {
                { "GetLatestPublishedVersions", a => new[] { sheet, new DrawingSheetVersionInfo(drawingNumber: "A-102") } },
            });
            var markups = Answer.Make<IMarkupCache>(new Dictionary<string, Func<object[], object>>
            {
                { "AddMarkupLink", a => { added.Add(a); return Task.FromResult(true); } },
            });
            var project = Answer.Make<IStudioProject>(new Dictionary<string, Func<object[], object>>
            {
                { "get_FilingCabinetProvider", a => cabinet },
                { "get_MarkupCache", a => markups },
            });
            var descriptor = new Dictionary<string, Func<object[], object>>
            {
                { "get_MainThreadInvoker", a => Factory.Worker.GetInvoker() },
                { "get_Documents", a => doc.Documents },
            };
            ConstructorInfo studioCtor = typeof(StudioViewModel).GetConstructors().Single();
            var studio = (StudioViewModel)studioCtor.Invoke(studioCtor.GetParameters()
                .Select(p => Answer.Make(p.ParameterType, descriptor)).ToArray());
            var projectVm = new StudioProjectViewModel(studio, project);
            int refreshed = 0;

            var dialog = new DialogAddEditLinkMarkupViewModel(projectVm, sheet, new BBRectangleF(10, 10, 50, 30), doc.Pages[0],
                () => refreshed++, () => Tuple.Create<Page, BBRectangleF>(null, BBRectangleF.Empty));
            Assert.Equal(new[] { "A-102" }, dialog.SheetLinkTitles.ToArray());
            try
            {
                dialog.UrlSelected = true;
                dialog.Url = "https://example.test/spec";
                dialog.OkCommand.Execute(null);

                object[] call = Assert.Single(added);
                Assert.Equal("version-3", call[0]);
                var markup = (MarkupDto)call[1];
                Assert.Equal("WebLink", markup.type);
                Assert.Equal(new List<double> { 10, 60, 60, 90 }, markup.bBox);
                Assert.Equal(1, refreshed);
            }
            finally
            {
                // Cancel is the dialog's way to stop listening for the program's document switches.
                dialog.CancelCommand.Execute(null);
                GC.KeepAlive(studio);
            }
        }

        // An interface answered by member name; every other member answers null (or its value type's default).
        private class Answer : RealProxy
        {
            private readonly Dictionary<string, Func<object[], object>> m_oAnswers;

            private Answer(Type pType, Dictionary<string, Func<object[], object>> pAnswers) : base(pType)
            {
                m_oAnswers = pAnswers;
            }

            public static T Make<T>(Dictionary<string, Func<object[], object>> pAnswers)
            {
                return (T)Make(typeof(T), pAnswers);
            }

            public static object Make(Type pType, Dictionary<string, Func<object[], object>> pAnswers)
            {
                return new Answer(pType, pAnswers).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
                object result = m_oAnswers.TryGetValue(call.MethodName, out Func<object[], object> answer) ? answer(call.Args)
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
