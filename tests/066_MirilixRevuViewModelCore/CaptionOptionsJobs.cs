using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;
using Mirilix.Types.Core.Enums;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The caption flyout of selected measurements: it offers the caption types the markups support, in a fixed order;
    // ticking one shows it on every markup as one undo step, and a sloped length brings its slope caption along.
    public class CaptionOptionsJobs
    {
        [Fact]
        public void Ticking_length_shows_it_on_every_selected_measurement_with_the_slope_of_a_sloped_one()
        {
            const MeasurementTypesEnu supported = MeasurementTypesEnu.Slope | MeasurementTypesEnu.Length | MeasurementTypesEnu.Label;
            var flat = new Measure { SupportedCaptionTypes = supported, CaptionTypes = MeasurementTypesEnu.Label };
            var sloped = new Measure { SupportedCaptionTypes = supported, CaptionTypes = MeasurementTypesEnu.Label, Slope = 0.5f };
            var batches = new Batches();
            var source = new CaptionOptionsDataSource(new List<ICaptionable> { flat, sloped }, batches, new Doc());

            Assert.Equal(new[] { MeasurementTypesEnu.Label, MeasurementTypesEnu.Length, MeasurementTypesEnu.Slope }, source.CaptionOptions.Select(o => o.Key).ToArray());
            ICaptionOption length = source.CaptionOptions.Single(o => o.Key == MeasurementTypesEnu.Length);
            Assert.True(source.CaptionOptions.First().Selected);    // every markup shows its label
            Assert.False(length.Selected);

            length.Selected = true;

            Assert.True(length.Selected);
            Assert.All(new[] { flat, sloped }, m => Assert.Equal(supported, m.CaptionTypes));
            Assert.Equal(new[] { "begin", "end", "begin", "end" }, batches.Log);   // the slope, then the length

            sloped.CaptionTypes = MeasurementTypesEnu.Label;       // changed elsewhere: the option follows
            Assert.False(length.Selected);
            source.Dispose();
        }

        [Fact]
        public void Markups_of_different_kinds_get_no_caption_options()
        {
            var source = new CaptionOptionsDataSource(new List<ICaptionable> { new Measure(), new OtherMeasure() }, new Batches(), new Doc());
            Assert.Empty(source.CaptionOptions);
        }

        private class Measure : ICaptionable, ISupportsSlope
        {
            private MeasurementTypesEnu _captionTypes;
            public event PropertyChangedEventHandler PropertyChanged;
            public bool ShowCaption { get; set; } = true;
            public MeasurementTypesEnu SupportedCaptionTypes { get; set; }
            public MeasurementTypesEnu CaptionTypes
            {
                get => _captionTypes;
                set { _captionTypes = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CaptionTypes))); }
            }
            public SlopeTypeEnum SlopeType { get; set; }
            public float Slope { get; set; }
            public float PitchRun { get; set; }
        }

        private class OtherMeasure : Measure
        {
        }

        private class Batches : IBatchDataManager
        {
            public readonly List<string> Log = new List<string>();
            public event EventHandler<BatchEndedEventArgs> BatchEnded { add { } remove { } }
            public void Begin(IDocumentModel pDoc, string pTransactionText) => Log.Add("begin");
            public void End(IDocumentModel pDoc) => Log.Add("end");
            public void Cancel(IDocumentModel pDoc) => Log.Add("cancel");
            public bool IsInBatch(IDocumentModel pDoc) => false;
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
