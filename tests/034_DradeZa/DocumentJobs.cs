using System;
using System.IO;
using System.Text;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using Xunit;
using Xunit.Abstractions;

namespace Mirilix.Tests.Engine
{
    public class DocumentJobs
    {
        private readonly ITestOutputHelper output;
        public DocumentJobs(ITestOutputHelper o) { output = o; }

        internal static string WritePdf(string path)
        {
            var objs = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 28 >>\nstream\n1 0 0 rg 10 10 50 30 re f\n\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (first note) /C [0 0 1] >>",
            };
            var sb = new StringBuilder("%PDF-1.4\n");
            var offs = new int[objs.Length];
            for (int i = 0; i < objs.Length; i++) { offs[i] = sb.Length; sb.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n"); }
            int x = sb.Length;
            sb.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offs) sb.Append(o.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(x).Append("\n%%EOF\n");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(sb.ToString()));
            return path;
        }

        [Fact]
        public void Scratch()
        {
            UtilitiesFactory.Worker = new ScratchFactory();
            WinPDFFactoryBase.Create(true);
            DradeZa.Util.PDFUtil.Report.StartTest();
            string dir = Path.Combine(Path.GetTempPath(), "eng-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pdf = WritePdf(Path.Combine(dir, "in.pdf"));
            var docs = new Documents();
            var doc = docs.Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            output.WriteLine("result " + result);
            Assert.NotNull(doc);
            output.WriteLine("pages " + doc.Pages.Count);
            var page = doc.Pages[0];
            output.WriteLine("size " + page.Width + "x" + page.Height);
            page.Annotations.Load(false, true);
            output.WriteLine("annots " + page.Annotations.Count);
            foreach (var e in DradeZa.Util.PDFUtil.Report.EndTest()) output.WriteLine("ERR " + e);
            var a = page.Annotations[0];
            output.WriteLine("annot " + a.GetType().Name + " " + a.Contents + " " + a.Rect);
            var b = page.Annotations.Add(DradeZa.Annotations.AnnotationTypeEnu.Circle, "<< /Subtype /Circle /Rect [20 50 60 80] /Contents (second note) /C [0 1 0] >>");
            output.WriteLine("added " + (b == null ? "null" : b.GetType().Name) + " " + b.Contents + " " + b.Rect);
            string outPdf = Path.Combine(dir, "out.pdf");
            bool saved = doc.SaveAs(outPdf, Document.SaveTypeEnum.Publish, -1);
            output.WriteLine("saved " + saved + " " + (File.Exists(outPdf) ? new FileInfo(outPdf).Length : -1));
            output.WriteLine(File.ReadAllText(outPdf));
            var doc2 = docs.Open(outPdf, true, out result);
            output.WriteLine("reopen " + result);
            var p2 = doc2.Pages[0];
            p2.Annotations.Load(false, true);
            for (int i = 0; i < p2.Annotations.Count; i++) output.WriteLine("annot2 " + p2.Annotations[i].GetType().Name + " " + p2.Annotations[i].Contents + " " + p2.Annotations[i].Rect);
        }
    }
}
namespace Mirilix.Tests.Engine
{
    using System.Net.Http;
    using System.Threading.Tasks;
    using Mirilix.Core.Entitlement;
    using Mirilix.Core.Logger;
    using Mirilix.Core.Utilities.Analytics;
    using Mirilix.Core.Utilities.Brand;
    using Mirilix.Core.Utilities.Client;
    using Mirilix.Core.Utilities.Client.Discovery.Services;
    using Mirilix.Core.Utilities.Interfaces;
    using Mirilix.Core.Utilities.IO;
    internal class ScratchFactory : AUtilitiesFactory
    {
        public override string LogFolder => Path.GetTempPath();
        public override bool IsBeta => false;
        public override IEntitlementServiceFactory EntitlementServiceFactory { get; set; }
        public override ILogger GetLogger() => new Mirilix.Core.Logger.DiskLogger();
        public override void OpenLog(ILogger logger, string pFilename, string pAppName = "", bool pSkipGUIHeader = false) { }
        public override IEnvironmentInfo GetEnvironmentInfo() => throw new NotImplementedException("env");
        public override IHttpClientFactory GetHttpClientFactory() => throw new NotImplementedException();
        public override IGlobalDiscoveryService GetGlobalDiscoveryService() => throw new NotImplementedException();
        public override IDiscoveryService GetStudioDiscoveryService() => throw new NotImplementedException();
        public override IDiscoveryService GetRegionalDiscoveryService(string countryCode) => throw new NotImplementedException();
        public override IAnalytics GetAnalytics() => throw new NotImplementedException("analytics");
        public override IBrandManager GetBrand() => new Mirilix.Core.Utilities.Brand.BrandManager("21.0.0.0");
        public override IEntitlementService GetEntitlementService() => throw new NotImplementedException();
        public override IDirectorySourceFactory CreateDirectorySourceFactory() => throw new NotImplementedException("dir");
        public override IFileSourceFactory CreateFileSourceFactory() => new Mirilix.Tests.CoreAnalytics.LocalFileSourceFactory();
        public override Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent, string pContents, string pMediType, int pOverrideTimeout = -1) => throw new NotImplementedException();
        public override Task<HttpResponseMessage> CreateWebRequestPost(Uri pUri, string pOverrideUserAgent, Stream pContents, string pMediType, int pOverrideTimeout = -1) => throw new NotImplementedException();
    }
}
