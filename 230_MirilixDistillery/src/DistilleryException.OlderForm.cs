/*
 * Wraps a DistilleryResult code in an exception and turns codes into user-facing text. No message
 * is stored: each read of Message calls GetMessage. GetMessage looks the code up in a static table
 * of CoreLoc strings, which is built once when the class is first used. Codes missing from the
 * table fall back to the unknown-conversion text. The caller can also ask for the ViewTheLogQuery
 * text to be appended. IsError decides which codes count as failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Plugin.Localization;

namespace Mirilix.Distillery
{
   public class DistilleryException : Exception
   {
      /// <summary>
      /// The result code is fixed at construction. It is UnknownConversionError when the
      /// constructor gets no argument.
      /// </summary>
      private DistilleryResult _result;

      // Creating an exception
      public DistilleryException(DistilleryResult result = DistilleryResult.UnknownConversionError)
      {
         _result = result;
      }

      // Getting the exception result
      public DistilleryResult Result
      {
         get { return _result; }
      }

      // Get the exception message
      public override string Message
      {
         // No text is passed to the base Exception, so the message always comes from the result
         // code through the table.
         get { return GetMessage(_result); }
      }

      // Return whether the given result tells an exception has occurred
      public static bool IsError(DistilleryResult result)
      {
         // Success and Canceled both count as non-errors, so a user cancel is not treated as a
         // failure. Every other code is an error, including codes that have no entry in the table.
         return (result != DistilleryResult.Success && result != DistilleryResult.Canceled);
      }

      // Obtain a (presumably localized) message corresponding to a given error result
      public static string GetMessage(DistilleryResult result, bool appendLogQuery = false)
      {
         string message;
         // Codes without an entry, such as Success and Canceled, get the UnknownConversionError
         // text instead of raising a missing-key exception.
         if (_messages.ContainsKey(result))
         {
            message = _messages[result];
         }
         else
         {
            message = CoreLoc.Translated.UnknownConversionError;
         }
         if (appendLogQuery)
         {
            // A single space joins the two strings. When appendLogQuery is false, the looked-up
            // text is returned unchanged.
            message += (" " + CoreLoc.Translated.ViewTheLogQuery);
         }
         return message;
      }

      // Map from an error result to a (possibly localized) message
      private static Dictionary<DistilleryResult, string> _messages = new Dictionary<DistilleryResult, string>() 
      {
         { DistilleryResult.BadTargetFilename, CoreLoc.Translated.BadTargetFilename },
         { DistilleryResult.UnknownConversionError, CoreLoc.Translated.UnknownConversionError },
         { DistilleryResult.UnknownPostprocessingError, CoreLoc.Translated.UnknownPostprocessingError },
         { DistilleryResult.MirilixPermissionsError, CoreLoc.Translated.MirilixPermissionsError },
         { DistilleryResult.AsposeLicensingError, CoreLoc.Translated.AsposeLicensingError },
         { DistilleryResult.PdfPermissionsError, CoreLoc.Translated.PdfPermissionsError },
         { DistilleryResult.ErrorViewingPdf, CoreLoc.Translated.ErrorViewingPdf },
         { DistilleryResult.ErrorFinalizingPdf, CoreLoc.Translated.ErrorFinalizingPdf },
         { DistilleryResult.InvalidPageRanges, CoreLoc.Translated.InvalidPageRanges },
         { DistilleryResult.UnsupportedFunctionality, CoreLoc.Translated.UnsupportedFunctionality },
         { DistilleryResult.UnableToOverwrite, CoreLoc.Translated.UnableToOverwrite },
         { DistilleryResult.CannotCreatePDFA, CoreLoc.Translated.CannotCreatePDFA }
      };

   }
}
