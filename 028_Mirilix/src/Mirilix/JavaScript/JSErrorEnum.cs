namespace Mirilix.JavaScript
   {
   /// <summary>
   /// Members take implicit values from 0 in declaration order (RangeError 0, HelpError 14).
   /// Inserting or reordering members changes any value that was stored or cast. The members after
   /// HelpError are the errors the engine's script objects raise (NotPermitted 15 ... settingNotAllowed 41), then the
   /// script dialog's and the app host's (Properties 42 ... Security 47).
   /// </summary>
   public enum JSErrorEnum
      {
      RangeError,
      TypeError,
      ReferenceError,
      MissingArgError,
      NumberOfArgsError,
      /// <summary>
      /// Declared get before set, while the switches list set first; switch order has no effect.
      /// </summary>
      InvalidGetError,
      InvalidSetError,
      OutOfMemoryError,
      NotSupportedError,
      NotSupportedHFTError,
      NotAllowedError,
      GeneralError,
      RaiseError,
      DeadObjectError,
      HelpError,
      NotPermitted,
      WrongType,
      BadPageNumError,
      WrongParam,
      SecurityError,
      NotNow,
      InvalidIndex,
      invalidArgument,
      notPrivileged,
      WrongField,
      InvalidMethodArguments,
      NotSupportedFieldType,
      BadIndexError,
      BadValueError,
      ParamNotSupportedError,
      ERR_D_INVALID,
      ERR_B_UNSUPPORTED,
      ERR_C_NOT_ALLOWED,
      BadParameters,
      Privileges,
      PermissionDenied,
      GeneralPermission,
      NetworkNotAllowed,
      InvalidEnum,
      NoPermission,
      UnknownProperty,
      settingNotAllowed,
      Properties,
      Type,
      reflection,
      Argument,
      IO,
      Security
      }
   }
