using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar for several selected markups: one value set on the toolbar goes to every selected markup
    // as one undo step, locked markups are left alone, and a failed write cancels the step and shows the model again.
    public class MultiSelectTests
    {
        [Fact]
        public void Fill_colour_set_on_the_toolbar_goes_to_every_editable_selected_markup_in_one_batch()
        {
            var red = BBColor.FromArgb(255, 0, 0);
            var blue = BBColor.FromArgb(0, 0, 255);
            var a = new Markup { FillColor = red };
            var b = new Markup { FillColor = blue };
            var locked = new Markup { FillColor = blue, IsEditable = false };
            var batches = new Batches();
            var doc = new Doc();
            var selection = new List<Markup> { a, b, locked };
            var security = new SecurityViewModel(selection, batches, doc);
            var vm = new FillColorableViewModel(selection, security, batches, doc);

            Assert.Null(vm.FillColor);                 // the selection disagrees: the toolbar shows no colour
            Assert.False(security.IsEditable);         // one locked markup makes the selection read-only
            Assert.False(vm.IsEditable);

            vm.FillColor = red;
            Assert.Equal(new[] { red, red, blue }, selection.Select(m => m.FillColor));
            Assert.Equal(new[] { "begin", "end" }, batches.Log);

            locked.IsEditable = false;                 // unlocking the markup outside a batch makes the selection editable
            locked.IsEditable = true;
            Assert.True(security.IsEditable);
            Assert.True(vm.IsEditable);

            b.FillColor = blue;                        // a markup changed elsewhere is shown again
            Assert.Null(vm.FillColor);
            vm.Dispose();
            security.Dispose();
        }

        [Fact]
        public void A_failed_write_cancels_the_batch_and_the_toolbar_shows_the_model_again()
        {
            var green = BBColor.FromArgb(0, 128, 0);
            var grey = BBColor.FromArgb(128, 128, 128);
            var a = new Markup { FillColor = grey };
            var failing = new Markup { FillColor = grey, Fails = true };
            var batches = new Batches();
            var doc = new Doc();
            var selection = new List<Markup> { a, failing };
            var vm = new FillColorableViewModel(selection, new SecurityViewModel(selection, batches, doc), batches, doc);
            Assert.Equal(grey, vm.FillColor);

            vm.FillColor = green;
            Assert.Equal(new[] { "begin", "cancel" }, batches.Log);
            Assert.Null(vm.FillColor);                 // the first markup took the colour, the second did not
        }

        private class Markup : IFillColorable, IEditable
        {
            private BBColor _fill;
            private bool _editable = true;
            public bool Fails;
            public event PropertyChangedEventHandler PropertyChanged;
            public BBColor FillColor
            {
                get => _fill;
                set { if (Fails) throw new InvalidOperationException("write refused"); _fill = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FillColor))); }
            }
            public bool IsEditable
            {
                get => _editable;
                set { _editable = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEditable))); }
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

        private class Doc : IDocumentModel
        {
            public string Key => "doc";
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
}
