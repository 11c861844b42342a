/*
 * Wraps a DistilleryResult code in an exception and maps result codes to localized user messages.
 * The Message property and the static GetMessage both read the shared _messages table. Codes
 * missing from that table fall back to the unknown-conversion-error text. IsError treats both
 * success and cancellation as non-errors, so callers can tell a user cancel apart from a real
 * failure.
 */
using Mirilix.Plugin.Localization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.DistilleryMS
{
    // This class encapsulates DistilleryResults
    public class DistilleryException : Exception
    {
        /// <summary>
        /// Set only by the constructor and never changed afterwards; both Result and Message derive
        /// from it.
        /// </summary>
        private DistilleryResult _result; // enum result code 

        // Constructor
        // IN: result = result code 
        public DistilleryException(DistilleryResult result = DistilleryResult.UnknownConversionError) : base()
        {
            _result = result;
        }

        public DistilleryResult Result { get => _result; }

        public override string Message
        {
            get
            {
                // Passes false for the log query, so the exception's text is just the mapped
                // message with nothing appended.
                return GetMessage(_result, false);
            }
        }

        // Returns true if the result is neither success nor cancellation
        static public bool IsError(DistilleryResult result)
        {
            return result != DistilleryResult.Success && result != DistilleryResult.Canceled;
        }

        public static string GetMessage(DistilleryResult result, bool appendLogQuery = false)
        {
            // Success and Canceled have no table entry, so they, like any other unlisted code, get
            // the unknown-conversion-error text instead of a KeyNotFoundException.
            String message = _messages.ContainsKey(result) ? _messages[result] : CoreLoc.Translated.UnknownConversionError;
            // Example: with appendLogQuery true, the result is the mapped message, one space, then
            // the view-the-log query text.
            if (appendLogQuery) message += " " + CoreLoc.Translated.ViewTheLogQuery;
            return message;
        }

        /////////////////////////////////////////////////////////////////////////////////
        // Globals
        /////////////////////////////////////////////////////////////////////////////////
        static private Dictionary<DistilleryResult, string> _messages = new Dictionary<DistilleryResult, string>() {
			{ DistilleryResult.BadTargetFilename, CoreLoc.Translated.BadTargetFilename},
            { DistilleryResult.UnknownConversionError, CoreLoc.Translated.UnknownConversionError},
            { DistilleryResult.UnknownPostprocessingError, CoreLoc.Translated.UnknownPostprocessingError},
            { DistilleryResult.MirilixPermissionsError,CoreLoc.Translated.MirilixPermissionsError},
            { DistilleryResult.AsposeLicensingError, CoreLoc.Translated.AsposeLicensingError},
            { DistilleryResult.PdfPermissionsError, CoreLoc.Translated.PdfPermissionsError},
            { DistilleryResult.ErrorViewingPdf, CoreLoc.Translated.ErrorViewingPdf},
            { DistilleryResult.ErrorFinalizingPdf, CoreLoc.Translated.ErrorFinalizingPdf},
            { DistilleryResult.InvalidPageRanges, CoreLoc.Translated.InvalidPageRanges},
            { DistilleryResult.UnsupportedFunctionality, CoreLoc.Translated.UnsupportedFunctionality},
            { DistilleryResult.UnableToOverwrite, CoreLoc.Translated.UnableToOverwrite},
            { DistilleryResult.CannotCreatePDFA, CoreLoc.Translated.CannotCreatePDFA},
            { DistilleryResult.MustSaveDocument, Mirilix.Plugin.Localization.Properties.Translated.Resources.StrMustSaveDocument},
        };
    }

}
