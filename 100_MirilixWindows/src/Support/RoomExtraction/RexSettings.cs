using System;
using DradeZa;
using Mirilix.Core.Graphics;
using RexLibrary;

namespace Mirilix.Windows.Support.RoomExtraction
{
    /// <summary>
    /// The room-extraction settings: the wall and floor tools (colour and size), fill speed, edge
    /// sensitivity, the DPI the page is rendered at and whether markups are hidden meanwhile. They
    /// are read from and saved to the preferences, and handed to the extractor as its settings.
    /// </summary>
    public class RexSettings
    {
        /// <summary>
        /// The tool radius, in extractor pixels, at a tool scale of 1.
        /// </summary>
        private const int BASE_TOOL_SIZE = 5;

        /// <summary>
        /// The settings as the preferences hold them now.
        /// </summary>
        public RexSettings() : this(APreferences.Keg)
        {
        }

        public RexSettings(APreferences pPreferences)
        {
            DPI = pPreferences.RoomExtractionDPI;
            WallColor = pPreferences.WallToolColor;
            WallToolScale = pPreferences.WallToolScale;
            FloorColor = pPreferences.FloorToolColor;
            FloorToolScale = pPreferences.FloorToolScale;
            FillSpeed = pPreferences.FillSpeed;
            HideMarkups = pPreferences.HideMarkups;
            // Loose edge sensitivity is the eight-cell neighbourhood.
            Use8CellNeighborhood = pPreferences.UseLooseEdgeSensitivity == APreferences.EdgeSensitivityEnum.Low;
        }

        public int DPI { get; set; }

        public BBColor WallColor { get; set; }

        public BBColor FloorColor { get; set; }

        public float WallToolScale { get; set; }

        public float FloorToolScale { get; set; }

        public float FillSpeed { get; set; }

        public bool HideMarkups { get; set; }

        public bool Use8CellNeighborhood { get; set; }

        /// <summary>
        /// The wall tool's radius in extractor pixels.
        /// </summary>
        public int WallToolSize
        {
            get { return GetToolSize(WallToolScale); }
        }

        /// <summary>
        /// The floor tool's radius in extractor pixels.
        /// </summary>
        public int FloorToolSize
        {
            get { return GetToolSize(FloorToolScale); }
        }

        /// <summary>
        /// A wall stroke is as thick as the wall tool's square, 2r+1 pixels.
        /// </summary>
        public float WallThickness
        {
            get { return WallToolSize * 2 + 1; }
        }

        private static int GetToolSize(float pScale)
        {
            return Math.Max(1, (int)Math.Round(BASE_TOOL_SIZE * pScale));
        }

        public void SaveSettings(APreferences pPreferences)
        {
            pPreferences.RoomExtractionDPI = DPI;
            pPreferences.WallToolColor = WallColor;
            pPreferences.WallToolScale = WallToolScale;
            pPreferences.FloorToolColor = FloorColor;
            pPreferences.FloorToolScale = FloorToolScale;
            pPreferences.FillSpeed = FillSpeed;
            pPreferences.HideMarkups = HideMarkups;
            pPreferences.UseLooseEdgeSensitivity = Use8CellNeighborhood
                ? APreferences.EdgeSensitivityEnum.Low
                : APreferences.EdgeSensitivityEnum.High;
        }

        public SettingsStruct ToRexStruct()
        {
            return new SettingsStruct(WallToolSize, FloorToolSize, Use8CellNeighborhood, FillSpeed);
        }
    }
}
