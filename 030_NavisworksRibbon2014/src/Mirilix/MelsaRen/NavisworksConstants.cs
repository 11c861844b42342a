/*
 * Holds only compile-time string constants: Navisworks release tags and the names of the plugin's
 * 3D export actions (3D PDF, U3D, clipboard copy, settings save). Because they are const, their
 * values are copied into any assembly that references them when it is compiled, so changing one
 * needs those assemblies rebuilt too.
 */
namespace Mirilix.MelsaRen
{
    public class NavisworksConstants
    {
        /// <summary>
        /// Release tags follow the pattern "Navisworks" plus the year; the ribbon handler sends
        /// NAVISWORKS_2018 as its analytics plugin version.
        /// </summary>
        public const string NAVISWORKS_2017 = "Navisworks2017";
        public const string NAVISWORKS_2018 = "Navisworks2018";
		public const string NAVISWORKS_2019 = "Navisworks2019";
		public const string NAVISWORKS_2020 = "Navisworks2020";
        public const string NAVISWORKS_2021 = "Navisworks2021";
        public const string NAVISWORKS_2022 = "Navisworks2022";
        public const string NAVISWORKS_2023 = "Navisworks2023";
        public const string NAVISWORKS_2024 = "Navisworks2024";
        public const string NAVISWORKS_2025 = "Navisworks2025";

        /// <summary>
        /// PDF and U3D exports each have a Begin, Cancel and Generate name; clipboard copy and
        /// settings save have one name each.
        /// </summary>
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
