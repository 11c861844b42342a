namespace Mirilix.JavaScript
   {
   /// <summary>
   /// Members take implicit values from 0 in declaration order (RangeError 0, HelpError 14).
   /// Inserting or reordering members changes any value that was stored or cast.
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
      HelpError
      }
   }
