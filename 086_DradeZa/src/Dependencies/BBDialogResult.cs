/*
 * Lists the possible results of a dialog, each with a fixed number.
 */
namespace DradeZa.Dependencies
{
   public enum BBDialogResult
   {
      None = 0,
      OK = 1,
      Cancel = 2,
      Abort = 3,
      Retry = 4,
      Ignore = 5,
      Yes = 6,
      No = 7
   }
}
