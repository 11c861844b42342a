using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Xunit;

namespace Mirilix.Tests.RevuModelCore
{
    // The measure tools' creation choices (041's MeasurementCreationContextModel): the global snap-to-content
    // preference forces snapping on and locks it, and the user's own choices are saved and read back.
    public class MeasurementCreationContextModelTests
    {
        [Fact]
        public void The_global_snap_preference_forces_snapping_and_the_own_choice_comes_back_when_it_is_off()
        {
            var settings = new Settings();
            var model = new MeasurementCreationContextModel(settings, "Measure.Length");
            var changed = new List<string>();
            model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            model.SnapToContent = false;
            Assert.False(model.SnapToContent);
            Assert.True(model.SnapToContentEditable);

            settings.Set(true);
            Assert.True(model.SnapToContent);
            Assert.False(model.SnapToContentEditable);
            Assert.Contains("SnapToContentEditable", changed);

            Assert.True(model.SnapToContent);
            settings.Set(false);
            Assert.False(model.SnapToContent);
        }

        [Fact]
        public void The_choices_are_saved_and_read_back()
        {
            var model = new MeasurementCreationContextModel(new Settings(), "Measure.Length")
            {
                SnapOrthogonal = true,
                UserWantsAnnotation = false,
                RadiusType = RadiusTypeEnum.ThreePoint,
                Subject = "Walls",
                UseSubject = true,
                LastUsedMeasurementKey = "Measure.Area",
            };
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Record");
                model.SaveUserSettings(writer);
                writer.WriteEndElement();
            }

            var read = new MeasurementCreationContextModel(new Settings(), "Measure.Length");
            read.LoadUserSettings(XElement.Parse(text.ToString()));

            Assert.True(read.SnapOrthogonal);
            Assert.False(read.UserWantsAnnotation);
            Assert.Equal(RadiusTypeEnum.ThreePoint, read.RadiusType);
            Assert.Equal("Walls", read.Subject);
            Assert.True(read.UseSubject);
            Assert.False(read.UseLabel);
            Assert.Equal("Measure.Area", read.LastUsedMeasurementKey);
        }

        private class Settings : IMeasurementSettings
        {
            public bool SnapToContent { get; set; }
            public bool ReuseMeasurementProperties { get; set; }
            public event SnapToContentHandler OnSnapToContentChanged;
            public event ReusePropertiesHandler OnReusePropertiesChanged { add { } remove { } }
            public event UserSettingsLoadedHandler OnUserSettingsLoaded { add { } remove { } }

            public void Set(bool pSnap)
            {
                SnapToContent = pSnap;
                OnSnapToContentChanged?.Invoke(pSnap);
            }
        }
    }
}
