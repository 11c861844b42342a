/*
 * Backs the layers preferences panel. The constructor loads the hide-child-layers,
 * layers-on-page-only and wheel-mode settings from APreferences.Keg into properties, and
 * UpdateSettings writes them back.
 */
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu;
using Mirilix.Revu.ViewModel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using static DradeZa.APreferences;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
  public class PreferencePanelLayersViewModel : WindowViewModel
  {
    /// <summary>
    /// Shared by every instance. LoadSettings uses Single, so the stored WheelMode must match
    /// exactly one entry here.
    /// </summary>
    private static readonly IEnumerable<DropDownItem<WheelModeEnum>> _dial = (IEnumerable<DropDownItem<WheelModeEnum>>) new List<DropDownItem<WheelModeEnum>>()
    {
      new DropDownItem<WheelModeEnum>(WheelModeEnum.Isolate, CoreLoc.Translated.StrIsolate),
      new DropDownItem<WheelModeEnum>(WheelModeEnum.Toggle, CoreLoc.Translated.StrBuild),
      new DropDownItem<WheelModeEnum>(WheelModeEnum.Transparency, CoreLoc.Translated.StrFeatureSelect)
    };

    public PreferencePanelLayersViewModel() => this.LoadSettings();

    private void LoadSettings()
    {
      this.HideChildLayers = APreferences.Keg.HideChildLayers;
      this.ShowLayersPageOnly = APreferences.Keg.LayersOnPageOnly;
      this.SelectedDial = this.Dial.Single<DropDownItem<WheelModeEnum>>((Func<DropDownItem<WheelModeEnum>, bool>) (d => d.Value == APreferences.Keg.WheelMode));
    }

    public void UpdateSettings()
    {
      APreferences.Keg.HideChildLayers = this.HideChildLayers;
      APreferences.Keg.LayersOnPageOnly = this.ShowLayersPageOnly;
      // SelectedDial is set by LoadSettings in the constructor, but the view can replace it
      // through the public setter before this runs.
      APreferences.Keg.WheelMode = this.SelectedDial.Value;
    }

    public bool HideChildLayers { get; set; }

    public bool ShowLayersPageOnly { get; set; }

    public DropDownItem<WheelModeEnum> SelectedDial { get; set; }

    public IEnumerable<DropDownItem<WheelModeEnum>> Dial => PreferencePanelLayersViewModel._dial;
  }
}
