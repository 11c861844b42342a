using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The toolbar shown while a cutout is edited: its two buttons start drawing a polygon or an ellipse cutout
    // through the interaction manager, under the keys the main program registers those interactions with.
    public class CutoutToolbarJobs
    {
        [Fact]
        public void The_cutout_buttons_start_the_polygon_and_ellipse_cutout_interactions()
        {
            var manager = new Interactions();
            var cutout = (CutoutDynamicPropertiesToolbarComponent)new CutoutDynamicPropertiesToolbar(manager).Components.Single();

            cutout.PolygonCutoutCommand.Execute(null);
            cutout.EllipseCutoutCommand.Execute(null);

            Assert.Equal(new[] { InteractionKeys.MeasurePolygonCutout, InteractionKeys.MeasureEllipseCutout }, manager.Started);
        }

        [Fact]
        public void Without_an_interaction_manager_the_cutout_buttons_are_off()
        {
            var cutout = (CutoutDynamicPropertiesToolbarComponent)new CutoutDynamicPropertiesToolbar(null).Components.Single();
            Assert.False(cutout.PolygonCutoutCommand.CanExecute(null));
            Assert.False(cutout.EllipseCutoutCommand.CanExecute(null));
        }

        private class Interactions : IInteractionManager
        {
            public readonly List<string> Started = new List<string>();
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IInteraction CurrentInteraction => null;
            public void SetCurrentInteraction(string pKey) { Started.Add(pKey); }
            public void SetCurrentInteraction(string pKey, bool pPush) { Started.Add(pKey); }
            public void PopInteraction() { }
            public void ClearInputFlags() { }
            public string DefaultInterractionMode => "Select";
            public void SetSkipFocusOnInteractionChange() { }
        }
    }
}
