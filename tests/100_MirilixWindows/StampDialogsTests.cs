extern alias revu100;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Revu.ViewModel.Core;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The stamp dialogs' view models: the properties of a stamp document read from its document
    // information and written back, and a new stamp created at the size typed in the application's units.
    public class StampDialogsTests
    {
        private class StampService : IStampServiceAPI
        {
            public Dictionary<string, string> Stored = new Dictionary<string, string>
            {
                { "Title", "Approved" }, { "Author", "QA" }, { "BlendMode", "Multiply" }, { "Opacity", "0.75" }, { "Rotation", "90" }
            };

            public object[] Written;

            public Dictionary<string, string> GetStampProperties() => Stored;

            public void SetStampProperties(string pSubject, string pAuthor, BlendModeEnum pBlendMode, int pOpacity, int pRotation)
            {
                Written = new object[] { pSubject, pAuthor, pBlendMode, pOpacity, pRotation };
            }
        }

        private class StampCreator : IStampCreator
        {
            public object[] Created;

            public void CreateStamp(string pSubject, string pAuthor, float pWPts, float pHPts, int pOpacity, int pRotation, StampTemplateEnum pTemplate, string pBlendMode, BBColor pTextColor, BBColor pLineColor)
            {
                Created = new object[] { pSubject, pAuthor, pWPts, pHPts, pOpacity, pRotation, pTemplate, pBlendMode };
            }
        }

        // Inches: 72 points each.
        private class Inches : IAppUnitConverter
        {
            public UnitsEnu ApplicationUnits => UnitsEnu.Inches;
            public string ApplicationUnitsName => "in";
            public string GetApplicationUnitName(UnitsEnu pType) => "in";
            public float GetUnitMultiplier() => 1f / 72f;
            public float GetUnitMultiplier(UnitsEnu pUnits) => 1f / 72f;
            public float ConvertPointsToUnits(float pPoints) => pPoints / 72f;
            public float ConvertPointsToUnits(UnitsEnu pUnits, float pPoints) => pPoints / 72f;
            public float ConvertUnitsToPoints(float pUnits) => pUnits * 72f;
            public float ConvertUnitsToPoints(UnitsEnu pUnits, float pValue) => pValue * 72f;
        }

        [Fact]
        public void StampPropertiesShowTheStoredValuesAndOKWritesTheEditedOnes()
        {
            var service = new StampService();
            var vm = new StampPropertiesViewModel(service);

            Assert.Equal("Approved", vm.Subject);
            Assert.Equal(BlendModeEnum.Multiply, vm.SelectedBlendMode.Value);
            Assert.Equal(75, vm.Opacity.Value);
            Assert.Equal(90, vm.Rotation.Value);

            vm.Subject = "Rejected";
            vm.Opacity.Text = "50";
            vm.OkCommand.Execute(null);

            Assert.Equal(new object[] { "Rejected", "QA", BlendModeEnum.Multiply, 50, 90 }, service.Written);
        }

        [Fact]
        public void AnOpacityOutOfRangeIsNotWritten()
        {
            var service = new StampService();
            var vm = new StampPropertiesViewModel(service);
            vm.Opacity.Text = "150";

            string subject, description;
            Assert.False(vm.CanUpdateStampProperties(out subject, out description));
            Assert.Null(service.Written);
        }

        [Fact]
        public void CreateStampHandsTheSizeInPointsToTheCreator()
        {
            var creator = new StampCreator();
            var vm = new CreateStampViewModel(creator, new Inches(), "QA");
            vm.Width.Text = "2";
            vm.Height.Text = "1";
            Assert.False(vm.OkCommand.CanExecute(null));

            vm.Subject = "Draft";
            vm.SelectedTemplateOption = vm.TemplateOptions[2];
            Assert.True(vm.OkCommand.CanExecute(null));
            vm.OkCommand.Execute(null);

            Assert.Equal(new object[] { "Draft", "QA", 144f, 72f, 100, 0, StampTemplateEnum.textWithBorder, "Normal" }, creator.Created);
        }
    }
}
