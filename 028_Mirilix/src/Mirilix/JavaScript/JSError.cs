/*
 * Turns a script error code into an exception that carries it, and maps that code to a name string
 * and a message string. The constructor stores the code, and the instance methods GetErrorName and
 * GetMessage pass it to static switches of the same names, so both views describe the code given
 * at construction. Codes the switches do not list get the name "GeneralError" and a localized
 * unknown-error message. Every listed code gets a fixed English message.
 */
using System;
using Mirilix.Core.Localization;

namespace Mirilix.JavaScript
   {
   /// <summary>
   /// Derives from Exception but hands nothing to its constructor, so the code's name and text are
   /// read through GetErrorName and GetMessage rather than from the base message.
   /// </summary>
   public class JSError : Exception
      {
      /// <summary>
      /// Assigned only by the constructor, so every call on one instance reports the same code.
      /// </summary>
      private JSErrorEnum _error;

      /// <summary>
      /// Any value of the enum type is accepted, including one cast from an integer outside the
      /// declared members; the lookups below then fall back to their defaults.
      /// </summary>
      public JSError(JSErrorEnum error)
         {
         _error = error;
         }

      /// <summary>
      /// Instance shortcut that forwards the stored code to the static overload.
      /// </summary>
      public string GetErrorName()
         {
         return GetErrorName(_error);
         }

      /// <summary>
      /// Returns the member's identifier spelled as declared, including case, so invalidArgument,
      /// notPrivileged and settingNotAllowed stay lower-camel. It is public and static, so a name
      /// can be had for a code without creating an exception.
      /// </summary>
      public static string GetErrorName(JSErrorEnum pError)
         {
         // This is the default for codes with no case. Properties, Type, reflection, Argument, IO
         // and Security, and any cast value such as (JSErrorEnum)99, all come back as
         // "GeneralError", so the name does not tell them apart from GeneralError itself (11).
         string name = "GeneralError";

         // Cases are matched by value, so their order here does not change the result, even where
         // InvalidSetError comes before InvalidGetError unlike in the enum.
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

            // Listed explicitly although the default gives the same string; the two differ in
            // GetMessage, where GeneralError gets its own text.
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

            case JSErrorEnum.NotPermitted:
               name = "NotPermitted";
               break;

            case JSErrorEnum.WrongType:
               name = "WrongType";
               break;

            case JSErrorEnum.BadPageNumError:
               name = "BadPageNumError";
               break;

            case JSErrorEnum.WrongParam:
               name = "WrongParam";
               break;

            case JSErrorEnum.SecurityError:
               name = "SecurityError";
               break;

            case JSErrorEnum.NotNow:
               name = "NotNow";
               break;

            case JSErrorEnum.InvalidIndex:
               name = "InvalidIndex";
               break;

            // The lower-case first letter matches the member as declared; callers comparing names
            // must use the same case.
            case JSErrorEnum.invalidArgument:
               name = "invalidArgument";
               break;

            case JSErrorEnum.notPrivileged:
               name = "notPrivileged";
               break;

            case JSErrorEnum.WrongField:
               name = "WrongField";
               break;

            case JSErrorEnum.InvalidMethodArguments:
               name = "InvalidMethodArguments";
               break;

            case JSErrorEnum.NotSupportedFieldType:
               name = "NotSupportedFieldType";
               break;

            case JSErrorEnum.BadIndexError:
               name = "BadIndexError";
               break;

            case JSErrorEnum.BadValueError:
               name = "BadValueError";
               break;

            case JSErrorEnum.ParamNotSupportedError:
               name = "ParamNotSupportedError";
               break;

            // ERR_-prefixed names are returned verbatim, with underscores and capitals exactly as
            // in the member identifiers.
            case JSErrorEnum.ERR_D_INVALID:
               name = "ERR_D_INVALID";
               break;

            case JSErrorEnum.ERR_B_UNSUPPORTED:
               name = "ERR_B_UNSUPPORTED";
               break;

            case JSErrorEnum.ERR_C_NOT_ALLOWED:
               name = "ERR_C_NOT_ALLOWED";
               break;

            case JSErrorEnum.BadParameters:
               name = "BadParameters";
               break;

            case JSErrorEnum.Privileges:
               name = "Privileges";
               break;

            case JSErrorEnum.PermissionDenied:
               name = "PermissionDenied";
               break;

            case JSErrorEnum.GeneralPermission:
               name = "GeneralPermission";
               break;

            case JSErrorEnum.NetworkNotAllowed:
               name = "NetworkNotAllowed";
               break;

            case JSErrorEnum.InvalidEnum:
               name = "InvalidEnum";
               break;

            case JSErrorEnum.NoPermission:
               name = "NoPermission";
               break;

            case JSErrorEnum.UnknownProperty:
               name = "UnknownProperty";
               break;

            case JSErrorEnum.settingNotAllowed:
               name = "settingNotAllowed";
               break;
            }

         // Never null: every path leaves name holding a string literal.
         return name;
         }

      /// <summary>
      /// Uses the same stored code as GetErrorName, so a code without a case reads "GeneralError"
      /// there yet gets the unknown-error text here, not "Unspecified error cause."
      /// </summary>
      public string GetMessage()
         {
         return GetMessage(_error);
         }

      /// <summary>
      /// Private, unlike the static GetErrorName, so message text is reachable from outside only
      /// through an instance.
      /// </summary>
      private static string GetMessage(JSErrorEnum pError)
         {
         // The default is the only localized text: it comes from CoreLoc.Translated, while every
         // case below assigns a fixed English literal, so listed codes read the same in any
         // language setting.
         string message = CoreLoc.Translated.ErrStrAnUnknownErrorHasOccured;

         // Each listed code overwrites the default. For example, PermissionDenied (35) yields the
         // trusted-context sentence, while Properties (42) has no case and keeps the localized
         // default.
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

            case JSErrorEnum.NotPermitted:
               message = "The document's permissions do not allow this change.";
               break;

            case JSErrorEnum.WrongType:
               message = "The value is not of a type this property or method accepts.";
               break;

            case JSErrorEnum.BadPageNumError:
               message = "The page number or page box is not valid for this document.";
               break;

            case JSErrorEnum.WrongParam:
               message = "A parameter value is not valid for this field.";
               break;

            case JSErrorEnum.SecurityError:
               message = "The document's security settings do not allow this change.";
               break;

            case JSErrorEnum.NotNow:
               message = "The operation is not possible in the field's current state.";
               break;

            case JSErrorEnum.InvalidIndex:
               message = "The index is out of range.";
               break;

            case JSErrorEnum.invalidArgument:
               message = "An argument value is not valid.";
               break;

            // notPrivileged and Privileges (34) share this exact sentence, so the message alone
            // does not reveal which code was raised; GetErrorName does.
            case JSErrorEnum.notPrivileged:
               message = "This operation needs a privileged context.";
               break;

            case JSErrorEnum.WrongField:
               message = "The field has no widget for this operation.";
               break;

            case JSErrorEnum.InvalidMethodArguments:
               message = "Required arguments to the method are missing or not valid.";
               break;

            case JSErrorEnum.NotSupportedFieldType:
               message = "The operation is not supported for this type of field.";
               break;

            case JSErrorEnum.BadIndexError:
               message = "The index or name does not refer to an existing item.";
               break;

            case JSErrorEnum.BadValueError:
               message = "A required value is missing or not valid.";
               break;

            case JSErrorEnum.ParamNotSupportedError:
               message = "A parameter value is not supported.";
               break;

            case JSErrorEnum.ERR_D_INVALID:
               message = "The data is not valid.";
               break;

            case JSErrorEnum.ERR_B_UNSUPPORTED:
               message = "The requested encoding or format is not supported.";
               break;

            case JSErrorEnum.ERR_C_NOT_ALLOWED:
               message = "The operation is not allowed.";
               break;

            case JSErrorEnum.BadParameters:
               message = "The parameters do not name a valid item.";
               break;

            case JSErrorEnum.Privileges:
               message = "This operation needs a privileged context.";
               break;

            case JSErrorEnum.PermissionDenied:
               message = "Permission denied: this operation needs a trusted context.";
               break;

            case JSErrorEnum.GeneralPermission:
               message = "The operation is not permitted here.";
               break;

            case JSErrorEnum.NetworkNotAllowed:
               message = "Network access is not allowed.";
               break;

            case JSErrorEnum.InvalidEnum:
               message = "No item exists to enumerate.";
               break;

            // Same sentence as NotPermitted (15); the two codes are told apart only by name or
            // value.
            case JSErrorEnum.NoPermission:
               message = "The document's permissions do not allow this change.";
               break;

            case JSErrorEnum.UnknownProperty:
               message = "The name does not refer to a known property.";
               break;

            case JSErrorEnum.settingNotAllowed:
               message = "This setting is not allowed.";
               break;
            }

         // Returns the default unchanged for the six members without a case and for any undeclared
         // value.
         return message;
         }
      }
   }
