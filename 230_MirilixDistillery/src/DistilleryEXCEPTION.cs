/*
 * Carries a DistilleryResult code through an exception and turns codes into localized user
 * messages. The Message property and Util.LogDistilleryError both go through GetMessage.
 * GetMessage looks the code up in a static table filled from CoreLoc.Translated and falls back to
 * the unknown-conversion text. IsError lets callers tell real failures from success and user
 * cancellation without throwing.
 */
using System;
using System.Collections.Generic;

using Mirilix.Plugin.Localization;

namespace Mirilix.Distillery
{
    public class DistilleryException : Exception
    {
        private DistilleryResult _result;

        /// <summary>
        /// With no argument the result defaults to UnknownConversionError. No base message is
        /// passed, so the text comes only from the overridden Message.
        /// </summary>
        public DistilleryException(DistilleryResult result = DistilleryResult.UnknownConversionError)
        {
            this._result = result;
        }
        
        public Distillery.DistilleryResult Result { get { return this._result; } }

        /// <summary>
        /// Returns the table text without the log-query suffix. Success and Canceled have no table
        /// entry, so exceptions carrying them report the unknown-conversion text.
        /// </summary>
        public override string Message
        {
            get
            {
                return GetMessage(this._result, false);
            }
        }
        
        /// <summary>
        /// Canceled counts as a non-error alongside Success, so a user abort is not reported as a
        /// failure; every other value, including ones absent from the table, is an error.
        /// </summary>
        public static bool IsError(Distillery.DistilleryResult result)
        {
            return result != Distillery.DistilleryResult.Success && result != Distillery.DistilleryResult.Canceled;
        }

        public static string GetMessage(Distillery.DistilleryResult result, bool appendLogQuery = false)
        {
            // The ContainsKey check guards the indexer, which would throw KeyNotFoundException for
            // an unmapped code.
            string message = !DistilleryException._messages.ContainsKey(result) 
                ? CoreLoc.Translated.UnknownConversionError : DistilleryException._messages[result];
            if (appendLogQuery)
                message += " " + CoreLoc.Translated.ViewTheLogQuery;
            return message;
        }
        
        /// <summary>
        /// Filled once when the type is first initialized, so the stored texts are the localized
        /// strings current at that moment.
        /// </summary>
        static Dictionary<Distillery.DistilleryResult, string> _messages = new Dictionary<DistilleryResult, string>() {
            {DistilleryResult.BadTargetFilename        , CoreLoc.Translated.BadTargetFilename},
            {DistilleryResult.UnknownConversionError   , CoreLoc.Translated.UnknownConversionError},
            {DistilleryResult.UnknownPostprocessingError, CoreLoc.Translated.UnknownPostprocessingError},
            {DistilleryResult.MirilixPermissionsError , CoreLoc.Translated.MirilixPermissionsError },
            {DistilleryResult.AsposeLicensingError     , CoreLoc.Translated.AsposeLicensingError     },
            {DistilleryResult.PdfPermissionsError      , CoreLoc.Translated.PdfPermissionsError      },
            {DistilleryResult.ErrorViewingPdf          , CoreLoc.Translated.ErrorViewingPdf          },
            {DistilleryResult.ErrorFinalizingPdf       , CoreLoc.Translated.ErrorFinalizingPdf       },
            {DistilleryResult.InvalidPageRanges        , CoreLoc.Translated.InvalidPageRanges        },
            {DistilleryResult.UnsupportedFunctionality , CoreLoc.Translated.UnsupportedFunctionality },
            {DistilleryResult.UnableToOverwrite        , CoreLoc.Translated.UnableToOverwrite        },
            {DistilleryResult.CannotCreatePDFA         , CoreLoc.Translated.CannotCreatePDFA         }
        };
    }
}
