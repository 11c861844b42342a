using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar of several markups selected together: its info control counts the selection by
    // kind and gives every selected markup a subject typed there, in one undo step.
    public class MultiSelectToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "multi066-" + Guid.NewGuid().ToString("N"));

        public MultiSelectToolbarJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void The_multi_select_info_control_counts_the_kinds_and_sets_every_subject()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "multi.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] /Annots [4 0 R 5 0 R 6 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 60 50] /C [1 0 0] /Subj (Rectangle) >>",
                "<< /Type /Annot /Subtype /Square /Rect [70 10 120 50] /C [1 0 0] /Subj (Rectangle) >>",
                "<< /Type /Annot /Subtype /Circle /Rect [130 10 180 50] /C [0 0 1] /Subj (Ellipse) >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var selected = model.Pages[0].Annotations.ToList();
            var totals = (IMeasurementTotalsViewModel)new Detached().GetTransparentProxy();

            var toolbar = new MultiSelectAnnotationDynamicPropertiesToolbar(selected, selected, null, model, batches, model, totals);
            var info = (MultiSelectInfoViewModel)toolbar.Components.OfType<MultiSelectInfoDynamicPropertiesToolbarComponent>().Single().SourceObject;
            Assert.Equal(3, info.TotalAnnotations);
            Assert.Contains(info.TypeCounts, c => c.TypeName == CoreLoc.Translated.StrRectangle && c.Count == 2);
            Assert.Contains(info.TypeCounts, c => c.TypeName == CoreLoc.Translated.StrCircle && c.Count == 1);
            Assert.Null(info.Subject);      // the selection's subjects differ

            info.Subject = "Site walk";

            Assert.All(doc.Pages[0].Annotations.Cast<AnnotationMarkup>(), a => Assert.Equal("Site walk", a.Subject));
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
            Assert.Equal(batches.Log.Count(x => x == "begin"), batches.Log.Count(x => x == "end"));
            toolbar.Dispose();
        }

        // The measurement totals panel shown on its own (not inside the toolbar).
        private class Detached : RealProxy
        {
            public Detached() : base(typeof(IMeasurementTotalsViewModel)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "get_IsDetached" ? (object)true : null, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Batches : IBatchDataManager
        {
            public readonly List<string> Log = new List<string>();
            private readonly HashSet<IDocumentModel> _open = new HashSet<IDocumentModel>();
            public event EventHandler<BatchEndedEventArgs> BatchEnded;
            public void Begin(IDocumentModel pDoc, string pTransactionText) { Log.Add("begin"); _open.Add(pDoc); }
            public void End(IDocumentModel pDoc) { Log.Add("end"); _open.Remove(pDoc); BatchEnded?.Invoke(this, new BatchEndedEventArgs(pDoc)); }
            public void Cancel(IDocumentModel pDoc) { Log.Add("cancel"); _open.Remove(pDoc); }
            public bool IsInBatch(IDocumentModel pDoc) => _open.Contains(pDoc);
            public void EndAndForceCanvasRefresh(IDocumentModel pDoc) => End(pDoc);
        }
    }
}
