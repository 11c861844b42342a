/*
 * Groups six string constants naming the begin, generate, end and cancel steps of 3D PDF
 * generation, plus saving settings and cancelling that save.
 */
namespace Mirilix.RalmeTix
{
	public class SolidworksConstants
	{
		public const string BEGIN_GENERATE_PDF = "BeginGenerate3DPDFFile";

		public const string CANCEL_GENERATE_PDF = "CancelGenerate3DPDFFile";

		public const string GENERATE_PDF = "Generate3DPDFFile";

		public const string END_GENERATE_PDF = "EndGenerate3DPDFFile";

		public const string SAVE_SETTINGS = "SaveSettings";

		public const string CANCEL_SAVE_SETTINGS = "CancelSaveSettings";
	}
}
