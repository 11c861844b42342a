/*
 * Backs the grid and snapping preference panel. The constructor copies the snapping flags, grid
 * spacing, sensitivity, color and measurement unit from APreferences.Keg into bindable properties,
 * and UpdateSettings writes them back. Grid spacing is held in the selected unit. Choosing another
 * unit converts the value through points and resets the spin-box maximum, step and unit label for
 * that unit. Picas are not in the unit list, so a stored Picas preference is shown in a unit
 * chosen by culture and saved back in that unit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Localization;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    public class PreferencePanelGridSnapViewModel : WindowViewModel
    {
        /// <summary>
        /// Unit that was selected before the latest change of SelectedUnit; the setter assigns it
        /// only when the selection moves from one non-null item to a different one.
        /// </summary>
        public DropDownItem<UnitsEnu> OldUnit;
        private bool _snapToContent;
        private bool _snapToMarkup;
        private float _maxGridSpacing;
        private float _gridSpacingInterval;
        private float _gridSpacing;
        private string _textBlockUnits;
        private DropDownItem<UnitsEnu> _selectedUnit;

        public bool ShowGrid { get; set; }

        public bool SnapToGrid { get; set; }

        public bool SnapToContent
        {
            get => _snapToContent;
            set
            {
                if (value != _snapToContent)
                {
                    _snapToContent = value;
                    RaisePropertyChanged(nameof(SnapToContent));
                }
            }
        }

        public bool SnapToMarkup
        {
            get => _snapToMarkup;
            set
            {
                if (value != _snapToMarkup)
                {
                    _snapToMarkup = value;
                    RaisePropertyChanged(nameof(SnapToMarkup));
                }
            }
        }

        public bool SnapToLines { get; set; }

        public bool SnapToCurves { get; set; }

        public bool SnapToMidPoints { get; set; }

        public bool SnapToEndPoints { get; set; }

        public bool SnapToIntersections { get; set; }

        public bool SnapToPageBoundaries { get; set; }

        public bool IgnoreTinyLineSegments { get; set; }

        public float GridSpacing
        {
            get => _gridSpacing;
            set
            {
                // Zero is ignored, so a zero read from preferences or produced by a conversion
                // leaves the previous spacing in place; a fresh instance starts at 0.
                if (value != 0 && value != _gridSpacing)
                {
                    _gridSpacing = value;
                    RaisePropertyChanged(nameof(GridSpacing));
                }
            }
        }

        public float MaxGridSpacing
        {
            get => _maxGridSpacing;
            set
            {
                if (value != _maxGridSpacing)
                {
                    _maxGridSpacing = value;
                    RaisePropertyChanged(nameof(MaxGridSpacing));
                }
            }
        }
        
        /// <summary>
        /// LoadSettings fixes this at 0.01 for every unit, while the maximum and step change with
        /// the unit.
        /// </summary>
        public float MinGridSpacing { get; private set; }

        public float GridSpacingInterval
        {
            get => _gridSpacingInterval;
            set
            {
                if (value != _gridSpacingInterval)
                {
                    _gridSpacingInterval = value;
                    RaisePropertyChanged(nameof(GridSpacingInterval));
                }
            }
        }

        /// <summary>
        /// Whole-number value; LoadSettings sets its range to 5 through 25 in steps of 1 with no
        /// decimal places.
        /// </summary>
        public int Sensitivity { get; set; }

        public int MaxSensitivity { get; private set; }

        public int MinSensitivity { get; private set; }

        public int SensitivityInterval { get; private set; }

        public int SensitivityPrecision { get; private set; }

        public Color Color { get; set; }

        /// <summary>
        /// Shared by all instances; it holds four units and leaves out Picas, so a Picas preference
        /// finds no item here.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<UnitsEnu>> _units = new List<DropDownItem<UnitsEnu>>
        {
            new DropDownItem<UnitsEnu>(UnitsEnu.Inches, CoreLoc.Translated.strInches),
            new DropDownItem<UnitsEnu>(UnitsEnu.Centimeters, CoreLoc.Translated.StrCentimeters),
            new DropDownItem<UnitsEnu>(UnitsEnu.Millimeters, CoreLoc.Translated.StrMillimeters),
            new DropDownItem<UnitsEnu>(UnitsEnu.Points, CoreLoc.Translated.StrPoints)
        };

        public IEnumerable<DropDownItem<UnitsEnu>> Units => _units;

        public DropDownItem<UnitsEnu> SelectedUnit
        {
            get => _selectedUnit;
            set
            {
                // The first non-null assignment, made while the field is still null, only stores
                // the item, so the initial pick does not convert the loaded spacing. A later
                // change records OldUnit and switches to the new unit before converting, so
                // ConvertComboboxUnits already sees the new unit and its limits. No change
                // notification is raised here.
                if (_selectedUnit is not null && _selectedUnit != value)
                {
                    OldUnit = _selectedUnit;
                    _selectedUnit = value;
                    ConvertComboboxUnits(OldUnit.Value);
                }
                _selectedUnit = value;
            }
        }

        public string TextBlockUnits
        {
            get => _textBlockUnits;
            set
            {
                if (_textBlockUnits != value)
                {
                    _textBlockUnits = value;
                    RaisePropertyChanged(nameof(TextBlockUnits));
                }
            }
        }

        public PreferencePanelGridSnapViewModel()
        {
            LoadSettings();
        }

        /// <summary>
        /// The unit is selected before GridSpacing is read, because that first selection does no
        /// conversion and the stored spacing is taken to be in that unit already.
        /// </summary>
        private void LoadSettings()
        {
            SelectedUnit = Units.SingleOrDefault(x => x.Value == APreferences.Keg.ApplicationUnits);

            // Only a non-Picas unit that is missing from the list falls back to the culture
            // default here; Picas is handled at the end, after the spacing is loaded, because its
            // value also has to be converted.
            if (SelectedUnit is null && APreferences.Keg.ApplicationUnits != UnitsEnu.Picas)
            {
                SetSelectionUnitBasedOnCulture();
            }
            ShowGrid = APreferences.Keg.ShowGrid;
            SnapToGrid = APreferences.Keg.SnapToGrid;
            GridSpacing = APreferences.Keg.GridSpacing;
            MinGridSpacing = .01f;
            // For Picas, SelectedUnit is still null at this point, so the inches limits apply
            // until the Picas branch below recomputes them.
            UpdateGridspacingNumericUpDown();

            SnapToContent = APreferences.Keg.SnapToContent;
            SnapToMarkup = APreferences.Keg.SnapToMarkup;
            SnapToLines = APreferences.Keg.SnapToLines;
            SnapToCurves = APreferences.Keg.SnapToCurves;
            SnapToMidPoints = APreferences.Keg.SnapToMidPoints;
            SnapToEndPoints = APreferences.Keg.SnapToEndPoints;
            SnapToIntersections = APreferences.Keg.SnapToIntersections;
            SnapToPageBoundaries = APreferences.Keg.SnapToPageBoundary;
            IgnoreTinyLineSegments = APreferences.Keg.SnapIgnoreTinyLineSegments;

            Sensitivity = APreferences.Keg.SnapSensitivity;
            MaxSensitivity = 25;
            MinSensitivity = 5;
            SensitivityInterval = 1;
            SensitivityPrecision = 0;

            Color = APreferences.Keg.SnapColor.ToGDIColor();

            // Example: on a metric culture a stored Picas spacing selects Millimeters with no
            // conversion, because the field was null. ConvertComboboxUnits then turns the Picas
            // value into points and then into millimeters, sets the 50 mm maximum and clamps the
            // value to it.
            if (APreferences.Keg.ApplicationUnits == UnitsEnu.Picas)
            {
                SetSelectionUnitBasedOnCulture();
                ConvertComboboxUnits(UnitsEnu.Picas);
            }
        }

        /// <summary>
        /// Millimeters for a metric region, Inches otherwise; RegionInfo needs the current culture
        /// name to map to a region.
        /// </summary>
        private void SetSelectionUnitBasedOnCulture()
        {
            RegionInfo region = new RegionInfo(CultureInfo.CurrentCulture.Name);
            SelectedUnit = region.IsMetric
                ? Units.Single(x => x.Value == UnitsEnu.Millimeters)
                : Units.Single(x => x.Value == UnitsEnu.Inches);
        }

        /// <summary>
        /// Needs SelectedUnit to be non-null, which every path through LoadSettings ensures; a
        /// Picas preference is saved back as the unit that replaced it, with GridSpacing already
        /// converted to that unit.
        /// </summary>
        public void UpdateSettings()
        {
            APreferences.Keg.ApplicationUnits = SelectedUnit.Value;
            APreferences.Keg.ShowGrid = ShowGrid;
            APreferences.Keg.SnapToGrid = SnapToGrid;
            APreferences.Keg.GridSpacing = GridSpacing;
            APreferences.Keg.SnapToContent = SnapToContent;
            APreferences.Keg.SnapToMarkup = SnapToMarkup;
            APreferences.Keg.SnapToLines = SnapToLines;
            APreferences.Keg.SnapToCurves = SnapToCurves;
            APreferences.Keg.SnapToMidPoints = SnapToMidPoints;
            APreferences.Keg.SnapToEndPoints = SnapToEndPoints;
            APreferences.Keg.SnapToIntersections = SnapToIntersections;
            APreferences.Keg.SnapToPageBoundary = SnapToPageBoundaries;
            APreferences.Keg.SnapIgnoreTinyLineSegments = IgnoreTinyLineSegments;
            APreferences.Keg.SnapSensitivity = Sensitivity;
            APreferences.Keg.SnapColor = Color.ToBBColor();
        }

        /// <summary>
        /// Converts the spacing from oldUnit to points and then to the selected unit; with no
        /// selection the value stays in points. The limits are refreshed before the clamp so that
        /// the new unit's maximum applies: a value that converts to 3 inches is cut to the 2-inch
        /// maximum.
        /// </summary>
        private void ConvertComboboxUnits(UnitsEnu oldUnit)
        {
            GridSpacing = Redline.Core.UnitsManager.ConvertUnitsToPoints(oldUnit, GridSpacing);
            if (SelectedUnit is not null)
            {
                GridSpacing = Redline.Core.UnitsManager.ConvertPointsToUnits(SelectedUnit.Value, GridSpacing);
            }
            UpdateGridspacingNumericUpDown();
            if (GridSpacing > MaxGridSpacing)
            {
                GridSpacing = MaxGridSpacing;
            }
        }

        /// <summary>
        /// Each unit gets its own maximum, step and label; Inches and a null selection share the
        /// default branch.
        /// </summary>
        private void UpdateGridspacingNumericUpDown()
        {
            switch (SelectedUnit?.Value)
            {
                case UnitsEnu.Centimeters:
                    MaxGridSpacing = 5;
                    GridSpacingInterval = .1f;
                    TextBlockUnits = CoreLoc.Translated.StrCentimeters1;
                    break;
                case UnitsEnu.Millimeters:
                    MaxGridSpacing = 50;
                    GridSpacingInterval = 1;
                    TextBlockUnits = CoreLoc.Translated.StrMillimeters1;
                    break;
                case UnitsEnu.Picas:
                    MaxGridSpacing = 12;
                    GridSpacingInterval = 0.083333336f;
                    TextBlockUnits = CoreLoc.Translated.StrPicas1;
                    break;
                case UnitsEnu.Points:
                    MaxGridSpacing = 144;
                    GridSpacingInterval = 1;
                    TextBlockUnits = CoreLoc.Translated.StrPoints1;
                    break;
                default:
                    MaxGridSpacing = 2f;
                    GridSpacingInterval = 0.025f;
                    TextBlockUnits = CoreLoc.Translated.StrInches6;
                    break;
            }
        }
    }
}
