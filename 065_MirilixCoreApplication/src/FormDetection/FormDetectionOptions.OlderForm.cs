/*
 * Holds the tuning values for form detection: pixel sizes, ratios, thresholds and the imaging
 * finder parameters. The constructor fills every property from a constant default, and Save and
 * Restore write and read the whole object as JSON.
 */
using Newtonsoft.Json;
using System.IO;

namespace Mirilix.Core.Application.FormDetection
{
    public class FormDetectionOptions
    {
        /// <summary>
        /// Default values, copied into the matching properties by the constructor.
        /// </summary>
        const float MIN_TEXT_FIELD_WIDTH = 2.0f;
        const float MIN_TEXT_FIELD_HEIGHT = 0.5f;
        const float MIN_SQUARE_RATIO = 0.5f;
        const float MAX_SQUARE_RATIO = 2.0f;
        const float MIN_RIGHT_ANGLE = 80;
        const float MAX_RIGHT_ANGLE = 100;
        const float ADJACENT_FIELD_DISTANCE = 0.2f;
        const float PAGE_MARGIN = 0.05f;
        const float MIN_RECTANGLE_CONTENT_HEIGHT = 0.6f;
        const int IMAGE_SIZE_PX = 2048;
        const int FIELD_MARGIN_PX = 10;
        const int PAGE_MARGIN_PX = 20;
        const int BLANK_PIXEL_THRESHOLD = 220;
        const int BOUNDING_LINE_THICKNESS_PX = 4;
        const int JOINT_MARGIN_PX = 5;
        const int CV_STRUCTURING_ELEMENT_SCALE = 30;
        const int CV_HOUGHLINESP_THRESHOLD = 20;
        const int CV_MIN_LINE_WIDTH = 20;
        const int CV_MAX_LINE_GAP = 30;
        const int CV_BLACK_THRESHOLD = 230;

        /// <summary>
        /// Min ratio for square of text to empty space
        /// </summary>
        public float MinTextFieldWidth { get; set; }
        /// <summary>
        /// Min height for a text field
        /// </summary>
        public float MinTextFieldHeight { get; set; }
        /// <summary>
        /// Passed positionally to the imaging finders; MaxSquareRatio also scales the median text
        /// height into the pixel size limit for squares.
        /// </summary>
        public float MinSquareRatio { get; set; }
        public float MaxSquareRatio { get; set; }
        /// <summary>
        /// Max distance between adjacent field (in field heights)
        /// </summary>
        public float AdjacentFieldDistance { get; set; }
        /// <summary>
        /// Margin between field edge and page edge
        /// </summary>
        public float PageMargin { get; set; }
        public float MinRectangleContentHeight { get; set; }
        /// <summary>
        /// Side of the square that the rendered page is fitted into, in pixels; it sets the
        /// resolution of every pixel test.
        /// </summary>
        public int ImageSizePx { get; set; }
        /// <summary>
        /// False by default, which turns smoothing off during rendering.
        /// </summary>
        public bool AntiAliasImage { get; set; }
        /// <summary>
        /// Pixel offset of the test band below a detected line, and how far that band extends
        /// beyond the line.
        /// </summary>
        public int FieldMarginPx { get; set; }
        public int PageMarginPx { get; set; }
        /// <summary>
        /// Each tested byte of a pixel must exceed this value, out of 255, for the pixel to count
        /// as blank.
        /// </summary>
        public int BlankPixelThreshold { get; set; }
        public int JointMarginPx { get; set; }
        /// <summary>
        /// Minimum width of a detected rectangle and the inset used for square interiors; four
        /// times this value is the row-grouping tolerance in pixels.
        /// </summary>
        public int BoundingLineThicknessPx { get; set; }
        /// <summary>
        /// These CV values are passed positionally to the imaging finders; the structuring-element
        /// scale is raised by a factor of 1.333 for the line search.
        /// </summary>
        public int CVStructuringElementScale { get; set; }
        public int CVHoughLinesPThreshold { get; set; }
        public int CVMinLineWidth { get; set; }
        public int CVMaxLineGap { get; set; }
        public int CVBlackThreshold { get; set; }

        /// <summary>
        /// Assigns every property, so a fresh instance never depends on zero values.
        /// </summary>
        public FormDetectionOptions()
        {
            this.MinTextFieldWidth = MIN_TEXT_FIELD_WIDTH;
            this.MinTextFieldHeight = MIN_TEXT_FIELD_HEIGHT;
            this.MinSquareRatio = MIN_SQUARE_RATIO;
            this.MaxSquareRatio = MAX_SQUARE_RATIO;
            this.AdjacentFieldDistance = ADJACENT_FIELD_DISTANCE;
            this.PageMargin = PAGE_MARGIN;
            this.MinRectangleContentHeight = MIN_RECTANGLE_CONTENT_HEIGHT;
            this.ImageSizePx = IMAGE_SIZE_PX;
            this.AntiAliasImage = false;
            this.FieldMarginPx = FIELD_MARGIN_PX;
            this.PageMarginPx = PAGE_MARGIN_PX;
            this.BlankPixelThreshold = BLANK_PIXEL_THRESHOLD;
            this.JointMarginPx = JOINT_MARGIN_PX;
            this.BoundingLineThicknessPx = BOUNDING_LINE_THICKNESS_PX;
            this.CVStructuringElementScale = CV_STRUCTURING_ELEMENT_SCALE;
            this.CVHoughLinesPThreshold = CV_HOUGHLINESP_THRESHOLD;
            this.CVMinLineWidth = CV_MIN_LINE_WIDTH;
            this.CVMaxLineGap = CV_MAX_LINE_GAP;
            this.CVBlackThreshold = CV_BLACK_THRESHOLD;
        }

        /// <summary>
        /// Serializes all public properties and overwrites any existing file at path.
        /// </summary>
        public static void Save(string path, FormDetectionOptions opts)
        {
            string json = JsonConvert.SerializeObject(opts);
            using (TextWriter tw = new StreamWriter(path, false))
            {
                tw.Write(json);
            }
        }

        public static FormDetectionOptions Restore(string path)
        {
            using (TextReader tr = new StreamReader(path))
            {
                var json = tr.ReadToEnd();
                // Newtonsoft builds the object with the parameterless constructor before filling
                // it, so properties absent from the JSON keep their defaults.
                return JsonConvert.DeserializeObject<FormDetectionOptions>(json);
            }
        }
    }
}
