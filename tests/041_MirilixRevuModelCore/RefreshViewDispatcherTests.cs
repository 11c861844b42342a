using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Xunit;

namespace Mirilix.Tests.RevuModelCore
{
    // The model's view-refresh dispatcher (041): the program asks it to refresh a document's views; while a batch of
    // changes is open on that document it holds one request and sends it when the batch ends.
    public class RefreshViewDispatcherTests
    {
        [Fact]
        public void Refresh_is_sent_at_once_outside_a_batch_and_held_once_per_document_inside_one()
        {
            var batch = new Batches();
            var dispatcher = new RefreshViewDispatcher(batch);
            var sent = new List<RefreshRequiredEventArgs>();
            dispatcher.RefreshRequired += (s, e) => sent.Add(e);
            var a = new Doc("a");
            var b = new Doc("b");

            dispatcher.Refresh(a, RefreshTypeEnum.Data);
            Assert.Single(sent);
            Assert.Same(a, sent[0].Document);

            sent.Clear();
            batch.Open.Add(a);
            batch.Open.Add(b);
            dispatcher.Refresh(a, RefreshTypeEnum.DataAndAppearance);
            dispatcher.Refresh(a, RefreshTypeEnum.Data);           // the stronger request already held stays
            dispatcher.Refresh(b, RefreshTypeEnum.DataAndAppearance);
            dispatcher.Refresh(b, RefreshTypeEnum.Data);
            Assert.Empty(sent);

            batch.End(a);
            Assert.Single(sent);
            Assert.Equal(RefreshTypeEnum.DataAndAppearance, sent[0].RefreshType);
            batch.End(a);                                          // nothing held any more
            Assert.Single(sent);

            batch.End(null);                                       // a batch end without a document sends nothing
            Assert.Single(sent);
            batch.End(b);
            Assert.Equal(2, sent.Count);
            Assert.Same(b, sent[1].Document);
        }

        private class Batches : IBatchDataManager
        {
            public readonly HashSet<IDocumentModel> Open = new HashSet<IDocumentModel>();
            public event EventHandler<BatchEndedEventArgs> BatchEnded;
            public void End(IDocumentModel pDoc) { if (pDoc != null) Open.Remove(pDoc); BatchEnded?.Invoke(this, new BatchEndedEventArgs(pDoc)); }
            public bool IsInBatch(IDocumentModel pDoc) => Open.Contains(pDoc);
            public void Begin(IDocumentModel pDoc, string pTransactionText) => Open.Add(pDoc);
            public void Cancel(IDocumentModel pDoc) => Open.Remove(pDoc);
            public void EndAndForceCanvasRefresh(IDocumentModel pDoc) => End(pDoc);
        }

        private class Doc : IDocumentModel
        {
            public Doc(string pKey) { Key = pKey; }
            public string Key { get; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public bool IsEditable => true;
            public string Name => Key;
            public string FileName => Key + ".pdf";
            public bool IsDirty => false;
            public bool IsBusy => false;
            public bool CanImportCustomColumns => false;
            public ITransactionManager TransactionManager => null;
            public IDocumentInfoModel DocumentInfo => null;
            public IDocumentSecurityModel DocumentSecurity => null;
            public IReadonlyAnnotationsCollection DocumentAnnotations => null;
            public ICustomColumnsCollection CustomColumns => null;
            public IPagesCollection Pages => null;
            public ILayersModel Layers => null;
            public void SetScale(float pScale) { }
        }
    }

    // The selected markups (041's ActiveAnnotationsCollection): a sub-selection inside the selection is shown in
    // place of it while it lasts.
    public class ActiveAnnotationsCollectionTests
    {
        [Fact]
        public void Clearing_the_sub_selection_shows_the_whole_selection_again_after_it_changed()
        {
            var a = new Note("a");
            var b = new Note("b");
            var c = new Note("c");
            var active = new ActiveAnnotationsCollection();
            active.Add(a);
            active.Add(b);
            active.AddSubSelect(a);
            active.Add(c);

            active.ClearSubSelect();

            Assert.Equal(new IAnnotationModel[] { a, b, c }, active.AnnotationsWithGroups);
        }

        private class Note : IAnnotationModel
        {
            public Note(string pKey) { Key = pKey; }
            public string Key { get; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public AnnotationTypeEnum AnnotationType => AnnotationTypeEnum.Note;
            public bool IsCreatedByMe => true;
            public bool IsEditable => true;
            public ILayerModel Layer { get; set; }
        }
    }
}
