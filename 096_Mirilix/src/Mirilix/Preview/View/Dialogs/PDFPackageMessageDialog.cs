/*
 * Draws a centered block made of a vector icon above a single-line message that names the
 * previewed file and appends a localized text. The constructor builds the icon once as three
 * closed GraphicsPath figures from fixed point and point-type tables laid out in a 100-by-100
 * design space, and keeps them in _paths for every later Draw call. Draw measures the message,
 * sizes a square for the icon from the space left above the text, and draws the text in the
 * theme's font color. It then swaps the Graphics transform so the stored paths land inside that
 * square, fills them with the theme's icon brush, and puts the previous transform and clip back.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Preview.View.Dialogs
{
    /// <summary>
    /// Its only state is the prebuilt path list, so one instance can be drawn any number of times
    /// and each call lays out again from the bounds, font and context it is given.
    /// </summary>
    public class PDFPackageMessageDialog
    {
        // ReSharper disable once InconsistentNaming
        private const int ICON_SIZE = 500;

        /// <summary>
        /// The paths are filled in list order with one brush, so where they overlap the later ones
        /// paint over the earlier ones.
        /// </summary>
        private List<GraphicsPath> _paths;

        public PDFPackageMessageDialog()
        {
            _paths = new List<GraphicsPath>();

            // Coordinates stay roughly between 13 and 87 on both axes, inside the 0 to 100 square
            // that Draw maps onto the icon bounds, which leaves a margin around the figure.
            PointF[] points =
            {
                new PointF(81.09f, 34f),
                new PointF(81.09f, 34.15f),
                new PointF(81.09f, 34.3f),
                new PointF(81.02f, 34.45f),
                new PointF(79.5f, 42.94f),
                new PointF(74.66f, 49.61f),
                new PointF(66.64f, 54.29f),
                new PointF(66.64f, 54.29f),
                new PointF(64.50829f, 55.46453f),
                new PointF(62.25501f, 56.4034f),
                new PointF(59.92f, 57.09f),
                new PointF(57.12792f, 57.9181f),
                new PointF(54.27121f, 58.51019f),
                new PointF(51.38f, 58.86f),
                new PointF(51.26f, 58.86f),
                new PointF(50.09f, 58.94f),
                new PointF(48.45f, 59.16f),
                new PointF(46.35f, 59.52f),
                new PointF(48.35f, 62.52f),
                new PointF(50.41f, 65.52f),
                new PointF(52.56f, 68.46f),
                new PointF(58.13f, 75.7f),
                new PointF(60.97f, 79.59f),
                new PointF(62.13f, 81.49f),
                new PointF(62.6f, 82.64f),
                new PointF(71.87078f, 79.0774f),
                new PointF(79.18596f, 71.73573f),
                new PointF(82.71503f, 62.45213f),
                new PointF(86.24409f, 53.16853f),
                new PointF(85.65312f, 42.82141f),
                new PointF(81.09f, 34f)
            };
            // The types pair one-to-one with the points above, 31 each, and the counts must match
            // for the path constructor. After the start point, GDI+ reads Bezier entries in groups
            // of three (two control points, then an end point), so this figure is two curves, a
            // line, two curves, a line, two curves, a line and three curves. Each Line entry here
            // repeats the point before it, which makes a zero-length segment. OR-ing CloseSubpath
            // into the last entry closes the figure back to its start.
            byte[] pointTypes =
            {
                (byte) PathPointType.Start,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) (PathPointType.CloseSubpath | PathPointType.Bezier)
            };
            // The path is built from the current arrays before the variables below are pointed at
            // new tables. The earlier arrays are not modified by that.
            _paths.Add(new GraphicsPath(points, pointTypes));

            // Second figure, 26 points: a start, two curves, a line from a repeated point, then
            // six curves with the last one closing the figure.
            points = new[]
            {
                new PointF(20.76f, 63.09f),
                new PointF(21.48f, 59.09f),
                new PointF(22.26f, 55.55f),
                new PointF(23.11f, 52.43f),
                new PointF(23.96f, 49.31f),
                new PointF(24.84f, 46.43f),
                new PointF(25.76f, 43.92f),
                new PointF(25.76f, 43.83f),
                new PointF(28.42585f, 37.25509f),
                new PointF(32.37236f, 31.27584f),
                new PointF(37.37f, 26.24f),
                new PointF(43f, 20.65f),
                new PointF(48.67f, 17f),
                new PointF(54.42f, 15.31f),
                new PointF(52.95448f, 15.11545f),
                new PointF(51.47832f, 15.01192f),
                new PointF(50f, 15f),
                new PointF(37.40984f, 14.99364f),
                new PointF(25.78929f, 21.75938f),
                new PointF(19.57942f, 32.71152f),
                new PointF(13.36954f, 43.66367f),
                new PointF(13.53021f, 57.10936f),
                new PointF(20f, 67.91f),
                new PointF(20.2f, 66.38f),
                new PointF(20.47f, 64.78f),
                new PointF(20.76f, 63.09f)
            };
            // new[] infers byte[] from the cast elements, which is why it can be assigned to the
            // existing pointTypes variable.
            pointTypes = new[]
            {
                (byte) PathPointType.Start,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) (PathPointType.CloseSubpath | PathPointType.Bezier)
            };
            _paths.Add(new GraphicsPath(points, pointTypes));

            // Third and largest figure, 49 points matched by 49 types below: nine curves, a line,
            // eight curves, a line and three closing curves.
            points = new[]
            {
                new PointF(43.25f, 75.62f),
                new PointF(40.02f, 71.21001f),
                new PointF(37.59f, 67.62f),
                new PointF(36.03f, 65.14f),
                new PointF(33.77f, 61.45f),
                new PointF(33.44f, 60.06f),
                new PointF(33.66f, 58.96f),
                new PointF(33.99f, 57.19f),
                new PointF(35.37f, 55.57f),
                new PointF(38.02f, 53.87f),
                new PointF(38.12f, 53.81f),
                new PointF(42.16597f, 51.72081f),
                new PointF(46.58292f, 50.44669f),
                new PointF(51.12f, 50.06f),
                new PointF(54.12f, 49.68f),
                new PointF(56.63f, 49.29f),
                new PointF(58.59f, 48.9f),
                new PointF(60.05661f, 48.64852f),
                new PointF(61.49867f, 48.27044f),
                new PointF(62.9f, 47.77f),
                new PointF(67.57f, 46f),
                new PointF(70.27f, 42.5f),
                new PointF(71.2f, 37.12f),
                new PointF(71.91f, 33f),
                new PointF(71f, 29.69f),
                new PointF(68.35f, 27f),
                new PointF(65.78f, 24.38f),
                new PointF(62.4f, 23.14f),
                new PointF(58f, 23.14f),
                new PointF(50.2f, 23.14f),
                new PointF(43.56f, 27.46f),
                new PointF(37.69f, 36.33f),
                new PointF(33.88f, 42.06f),
                new PointF(30.58f, 52.79f),
                new PointF(27.89f, 68.24f),
                new PointF(27.89f, 68.24f),
                new PointF(27.47f, 70.43999f),
                new PointF(27.11f, 72.53f),
                new PointF(26.82f, 74.46f),
                new PointF(26.74f, 74.96f),
                new PointF(26.67f, 75.46f),
                new PointF(26.6f, 75.94f),
                new PointF(33.00295f, 81.76321f),
                new PointF(41.34509f, 84.99313f),
                new PointF(50f, 85f),
                new PointF(50.47f, 85f),
                new PointF(48.6f, 82.77f),
                new PointF(46.18f, 79.63f),
                new PointF(43.25f, 75.62f)
            };
            pointTypes = new[]
            {
                (byte) PathPointType.Start,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Line,
                (byte) PathPointType.Bezier,
                (byte) PathPointType.Bezier,
                (byte) (PathPointType.CloseSubpath | PathPointType.Bezier)
            };
            // After this line _paths holds the three figures in the order they were built.
            _paths.Add(new GraphicsPath(points, pointTypes));
        }

        /// <summary>
        /// Lays out and paints the message and icon into graphics. It reads FileName from the
        /// preview context, FontColor for the text and ButtonIconBrush for the icon from the theme.
        /// </summary>
        public void Draw(Graphics graphics, Rectangle bounds, Font pFont, PreviewTheme theme,
            PreviewDocumentContext pPreviewDC)
        {
            // Path.GetFileName drops the directory part, so the message shows only the file name
            // and extension, followed by a space and the localized text.
            var message = Path.GetFileName(pPreviewDC.FileName) + " " +
                          CoreLoc.Translated.StrPDFPackageRevuMessage;
            // The size is measured with TextRenderer (GDI) while the text is drawn with
            // Graphics.DrawString (GDI+), and the two can differ slightly. The NoClip flag below
            // keeps any overflow visible.
            var messageSize = TextRenderer.MeasureText(message, pFont);
            // The icon gets the smallest of the cap, the width, and the height left after
            // reserving one text line. For example, bounds of 800 by 600 with a 20 pixel text
            // height give min(500, min(800, 580)) = 500.
            int iconSideLength = System.Math.Min(ICON_SIZE, System.Math.Min(bounds.Width, bounds.Height - messageSize.Height));
            // Icon and text are centered as one vertical block. Continuing the example, x = (800 -
            // 500) / 2 = 150 and y = (600 - 20 - 500) / 2 = 40, so the icon spans rows 40 to 540.
            var iconBounds = new Rectangle((bounds.Width - iconSideLength) / 2, (bounds.Height - messageSize.Height - iconSideLength) / 2, iconSideLength, iconSideLength);
            // The text box starts exactly at the icon's bottom edge and is centered horizontally
            // using its measured width. In the example it begins at row 540 and ends at 560.
            var textBounds = new Rectangle((bounds.Width - messageSize.Width) / 2, iconBounds.Bottom,
                messageSize.Width, messageSize.Height);
            var format = StringFormat.GenericDefault;
            // NoWrap keeps the message on one line and NoClip lets it draw past the measured box.
            // MeasureTrailingSpaces makes trailing spaces count in the layout instead of being
            // ignored.
            format.FormatFlags = StringFormatFlags.NoFontFallback | StringFormatFlags.MeasureTrailingSpaces |
                                 StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            format.Trimming = StringTrimming.None;
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            // The brush is created per call from the theme color and disposed by the using block
            // once the text is drawn.
            using (Brush brush = new SolidBrush(theme.FontColor))
            {
                graphics.DrawString(message,
                    pFont, brush, textBounds, format);
            }
            format.Dispose();

            // The current transform and clip are captured so they can be restored after the icon
            // is drawn. Both getters hand back objects that are disposed after they are assigned
            // back.
            Matrix oldTransform = graphics.Transform;
            Region oldClip = graphics.Clip;
            // The transform is built from the 100-by-100 design square, which is the space the
            // path coordinates were written in, and from the icon bounds.
            using (Matrix iconTransform = GDIUtils.CreateTransform(new Rectangle(0, 0, 100, 100), iconBounds))
            {
                // Graphics keeps its own copy of an assigned matrix, so disposing iconTransform
                // when the using block ends leaves the transform in effect for the fills below.
                graphics.Transform = iconTransform;
            }
            // Antialiasing smooths the curved edges. This mode is not reset at the end, so it
            // stays on the Graphics after Draw returns.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var path in _paths)
            {
                // All three figures use the same brush from the theme, requested with the argument
                // true.
                graphics.FillPath(theme.ButtonIconBrush(true), path);
            }

            // The saved transform is reassigned before it is disposed, so later drawing on this
            // Graphics uses the caller's coordinate space again.
            graphics.Transform = oldTransform;
            oldTransform.Dispose();
            graphics.Clip = oldClip;
            oldClip.Dispose();
        }
    }
}
