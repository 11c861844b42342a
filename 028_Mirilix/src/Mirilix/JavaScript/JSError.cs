using System;
using Mirilix.Core.Localization;

namespace Mirilix.JavaScript
   {
   /// <summary>
   /// Exception that carries a script error category; the base Message is never set here, so
   /// callers read the text through GetMessage and the name through GetErrorName.
   /// </summary>
   public class JSError : Exception
      {
      private JSErrorEnum _error;

      public JSError(JSErrorEnum error)
         {
         _error = error;
         }

      public string GetErrorName()
         {
         return GetErrorName(_error);
         }

      /// <summary>
      /// Returns the name written exactly as the enum member. Any value outside the listed members,
      /// such as a cast integer, falls back to "GeneralError".
      /// </summary>
      public static string GetErrorName(JSErrorEnum pError)
         {
         // Default for values no case matches; GeneralError itself maps to the same string.
         string name = "GeneralError";

         switch (pError)
            {
            case JSErrorEnum.RangeError:
               name = "RangeError";
               break;

            case JSErrorEnum.TypeError:
               name = "TypeError";
               break;

            case JSErrorEnum.ReferenceError:
               name = "ReferenceError";
               break;

            case JSErrorEnum.MissingArgError:
               name = "MissingArgError";
               break;

            case JSErrorEnum.NumberOfArgsError:
               name = "NumberOfArgsError";
               break;

            case JSErrorEnum.InvalidSetError:
               name = "InvalidSetError";
               break;

            case JSErrorEnum.InvalidGetError:
               name = "InvalidGetError";
               break;

            case JSErrorEnum.OutOfMemoryError:
               name = "OutOfMemoryError";
               break;

            case JSErrorEnum.NotSupportedError:
               name = "NotSupportedError";
               break;

            case JSErrorEnum.NotSupportedHFTError:
               name = "NotSupportedHFTError";
               break;

            case JSErrorEnum.NotAllowedError:
               name = "NotAllowedError";
               break;

            case JSErrorEnum.GeneralError:
               name = "GeneralError";
               break;

            case JSErrorEnum.RaiseError:
               name = "RaiseError";
               break;

            case JSErrorEnum.DeadObjectError:
               name = "DeadObjectError";
               break;

            case JSErrorEnum.HelpError:
               name = "HelpError";
               break;
            }

         return name;
         }

      public string GetMessage()
         {
         return GetMessage(_error);
         }

      /// <summary>
      /// Only unknown values get the localized fallback; every listed category returns a fixed
      /// English sentence.
      /// </summary>
      private static string GetMessage(JSErrorEnum pError)
         {
         // Used when pError is not a defined member, for example (JSErrorEnum)99.
         string message = CoreLoc.Translated.ErrStrAnUnknownErrorHasOccured;

         switch (pError)
            {
            case JSErrorEnum.RangeError:
               message = "Argument value is out of range.";
               break;

            case JSErrorEnum.TypeError:
               message = "Wrong type of argument value.";
               break;

            case JSErrorEnum.ReferenceError:
               message = "Reading a variable that does not exist.";
               break;

            case JSErrorEnum.MissingArgError:
               message = "Missing required argument.";
               break;

            case JSErrorEnum.NumberOfArgsError:
               message = "Invalid number of arguments to a method.";
               break;

            case JSErrorEnum.InvalidSetError:
               message = "A property set is not valid or possible.";
               break;

            case JSErrorEnum.InvalidGetError:
               message = "A property get is not valid or possible.";
               break;

            case JSErrorEnum.OutOfMemoryError:
               message = "Out of memory condition occurred.";
               break;

            case JSErrorEnum.NotSupportedError:
               message = "Functionality not supported in this configuration";
               break;

            case JSErrorEnum.NotSupportedHFTError:
               message = "HFT is not available.";
               break;

            case JSErrorEnum.NotAllowedError:
               message = "Method or property is not allowed for security reasons.";
               break;

            // Differs from the unknown-value fallback, so GeneralError and an undefined value give
            // different messages.
            case JSErrorEnum.GeneralError:
               message = "Unspecified error cause.";
               break;

            case JSErrorEnum.RaiseError:
               message = "Mirilix internal error.";
               break;

            case JSErrorEnum.DeadObjectError:
               message = "Object is dead.";
               break;

            case JSErrorEnum.HelpError:
               message = "User requested for help with a method.";
               break;
            }

         return message;
         }
      }
   }
