/*
 * String keys for document page setup: scale type, orientation, media name, and explicit paper
 * width and height.
 */
namespace Mirilix.Hydra.LightProgrammaticInterface
{
	public class WordPageSetupConst
	{
		public const string PAPER_SCALE_TYPE = "PaperScaleType";
		public const string PAGE_ORIENTATION = "PageOrientation";
		public const string PLOT_SIZE_TYPE = "PlotSizeType";
		public const string MEDIA_NAME = "MediaName";
		public const string PAPER_WIDTH = "PaperWidth";
		public const string PAPER_HEIGHT = "PaperHeight";
	}
}
