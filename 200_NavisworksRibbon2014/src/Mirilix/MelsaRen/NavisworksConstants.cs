/*
 * Holds the string keys the plugin uses. These are host version tags and the analytics event names
 * for the begin, cancel and finish steps of 3D PDF and U3D export, clipboard copy and settings
 * save.
 */
namespace Mirilix.MelsaRen
{
	/// <summary>
	/// Constants 
	/// </summary>
	public class NavisworksConstants
	{
		/// <summary>
		/// A tag such as NAVISWORKS_2022 is sent as the pluginVer value when analytics starts.
		/// </summary>
		public const string NAVISWORKS_2019 = "Navisworks2019";
		public const string NAVISWORKS_2020 = "Navisworks2020";
		public const string NAVISWORKS_2021 = "Navisworks2021";
		public const string NAVISWORKS_2022 = "Navisworks2022";
		public const string NAVISWORKS_2023 = "Navisworks2023";
		public const string NAVISWORKS_2024 = "Navisworks2024";
		public const string NAVISWORKS_2025 = "Navisworks2025";

		public const string BEGIN_GENERATE_3D_PDF = "BeginGenerate3DPDFFile";
		public const string CANCEL_GENERATE_3D_PDF = "CancelGenerate3DPDFFile";
		public const string GENERATE_3D_PDF = "Generate3DPDFFile";

		public const string BEGIN_GENERATE_U3D = "BeginGenerateU3DFile";
		public const string CANCEL_GENERATE_U3D = "CancelGenerateU3DFile";
		public const string GENERATE_U3D = "GenerateU3DFile";

		public const string COPY_3D_TO_CLIPBOARD = "Copy3DToClipboard";

		public const string SAVE_3D_SETTINGS = "Save3DSettings";


	}
}
