using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.UI.Utilities
{
    /// <summary>
    /// A class for working with <see cref="Cursor"/>s
    /// </summary>
    public static class CursorManager
    {
        /// <summary>
        /// The name passed to LoadCursor(string) is appended to this prefix to build the manifest
        /// resource name.
        /// </summary>
        private const string RESOURCE_PATH = "Mirilix.Windows.View.Input.Cursors.";
        /// <summary>
        /// The temporary .cur file is written under this name in the user's temp folder, and every
        /// cursor reuses the same file.
        /// </summary>
        private const string CURSOR_FILE_NAME = "bbtmpcur";
        private const int RETRY_LIMIT = 10;
        /// <summary>
        /// This is a shared cache keyed by resource name. Both the properties and
        /// LoadCursor(string) read from it and write to it.
        /// </summary>
        private static readonly Dictionary<string, Cursor> _cursorLookup = new Dictionary<string, Cursor>();


        /// <summary>
        /// Gets the cursor with the 'Callout' file name in the Resources
        /// </summary>
        public static Cursor Callout
        {
            get
            {
                Cursor cursor;
                // Each property loads its cursor once. The key must match the resource name used
                // by the other entry points.
                if (_cursorLookup.TryGetValue("Callout", out cursor))
                {
                    return cursor;
                }

                // If loading fails, the byte[] overload returns null and null is stored under this
                // key. Later gets then return null without trying again.
                return _cursorLookup["Callout"] = LoadCursor(Properties.Resources.Callout);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Cloud' file name in the Resources
        /// </summary>
        public static Cursor Cloud
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Cloud", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Cloud"] = LoadCursor(Properties.Resources.Cloud);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'CloudPlus' file name in the Resources
        /// </summary>
        public static Cursor CloudPlus
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("CloudPlus", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["CloudPlus"] = LoadCursor(Properties.Resources.CloudPlus);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Crop' file name in the Resources
        /// </summary>
        public static Cursor Crop
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Crop", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Crop"] = LoadCursor(Properties.Resources.Crop);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'CrossHair' file name in the Resources
        /// </summary>
        public static Cursor CrossHair
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("CrossHair", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["CrossHair"] = LoadCursor(Properties.Resources.CrossHair);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Denied' file name in the Resources
        /// </summary>
        public static Cursor Denied
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Denied", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Denied"] = LoadCursor(Properties.Resources.Denied);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Dimension' file name in the Resources
        /// </summary>
        public static Cursor Dimension
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Dimension", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Dimension"] = LoadCursor(Properties.Resources.Dimension);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Drag' file name in the Resources
        /// </summary>
        public static Cursor Drag
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Drag", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Drag"] = LoadCursor(Properties.Resources.Drag);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Ellipse' file name in the Resources
        /// </summary>
        public static Cursor Ellipse
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Ellipse", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Ellipse"] = LoadCursor(Properties.Resources.Ellipse);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'EllipseSketchToScale' file name in the Resources
        /// </summary>
        public static Cursor EllipseSketchToScale
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("EllipseSketchToScale", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["EllipseSketchToScale"] = LoadCursor(Properties.Resources.EllipseSketchToScale);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Eraser' file name in the Resources
        /// </summary>
        public static Cursor Eraser
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Eraser", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Eraser"] = LoadCursor(Properties.Resources.Eraser);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'EyeDropper' file name in the Resources
        /// </summary>
        public static Cursor EyeDropper
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("EyeDropper", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["EyeDropper"] = LoadCursor(Properties.Resources.EyeDropper);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Fill' file name in the Resources
        /// </summary>
        public static Cursor Fill
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Fill", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Fill"] = LoadCursor(Properties.Resources.Fill);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'FormatPainter' file name in the Resources
        /// </summary>
        public static Cursor FormatPainter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("FormatPainter", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["FormatPainter"] = LoadCursor(Properties.Resources.FormatPainter);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'FreeText' file name in the Resources
        /// </summary>
        public static Cursor FreeText
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("FreeText", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["FreeText"] = LoadCursor(Properties.Resources.FreeText);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Hand' file name in the Resources
        /// </summary>
        public static Cursor Hand
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Hand", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Hand"] = LoadCursor(Properties.Resources.Hand);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'HandWheelScroll' file name in the Resources
        /// </summary>
        public static Cursor HandWheelScroll
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("HandWheelScroll", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["HandWheelScroll"] = LoadCursor(Properties.Resources.HandWheelScroll);
            }
        }
        /// <summary>
        /// Gets the cursor with the 'HandWheelZoom' file name in the Resources
        /// </summary>
        public static Cursor HandWheelZoom
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("HandWheelZoom", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["HandWheelZoom"] = LoadCursor(Properties.Resources.HandWheelZoom);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Highlighter' file name in the Resources
        /// </summary>
        public static Cursor Highlighter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Highlighter", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Highlighter"] = LoadCursor(Properties.Resources.Highlighter);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Hyperlink' file name in the Resources
        /// </summary>
        public static Cursor Hyperlink
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Hyperlink", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Hyperlink"] = LoadCursor(Properties.Resources.Hyperlink);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Image' file name in the Resources
        /// </summary>
        public static Cursor Image
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Image", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Image"] = LoadCursor(Properties.Resources.Image);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Measure' file name in the Resources
        /// </summary>
        public static Cursor Measure
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Measure", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Measure"] = LoadCursor(Properties.Resources.Measure);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Move' file name in the Resources
        /// </summary>
        public static Cursor Move
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Move", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Move"] = LoadCursor(Properties.Resources.Move);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointAll' file name in the Resources
        /// </summary>
        public static Cursor MovePointAll
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointAll", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointAll"] = LoadCursor(Properties.Resources.MovePointAll);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointLeftRight' file name in the Resources
        /// </summary>
        public static Cursor MovePointLeftRight
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointLeftRight", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointLeftRight"] = LoadCursor(Properties.Resources.MovePointLeftRight);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNE_SW_15' file name in the Resources
        /// </summary>
        public static Cursor MovePointNeSw15
        {
            get
            {
                Cursor cursor;
                // The key keeps the resource's underscore spelling, not the property's name.
                if (_cursorLookup.TryGetValue("MovePointNE_SW_15", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNE_SW_15"] = LoadCursor(Properties.Resources.MovePointNE_SW_15);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNE_SW_30' file name in the Resources
        /// </summary>
        public static Cursor MovePointNeSw30
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNE_SW_30", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNE_SW_30"] = LoadCursor(Properties.Resources.MovePointNE_SW_30);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNE_SW_60' file name in the Resources
        /// </summary>
        public static Cursor MovePointNeSw60
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNE_SW_60", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNE_SW_60"] = LoadCursor(Properties.Resources.MovePointNE_SW_60);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNE_SW_75' file name in the Resources
        /// </summary>
        public static Cursor MovePointNeSw75
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNE_SW_75", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNE_SW_75"] = LoadCursor(Properties.Resources.MovePointNE_SW_75);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNE_SW' file name in the Resources
        /// </summary>
        public static Cursor MovePointNeSw
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNE_SW", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNE_SW"] = LoadCursor(Properties.Resources.MovePointNE_SW);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNW_SE_15' file name in the Resources
        /// </summary>
        public static Cursor MovePointNwSe15
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNW_SE_15", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNW_SE_15"] = LoadCursor(Properties.Resources.MovePointNW_SE_15);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNW_SE_30' file name in the Resources
        /// </summary>
        public static Cursor MovePointNwSe30
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNW_SE_30", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNW_SE_30"] = LoadCursor(Properties.Resources.MovePointNW_SE_30);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNW_SE_60' file name in the Resources
        /// </summary>
        public static Cursor MovePointNwSe60
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNW_SE_60", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNW_SE_60"] = LoadCursor(Properties.Resources.MovePointNW_SE_60);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNW_SE_75' file name in the Resources
        /// </summary>
        public static Cursor MovePointNwSe75
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNW_SE_75", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNW_SE_75"] = LoadCursor(Properties.Resources.MovePointNW_SE_75);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointNW_SE' file name in the Resources
        /// </summary>
        public static Cursor MovePointNwSe
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointNW_SE", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointNW_SE"] = LoadCursor(Properties.Resources.MovePointNW_SE);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointRotation' file name in the Resources
        /// </summary>
        public static Cursor MovePointRotation
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointRotation", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointRotation"] = LoadCursor(Properties.Resources.MovePointRotation);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'MovePointUpDown' file name in the Resources
        /// </summary>
        public static Cursor MovePointUpDown
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("MovePointUpDown", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["MovePointUpDown"] = LoadCursor(Properties.Resources.MovePointUpDown);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Note' file name in the Resources
        /// </summary>
        public static Cursor Note
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Note", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Note"] = LoadCursor(Properties.Resources.Note);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Pen' file name in the Resources
        /// </summary>
        public static Cursor Pen
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Pen", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Pen"] = LoadCursor(Properties.Resources.Pen);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'PointAdd' file name in the Resources
        /// </summary>
        public static Cursor PointAdd
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("PointAdd", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["PointAdd"] = LoadCursor(Properties.Resources.PointAdd);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'PointConvert' file name in the Resources
        /// </summary>
        public static Cursor PointConvert
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("PointConvert", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["PointConvert"] = LoadCursor(Properties.Resources.PointConvert);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'PointSubtract' file name in the Resources
        /// </summary>
        public static Cursor PointSubtract
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("PointSubtract", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["PointSubtract"] = LoadCursor(Properties.Resources.PointSubtract);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Polygon' file name in the Resources
        /// </summary>
        public static Cursor Polygon
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Polygon", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Polygon"] = LoadCursor(Properties.Resources.Polygon);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'PolygonSketchToScale' file name in the Resources
        /// </summary>
        public static Cursor PolygonSketchToScale
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("PolygonSketchToScale", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["PolygonSketchToScale"] = LoadCursor(Properties.Resources.PolygonSketchToScale);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'PolylineSketchToScale' file name in the Resources
        /// </summary>
        public static Cursor PolylineSketchToScale
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("PolylineSketchToScale", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["PolylineSketchToScale"] = LoadCursor(Properties.Resources.PolylineSketchToScale);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Rectangle' file name in the Resources
        /// </summary>
        public static Cursor Rectangle
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Rectangle", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Rectangle"] = LoadCursor(Properties.Resources.Rectangle);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'RectangleSketchToScale' file name in the Resources
        /// </summary>
        public static Cursor RectangleSketchToScale
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("RectangleSketchToScale", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["RectangleSketchToScale"] = LoadCursor(Properties.Resources.RectangleSketchToScale);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'ResizeHorizontalSplitter' file name in the Resources
        /// </summary>
        public static Cursor ResizeHorizontalSplitter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ResizeHorizontalSplitter", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["ResizeHorizontalSplitter"] = LoadCursor(Properties.Resources.ResizeHorizontalSplitter);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'ResizeVerticalSplitter' file name in the Resources
        /// </summary>
        public static Cursor ResizeVerticalSplitter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ResizeVerticalSplitter", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["ResizeVerticalSplitter"] = LoadCursor(Properties.Resources.ResizeVerticalSplitter);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'SelectText' file name in the Resources
        /// </summary>
        public static Cursor SelectText
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("SelectText", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["SelectText"] = LoadCursor(Properties.Resources.SelectText);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'SelectTextBox' file name in the Resources
        /// </summary>
        public static Cursor SelectTextBox
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("SelectTextBox", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["SelectTextBox"] = LoadCursor(Properties.Resources.SelectTextBox);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'SelectTextVertical' file name in the Resources
        /// </summary>
        public static Cursor SelectTextVertical
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("SelectTextVertical", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["SelectTextVertical"] = LoadCursor(Properties.Resources.SelectTextVertical);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Sign' file name in the Resources
        /// </summary>
        public static Cursor Sign
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Sign", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Sign"] = LoadCursor(Properties.Resources.Sign);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Snapshot' file name in the Resources
        /// </summary>
        public static Cursor Snapshot
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Snapshot", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Snapshot"] = LoadCursor(Properties.Resources.Snapshot);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Stamp' file name in the Resources
        /// </summary>
        public static Cursor Stamp
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Stamp", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Stamp"] = LoadCursor(Properties.Resources.Stamp);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'Typewriter' file name in the Resources
        /// </summary>
        public static Cursor Typewriter
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("Typewriter", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["Typewriter"] = LoadCursor(Properties.Resources.Typewriter);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'ZoomIn' file name in the Resources
        /// </summary>
        public static Cursor ZoomIn
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ZoomIn", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["ZoomIn"] = LoadCursor(Properties.Resources.ZoomIn);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'ZoomOut' file name in the Resources
        /// </summary>
        public static Cursor ZoomOut
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ZoomOut", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["ZoomOut"] = LoadCursor(Properties.Resources.ZoomOut);
            }
        }

        /// <summary>
        /// Gets the cursor with the 'ZoomTablet' file name in the Resources
        /// </summary>
        public static Cursor ZoomTablet
        {
            get
            {
                Cursor cursor;
                if (_cursorLookup.TryGetValue("ZoomTablet", out cursor))
                {
                    return cursor;
                }

                return _cursorLookup["ZoomTablet"] = LoadCursor(Properties.Resources.ZoomTablet);
            }
        }

        /// <summary>
        /// Attempts to load a <see cref="Cursor"/> from the embedded resource with the specified name
        /// </summary>
        /// <param name="pName">The name of the embedded cursor resource</param>
        /// <returns>The cursor if successful; null otherwise</returns>
        private static Cursor LoadCursor(string pName)
        {
            Cursor cursor = null;
            // A cached entry, including one added by a property getter with the same key, is
            // returned without reading the assembly.
            if (_cursorLookup.TryGetValue(pName, out cursor))
            {
                return cursor;
            }

            string resourceName = RESOURCE_PATH + pName;
            try
            {
                // GetManifestResourceStream returns null for an unknown name. The null is then
                // used in StreamToCursor, the exception is swallowed, and nothing is cached, so
                // the next call tries again.
                var cursorStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                cursor = StreamToCursor(cursorStream);
                // If StreamToCursor throws, this Close is skipped.
                cursorStream.Close();

                _cursorLookup[pName] = cursor;
            }
            catch (Exception)
            {
                // Ignore
            }

            return cursor;
        }


        /// <summary>
        /// Attempts to load a <see cref="Cursor"/> from the specified byte[].
        /// If you know the file path to a cursor, use the constructor ctor(String) instead.
        /// </summary>
        /// <param name="cursorBuffer">The byte[] representing the cursor</param>
        /// <returns>The cursor if successful; null otherwise</returns>
        private static Cursor LoadCursor(Byte[] cursorBuffer)
        {
            // This returns null when the buffer is null or the cursor cannot be built, because all
            // exceptions are swallowed.
            Cursor cursor = null;

            try
            {
                var cursorStream = new MemoryStream(cursorBuffer);
                cursor = StreamToCursor(cursorStream);
                cursorStream.Close();
            }
            catch (Exception)
            {
                // Ignore
            }

            return cursor;
        }

        /// <summary>
        /// The stream is copied to a temporary .cur file and loaded from that path. If no free file
        /// name is found, the stream is passed directly to the Cursor constructor instead.
        /// </summary>
        private static Cursor StreamToCursor(Stream pCursorStream)
        {
            string file = string.Format("{0}.cur", Path.Combine(Path.GetTempPath(), CURSOR_FILE_NAME));

            int retry = 0;
            // An existing file is deleted first. If the delete fails, the next name is tried:
            // bbtmpcur(1).cur, bbtmpcur(2).cur, and so on. A name that deletes successfully, or
            // does not exist, ends the loop.
            while (File.Exists(file))
            {
                try
                {
                    // delete the file, break if successful
                    File.Delete(file);
                }
                catch
                {
                    // the cursor is likely in use, try a new name
                    if (++retry > RETRY_LIMIT)
                        // retry limit reached, return without touching file
                        return new Cursor(pCursorStream);

                    // append the new retry to the name
                    file = string.Format("{0}({1}).cur", Path.Combine(Path.GetTempPath(), CURSOR_FILE_NAME), retry);
                }
            }

            // FileMode.Create truncates any file that appears between the check and this line. The
            // using block closes the file before it is loaded by path.
            using (var fileStream = new FileStream(file, FileMode.Create))
                pCursorStream.CopyTo(fileStream);

            // The file is left in place after loading, which is why later calls find it and have
            // to delete it or pick another name.
            return new Cursor(User32.LoadCursorFromFile(file));
        }
    }
}
