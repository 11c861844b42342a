/*
 * String constants for the PowerPoint plugin: an analytics event name the settings tab tracks on
 * OK, plus error message texts.
 */
namespace Mirilix.BelnoTia
{
	internal class PowerPointConstants
	{
		public const string SAVE_SETTINGS = "SaveSettings";
		public const string CONVERT_TO_PDF = "ConvertToPDF";
		public const string ERROR_LOADING_SETTINGS = "Error loading settings";
		public const string ERROR_CREATING_PDF = "Error creating PDF from PowerPoint";
		public const string ERROR_INITIALIZNG = "Error Initializing PowerPoint plugin";
	}
}
