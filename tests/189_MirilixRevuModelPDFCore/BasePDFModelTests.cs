using System;
using System.Collections.Generic;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Xunit;

namespace Mirilix.Tests.RevuModelPDFCore
{
    // The PDF model's base (189): every model element silences its change notices per property while it is edited,
    // nested edits counted, and sends them again once the outermost edit ends.
    public class BasePDFModelTests
    {
        [Fact]
        public void Suspended_property_sends_no_notice_until_the_outermost_resume()
        {
            var model = new BasePDFModel();
            var seen = new List<string>();
            model.PropertyChanged += (s, e) => seen.Add(e.PropertyName);

            Assert.True(model.SuspendPropertyChanged("Color"));
            Assert.False(model.SuspendPropertyChanged("Color"));   // nested
            model.NotifyPropertyChanged("Color");
            model.NotifyPropertyChanged("Width");
            Assert.Equal(new[] { "Width" }, seen);

            Assert.False(model.ResumePropertyChanged("Color"));
            model.NotifyPropertyChanged("Color");
            Assert.Equal(new[] { "Width" }, seen);
            Assert.True(model.ResumePropertyChanged("Color"));
            model.NotifyPropertyChanged("Color");
            Assert.Equal(new[] { "Width", "Color" }, seen);

            // Suspending with no name silences every property.
            model.SuspendPropertyChanged(null);
            model.NotifyPropertyChanged("Width");
            model.ResumePropertyChanged(null);
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void Resume_without_suspend_is_an_error()
        {
            var model = new BasePDFModel();
            Assert.Throws<InvalidOperationException>(() => model.ResumePropertyChanged("Color"));
            Assert.Throws<InvalidOperationException>(() => model.ResumePropertyChangedCheck("Color"));
        }
    }
}
