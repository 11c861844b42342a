/*
 * String keys for slide page-setup settings, including output type, handout order, and an explicit
 * paper width and height.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public class PPTPageSetupConst
	{
		public const string DRAWING_COLOR = "DrawingColor";
		public const string FRAME_SLIDES = "FrameSlides";
		public const string INCLUDE_COMMENTS = "IncludeComments";
		public const string OUTPUT_TYPE = "OutputType";
		public const string HANDOUT_ORDER = "HandoutOrder";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
	}
}
