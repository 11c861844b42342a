/*
 * Holds the tuning values the graphic field detector reads, fills each from a private default
 * constant in the constructor, and writes or reads the whole set as JSON with Newtonsoft.Json.
 * Pixel values apply to the rendered page bitmap, while most ratios are multiplied by a text
 * height.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.Application.FormDetection
{
    public class FormDetectionOptions
    {
        /// <summary>
        /// Multiplied by a text line's height to give the least width a blank space beside it must
        /// have; 2 means twice the height.
        /// </summary>
        private const float MIN_TEXT_FIELD_WIDTH = 2;
        private const float MIN_TEXT_FIELD_HEIGHT = 0.5f;
        private const float MIN_SQUARE_RATIO = 0.5f;
        private const float MAX_SQUARE_RATIO = 2;
        private const float MIN_RIGHT_ANGLE = 80;
        private const float MAX_RIGHT_ANGLE = 100;
        private const float ADJACENT_FIELD_DISTANCE = 0.2f;
        /// <summary>
        /// A fraction of the page height; 0.05 on a 792-high page gives 39.6 units.
        /// </summary>
        private const float PAGE_MARGIN = 0.05f;
        private const float MIN_RECTANGLE_CONTENT_HEIGHT = 0.6f;

        // These options have not been tested
        private const int IMAGE_SIZE_PX = 2048;
        /// <summary>
        /// The gap kept between text and a found space, and the offset of the band below a line.
        /// </summary>
        private const int FIELD_MARGIN_PX = 10;
        private const int PAGE_MARGIN_PX = 20;
        /// <summary>
        /// A pixel counts as blank only when each checked byte is above this; anything darker is
        /// treated as ink.
        /// </summary>
        private const int BLANK_PIXEL_THRESHOLD = 220;
        //graphic search options
        private const int BOUNDING_LINE_THICKNESS_PX = 4;
        /// <summary>
        /// Passed unchanged to the imaging assembly's detection methods.
        /// </summary>
        private const int JOINT_MARGIN_PX = 5;
        //opencv layout options
        private const int CV_STRUCTURING_ELEMENT_SCALE = 30;
        private const int CV_HOUGHLINESP_THRESHOLD = 20;
        private const int CV_MIN_LINE_WIDTH = 20;
        private const int CV_MAX_LINE_GAP = 30;
        private const int CV_BLACK_THRESHOLD = 230;

        #region Properties
        public float MinTextFieldWidth //when searching for fields next to text
        {
            get;
            set;
        }

        public float MinTextFieldHeight //when searching for fields next to text
        {
            get;
            set;
        }

        public float MinSquareRatio
        {
            get;
            set;
        }

        public float MaxSquareRatio
        {
            get;
            set;
        }

        public float AdjacentFieldDistance
        {
            get;
            set;
        }

        public float PageMargin
        {
            get;
            set;
        }

        public float MinRectangleContentHeight
        {
            get;
            set;
        }

        public int ImageSizePx
        {
            get;
            set;
        }

        /// <summary>
        /// False by default, so pages render with NoSmoothing and lines keep hard edges for the
        /// pixel tests.
        /// </summary>
        public bool AntiAliasImage { get; set; }

        public int FieldMarginPx
        {
            get;
            set;
        }

        public int PageMarginPx
        {
            get;
            set;
        }

        public int BlankPixelThreshold
        {
            get;
            set;
        }

        public int JointMarginPx
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the minimum box width, the interior inset for square tests, and the row tolerance
        /// of 4 times this value when grouping boxes.
        /// </summary>
        public int BoundingLineThicknessPx
        {
            get;
            set;
        }

        /// <summary>
        /// The CV values are only passed through to the imaging assembly; the structuring element
        /// scale is raised by a third for the horizontal line search.
        /// </summary>
        public int CVStructuringElementScale { get; set; }

        public int CVHoughLinesPThreshold { get; set; }

        public int CVMinLineWidth { get; set; }

        public int CVMaxLineGap { get; set; }

        public int CVBlackThreshold { get; set; }
        #endregion

        /// <summary>
        /// Newtonsoft.Json calls this before applying file values, so any key missing from a saved
        /// file keeps these defaults.
        /// </summary>
        public FormDetectionOptions()
        {
            MinTextFieldWidth = MIN_TEXT_FIELD_WIDTH;
            MinTextFieldHeight = MIN_TEXT_FIELD_HEIGHT;
            MinSquareRatio = MIN_SQUARE_RATIO;
            MaxSquareRatio = MAX_SQUARE_RATIO;
            AdjacentFieldDistance = ADJACENT_FIELD_DISTANCE;
            PageMargin = PAGE_MARGIN;
            MinRectangleContentHeight = MIN_RECTANGLE_CONTENT_HEIGHT;

            ImageSizePx = IMAGE_SIZE_PX;
            AntiAliasImage = false;
            FieldMarginPx = FIELD_MARGIN_PX;
            PageMarginPx = PAGE_MARGIN_PX;
            BlankPixelThreshold = BLANK_PIXEL_THRESHOLD;
            JointMarginPx = JOINT_MARGIN_PX;
            BoundingLineThicknessPx = BOUNDING_LINE_THICKNESS_PX;
            CVStructuringElementScale = CV_STRUCTURING_ELEMENT_SCALE;
            CVHoughLinesPThreshold = CV_HOUGHLINESP_THRESHOLD;
            CVMinLineWidth = CV_MIN_LINE_WIDTH;
            CVMaxLineGap = CV_MAX_LINE_GAP;
            CVBlackThreshold = CV_BLACK_THRESHOLD;
        }

        /// <summary>
        /// Overwrites any existing file; the writer is closed in finally, and any exception still
        /// reaches the caller.
        /// </summary>
        public static void Save(string path, FormDetectionOptions opts)
        {
            TextWriter writer = null;
            try
            {
                var contentsToWriteToFile = JsonConvert.SerializeObject(opts);
                writer = new StreamWriter(path, false);
                writer.Write(contentsToWriteToFile);
            }
            finally
            {
                writer?.Close();
            }
        }

        /// <summary>
        /// A missing or unreadable file makes the reader throw; the reader is closed in finally
        /// either way.
        /// </summary>
        public static FormDetectionOptions Restore(string path)
        {
            TextReader reader = null;
            try
            {
                reader = new StreamReader(path);
                var fileContents = reader.ReadToEnd();
                return JsonConvert.DeserializeObject<FormDetectionOptions>(fileContents); ;
            }
            finally
            {
                reader?.Close();
            }
        }
    }
}
