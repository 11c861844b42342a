using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Path and drawing helpers.
/// </summary>
internal class UiHelper
{
    /// <summary>
    /// Gets the file path with its components.
    /// </summary>
    internal static List<string> GetComponents(string filePathOrDirectory)
    {
        List<string> components = new List<string>();

        if (filePathOrDirectory != null)
        {
            // Both slash kinds act as separators. Empty entries are dropped, so leading or doubled
            // separators give no empty components. Null input gives an empty list.
            components = new List<string>(filePathOrDirectory.Split(new char[] { '/', '\\' }, 
                StringSplitOptions.RemoveEmptyEntries));
        }
        return components;
    }

    /// <summary>
    /// Concatenates components back to a path, respecting presence of delimiters.
    /// </summary>
    internal static string CombinePath(string dirpath, string fileName)
    {
        if (!string.IsNullOrEmpty(dirpath))
        {
            // Only a trailing backslash counts as an existing delimiter.
            if (dirpath.Last() != '\\')
            {
                return dirpath + LookupStrings.DecodeString("ᓅ") + fileName;
            }
            else
            {
                return dirpath + fileName;
            }
        }

        // A null or empty directory returns fileName unchanged.
        return fileName;
    }

    /// <summary>
    /// Returns the components up to and including the given index joined by the separator.
    /// </summary>
    internal static string JoinPathSegments(string[] components, int endIndex)
    {
        // endIndex is inclusive. An endIndex of 1 joins the first two components.
        return string.Join(LookupStrings.DecodeString("ᓅ"), components, 0, endIndex + 1);
    }

    /// <summary>
    /// Appends the separator if the string lacks it or lacks the identifier.
    /// </summary>
    internal static string EnsureTrailingSeparator(string encodeString)
    {
        // The separator is appended when it is missing, and also when the second marker is
        // missing.
        if (encodeString.IndexOf(LookupStrings.DecodeString("ᓅ")) == -1)
        {
            encodeString += LookupStrings.DecodeString("ᓅ");
        }
        else if (encodeString.IndexOf(LookupStrings.DecodeString("ᒘ")) == -1)
        {
            encodeString += LookupStrings.DecodeString("ᓅ");
        }
        return encodeString;
    }

    /// <summary>
    /// Draws the header.
    /// </summary>
    internal void DrawGradientBackground(Graphics graphics, Rectangle bounds)
    {
        // LinearGradientBrush throws on an empty rectangle, so zero-sized bounds draw nothing.
        if (bounds.Width == 0 || bounds.Height == 0)
        {
            return;
        }
        // Get color values
        Color colorBegin = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ToolStripGradientBegin;
        Color colorEnd = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ToolStripGradientEnd;
        Color colorMiddle = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ToolStripGradientMiddle;
        // Grow rectangle vertically
        Rectangle growBounds = bounds;
        // The brush area is one pixel taller at top and bottom. A height of 20 gives a 22-pixel
        // gradient, so the filled bounds stop short of the end colors.
        growBounds.Inflate(0, 1);
        LinearGradientBrush linearBrush =
            new LinearGradientBrush(growBounds, colorBegin, colorEnd, LinearGradientMode.Vertical);
        // Create a blend where we use the standard toolbar colors at the start and the stop
        // of the gradient
        ColorBlend blend = new ColorBlend(3)
        {
            Colors = new Color[] { colorBegin, colorMiddle, colorEnd },
            Positions = new float[] { 0, 0.5f, 1 },
        };
        // These interpolation colors replace the plain two-color gradient with three stops.
        linearBrush.InterpolationColors = blend;
        // Fill the header
        graphics.FillRectangle(linearBrush, bounds);
        // Dispose of brush        
        linearBrush.Dispose();
    }
}
