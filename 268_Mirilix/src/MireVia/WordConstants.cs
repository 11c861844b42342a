/*
 * Holds fixed strings as compile-time constants, which get copied into any code that uses them:
 * two identifier-like names, then three error messages.
 */
namespace Mirilix.MireVia
{
   class WordConstants
   {
      public const string SAVE_SETTINGS = "SaveSettings";
      public const string CONVERT_TO_PDF = "ConvertToPDF";
      /// <summary>
      /// The error messages are plain text with no placeholders, so callers cannot insert details
      /// into them.
      /// </summary>
      public const string ERROR_LOADING_SETTINGS = "Error loading settings";
      public const string ERROR_CREATING_PDF = "Error creating PDF from Word";
      public const string ERROR_TRYING_TO_REPROTECT = "Error trying to re-protect word document";
   }
}
